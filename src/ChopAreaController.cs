/*
 * Watches plates leaving the chop area and raises a static event for each one. An unchopped plate
 * with a sushi child raises SushiExited, and a plate with a bad_sushi child raises BadSushiExited.
 * Plates with neither raise nothing.
 */
using UnityEngine;

public class ChopAreaController : MonoBehaviour {

    public static event System.Action<GameObject> SushiExited;
    public static event System.Action<GameObject> BadSushiExited;
    
    void OnTriggerExit2D(Collider2D other)
    {
        if(other.CompareTag("sushi_plate"))
        {
            if(FindChildWithTag(other.gameObject, "sushi") != null)
            {
                var controller = other.GetComponent<BrickController>();
                if(!controller.Chopped && SushiExited != null)
                {
                    SushiExited(other.gameObject);
                }
            }else if(FindChildWithTag(other.gameObject, "bad_sushi") != null && BadSushiExited != null)
            {
                BadSushiExited(other.gameObject);
            }
        }
    }

    /// <summary>
    /// Searches only direct children and returns the first one with a matching tag.
    /// </summary>
    GameObject FindChildWithTag(GameObject go, string tag)
    {
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.tag == tag)
            {
                return child.gameObject;
            }
        }

        return null;
    }
}
