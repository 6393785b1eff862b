/*
 * A popup that shows a message and, when closed, raises PopupClosed before deactivating itself, so
 * handlers run while it is still active.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPopup : MonoBehaviour
{
    public delegate void ClosePopupHandler();
    public event ClosePopupHandler PopupClosed;

    [SerializeField]
    private Text infoText;

    public void ClosePopup()
    {
        OnPopupClosed();
        gameObject.SetActive(false);
    }

    private void OnPopupClosed()
    {
        if (PopupClosed != null)
        {
            PopupClosed();
        }
    }

    public void SetMessage(string text)
    {
        infoText.text = text;
    }
}
