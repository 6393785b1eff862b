/*
 * Tracks which plate and sushi colliders are inside the chop zone, and when ProceedChopState is
 * called, turns that set into one outcome. One collider means only the plate was hit; two means
 * plate plus sushi or bad sushi; any other count is a hit on the table. The sushi, bad-sushi and
 * table outcomes raise ChopFinished with the chop type and whether the chop was perfect.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChopTriggerController : MonoBehaviour {

    public enum CHOP { TABLE, HAND, PLATE, SUSHI, BAD_SUSHI }

    public delegate void ChopFinishedEventHandler(CHOP chopType, bool perfectChop);
    public event ChopFinishedEventHandler ChopFinished;

    private List<Collider2D> colliders = new List<Collider2D>();

    private void Awake()
    {
        Singleton.ChopTriggerController = this;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("sushi_plate") || other.CompareTag("sushi") || other.CompareTag("bad_sushi"))
        {
            colliders.Add(other);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("sushi_plate") || other.CompareTag("sushi") || other.CompareTag("bad_sushi"))
        {
            colliders.Remove(other);
        }

        // Every collider that leaves, tagged or not, is disabled so it raises no more triggers.
        other.enabled = false;
    }

    public void ProceedChopState() {
        
        // With a single collider, a plate left of x = 0 gets HitRight and is thrown toward
        // positive x; one at or right of zero is thrown left.
        if(colliders.Count == 1)
        {
            SoundHelper.PlaySFX("PLATE");
            if (colliders[0].transform.position.x < 0)
            {
                colliders[0].GetComponent<BrickController>().HitRight();
            }
            else
            {
                colliders[0].GetComponent<BrickController>().HitLeft();
            }
            
            colliders.Clear();

        } else if(colliders.Count == 2) // BRICK | SUSHI or BRICK | BAD_SUSHI
        {
            var col0 = colliders[0];
            var col1 = colliders[1];

            if (col0.CompareTag("sushi") || col1.CompareTag("sushi"))
            {
                Singleton.HeadController.AnimateSuccess();

                // Perfect when the first collider lies within DataManager's distance of x = 0,
                // e.g. |x| = 0.3 against a limit of 0.5.
                var chopPerfect = Mathf.Abs(colliders[0].transform.position.x) <= Singleton.DataManager.GetExcelenteDistance();

                colliders[0].GetComponent<BrickController>().BrickSmash(chopPerfect);
                OnChopFinished(CHOP.SUSHI, chopPerfect);

                colliders.Clear();
            }
            else if (col0.CompareTag("bad_sushi") || col1.CompareTag("bad_sushi"))
            {
                Singleton.HeadController.AnimateBadSushi();
                OnChopFinished(CHOP.BAD_SUSHI, false);
            }
        } else
        {
            // Zero colliders, or three or more, are reported as a table chop that is never
            // perfect.
            Singleton.HeadController.AnimateFail();
            OnChopFinished(CHOP.TABLE, false);
        }
    }

    private void OnChopFinished(CHOP chopType, bool perfectChop)
    {
        if (ChopFinished != null) ChopFinished(chopType, perfectChop);
    }
}
