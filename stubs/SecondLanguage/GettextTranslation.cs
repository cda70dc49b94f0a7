// Stand-in for SecondLanguage's GettextTranslation: the strings of one loaded gettext catalog, keyed by
// message id (a context is joined to the id by U+0004, as in MO files), and its header fields.
namespace SecondLanguage
{
    using System;
    using System.Collections.Generic;

    public abstract class GettextTranslation
    {
        protected readonly Dictionary<string, string> Strings = new Dictionary<string, string>(StringComparer.Ordinal);

        public abstract void Load(string path);

        /// <summary>
        /// A field of the header entry (the empty msgid), such as "Language"; null if it is not there.
        /// Field names compare case-insensitively.
        /// </summary>
        public string GetHeader(string name)
        {
            string header;
            if (!this.Strings.TryGetValue(string.Empty, out header))
                return null;

            foreach (var line in header.Split('\n'))
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(colon + 1).Trim();
            }

            return null;
        }

        /// <summary>
        /// The translation of id, or null if the catalog has none (an empty msgstr means untranslated).
        /// </summary>
        internal string GetString(string id)
        {
            string text;
            return id.Length > 0 && this.Strings.TryGetValue(id, out text) && text.Length > 0 ? text : null;
        }
    }
}
