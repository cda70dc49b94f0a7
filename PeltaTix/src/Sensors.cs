using System.Collections.Generic;

namespace PeltaTix
{
    /// <summary>
    /// The MC4's built-in sensors, each identified by a byte code (below 128; user sensors are 128 and up) and a
    /// name. The RTD codes are those the specification table names; the thermocouple codes are this driver's
    /// own, shared with the simulated MC4.
    /// </summary>
    internal class Sensors
    {
        private static readonly KeyValuePair<byte, string>[] _sensors =
        {
            new KeyValuePair<byte, string>(1, "Pt100 α3926"),
            new KeyValuePair<byte, string>(2, "Pt100 α385"),
            new KeyValuePair<byte, string>(3, "Ni100 α618"),
            new KeyValuePair<byte, string>(4, "Ni120 α672"),
            new KeyValuePair<byte, string>(5, "Cu10 α427"),
            new KeyValuePair<byte, string>(13, "Pt50 α385"),
            new KeyValuePair<byte, string>(14, "Pt200 α385"),
            new KeyValuePair<byte, string>(15, "Pt400 α385"),
            new KeyValuePair<byte, string>(16, "Pt500 α385"),
            new KeyValuePair<byte, string>(17, "Pt100 α391"),
            new KeyValuePair<byte, string>(18, "Pt100 α375"),
            new KeyValuePair<byte, string>(19, "Pt100 α3923"),
            new KeyValuePair<byte, string>(25, "Pt1000 α385"),
            new KeyValuePair<byte, string>(64, "B  Pt30Rh/Pt6Rh"),
            new KeyValuePair<byte, string>(65, "C  W5Rh/W26Rh"),
            new KeyValuePair<byte, string>(66, "D  W3Rh/W25Rh"),
            new KeyValuePair<byte, string>(67, "E  NiCr/CuNi"),
            new KeyValuePair<byte, string>(68, "G  W/W26Rh"),
            new KeyValuePair<byte, string>(69, "J  Fe/CuNi"),
            new KeyValuePair<byte, string>(70, "K  NiCr/NiAl"),
            new KeyValuePair<byte, string>(71, "L  Fe/CuNi J-DIN"),
            new KeyValuePair<byte, string>(72, "N  NiCrSi/NiSi"),
            new KeyValuePair<byte, string>(73, "R  Pt13Rh/Pt"),
            new KeyValuePair<byte, string>(74, "S  Pt10Rh/Pt"),
            new KeyValuePair<byte, string>(75, "T  Cu/CuNi"),
            new KeyValuePair<byte, string>(76, "U  Cu/CuNi T-DIN")
        };

        /// <summary>
        /// The sensor's name, or null for an unknown code.
        /// </summary>
        public string GetSensorNameByCode(int sensorCode)
        {
            foreach (KeyValuePair<byte, string> sensor in _sensors)
            {
                if (sensor.Key == sensorCode)
                    return sensor.Value;
            }
            return null;
        }

        /// <summary>
        /// The sensor's code, or 0 for an unknown name (exact, case-sensitive match).
        /// </summary>
        public byte GetSensorCodeByName(string sensorName)
        {
            foreach (KeyValuePair<byte, string> sensor in _sensors)
            {
                if (sensor.Value == sensorName)
                    return sensor.Key;
            }
            return 0;
        }
    }
}
