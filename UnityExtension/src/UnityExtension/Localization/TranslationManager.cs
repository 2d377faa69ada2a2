namespace UnityExtension.Localization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    using GameLibrary.Localization;

    using UnityExtension.Persistence;

    /// <summary>
    /// Serialized as XML and saved per language code. Only the Translations list is stored; Name is
    /// left out.
    /// </summary>
    public class TranslationManager : GameLibrary.Binding.NotifyPropertyChangedBase
    {
        #region Fields

        private string mLanguageCode;

        private List<Translation> translations = new List<Translation>();

        #endregion

        #region Public Properties

        public List<Translation> Translations { get => this.translations;
            set => this.translations = value; }

        /// <summary>
        /// For example, LanguageCode "de" gives the file name "Translation_de.trn".
        /// </summary>
        [XmlIgnore]
        public string Name => "Translation_" + this.LanguageCode + ".trn";

        /// <summary>
        /// Changing the language reloads every translation from that language's file. A key that is
        /// not in the file throws MissingTranslationException partway through the loop. Not stored,
        /// so loading a file does not reload it again through this setter.
        /// </summary>
        [XmlIgnore]
        public string LanguageCode
        {
            get => this.mLanguageCode;
            set
            {
                this.mLanguageCode = value;
                this.NotifyPorpertyChanged("LanguageCode");
                foreach (var translation in this.translations)
                {
                    translation.Tranlsation = this.GetTranslation(translation.Key).Tranlsation;
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Reads the file again on every call. A missing file is created empty, so every key then
        /// throws. Keys are matched without regard to case.
        /// </summary>
        public Translation GetTranslation(string key)
        {
            var tran = GameSaveManager.Load<TranslationManager>(this.Name);
            var translation = tran.Translations.FirstOrDefault(
                x => x.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase));
            if (translation != null)
            {
                return translation;
            }
            throw new MissingTranslationException(key, this.mLanguageCode);
        }

        #endregion
    }
}
