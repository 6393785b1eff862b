/*
 * Fades the Image on the same GameObject once, from its starting color to colorB; at speed 1 this
 * takes 1 second, at 0.5 it takes 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchImageColor : MonoBehaviour
{
    [SerializeField]
    private float colorChangeSpeed = 1f;
    [SerializeField]
    private Color colorB;

    private Image image;
    private float changeStep = 0;    
    private Color colorA;

	void Start ()
    {
        image = GetComponent<Image>();
        colorA = image.color;		
	}

	void Update ()
    {
        // Clamp01 returns exactly 1 at the end, so this equality check stops further updates.
        if (changeStep == 1)
            return;

        changeStep = Mathf.Clamp01(changeStep + Time.deltaTime * colorChangeSpeed);

        image.color = Color.Lerp(colorA, colorB, changeStep);
    }
}
