/*
 * Swings the color of the Text on the same GameObject between colorA and colorB; at speed 1, one
 * A-to-B-to-A cycle takes 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkTextColor : MonoBehaviour
{
    [SerializeField]
    private float colorChangeSpeed = 1f;
    [SerializeField]
	private Color colorA;
    [SerializeField]
	private Color colorB;

	private Text textLabel;

    void Start ()
    {
        textLabel = GetComponent<Text>();
    }

    void Update ()
    {
        textLabel.color = Color.Lerp(colorA, colorB, Mathf.PingPong(Time.time * colorChangeSpeed, 1f));
    }
}
