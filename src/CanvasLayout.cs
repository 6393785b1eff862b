/*
 * Routes each serialized button's click to OnButtonClick for subclasses to handle; GetButton
 * returns the first button with that GameObject name, or null if none matches.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CanvasLayout : MonoBehaviour
{
    [SerializeField]
    private Button[] buttons;

    protected virtual void Start()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Copying into a local gives each lambda its own button; capturing i instead would
            // read it after the loop ends, past the last index.
            var button = buttons[i];
            button.onClick.AddListener(() =>
            {
                OnButtonClick(button);
            });
        }
    }

    protected virtual void OnButtonClick(Button button)
    {
    }

    protected Button GetButton(string name)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name == name)
            {
                return buttons[i];
            }
        }
        return null;
    }
}
