/*
 * Its Start is empty, so attaching it has no effect.
 */
using UnityEngine;

public class CameraRatio : MonoBehaviour
{
    void Start()
    {
    }
}
