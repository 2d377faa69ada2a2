/*
 * Serves translated texts for the current language code through one TranslationManager. On Awake
 * it sets the static Instance, copies a shipped Translation_<code> resource, if there is one, into
 * the save store as a .trn file, and only then creates the manager. Setting LanguageCode passes
 * the code on to the manager and raises LanguageChanged.
 */
using System;
using System.Collections.Generic;
using GameLibrary.Localization;
using GameLibrary.Persistence;
using UnityEngine;
using UnityExtension.Localization;
using UnityExtension.Persistence;

namespace Localization
{
	/// <summary>
	/// Gives the texts of the current language. The shipped translations are written on Awake to
	/// where TranslationManager reads them.
	/// </summary>
	public class Localizer : MonoBehaviour
	{
		public static Localizer Instance { get; private set; }

		public event Action<string> LanguageChanged;

		private string languageCode = "en";

		private TranslationManager translationManager;

		public string LanguageCode
		{
			get { return languageCode; }
			set
			{
				languageCode = value;
				translationManager.LanguageCode = value;
				LanguageChanged?.Invoke(value);
			}
		}

		public void Awake()
		{
			Instance = this;
			var fileName = "Translation_" + languageCode;
			var shipped = Resources.Load<TextAsset>(fileName);
			if (shipped != null)
			{
				GameSaveManager.Save(ClassSerializer.Deserialize<TranslationManager>(shipped.text), fileName + ".trn");
			}

			translationManager = new TranslationManager { LanguageCode = languageCode };
		}

		public void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public string GetTranslation(string key, params object[] parameters)
		{
			// The stored translation is a format string, so a text "+{0}" with GetTranslation(key,
			// 3) gives "+3".
			return string.Format(translationManager.GetTranslation(key).Tranlsation, parameters);
		}

		public string GetTranslation(string key, List<string> parameters)
		{
			// A null list formats with no arguments.
			return GetTranslation(key, parameters == null ? new object[0] : parameters.ToArray());
		}
	}
}
