using System;
using System.Globalization;
using System.Xml.Serialization;

namespace BxCommonInterface
{
#pragma warning disable CS0660, CS0661 // == and != compare the reading with a number; Equals stays reference equality
    /// <summary>
    /// A reading with its resolution, the number of decimals it is shown with. A negative
    /// resolution rounds to tens, hundreds and so on. A value without a reading is illegal.
    /// </summary>
    public class Value
    {
        /// <summary>
        /// Most decimals a reading is given when its resolution is taken from the number itself.
        /// </summary>
        private const int MaxResolution = 15;

        public Value()
        {
            Reading = double.NaN;
        }

        /// <summary>
        /// A reading shown with the decimals its shortest text has.
        /// </summary>
        public Value(double reading)
        {
            Reading = reading;
            Resolution = DecimalsOf(reading.ToString("R", CultureInfo.InvariantCulture));
        }

        public Value(double reading, int resolution)
        {
            Reading = reading;
            Resolution = resolution;
        }

        /// <summary>
        /// A reading parsed from invariant text, shown with the decimals the text has.
        /// </summary>
        public Value(string reading)
        {
            Reading = double.Parse(reading, NumberStyles.Float, CultureInfo.InvariantCulture);
            Resolution = DecimalsOf(reading.Trim());
        }

        public double Reading { get; set; }

        /// <summary>
        /// Number of decimals shown.
        /// </summary>
        public int Resolution { get; set; }

        /// <summary>
        /// Number of significant digits shown; setting it changes the resolution.
        /// </summary>
        [XmlIgnore]
        public int SignificantNumbers
        {
            get { return IntegerDigits(Round(Reading, Resolution)) + Resolution; }
            set { SetSignificantNumbers(value); }
        }

        /// <summary>
        /// True when the value has no usable reading.
        /// </summary>
        [XmlIgnore]
        public bool IsIllegalValue
        {
            get { return double.IsNaN(Reading) || double.IsInfinity(Reading); }
        }

        /// <summary>
        /// Sets the resolution so that the reading shows the given number of significant digits.
        /// </summary>
        public void SetSignificantNumbers(int significantNumbers)
        {
            Resolution = significantNumbers - IntegerDigits(Reading);
        }

        public double GetRawReading()
        {
            return Reading;
        }

        public float ToFloat()
        {
            return (float)Reading;
        }

        /// <summary>
        /// Rounds to the given number of decimals (negative: to tens, hundreds...), halves away from zero.
        /// </summary>
        public static double Round(double value, int decimals)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return value;
            }
            if (decimals >= 0)
            {
                return decimals > MaxResolution ? value : Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            }
            double step = Math.Pow(10, -decimals);
            return Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
        }

        /// <summary>
        /// The reading with Resolution decimals, in the current culture.
        /// </summary>
        public override string ToString()
        {
            if (IsIllegalValue)
            {
                return Reading.ToString(CultureInfo.CurrentCulture);
            }
            return Round(Reading, Resolution).ToString("F" + Math.Max(0, Resolution), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Digits before the decimal point of a number, counted from its first significant digit:
        /// 123.4 has 3, 0.5 has 0, 0.05 has -1. Zero counts as one digit.
        /// </summary>
        private static int IntegerDigits(double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
            {
                return 1;
            }
            return (int)Math.Floor(Math.Log10(Math.Abs(value))) + 1;
        }

        /// <summary>
        /// Decimals written in a number's invariant text, the exponent included.
        /// </summary>
        private static int DecimalsOf(string text)
        {
            int exponent = 0;
            int e = text.IndexOfAny(new[] { 'e', 'E' });
            if (e >= 0)
            {
                int.TryParse(text.Substring(e + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out exponent);
                text = text.Substring(0, e);
            }
            int point = text.IndexOf('.');
            int decimals = point < 0 ? 0 : text.Length - point - 1;
            return Math.Min(MaxResolution, Math.Max(0, decimals - exponent));
        }

        public static implicit operator Value(double reading)
        {
            return new Value(reading);
        }

        public static explicit operator double(Value value)
        {
            return value.Reading;
        }

        public static Value operator *(Value a, Value b)
        {
            return new Value(a.Reading * b.Reading);
        }

        public static Value operator /(Value a, Value b)
        {
            return new Value(a.Reading / b.Reading);
        }

        public static Value operator +(Value a, Value b)
        {
            return new Value(a.Reading + b.Reading, Math.Max(a.Resolution, b.Resolution));
        }

        public static double operator *(Value a, double b)
        {
            return a.Reading * b;
        }

        public static double operator -(Value a, Value b)
        {
            return a.Reading - b.Reading;
        }

        public static double operator +(Value a, double b)
        {
            return a.Reading + b;
        }

        public static bool operator <(Value a, double b)
        {
            return a.Reading < b;
        }

        public static bool operator >(Value a, double b)
        {
            return a.Reading > b;
        }

        public static bool operator ==(Value a, double b)
        {
            return !ReferenceEquals(a, null) && a.Reading == b;
        }

        public static bool operator !=(Value a, double b)
        {
            return !(a == b);
        }
    }
#pragma warning restore CS0660, CS0661
}
