using System;
using System.Xml.Serialization;

namespace BxCommonInterface
{
    /// <summary>
    /// A unit named by its symbol.
    /// </summary>
    [XmlInclude(typeof(DefinedUnit))]
    public class Unit
    {
        public Unit()
        {
        }

        public Unit(string symbol)
        {
            Symbol = symbol;
        }

        public string Symbol { get; set; }

        public override string ToString()
        {
            return Symbol;
        }
    }

    /// <summary>
    /// A user unit: Factor times the base unit.
    /// </summary>
    public class DefinedUnit : Unit
    {
        public DefinedUnit()
        {
        }

        public DefinedUnit(string symbol)
            : base(symbol)
        {
        }

        public string BaseUnitSymbol { get; set; }

        public double Factor { get; set; }
    }

    /// <summary>
    /// A temperature sensor named by its symbol.
    /// </summary>
    [XmlInclude(typeof(CallendarVanDusenDefinedSensor))]
    public class Sensor
    {
        public Sensor()
        {
        }

        public Sensor(string symbol)
        {
            Symbol = symbol;
        }

        public string Symbol { get; set; }

        public override string ToString()
        {
            return Symbol ?? string.Empty;
        }
    }

    /// <summary>
    /// A resistance sensor given by its Callendar-Van Dusen coefficients. Two sensors are equal when
    /// their coefficients, limits and resolution agree; the coefficients are compared to single
    /// precision, as a calibrator stores them.
    /// </summary>
    public class CallendarVanDusenDefinedSensor : Sensor, IEquatable<CallendarVanDusenDefinedSensor>
    {
        /// <summary>
        /// Relative difference below which two stored coefficients count as the same.
        /// </summary>
        private const double Tolerance = 1e-6;

        public CallendarVanDusenDefinedSensor()
        {
        }

        public CallendarVanDusenDefinedSensor(string symbol)
            : base(symbol)
        {
        }

        public double R0 { get; set; }

        public double A { get; set; }

        public double B { get; set; }

        public double C { get; set; }

        public double LowLimit { get; set; }

        public double HighLimit { get; set; }

        public ValueResolution Resolution { get; set; }

        public bool Equals(CallendarVanDusenDefinedSensor other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return ReferenceEquals(this, other)
                || (Same(R0, other.R0) && Same(A, other.A) && Same(B, other.B) && Same(C, other.C)
                    && Same(LowLimit, other.LowLimit) && Same(HighLimit, other.HighLimit)
                    && Resolution == other.Resolution);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CallendarVanDusenDefinedSensor);
        }

        public override int GetHashCode()
        {
            // The coefficients are compared within a tolerance, so only the resolution can take part.
            return (int)Resolution;
        }

        private static bool Same(double a, double b)
        {
            return a == b || Math.Abs(a - b) <= Tolerance * Math.Max(Math.Abs(a), Math.Abs(b));
        }
    }
}
