// Stand-in for SecondLanguage's SpecialFormatters: C is a printf-style formatter for translations written
// with C formats (%s, %5.2f, %-3d, %x, %2$s, %%), numbers in the invariant (C) culture.
namespace SecondLanguage
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;

    public static class SpecialFormatters
    {
        // %[argument$][flags][width][.precision][length]conversion
        private static readonly Regex Specification = new Regex(
            @"\G%(?:(\d+)\$)?([-+ 0#]*)(\d+)?(?:\.(\d*))?(?:hh|h|ll|l|L|j|z|t)?([diouxXeEfFgGcs%])");

        public static string C(string format, params object[] args)
        {
            var result = new StringBuilder();
            var nextArgument = 0;
            for (int i = 0; i < format.Length; i++)
            {
                Match match;
                if (format[i] != '%' || !(match = Specification.Match(format, i)).Success)
                {
                    // Text, and a '%' that starts no conversion, are copied as they are.
                    result.Append(format[i]);
                    continue;
                }

                i += match.Length - 1;
                var conversion = match.Groups[5].Value[0];
                if (conversion == '%')
                {
                    result.Append('%');
                    continue;
                }

                var index = match.Groups[1].Success ? int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) - 1 : nextArgument++;
                if (args == null || index < 0 || index >= args.Length)
                    throw new FormatException("No argument for '" + match.Value + "' in: " + format);

                var flags = match.Groups[2].Value;
                var width = match.Groups[3].Success ? int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture) : 0;
                var precision = match.Groups[4].Success ? (match.Groups[4].Value.Length > 0 ? int.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture) : 0) : -1;
                result.Append(Convert(args[index], conversion, flags, width, precision));
            }

            return result.ToString();
        }

        private static string Convert(object arg, char conversion, string flags, int width, int precision)
        {
            var culture = CultureInfo.InvariantCulture;
            string sign = string.Empty, prefix = string.Empty, body;
            var numeric = true;
            switch (conversion)
            {
                case 'd':
                case 'i':
                    var signed = System.Convert.ToInt64(arg, culture);
                    sign = signed < 0 ? "-" : flags.Contains("+") ? "+" : flags.Contains(" ") ? " " : string.Empty;
                    body = Digits(signed < 0 ? (ulong)(-(signed + 1)) + 1 : (ulong)signed, 10, precision);
                    break;
                case 'u':
                case 'o':
                case 'x':
                case 'X':
                    var unsigned = unchecked((ulong)System.Convert.ToInt64(arg, culture));
                    body = Digits(unsigned, conversion == 'u' ? 10 : conversion == 'o' ? 8 : 16, precision);
                    if (flags.Contains("#") && unsigned != 0 && conversion != 'u')
                        prefix = conversion == 'o' ? (body[0] == '0' ? string.Empty : "0") : "0x";
                    if (conversion == 'X')
                    {
                        body = body.ToUpperInvariant();
                        prefix = prefix.ToUpperInvariant();
                    }
                    break;
                case 'c':
                    numeric = false;
                    body = (arg is char ? (char)arg : (char)System.Convert.ToInt32(arg, culture)).ToString();
                    break;
                case 's':
                    numeric = false;
                    body = arg == null ? "(null)" : arg.ToString();
                    if (precision >= 0 && precision < body.Length)
                        body = body.Substring(0, precision);
                    break;
                default:
                    var real = System.Convert.ToDouble(arg, culture);
                    sign = real < 0 || (real == 0 && 1 / real < 0) ? "-" : flags.Contains("+") ? "+" : flags.Contains(" ") ? " " : string.Empty;
                    real = Math.Abs(real);
                    precision = precision < 0 ? 6 : precision;
                    var lower = char.ToLowerInvariant(conversion);
                    if (lower == 'f')
                        body = real.ToString("F" + precision, culture);
                    else if (lower == 'e')
                        body = real.ToString((precision == 0 ? "0" : "0." + new string('0', precision)) + "e+00", culture);
                    else
                        body = real.ToString("G" + Math.Max(precision, 1), culture).ToLowerInvariant();
                    if (char.IsUpper(conversion))
                        body = body.ToUpperInvariant();
                    break;
            }

            var padding = width - sign.Length - prefix.Length - body.Length;
            if (padding <= 0)
                return sign + prefix + body;
            if (flags.Contains("-"))
                return sign + prefix + body + new string(' ', padding);
            // The 0 flag pads numbers after their sign, unless an integer has a precision.
            if (numeric && flags.Contains("0") && !(precision >= 0 && "diouxX".IndexOf(conversion) >= 0))
                return sign + prefix + new string('0', padding) + body;
            return new string(' ', padding) + sign + prefix + body;
        }

        private static string Digits(ulong value, int radix, int precision)
        {
            var digits = new StringBuilder();
            for (; value != 0; value /= (ulong)radix)
                digits.Insert(0, "0123456789abcdef"[(int)(value % (ulong)radix)]);
            // The precision is the least number of digits; %.0d prints nothing for 0.
            return digits.ToString().PadLeft(precision < 0 ? 1 : precision, '0');
        }
    }
}
