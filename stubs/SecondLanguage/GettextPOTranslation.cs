// Stand-in for SecondLanguage's GettextPOTranslation: a gettext source catalog (*.po, UTF-8) with comments,
// contexts, plural forms (the singular form is kept), multi-line strings and C escapes.
namespace SecondLanguage
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class GettextPOTranslation : GettextTranslation
    {
        public override void Load(string path)
        {
            this.Strings.Clear();
            StringBuilder context = null, id = null, field = null;
            var texts = new Dictionary<int, StringBuilder>();

            foreach (var rawLine in File.ReadAllLines(path, Encoding.UTF8))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;

                if (line[0] == '"')
                {
                    if (field == null)
                        throw new FormatException("String without a keyword in " + path + ": " + line);
                    field.Append(Unquote(line));
                    continue;
                }

                var space = line.IndexOf(' ');
                var keyword = space < 0 ? line : line.Substring(0, space);
                field = new StringBuilder(space < 0 ? string.Empty : Unquote(line.Substring(space + 1).Trim()));
                if ((keyword == "msgctxt" || keyword == "msgid") && texts.Count > 0)
                {
                    // A new entry starts: the one before is complete.
                    this.Add(context, id, texts);
                    context = id = null;
                    texts.Clear();
                }

                if (keyword == "msgctxt")
                    context = field;
                else if (keyword == "msgid")
                    id = field;
                else if (keyword == "msgstr")
                    texts[0] = field;
                else if (keyword.StartsWith("msgstr[", StringComparison.Ordinal) && keyword.EndsWith("]", StringComparison.Ordinal))
                    texts[int.Parse(keyword.Substring(7, keyword.Length - 8), CultureInfo.InvariantCulture)] = field;
                else if (keyword != "msgid_plural")
                    throw new FormatException("Unknown keyword in " + path + ": " + line);
            }

            this.Add(context, id, texts);
        }

        private void Add(StringBuilder context, StringBuilder id, Dictionary<int, StringBuilder> texts)
        {
            StringBuilder text;
            if (id == null || !texts.TryGetValue(0, out text))
                return;

            this.Strings[context == null ? id.ToString() : context + "\u0004" + id] = text.ToString();
        }

        private static string Unquote(string quoted)
        {
            if (quoted.Length < 2 || quoted[0] != '"' || quoted[quoted.Length - 1] != '"')
                throw new FormatException("Not a quoted string: " + quoted);

            var result = new StringBuilder();
            for (int i = 1; i < quoted.Length - 1; i++)
            {
                var c = quoted[i];
                if (c != '\\' || i + 1 == quoted.Length - 1)
                {
                    result.Append(c);
                    continue;
                }

                c = quoted[++i];
                switch (c)
                {
                    case 'n': result.Append('\n'); break;
                    case 't': result.Append('\t'); break;
                    case 'r': result.Append('\r'); break;
                    case 'a': result.Append('\a'); break;
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'v': result.Append('\v'); break;
                    case 'x':
                        var hexEnd = i + 1;
                        while (hexEnd < quoted.Length - 1 && Uri.IsHexDigit(quoted[hexEnd]))
                            hexEnd++;
                        result.Append((char)Convert.ToInt32(quoted.Substring(i + 1, hexEnd - i - 1), 16));
                        i = hexEnd - 1;
                        break;
                    default:
                        if (c >= '0' && c <= '7')
                        {
                            var octalEnd = i;
                            while (octalEnd < i + 3 && octalEnd < quoted.Length - 1 && quoted[octalEnd] >= '0' && quoted[octalEnd] <= '7')
                                octalEnd++;
                            result.Append((char)Convert.ToInt32(quoted.Substring(i, octalEnd - i), 8));
                            i = octalEnd - 1;
                        }
                        else
                        {
                            // \" \\ \? \' stand for the character itself.
                            result.Append(c);
                        }
                        break;
                }
            }

            return result.ToString();
        }
    }
}
