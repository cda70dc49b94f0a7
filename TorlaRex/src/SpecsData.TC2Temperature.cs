/*
 * Builds the table of temperature accuracy rows for one MC6 thermocouple input, picking one of
 * three hard-coded tables by the two version flags. Each row is one GenerateSpec call with a lower
 * and upper °C bound, two numbers after the unit (called the first and second value here), a
 * sensor label, a reference-junction mode and a calculation algorithm. The other arguments are the
 * same on every row: IOMethods.TC, SensorFamilies.None, TemperatureScales.ITS90 and
 * PressureTypes.Gauge. Within a branch each sensor gets a group with RJModes.None and then a
 * matching group with RJModes.RjBasedOnSensor.
 */
using BxCommonInterface;
using System.Collections.Generic;

namespace TorlaRex
{
    partial class SpecsData
    {
        /// <summary>
        /// Reads only the _russianVersion and _mc6ExVersion fields and the GenerateSpec helper; it
        /// has no parameters and changes no state of its own. The Russian table has 102 rows. The
        /// MC6Ex and default tables have 90 rows each. Rows for one label stay together, with no
        /// sorting afterwards, so the array keeps the order written here: sensor by sensor, and
        /// within a sensor the RJModes.None group before the RjBasedOnSensor group, each ordered by
        /// rising lower bound.
        /// </summary>
        public Specs[] GetMC6TC2TemperatureSpecs()
        {
            // A fresh list is made on every call, so rows never carry over between calls and no
            // table is cached. Adding rows to this list is the only work each branch does, and the
            // list is turned into the returned array at the end.
            List<Specs> specs = new List<Specs>();
            // Russian is tested first, so it wins when both flags are set. The MC6Ex table is used
            // only when _russianVersion is false and _mc6ExVersion is true. The last branch
            // applies when neither flag is set. The Russian table is the MC6Ex table plus the "XK
            // (L)" and "BP (A)-1" groups. The default table matches the MC6Ex table except for
            // where the N ranges split.
            if (_russianVersion)
            {
                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 200, "°C", 0.004, 0.007, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // In every group of every branch, each row's upper bound equals the next row's
                // lower bound. Here that gives 0–200, 200–500, 500–800 and 800–1820, so adjacent
                // rows share an endpoint and leave no gap. The row above is this sensor's only
                // SensTC row. Like every SensTC row in the file, it uses 0.004 and 0.007. The
                // Default rows after it have a second value of 0.
                specs.Add(GenerateSpec(IOMethods.TC, 200, 500, "°C", 2, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 500, 800, "°C", 0.8, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1820, "°C", 0.5, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 200, "°C", 0.004, 0.007, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // Each RjBasedOnSensor row matches the RJModes.None row for the same range except
                // that its first value is equal or larger. Here the steps are 2→2.01, 0.8→0.81 and
                // 0.5→0.52. The second value is unchanged. This holds for every pair in all three
                // branches: both SensTC rows keep 0.004 and 0.007, and only Default rows differ.
                // Keep the two groups in step if one is edited.
                specs.Add(GenerateSpec(IOMethods.TC, 200, 500, "°C", 2.01, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 500, 800, "°C", 0.81, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The 1820 upper bound ends both B groups, so the RJ-mode pair covers the same
                // 0–1820 span. Change both groups together.
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1820, "°C", 0.52, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 1, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // R starts below zero at -50 and has no SensTC row. All four R ranges use Default
                // with a second value of 0, so only the first value changes between segments: 1,
                // 0.7, 0.45 and 0.4 as the ranges climb.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 150, "°C", 0.7, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 150, 400, "°C", 0.45, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // 1768.1 is the shared upper bound of the last R segment and the last S segment,
                // in both RJ modes and in all three branches.
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1768.1, "°C", 0.4, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 1.01, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The external R group adds 0.01, 0.02, 0.02 and 0.03 to the first values of the
                // RJModes.None rows, giving 1.01, 0.72, 0.47 and 0.43. The second value stays 0.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 150, "°C", 0.72, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 150, 400, "°C", 0.47, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1768.1, "°C", 0.43, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 0.9, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // S uses the same -50 to 1768.1 span as R but splits at 0, 100 and 300 rather than
                // 0, 150 and 400. Rows cannot be copied between the two sensors without changing
                // the bounds.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 100, "°C", 0.7, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 100, 300, "°C", 0.55, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1768.1, "°C", 0.45, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 0.91, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // As with R, the external first values are 0.01 or 0.02 above the RJModes.None
                // values (0.91, 0.72, 0.57, 0.47), and the second value stays 0.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 100, "°C", 0.72, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 100, 300, "°C", 0.57, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1768.1, "°C", 0.47, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // E's lowest segment, -270 to -200 (the row above), uses SensTC. The next two
                // Default rows both have a first value of 0.07 but different second values: 0.06
                // below zero and 0.005 from 0 to 1000. Unlike B, R and S, these Default rows carry
                // a nonzero second value.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.07, 0.06, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.07, 0.005, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // The external E rows raise the first value by 0.10, from 0.07 to 0.17. The second
                // values 0.06 and 0.005 are carried over unchanged. The SensTC row above is
                // identical to its RJModes.None counterpart apart from the RJ mode.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.06, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.17, 0.005, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -210, -200, "°C", 0.004, 0.007, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // J's SensTC segment spans only 10 degrees, -210 to -200, so the sensor starts
                // higher than E, K, N and T, which start at -270. The Default rows use first value
                // 0.08 with second values 0.06 and 0.006.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.08, 0.06, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1200, "°C", 0.08, 0.006, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -210, -200, "°C", 0.004, 0.007, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // The external J rows raise the first value from 0.08 to 0.17, a step of 0.09. The
                // second values are unchanged. The top bound stays at 1200 in both modes.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.06, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1200, "°C", 0.17, 0.006, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // K has four segments: a SensTC row at -270 to -200, then Default rows at -200 to
                // 0, 0 to 1000 and 1000 to 1372. The -200 to 0 row uses 0.1 for both values. The 0
                // to 1000 row keeps 0.1 but drops the second value to 0.007.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.1, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.1, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // This top K row has a first value of 0 and only a second value of 0.017. The same
                // zero-first pattern appears in the N row at -200 to -100, the top G row and the D
                // row at 1200 to 2100.
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 1372, "°C", 0, 0.017, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.1, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.18, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // Where the RJModes.None row for 1000–1372 has a first value of 0, the external
                // row has 0.15. This is the largest step in the K pair; the other Default K rows
                // go from 0.1 to 0.18. The 0.017 second value is the same in both.
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 1372, "°C", 0.15, 0.017, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // In the Russian and MC6Ex tables, N splits at -200, -100, 0 and 800. This -200 to
                // -100 row has a first value of 0 and a second value of 0.2, the largest second
                // value among this file's rows.
                specs.Add(GenerateSpec(IOMethods.TC, -200, -100, "°C", 0, 0.2, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, -100, 0, "°C", 0.15, 0.05, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 800, "°C", 0.15, 0, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The 800 split here is the same in the MC6Ex table. The default table splits N at
                // 700 instead, so the 0.15/0 row and the 0.07/0.01 row cover different spans
                // depending on which branch runs.
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1300, "°C", 0.07, 0.01, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // The external N rows give the zero-first row a first value of 0.15. They raise
                // 0.15 to 0.21 on the next two rows and 0.07 to 0.17 on the top row. The second
                // values 0.2, 0.05, 0 and 0.01 are kept.
                specs.Add(GenerateSpec(IOMethods.TC, -200, -100, "°C", 0.15, 0.2, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, -100, 0, "°C", 0.21, 0.05, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 800, "°C", 0.21, 0, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1300, "°C", 0.17, 0.01, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // T has the same three-segment shape as E and J: SensTC at -270 to -200, then
                // Default rows split at 0, ending at 400. The first value is 0.1 on both Default
                // rows. The second value is 0.1 below zero and 0 above.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.1, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 400, "°C", 0.1, 0, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // The external T rows raise 0.1 to 0.18 and keep the second values. This +0.08
                // step is the same one used for K's matching rows.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.1, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 400, "°C", 0.18, 0, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.07, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // U has no SensTC row and starts at -200. It has only two Default segments per
                // mode, split at 0. Compared with T, the upper bound is 600 instead of 400 and the
                // second value below zero is 0.07 instead of 0.1.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 600, "°C", 0.1, 0, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.07, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // External U rows use 0.18 as the first value in both segments. Only the second
                // value (0.07 or 0) tells the two rows apart.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 600, "°C", 0.18, 0, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.08, 0.04, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // L, like U, has no SensTC row and two Default segments from -200 to 900 split at
                // 0. The first value is 0.08, with second values 0.04 and 0.005.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 900, "°C", 0.08, 0.005, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.04, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // External L rows raise the first value to 0.17 and keep 0.04 and 0.005. This ends
                // the sensors the three branches share before the Russian-only "XK (L)" group.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 900, "°C", 0.17, 0.005, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.07, 0.052, "XK (L)", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The "XK (L)" rows appear only in this Russian branch. MC6Ex and default tables
                // have no row with this label, so a lookup by this label against them finds
                // nothing from this method. The row above and this one share first value 0.07,
                // with second values 0.052 and 0.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 380, "°C", 0.07, 0, "XK (L)", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // XK's last segment starts at 380, a split point no other sensor in the file uses.
                // It lowers the first value to 0.04 and adds a second value of 0.008.
                specs.Add(GenerateSpec(IOMethods.TC, 380, 800, "°C", 0.04, 0.008, "XK (L)", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.052, "XK (L)", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 380, "°C", 0.17, 0, "XK (L)", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The external XK rows go from 0.07 to 0.17 twice and from 0.04 to 0.16 on the top
                // segment. The second values 0.052, 0 and 0.008 are unchanged.
                specs.Add(GenerateSpec(IOMethods.TC, 380, 800, "°C", 0.16, 0.008, "XK (L)", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.3, 0, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // C has two Default segments per mode, 0–1000 and 1000–2315.56. The upper
                // segment's first value drops to 0.03 and it adds a second value of 0.027. G and D
                // also end at 2315.56.
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 2315.56, "°C", 0.03, 0.027, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.34, 0, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // External C raises the first values to 0.34 and 0.15; the second values 0 and
                // 0.027 are kept. In the upper segment the first value grows fivefold, from 0.03
                // to 0.15.
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 2315.56, "°C", 0.15, 0.027, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 60, "°C", 0.004, 0.007, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // G is the only sensor whose SensTC segment starts at 0 and ends at 60, as the row
                // above shows. The Default rows that follow have first values 1, 0.5 and 0.3 with
                // a second value of 0, up to 1500.
                specs.Add(GenerateSpec(IOMethods.TC, 60, 200, "°C", 1, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 200, 400, "°C", 0.5, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1500, "°C", 0.3, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The top G segment switches to a first value of 0 and a second value of 0.02, the
                // same zero-first pattern as the top K row.
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2315.56, "°C", 0, 0.02, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 60, "°C", 0.004, 0.007, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, 60, 200, "°C", 1.01, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 200, 400, "°C", 0.52, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1500, "°C", 0.34, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // External G rows raise 1→1.01, 0.5→0.52, 0.3→0.34 and 0→0.15. The 0.02 second
                // value on the top row is kept, and the SensTC row keeps 0.004/0.007.
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2315.56, "°C", 0.15, 0.02, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 140, "°C", 0.4, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // D has four Default segments and no SensTC row: 0–140, 140–1200, 1200–2100 and
                // 2100–2315.56. The first two use only a first value, 0.4 and 0.3.
                specs.Add(GenerateSpec(IOMethods.TC, 140, 1200, "°C", 0.3, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1200, 2100, "°C", 0, 0.024, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // After the zero-first 1200–2100 row (second value 0.024), the top D segment goes
                // back to a first value only, 0.65. This is larger than any lower D row, so the
                // first values do not fall steadily with temperature.
                specs.Add(GenerateSpec(IOMethods.TC, 2100, 2315.56, "°C", 0.65, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 140, "°C", 0.43, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 140, 1200, "°C", 0.34, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // External D rows use 0.43, 0.34, 0.15 and 0.67. The 0.024 second value stays on
                // the 1200–2100 row.
                specs.Add(GenerateSpec(IOMethods.TC, 1200, 2100, "°C", 0.15, 0.024, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // D is the last group shared by all three branches; in the Russian table only "BP
                // (A)-1" follows it.
                specs.Add(GenerateSpec(IOMethods.TC, 2100, 2315.56, "°C", 0.67, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 300, "°C", 0.33, -0.023, "BP (A)-1", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The row above uses -0.023 as its second value and this row uses 0.014. "BP
                // (A)-1" is the only sensor whose rows carry negative numbers, and like "XK (L)"
                // it exists only in the Russian table.
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1500, "°C", 0.22, 0.014, "BP (A)-1", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The top BP segment, 1500–2500, has a first value of -0.15 with a second value of
                // 0.039. Its 2500 upper bound is the highest in the file.
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2500, "°C", -0.15, 0.039, "BP (A)-1", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 300, "°C", 0.36, -0.023, "BP (A)-1", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1500, "°C", 0.27, 0.014, "BP (A)-1", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // Even with a negative first value, the external row is larger than the
                // RJModes.None row: -0.13 against -0.15, a step of 0.02. The other BP pairs step
                // 0.33→0.36 and 0.22→0.27. The second values -0.023, 0.014 and 0.039 are kept.
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2500, "°C", -0.13, 0.039, "BP (A)-1", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
            }
            else if (_mc6ExVersion)
            {
                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 200, "°C", 0.004, 0.007, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // The MC6Ex table repeats the Russian rows sensor by sensor with the same bounds,
                // values and algorithms, leaving out only the "XK (L)" and "BP (A)-1" groups. An
                // edit to a shared sensor in one branch needs the same edit here and in the
                // default branch.
                specs.Add(GenerateSpec(IOMethods.TC, 200, 500, "°C", 2, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 500, 800, "°C", 0.8, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1820, "°C", 0.5, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 200, "°C", 0.004, 0.007, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // Same B external values as the Russian table: first values 2.01, 0.81 and 0.52
                // over the 200–1820 segments, above the 2, 0.8 and 0.5 RJModes.None rows.
                specs.Add(GenerateSpec(IOMethods.TC, 200, 500, "°C", 2.01, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 500, 800, "°C", 0.81, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1820, "°C", 0.52, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 1, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // R and S in this branch keep the Russian split points: 0/150/400 for R and
                // 0/100/300 for S, both from -50 to 1768.1.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 150, "°C", 0.7, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 150, 400, "°C", 0.45, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1768.1, "°C", 0.4, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 1.01, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 150, "°C", 0.72, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 150, 400, "°C", 0.47, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1768.1, "°C", 0.43, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 0.9, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 100, "°C", 0.7, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 100, 300, "°C", 0.55, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1768.1, "°C", 0.45, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 0.91, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 100, "°C", 0.72, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 100, 300, "°C", 0.57, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1768.1, "°C", 0.47, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // E, J, K and T each still begin with a SensTC row for the sub-200-below-zero
                // segment with 0.004/0.007. Their Default rows follow unchanged from the Russian
                // table.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.07, 0.06, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.07, 0.005, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.06, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.17, 0.005, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -210, -200, "°C", 0.004, 0.007, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.08, 0.06, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1200, "°C", 0.08, 0.006, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -210, -200, "°C", 0.004, 0.007, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.06, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1200, "°C", 0.17, 0.006, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.1, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.1, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The zero-first top K row (0 and 0.017) is kept here. Its external partner below
                // again has a first value of 0.15.
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 1372, "°C", 0, 0.017, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.1, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.18, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 1372, "°C", 0.15, 0.017, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, -100, "°C", 0, 0.2, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, -100, 0, "°C", 0.15, 0.05, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 800, "°C", 0.15, 0, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // This branch keeps N's upper split at 800, like the Russian table. Only the
                // default branch moves it to 700.
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1300, "°C", 0.07, 0.01, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, -100, "°C", 0.15, 0.2, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, -100, 0, "°C", 0.21, 0.05, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 800, "°C", 0.21, 0, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1300, "°C", 0.17, 0.01, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.1, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 400, "°C", 0.1, 0, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.1, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 400, "°C", 0.18, 0, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.07, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 600, "°C", 0.1, 0, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.07, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 600, "°C", 0.18, 0, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.08, 0.04, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // L is followed directly by C in this branch because the Russian-only "XK (L)"
                // group is left out. The relative order of the shared sensors is the same as in
                // the Russian table.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 900, "°C", 0.08, 0.005, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.04, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 900, "°C", 0.17, 0.005, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.3, 0, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 2315.56, "°C", 0.03, 0.027, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.34, 0, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 2315.56, "°C", 0.15, 0.027, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 60, "°C", 0.004, 0.007, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, 60, 200, "°C", 1, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 200, 400, "°C", 0.5, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1500, "°C", 0.3, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // G's top segment keeps a first value of 0 and a second value of 0.02, matching
                // the Russian table.
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2315.56, "°C", 0, 0.02, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 60, "°C", 0.004, 0.007, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, 60, 200, "°C", 1.01, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 200, 400, "°C", 0.52, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1500, "°C", 0.34, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2315.56, "°C", 0.15, 0.02, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 140, "°C", 0.4, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 140, 1200, "°C", 0.3, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1200, 2100, "°C", 0, 0.024, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The last RJModes.None D row ends at 2315.56 with first value 0.65. No BP group
                // follows in this branch, so the highest upper bound in the MC6Ex table is 2315.56
                // rather than 2500.
                specs.Add(GenerateSpec(IOMethods.TC, 2100, 2315.56, "°C", 0.65, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 140, "°C", 0.43, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 140, 1200, "°C", 0.34, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1200, 2100, "°C", 0.15, 0.024, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // Final MC6Ex row: external D top segment at 0.67. It closes the 90-row MC6Ex
                // table.
                specs.Add(GenerateSpec(IOMethods.TC, 2100, 2315.56, "°C", 0.67, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
            }
            else
            {
                // Tạo dải đo
                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 200, "°C", 0.004, 0.007, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // Reached when neither version flag is set. The rows match the MC6Ex table except
                // for the N group's 700 split, so the same sensors, labels and order are returned.
                specs.Add(GenerateSpec(IOMethods.TC, 200, 500, "°C", 2, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 500, 800, "°C", 0.8, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1820, "°C", 0.5, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 200, "°C", 0.004, 0.007, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // External B rows are identical to the other two branches' rows.
                specs.Add(GenerateSpec(IOMethods.TC, 200, 500, "°C", 2.01, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 500, 800, "°C", 0.81, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 800, 1820, "°C", 0.52, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 1, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 150, "°C", 0.7, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 150, 400, "°C", 0.45, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1768.1, "°C", 0.4, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 1.01, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 150, "°C", 0.72, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 150, 400, "°C", 0.47, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1768.1, "°C", 0.43, 0, "R  Pt13Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 0.9, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 100, "°C", 0.7, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 100, 300, "°C", 0.55, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1768.1, "°C", 0.45, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -50, 0, "°C", 0.91, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 100, "°C", 0.72, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 100, 300, "°C", 0.57, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 300, 1768.1, "°C", 0.47, 0, "S  Pt10Rh/Pt", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                // E values are unchanged from the other branches: 0.07 with second values 0.06 and
                // 0.005, rising to 0.17 in the external group.
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.07, 0.06, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.07, 0.005, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.06, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.17, 0.005, "E  NiCr/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -210, -200, "°C", 0.004, 0.007, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.08, 0.06, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1200, "°C", 0.08, 0.006, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -210, -200, "°C", 0.004, 0.007, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.06, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1200, "°C", 0.17, 0.006, "J  Fe/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.1, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.1, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The zero-first top K row is kept here as in the other branches. A first value of
                // 0 together with a nonzero second value is not unique to any one branch.
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 1372, "°C", 0, 0.017, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.1, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.18, 0.007, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 1372, "°C", 0.15, 0.017, "K  NiCr/NiAl", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, -100, "°C", 0, 0.2, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, -100, 0, "°C", 0.15, 0.05, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // Here N's middle Default segment ends at 700 rather than 800. With the same 0.15
                // first value and 0 second value, the top segment starts 100 degrees lower than in
                // the other branches.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 700, "°C", 0.15, 0, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // This top N row now spans 700–1300, which is 600 degrees wide against 500 in the
                // other tables, with the same 0.07 and 0.01 values.
                specs.Add(GenerateSpec(IOMethods.TC, 700, 1300, "°C", 0.07, 0.01, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, -100, "°C", 0.15, 0.2, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, -100, 0, "°C", 0.21, 0.05, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The external N rows move the split to 700 as well, so both RJ modes still cover
                // identical spans. The values 0.21/0 and 0.17/0.01 are the same as in the other
                // branches.
                specs.Add(GenerateSpec(IOMethods.TC, 0, 700, "°C", 0.21, 0, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // Both N groups in this branch end at 1300, the same upper bound as the Russian
                // and MC6Ex tables.
                specs.Add(GenerateSpec(IOMethods.TC, 700, 1300, "°C", 0.17, 0.01, "N  NiCrSi/NiSi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.1, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 400, "°C", 0.1, 0, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -270, -200, "°C", 0.004, 0.007, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.1, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 400, "°C", 0.18, 0, "T  Cu/CuNi", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.1, 0.07, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 600, "°C", 0.1, 0, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.18, 0.07, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 600, "°C", 0.18, 0, "U  Cu/CuNi T-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.08, 0.04, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 900, "°C", 0.08, 0.005, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, -200, 0, "°C", 0.17, 0.04, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 0, 900, "°C", 0.17, 0.005, "L  Fe/CuNi J-DIN", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.3, 0, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // C keeps the 1000 split and the 0.03/0.027 upper row, so only N differs between
                // this table and the MC6Ex table.
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 2315.56, "°C", 0.03, 0.027, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 1000, "°C", 0.34, 0, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1000, 2315.56, "°C", 0.15, 0.027, "C  W5Rh/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 60, "°C", 0.004, 0.007, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, 60, 200, "°C", 1, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 200, 400, "°C", 0.5, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1500, "°C", 0.3, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2315.56, "°C", 0, 0.02, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 60, "°C", 0.004, 0.007, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.SensTC));
                specs.Add(GenerateSpec(IOMethods.TC, 60, 200, "°C", 1.01, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 200, 400, "°C", 0.52, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 400, 1500, "°C", 0.34, 0, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1500, 2315.56, "°C", 0.15, 0.02, "G  W/W26Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ 0
                specs.Add(GenerateSpec(IOMethods.TC, 0, 140, "°C", 0.4, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 140, 1200, "°C", 0.3, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1200, 2100, "°C", 0, 0.024, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // The D RJModes.None group ends the same way as in the other branches, with the
                // 0.65 top segment after the zero-first 1200–2100 row.
                specs.Add(GenerateSpec(IOMethods.TC, 2100, 2315.56, "°C", 0.65, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));

                // RJ external
                specs.Add(GenerateSpec(IOMethods.TC, 0, 140, "°C", 0.43, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 140, 1200, "°C", 0.34, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                specs.Add(GenerateSpec(IOMethods.TC, 1200, 2100, "°C", 0.15, 0.024, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
                // Last default-table row, external D at 2100–2315.56 with 0.67. This closes the
                // 90-row default table.
                specs.Add(GenerateSpec(IOMethods.TC, 2100, 2315.56, "°C", 0.67, 0, "D  W3Rh/W25Rh", SensorFamilies.None, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.RjBasedOnSensor, PressureTypes.Gauge, SpecsCalcAlgorithms.Default));
            }

            // Turns the list built by whichever branch ran into a new array. Each call returns its
            // own array, so a caller changing it does not affect later calls.
            return specs.ToArray();
        }
    }
}
