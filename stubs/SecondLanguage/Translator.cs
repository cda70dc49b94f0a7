// Stand-in for SecondLanguage's Translator: looks a message id up in the registered gettext translations and
// formats the result with FormatCallback.
namespace SecondLanguage
{
    using System.Collections.Generic;

    public class Translator
    {
        private readonly List<GettextTranslation> _translations = new List<GettextTranslation>();

        public TranslatorFormatCallback FormatCallback { get; set; }

        public void ClearTranslationList()
        {
            this._translations.Clear();
        }

        public void RegisterTranslation(GettextTranslation translation)
        {
            this._translations.Add(translation);
        }

        /// <summary>
        /// The first registered translation that holds a non-empty string for the id wins; an untranslated id
        /// is formatted as it is, as gettext does.
        /// </summary>
        public string Translate(string id, params object[] args)
        {
            string text = null;
            foreach (var translation in this._translations)
            {
                if ((text = translation.GetString(id)) != null)
                    break;
            }

            text = text ?? id;
            return this.FormatCallback != null ? this.FormatCallback(text, args) : text;
        }
    }
}
