/*
 * Sets up and closes a message popup. Initialize changes only the texts passed as non-null and
 * hides the OK button when it is disabled; all other values stay as set on the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupViewModel : MonoBehaviour
{
    public Button OkButton;
    public Text Message;

	public void DestroyPopup()
    {
        Destroy(gameObject);
    }

    public void Initialize(string messageText = null, bool okButtonEnabled = true, string okButtonText = null)
    {
        if (messageText != null)
        {
            this.Message.text = messageText;
        }

        if (okButtonText != null)
        {
            OkButton.GetComponent<Text>().text = okButtonText;
        }

        if (!okButtonEnabled)
        {
            OkButton.gameObject.SetActive(false);
        }
    }
}
