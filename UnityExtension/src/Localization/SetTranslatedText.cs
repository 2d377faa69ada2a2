/*
 * Fills a UI Text from Localizer translations. A coroutine waits until Localizer.Instance exists,
 * then translates once and subscribes to language changes if those options are set. OnDestroy
 * removes the subscription again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Localization
{
	public class SetTranslatedText : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		private string translationKey;

		[SerializeField]
		private Text text;

		[SerializeField]
		private List<string> parameter;

		[SerializeField]
		private bool translateOnStart = true;

		[SerializeField]
		private bool translateWhenLanguageChanged = true;

		#endregion

		#region Setup

		private void Start()
		{
			StartCoroutine(OnStart());
		}

		public IEnumerator OnStart()
		{
			// Yielding null waits one frame per check, so Start does not block while the Localizer
			// is missing.
			while (Localizer.Instance == null)
			{
				yield return null;
			}

			if (translateOnStart)
			{
				TranslateText();
			}

			if (translateWhenLanguageChanged)
			{
				Localizer.Instance.LanguageChanged += languageChanged;
			}
		}

		private void languageChanged(string languageCode)
		{
			TranslateText();
		}

		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset. It fills the Text
		/// from the same object.
		/// </summary>
		private void Reset()
		{
			text = GetComponent<Text>();
		}

		#endregion

		#region Operations

		public void TranslateText()
		{
			text.text = Localizer.Instance.GetTranslation(GetPlatformSpecificTranslationKey(), parameter);
		}

		private string GetPlatformSpecificTranslationKey()
		{
			return translationKey;
		}

		/// <summary>
		/// The key still comes from the serialized translationKey. Only the parameters come from
		/// the caller.
		/// </summary>
		public void TranslateText(string translationKey, params object[] parameters)
		{
			text.text = Localizer.Instance.GetTranslation(GetPlatformSpecificTranslationKey(), parameters);
		}

		#endregion

		private void OnDestroy()
		{
			if (translateWhenLanguageChanged && Localizer.Instance != null)
			{
				Localizer.Instance.LanguageChanged -= languageChanged;
			}
		}
	}
}
