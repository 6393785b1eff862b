/*
 * Deactivates its GameObject 0.3 seconds after each enable; deactivating stops the coroutine, so
 * re-enabling restarts the delay.
 */
using System.Collections;
using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    void OnEnable()
    {				
        StartCoroutine(DisableCO());
    }

    IEnumerator DisableCO()
    {		
		yield return new WaitForSeconds(0.3f);
		gameObject.SetActive(false);
    }
}
