/*
 * Exception whose message is built from a key and a language code.
 */
using System;

namespace GameLibrary.Localization
{
    public class MissingTranslationException : Exception
    {
        public MissingTranslationException(string translationKey, string languageCode)
            : base(GetMessage(translationKey, languageCode))
        {
        }

        /// <summary>
        /// This helper is static because the message must exist before the base constructor runs.
        /// For example, key "Title" with code "fr" gives "...Key: Title Language Code: fr".
        /// </summary>
        private static string GetMessage(string translationKey, string laguageCode)
        {
            return "Could not find translation for Key: " + translationKey + " Language Code: " + laguageCode;
        }
    }
}
