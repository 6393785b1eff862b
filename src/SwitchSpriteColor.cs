/*
 * Fades the SpriteRenderer on the same GameObject once, from its starting color to colorB, over
 * 1/colorChangeSpeed seconds; updates stop once the clamped step reaches exactly 1.
 */
using UnityEngine;

public class SwitchSpriteColor : MonoBehaviour
{
    [SerializeField]
    private float colorChangeSpeed = 1f;
    [SerializeField]
    private Color colorB;

    private SpriteRenderer spriteRenderer;
    private float changeStep = 0;
    private Color colorA;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        colorA = spriteRenderer.color;
    }

    void Update ()
    {
        if (changeStep == 1)
            return;

        changeStep = Mathf.Clamp01(changeStep + Time.deltaTime * colorChangeSpeed);
        spriteRenderer.color = Color.Lerp(colorA, colorB, changeStep);
    }
}
