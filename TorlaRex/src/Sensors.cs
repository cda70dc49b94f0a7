/*
 * Translates between numeric sensor codes and their display names, in both directions. Both public
 * lookups call GetKeyValuePairList, which builds a new list of 112 code and name pairs on every
 * call, with codes 1 through 112 in ascending order. Each lookup then scans that list from the
 * start and returns the first matching entry. No state is kept between calls and the methods can
 * be called in any order. The two lookups report an unknown input differently: an unknown code
 * gives null and an unknown name gives 0.
 */
using System.Collections.Generic;

namespace TorlaRex
{
    /// <summary>
    /// On this class are presented the different sensors that MC6 can operate,
    /// each one identified by a ushort code and a name.
    /// </summary>
    public class Sensors
    {
        /// <summary>
        /// Receives the sensor code and returns the sensor name
        /// </summary>
        /// <param name="sensorCode">it is a ushort code</param>
        /// <returns>the sensor name, or null if the code is unknown</returns>
        public string GetSensorNameByCode(ushort sensorCode)
        {
            // A linear scan over a freshly built list: each call allocates all 112 pairs and
            // compares keys one by one. A lookup of code 112 walks the whole list, while code 1
            // stops at the first element.
            foreach (KeyValuePair<ushort, string> element in GetKeyValuePairList())
            {
                // The key must match exactly. Code 0 and codes 113 to 65535 match no entry and
                // fall through to the null return, so GetSensorNameByCode(0) and
                // GetSensorNameByCode(200) both give null.
                if (element.Key == sensorCode)
                {
                    // Returns on the first hit, so list order would decide which name wins if a
                    // code appeared twice. In the list as given, each code from 1 to 112 appears
                    // exactly once.
                    return element.Value;
                }
            }
            // An unknown code is marked by null rather than an empty string. Callers must check
            // for null before using the result as text, for example before concatenating it or
            // calling string methods on it.
            return null;
        }

        /// <summary>
        /// Receives the sensor name and returns the sensor code
        /// </summary>
        /// <param name="sensorName">the sensor name</param>
        /// <returns>the sensor code, or 0 if the name is unknown</returns>
        public ushort GetSensorCodeByName(string sensorName)
        {
            // The same scan as GetSensorNameByCode, run in the opposite direction: the name is
            // compared and the code is returned.
            foreach (KeyValuePair<ushort, string> element in GetKeyValuePairList())
            {
                // C# string == compares the whole text ordinally and is case-sensitive, so names
                // must match exactly. That includes the double space after the leading letter in
                // entries such as "K  NiCr/NiAl": "K NiCr/NiAl" with one space returns 0, and so
                // does "ph" in lower case. A null sensorName compares unequal to every entry and
                // also yields 0.
                if (element.Value == sensorName)
                {
                    // Returns the code of the first entry whose name matches, so a name listed
                    // twice would resolve to its lower code.
                    return element.Key;
                }
            }
            // 0 is the not-found value. It cannot be confused with a real sensor because the
            // list's codes start at 1: GetSensorCodeByName("pH") returns 1, while an unknown name
            // returns 0.
            return 0;
        }

