/*
 * Opens a pop-up by instantiating the "Text Messages/PopUp" prefab from Resources and handing the
 * text, button visibility and button label to its PopupViewModel. The first overload hides the
 * button by default.
 */
using UnityEngine;

namespace Assets
{
    public static class MessageBox
    {
		/// <summary>
		///    Shows the message.
		/// </summary>
		public static void ShowMessage(bool buttonEnabled = false, string text = null, string okayButtonText = null)
		{
			var prefab = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Text Messages/PopUp"));
			PopupViewModel popupViewModel = prefab.GetComponent<PopupViewModel>();
			popupViewModel.Initialize(text, buttonEnabled, okayButtonText);
		}

		/// <summary>
		/// This overload always shows the button.
		/// </summary>
		public static void ShowMessage(string text = null, string okayButtonText = null)
        {
			var prefab = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Text Messages/PopUp"));
			PopupViewModel popupViewModel = prefab.GetComponent<PopupViewModel>();
			popupViewModel.Initialize(text, true, okayButtonText);
        }
    }
}
