/*
 * Pairs a key with its text, and raises a change notice only when the text is set.
 */
using GameLibrary.Binding;

namespace GameLibrary.Localization
{
    public class Translation : NotifyPropertyChangedBase
    {
        private string mKey;
        private string mTranlsation;
        public string Key { get { return mKey; } set { mKey = value; } }

        public string Tranlsation
        {
            get { return mTranlsation; }
            set
            {
                // Notifies on every set, even when the value has not changed.
                mTranlsation = value;
                NotifyPorpertyChanged("Tranlsation");
            }
        }
    }
}