        /// <summary>
        /// returns the complete list that defines each sensor in both ways
        /// </summary>
        /// <returns>the list of sensor code and name pairs</returns>
        private List<KeyValuePair<ushort, string>> GetKeyValuePairList()
        {
            //This is the only list for all languages
            List<KeyValuePair<ushort, string>> SensorTypes = new List<KeyValuePair<ushort, string>>()
            {
                new KeyValuePair<ushort, string>(1, "pH"),
                new KeyValuePair<ushort, string>(2, "B  Pt30Rh/Pt6Rh"),
                new KeyValuePair<ushort, string>(3, "E  NiCr/CuNi"),
                new KeyValuePair<ushort, string>(4, "J  Fe/CuNi"),
                new KeyValuePair<ushort, string>(5, "K  NiCr/NiAl"),
                new KeyValuePair<ushort, string>(6, "N  NiCrSi/NiSi"),
                new KeyValuePair<ushort, string>(7, "R  Pt13Rh/Pt"),
                new KeyValuePair<ushort, string>(8, "S  Pt10Rh/Pt"),
                new KeyValuePair<ushort, string>(9, "T  Cu/CuNi"),
                new KeyValuePair<ushort, string>(10, "U  Cu/CuNi T-DIN"),
                new KeyValuePair<ushort, string>(11, "L  Fe/CuNi J-DIN"),
                new KeyValuePair<ushort, string>(12, "C  W5Rh/W26Rh"),
                new KeyValuePair<ushort, string>(13, "D  W3Rh/W25Rh"),
                new KeyValuePair<ushort, string>(14, "G  W/W26Rh"),
                new KeyValuePair<ushort, string>(15, "K+/Au0.07Fe"),
                new KeyValuePair<ushort, string>(16, "Au/Pt"),
                new KeyValuePair<ushort, string>(17, "Ir40Rh/Ir"),
                new KeyValuePair<ushort, string>(18, "Ni18Mo/Ni0.8Co"),
                new KeyValuePair<ushort, string>(19, "Pt40Rh/Pt20Rh"),
                new KeyValuePair<ushort, string>(20, "Pt5Mo/Pt0.1Mo"),
                new KeyValuePair<ushort, string>(21, "Platinel II"),
                new KeyValuePair<ushort, string>(22, "BP (A)-1"),
                new KeyValuePair<ushort, string>(23, "XK (L)"),
                new KeyValuePair<ushort, string>(24, "Pt1 α385"),
                new KeyValuePair<ushort, string>(25, "Pt50 α385"),
                new KeyValuePair<ushort, string>(26, "Pt100 α385"),
                new KeyValuePair<ushort, string>(27, "Pt200 α385"),
                new KeyValuePair<ushort, string>(28, "Pt400 α385"),
                new KeyValuePair<ushort, string>(29, "Pt500 α385"),
                new KeyValuePair<ushort, string>(30, "Pt1000 α385"),
                new KeyValuePair<ushort, string>(31, "Pt1 α3926"),
                new KeyValuePair<ushort, string>(32, "Pt25 α3926"),
                new KeyValuePair<ushort, string>(33, "Pt100 α3926"),
                new KeyValuePair<ushort, string>(34, "Pt200 α3926"),
                new KeyValuePair<ushort, string>(35, "Pt470 α3926"),
                new KeyValuePair<ushort, string>(36, "Pt500 α3926"),
                new KeyValuePair<ushort, string>(37, "Pt1 α3916"),
                new KeyValuePair<ushort, string>(38, "Pt50 α3916"),
                new KeyValuePair<ushort, string>(39, "Pt100 α3916"),
                new KeyValuePair<ushort, string>(40, "Pt200 α3916"),
                new KeyValuePair<ushort, string>(41, "Pt400 α3916"),
                new KeyValuePair<ushort, string>(42, "Pt500 α3916"),
                new KeyValuePair<ushort, string>(43, "Pt1000 α3916"),
                new KeyValuePair<ushort, string>(44, "Pt1 α391"),
                new KeyValuePair<ushort, string>(45, "Pt100 α391"),
                new KeyValuePair<ushort, string>(46, "Pt500 α391"),
                new KeyValuePair<ushort, string>(47, "Pt1 α375"),
                new KeyValuePair<ushort, string>(48, "Pt100 α375"),
                new KeyValuePair<ushort, string>(49, "Pt1000 α375"),
                new KeyValuePair<ushort, string>(50, "Pt1 α389"),
                new KeyValuePair<ushort, string>(51, "Pt100 α389"),
                new KeyValuePair<ushort, string>(52, "Pt1 α3923"),
                new KeyValuePair<ushort, string>(53, "Pt10 α3923"),
                new KeyValuePair<ushort, string>(54, "Pt100 α3923"),
                new KeyValuePair<ushort, string>(55, "Pt1 α3924"),
                new KeyValuePair<ushort, string>(56, "Pt50 α3924"),
                new KeyValuePair<ushort, string>(57, "Pt100 α3924"),
                new KeyValuePair<ushort, string>(58, "Pt200 α3924"),
                new KeyValuePair<ushort, string>(59, "Pt500 α3924"),
                new KeyValuePair<ushort, string>(60, "Pt1000 α3924"),
                new KeyValuePair<ushort, string>(61, "1π α391"),
                new KeyValuePair<ushort, string>(62, "10π α391"),
                new KeyValuePair<ushort, string>(63, "50π α391"),
                new KeyValuePair<ushort, string>(64, "100π α391"),
                new KeyValuePair<ushort, string>(65, "500π α391"),
                new KeyValuePair<ushort, string>(66, "1π α391 rp. 21"),
                new KeyValuePair<ushort, string>(67, "46π α391 rp. 21"),
                new KeyValuePair<ushort, string>(68, "Ni1 α618"),
                new KeyValuePair<ushort, string>(69, "Ni50 α618"),
                new KeyValuePair<ushort, string>(70, "Ni100 α618"),
                new KeyValuePair<ushort, string>(71, "Ni120 α618"),
                new KeyValuePair<ushort, string>(72, "Ni1000 α618"),
                new KeyValuePair<ushort, string>(73, "Ni1 α672"),
                new KeyValuePair<ushort, string>(74, "Ni50 α672"),
                new KeyValuePair<ushort, string>(75, "Ni100 α672"),
                new KeyValuePair<ushort, string>(76, "Ni120 α672"),
                new KeyValuePair<ushort, string>(77, "Ni1000 α672"),
                new KeyValuePair<ushort, string>(78, "1H α617"),
                new KeyValuePair<ushort, string>(79, "100H α617"),
                new KeyValuePair<ushort, string>(80, "Cu1 α427"),
                new KeyValuePair<ushort, string>(81, "Cu10 α427"),
                new KeyValuePair<ushort, string>(82, "Cu100 α427"),
                new KeyValuePair<ushort, string>(83, "Cu α426"),
                new KeyValuePair<ushort, string>(84, "Cu10 α426"),
                new KeyValuePair<ushort, string>(85, "Cu50 α426"),
                new KeyValuePair<ushort, string>(86, "Cu53 α426"),
                new KeyValuePair<ushort, string>(87, "Cu100 α426"),
                new KeyValuePair<ushort, string>(88, "1M α426"),
                new KeyValuePair<ushort, string>(89, "10M α426"),
                new KeyValuePair<ushort, string>(90, "50M α426"),
                new KeyValuePair<ushort, string>(91, "53M α426 rp. 23"),
                new KeyValuePair<ushort, string>(92, "100M α426"),
                new KeyValuePair<ushort, string>(93, "1M α428"),
                new KeyValuePair<ushort, string>(94, "10M α428"),
                new KeyValuePair<ushort, string>(95, "50M α428"),
                new KeyValuePair<ushort, string>(96, "100M α428"),
                new KeyValuePair<ushort, string>(97, "NiFe1 α518"),
                new KeyValuePair<ushort, string>(98, "NiFe604 α518"),
                new KeyValuePair<ushort, string>(99, "NiFe1 α527"),
                new KeyValuePair<ushort, string>(100, "NiFe1000 α527"),
                new KeyValuePair<ushort, string>(101, "NiFe2000 α527"),
                new KeyValuePair<ushort, string>(102, "NiFe1 α262"),
                new KeyValuePair<ushort, string>(103, "NiFe3000 α262"),
                new KeyValuePair<ushort, string>(104, "1π α391-06"),
                new KeyValuePair<ushort, string>(105, "50π α391-06"),
                new KeyValuePair<ushort, string>(106, "100π α391-06"),
                new KeyValuePair<ushort, string>(107, "500π α391-06"),
                new KeyValuePair<ushort, string>(108, "1000π α391-06"),
                new KeyValuePair<ushort, string>(109, "1M α428-06"),
                new KeyValuePair<ushort, string>(110, "50M α428-06"),
                new KeyValuePair<ushort, string>(111, "100M α428-06"),
                new KeyValuePair<ushort, string>(112, "MK (M)"),
            };
            // A new list is returned each time. A caller that adds to or changes the returned list
            // therefore does not affect later lookups, at the cost of rebuilding all 112 pairs on
            // every call.
            return SensorTypes;
        }
    }
}
