/*
 * Exposes an empty FirstHitPartEnded method that does nothing when called.
 */
using UnityEngine;

public class PlayerAnimationEventHandler : MonoBehaviour {

    public void FirstHitPartEnded() {
    }
}
