/*
 * Builds the MC6 R1 temperature specification table as an array of Specs, picking one of three
 * fixed row sets from the _russianVersion and _mc6ExVersion flags. Each row comes from one
 * GenerateSpec call with an IO method, a span, a unit, two numeric arguments, a sensor label and
 * several enum settings, and rows are appended to a local List in the order they are written.
 * Every branch follows the same layout: six resistance rows in "ohm", then labelled sensor rows
 * for IOMethods.R2Only, then labelled sensor rows for IOMethods.MIL60751. The method only reads
 * the two flags, keeps no state of its own and rebuilds every row on each call.
 */
namespace TorlaRex {
    using System.Collections.Generic;

    using BxCommonInterface;

    using static BxCommonInterface.IOBlockTemperatureTC;

    partial class SpecsData {
        /// <summary>
        /// Takes no arguments; the content of the result depends only on which flag branch runs.
        /// The row count follows from the branches: 135 when _russianVersion is true and 74
        /// otherwise, since the Ex and default branches each add 74 rows. Every branch adds its
        /// rows unconditionally, so the result is never empty unless GenerateSpec throws. Entries
        /// appear exactly in the order the Add calls are written, so for a given branch each row
        /// keeps the same index from call to call.
        /// </summary>
        public Specs[] GetMC6R1TemperatureSpecs() {
            // A List is used because the three branches add different numbers of rows. It is local
            // to this call, and only the array copy made at the end leaves the method.
            var res = new List<Specs>();

            // _russianVersion is tested before _mc6ExVersion, so when both are true the Russian
            // table is used and the Ex rows are never added. The final else runs only when both
            // flags are false. Swapping these two tests would change which table a caller gets
            // when both flags are set.
            if (_russianVersion) {
                // The six resistance rows all use unit "ohm", an empty label,
                // SensorFamilies.ITS90, TemperatureScales.Celcius and final integer 3. This sets
                // them apart from the labelled sensor rows below, which use
                // SensorFamilies.Specific, TemperatureScales.Kelvin and 4 for R2Only. This first
                // span starts at -1 and, like every row in this method whose span starts below
                // zero, has 0 as its sixth argument.
                res.Add(GenerateSpec(IOMethods.R2Only, -1, 100, "ohm", 0.016, 0, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                // Each resistance span starts where the previous one ends (100, 110, 150, 300,
                // 400), so a boundary value such as 110 ohm is the upper end of one row and the
                // lower end of the next. From 100 ohm upward the fifth argument stays at 0.01
                // while the sixth rises by 0.001 per span: 0.006, 0.007, 0.008, 0.009.
                res.Add(GenerateSpec(IOMethods.R2Only, 100, 110, "ohm", 0.01, 0.006, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 110, 150, "ohm", 0.01, 0.007, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 150, 300, "ohm", 0.01, 0.008, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 300, 400, "ohm", 0.01, 0.009, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                // The last resistance span, 400 to 4040, is by far the widest. Both numeric
                // arguments step up here: the fifth from 0.01 to 0.022 and the sixth from 0.009 to
                // 0.015. The six ohm rows are identical in this branch and in the final else
                // branch, and only the Ex branch changes them.
                res.Add(GenerateSpec(IOMethods.R2Only, 400, 4040, "ohm", 0.022, 0.015, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                // Sensor rows start here. Each label gets one or more consecutive rows whose spans
                // chain end to start. Pt50 α385 uses two rows, split at 270 °C. The rows for one
                // label always sit together, so the returned array groups all spans of a sensor
                // within each IO method.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 270, "°C", 0.03, 0, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // This upper Pt50 α385 row, 270 to 850 with 0 and 0.012, is the only R2Only row
                // whose fifth argument is 0. The same row appears unchanged in all three branches,
                // and no MIL60751 row has a fifth argument of 0.
                res.Add(GenerateSpec(IOMethods.R2Only, 270, 850, "°C", 0, 0.012, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Labels with π, and the 50M, 100M, 100H and rp. labels further down, appear only
                // in this branch. The Ex and default branches go straight from Pt50 α385 to Pt100
                // α375. Here 50π α391 splits at 0 °C, while its MIL60751 rows split at 270 °C, so
                // the two IO methods use different span boundaries for this label.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.03, 0, "50π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 1100, "°C", 0.03, 0.01, "50π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // 50π α391-06 uses another split point, 50 °C, and its upper span ends at 850
                // rather than the 1100 of 50π α391. Across the split its fifth argument falls from
                // 0.03 to 0.025, and the upper span takes 0.01 as its sixth.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 50, "°C", 0.03, 0, "50π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 50, 850, "°C", 0.025, 0.01, "50π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Each of the three 50M labels has a single R2Only row covering its whole span.
                // Since every such span starts below zero, the sixth argument is 0. The lower ends
                // differ (-200 for α428, -180 for α428-06 and -50 for α426), all three stop at
                // 200, and the fifth argument is 0.03 for α428 but 0.029 for the other two.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 200, "°C", 0.03, 0, "50M α428", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -180, 200, "°C", 0.029, 0, "50M α428-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 200, "°C", 0.029, 0, "50M α426", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // The Pt100 group repeats one pattern for six α variants: a -200 to 0 row with
                // 0.015 and 0, then a 0 to 850 row with 0.015 and 0.012. The fifth argument is the
                // same on both sides of 0 °C, so the two rows differ only in the sixth argument. 0
                // °C is both the upper end of the first row and the lower end of the second.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Pt100 α3923 is the only Pt100 variant whose upper span stops at 600 instead of
                // 850, so no R2Only row under this label covers 600 to 850 °C. Here α3923 comes
                // before α3926, the same order as the default branch. The Ex branch lists them the
                // other way round, which changes the array positions of those four rows.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 600, "°C", 0.015, 0.012, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // 100π α391 starts like the Pt100 labels, with a -200 to 0 row using 0.015 and 0,
                // but it gets a third span above 850 °C.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "100π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // The 0 to 850 row of 100π α391 uses 0.013 as its sixth argument, one step above
                // the 0.012 of the Pt100 and 100π α391-06 rows around it.
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.013, "100π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // The extra span from 850 to 1100 doubles the fifth argument, from 0.015 to 0.03,
                // and raises the sixth from 0.013 to 0.025. So a reading just above 850 °C falls
                // under much larger numbers than one just below it.
                res.Add(GenerateSpec(IOMethods.R2Only, 850, 1100, "°C", 0.03, 0.025, "100π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "100π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "100π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // The 100M labels follow the Pt100 two-row layout but stop at 200 °C. Their lower
                // ends are -200 for α428, -180 for α428-06 and -50 for α426. All three use 0.015
                // with 0 below zero and 0.015 with 0.012 above, so in R2Only only the span limits
                // tell them apart.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "100M α428", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 200, "°C", 0.015, 0.012, "100M α428", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -180, 0, "°C", 0.015, 0, "100M α428-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 200, "°C", 0.015, 0.012, "100M α428-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.015, 0, "100M α426", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 200, "°C", 0.015, 0.012, "100M α426", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // 100H α617 runs from -60 to 180 °C with a smaller fifth argument, 0.013, on both
                // spans, and 0.007 as the sixth argument above zero. In the MIL60751 block this
                // label becomes a single row over the full span.
                res.Add(GenerateSpec(IOMethods.R2Only, -60, 0, "°C", 0.013, 0, "100H α617", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 180, "°C", 0.013, 0.007, "100H α617", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // From Pt200 on, the higher-resistance platinum labels split the negative range
                // into several spans, each with its own fifth argument. Pt200 α385 has four: 0.01
                // from -200 to -80, 0.02 from -80 to 0, 0.02 with 0.012 from 0 to 260, and 0.045
                // with 0.02 from 260 to 850. The fifth argument grows as the span moves up, except
                // that it holds level across 0 °C.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -80, "°C", 0.01, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -80, 0, "°C", 0.02, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 260, "°C", 0.02, 0.012, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 260, 850, "°C", 0.045, 0.02, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Pt400 α385 uses three spans. Its negative range splits at -100 instead of the
                // -80 used by Pt200. Above zero it goes straight to 0.045 and 0.019 for the whole
                // 0 to 850 span, with no separate 0 to 260 step.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -100, "°C", 0.01, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -100, 0, "°C", 0.02, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.045, 0.019, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Pt500 α385 has four spans, splitting the negative range at -120 and at -50, with
                // fifth arguments 0.01, 0.02 and 0.045. From -50 upward the fifth argument holds
                // at 0.045 across 0 °C, and the top span adds 0.019. The 500π α391-06 rows that
                // follow repeat these spans and numbers exactly.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -120, "°C", 0.01, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -120, -50, "°C", 0.02, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.045, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.045, 0.019, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -120, "°C", 0.01, 0, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -120, -50, "°C", 0.02, 0, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.045, 0, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.045, 0.019, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Pt1000 α385 splits its negative range at -150 and -50. In this branch its fifth
                // arguments are 0.008, 0.031, 0.041 and 0.041. The Ex and default branches use
                // 0.008, 0.03, 0.04 and 0.04 for the same spans, so the Russian table is 0.001
                // higher on the three upper spans. The 1000π α391-06 rows right after repeat the
                // Russian Pt1000 numbers.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -150, "°C", 0.008, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -150, -50, "°C", 0.031, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.041, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.041, 0.019, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -150, "°C", 0.008, 0, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -150, -50, "°C", 0.031, 0, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.041, 0, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.041, 0.019, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Ni100 α618 and Ni120 α672 both use 0.012 as the fifth argument and 0.006 as the
                // sixth above zero. They differ only in span: -60 to 180 versus -80 to 260. These
                // four rows are the same in all three branches.
                res.Add(GenerateSpec(IOMethods.R2Only, -60, 0, "°C", 0.012, 0, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 180, "°C", 0.012, 0.006, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -80, 0, "°C", 0.012, 0, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 260, "°C", 0.012, 0.006, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Cu10 α427 is a single row over -200 to 260 °C. Its fifth argument, 0.16, is the
                // largest of any R2Only row. The same label's MIL60751 row uses 0.52, the largest
                // value in the whole method.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 260, "°C", 0.16, 0, "Cu10 α427", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // The labels ending in rp. 21 and rp. 23 appear only in this branch. 46π α391 rp.
                // 21 splits at 0 °C here and uses 0.033 on both spans, with 0.008 above zero. Its
                // MIL60751 rows split at 300 °C instead, so this label also has different span
                // boundaries under the two IO methods.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.033, 0, "46π α391 rp. 21", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 650, "°C", 0.033, 0.008, "46π α391 rp. 21", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // 53M α426 rp. 23 is one row from -50 to 200, the same span as 50M α426, but with
                // 0.027 in place of 0.029. It is the last R2Only row of this branch.
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 200, "°C", 0.027, 0, "53M α426 rp. 23", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // MIL60751 rows start here. Every row in this block, in all three branches, ends
                // with the integer 0 instead of 4. Each sensor label from the R2Only rows appears
                // again, but the numbers and sometimes the spans differ, so the two IO methods
                // have to be read as separate tables. Pt50 α385 keeps its 270 °C split here, with
                // 0.11 as the fifth argument on both spans.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 270, "°C", 0.11, 0, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 270, 850, "°C", 0.11, 0.015, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // 50π α391 splits at 270 °C here, where its R2Only rows split at 0. Across the
                // split the fifth argument falls from 0.11 to 0.065, and the upper span uses 0.017
                // as its sixth.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 270, "°C", 0.11, 0, "50π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 270, 1100, "°C", 0.065, 0.017, "50π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // 50π α391-06 also splits at 270 here rather than at 50. Above the split it uses
                // 0.073 and 0.015, and its upper end stays at 850.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 270, "°C", 0.11, 0, "50π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 270, 850, "°C", 0.073, 0.015, "50π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // Each 50M label keeps its single R2Only span. The fifth arguments are 0.098 for
                // α428 and 0.094 for α428-06 and α426, compared with 0.03, 0.029 and 0.029 in
                // R2Only. Because each span starts below zero, the sixth argument stays 0.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 200, "°C", 0.098, 0, "50M α428", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -180, 200, "°C", 0.094, 0, "50M α428-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 200, "°C", 0.094, 0, "50M α426", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // Every Pt100 variant here uses 0.05 with 0 below zero and 0.05 with 0.014 above,
                // compared with 0.015 and 0.012 for R2Only. As there, α3923 stops at 600 °C while
                // the others reach 850.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 600, "°C", 0.05, 0.014, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "100π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "100π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // As in R2Only, 100π α391 has a third span from 850 to 1100. Here its fifth
                // argument, 0.04, is lower than the 0.05 of the spans below it, while the sixth
                // rises from 0.014 to 0.027.
                res.Add(GenerateSpec(IOMethods.MIL60751, 850, 1100, "°C", 0.04, 0.027, "100π α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "100π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "100π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // The 100M labels use 0.049 for α428 and 0.047 for α428-06 and α426. Their sixth
                // arguments above zero are 0.009 for α428 and 0.01 for the other two. So here the
                // three labels no longer share the same numbers, as they did in R2Only.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.049, 0, "100M α428", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 200, "°C", 0.049, 0.009, "100M α428", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -180, 0, "°C", 0.047, 0, "100M α428-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 200, "°C", 0.047, 0.01, "100M α428-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.047, 0, "100M α426", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 200, "°C", 0.047, 0.01, "100M α426", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // 100H α617 is one row from -60 to 180 here. Because the span starts below zero,
                // its sixth argument is 0 over the whole span, whereas its R2Only upper span from
                // 0 to 180 used 0.007.
                res.Add(GenerateSpec(IOMethods.MIL60751, -60, 180, "°C", 0.043, 0, "100H α617", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // Pt200 α385 keeps its four R2Only spans, with fifth arguments 0.025, 0.035, 0.04
                // and 0.06. Unlike in R2Only, the value changes across 0 °C: 0.035 below and 0.04
                // above.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -80, "°C", 0.025, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -80, 0, "°C", 0.035, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 260, "°C", 0.04, 0.011, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 260, 850, "°C", 0.06, 0.02, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // Pt400 α385 keeps the -100 split with 0.015 and 0.03 below zero, then 0.05 with
                // 0.019 up to 850. The Pt500 α385 and 500π α391-06 rows below again share
                // identical spans and numbers: 0.015, 0.025 and 0.05 below zero, and 0.05 with
                // 0.019 above.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -100, "°C", 0.015, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -100, 0, "°C", 0.03, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.019, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -120, "°C", 0.015, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -120, -50, "°C", 0.025, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.05, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.019, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -120, "°C", 0.015, 0, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -120, -50, "°C", 0.025, 0, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.05, 0, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.019, "500π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -150, "°C", 0.011, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // In this branch the Pt1000 α385 span from -150 to -50 uses 0.035, whereas the Ex
                // and default branches use 0.03 for the same MIL60751 span. The other Pt1000 spans
                // use 0.011, 0.043 and 0.043 with 0.019 in every branch. The 1000π α391-06 rows
                // copy the Russian values.
                res.Add(GenerateSpec(IOMethods.MIL60751, -150, -50, "°C", 0.035, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.043, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.043, 0.019, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -150, "°C", 0.011, 0, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -150, -50, "°C", 0.035, 0, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.043, 0, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.043, 0.019, "1000π α391-06", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // Ni100 α618 and Ni120 α672 both use 0.042 below zero and 0.037 with 0.001 above,
                // so only their spans differ. The sixth argument above zero here is one sixth of
                // the 0.006 used for these labels in R2Only.
                res.Add(GenerateSpec(IOMethods.MIL60751, -60, 0, "°C", 0.042, 0, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 180, "°C", 0.037, 0.001, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -80, 0, "°C", 0.042, 0, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 260, "°C", 0.037, 0.001, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 260, "°C", 0.52, 0, "Cu10 α427", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // 46π α391 rp. 21 splits at 300 °C here: 0.12 with 0 from -200 to 300, then 0.075
                // with 0.015 up to 650. The 650 upper end matches its R2Only rows, but the split
                // point does not.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 300, "°C", 0.12, 0, "46π α391 rp. 21", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 300, 650, "°C", 0.075, 0.015, "46π α391 rp. 21", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // This row ends the Russian branch. 53M α426 rp. 23 keeps its -50 to 200 span with
                // 0.089, and control then skips both later branches and goes straight to the array
                // conversion.
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 200, "°C", 0.089, 0, "53M α426 rp. 23", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
            } else if (_mc6ExVersion) {
                // The Ex table keeps the six ohm spans and every sixth argument of the default
                // table, but raises each fifth argument by 0.0035. So 0.016 becomes 0.0195 here,
                // 0.01 becomes 0.0135 on the four middle spans, and 0.022 becomes 0.0255 on the
                // 400 to 4040 span.
                res.Add(GenerateSpec(IOMethods.R2Only, -1, 100, "ohm", 0.0195, 0, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 100, 110, "ohm", 0.0135, 0.006, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 110, 150, "ohm", 0.0135, 0.007, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 150, 300, "ohm", 0.0135, 0.008, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 300, 400, "ohm", 0.0135, 0.009, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                // 0.0255 is 0.022 + 0.0035, the same offset used on the five spans above. The
                // sixth argument stays at 0.015, as in the other two branches.
                res.Add(GenerateSpec(IOMethods.R2Only, 400, 4040, "ohm", 0.0255, 0.015, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                // From here the Ex sensor rows use the same labels, spans and numbers as the
                // default branch's R2Only rows, and the Pt50 α385 pair matches the other branches.
                // The only difference from the default sensor rows is the order of the α3926 and
                // α3923 pairs.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 270, "°C", 0.03, 0, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 270, 850, "°C", 0, 0.012, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Here Pt100 α3926 comes before Pt100 α3923, the reverse of the Russian and
                // default branches. The rows themselves are unchanged, but their positions in the
                // returned array swap with those of the α3923 rows.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 600, "°C", 0.015, 0.012, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -80, "°C", 0.01, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -80, 0, "°C", 0.02, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 260, "°C", 0.02, 0.012, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 260, 850, "°C", 0.045, 0.02, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -100, "°C", 0.01, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -100, 0, "°C", 0.02, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.045, 0.019, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -120, "°C", 0.01, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -120, -50, "°C", 0.02, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.045, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.045, 0.019, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Pt1000 α385 uses 0.008, 0.03, 0.04 and 0.04 here, matching the default branch
                // and 0.001 below the Russian values on the three upper spans.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -150, "°C", 0.008, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -150, -50, "°C", 0.03, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.04, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.04, 0.019, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -60, 0, "°C", 0.012, 0, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 180, "°C", 0.012, 0.006, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -80, 0, "°C", 0.012, 0, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 260, "°C", 0.012, 0.006, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Cu10 α427 ends the Ex R2Only rows. None of the Russian-only labels such as 50π
                // α391 or 100M α428 appear here, so this branch has 34 sensor rows for R2Only,
                // against 65 in the Russian branch.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 260, "°C", 0.16, 0, "Cu10 α427", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // The Ex MIL60751 rows match the default branch's MIL60751 rows in labels, spans
                // and numbers, 34 rows in each, against 64 in the Russian branch.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 270, "°C", 0.11, 0, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 270, 850, "°C", 0.11, 0.015, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // α3926 again comes before α3923, the same order as this branch's R2Only rows.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 600, "°C", 0.05, 0.014, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -80, "°C", 0.025, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -80, 0, "°C", 0.035, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 260, "°C", 0.04, 0.011, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 260, 850, "°C", 0.06, 0.02, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -100, "°C", 0.015, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -100, 0, "°C", 0.03, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.019, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -120, "°C", 0.015, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -120, -50, "°C", 0.025, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.05, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.019, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -150, "°C", 0.011, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // The Ex and default branches use 0.03 for the Pt1000 α385 span from -150 to -50,
                // where the Russian branch uses 0.035. The other three Pt1000 spans match across
                // all three branches.
                res.Add(GenerateSpec(IOMethods.MIL60751, -150, -50, "°C", 0.03, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.043, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.043, 0.019, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -60, 0, "°C", 0.042, 0, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 180, "°C", 0.037, 0.001, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -80, 0, "°C", 0.042, 0, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 260, "°C", 0.037, 0.001, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // Cu10 α427 with 0.52 ends the Ex branch, and control skips the default rows.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 260, "°C", 0.52, 0, "Cu10 α427", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
            } else {
                // The default table is used only when neither flag is set. Its six ohm rows are
                // the same as the Russian branch's, and its sensor rows are the Ex sensor rows
                // with α3923 listed before α3926.
                res.Add(GenerateSpec(IOMethods.R2Only, -1, 100, "ohm", 0.016, 0, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 100, 110, "ohm", 0.01, 0.006, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 110, 150, "ohm", 0.01, 0.007, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 150, 300, "ohm", 0.01, 0.008, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 300, 400, "ohm", 0.01, 0.009, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                res.Add(GenerateSpec(IOMethods.R2Only, 400, 4040, "ohm", 0.022, 0.015, "", SensorFamilies.ITS90, TemperatureScales.Celcius, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 3));
                // As in the other branches, Pt50 α385 opens the sensor rows with a 270 °C split,
                // and its upper row uses 0 as the fifth argument.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 270, "°C", 0.03, 0, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 270, 850, "°C", 0, 0.012, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Pt100 α3923 stops at 600 °C while the Pt100 rows before and after it stop at
                // 850. The 0.015 and 0.012 pair is the same for all six variants.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 600, "°C", 0.015, 0.012, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 0, "°C", 0.015, 0, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.015, 0.012, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -80, "°C", 0.01, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -80, 0, "°C", 0.02, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 260, "°C", 0.02, 0.012, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 260, 850, "°C", 0.045, 0.02, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -100, "°C", 0.01, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -100, 0, "°C", 0.02, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.045, 0.019, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -120, "°C", 0.01, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -120, -50, "°C", 0.02, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.045, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.045, 0.019, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // The default Pt1000 α385 numbers, 0.008, 0.03, 0.04 and 0.04 with 0.019 on the
                // top span, match the Ex branch exactly.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, -150, "°C", 0.008, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -150, -50, "°C", 0.03, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -50, 0, "°C", 0.04, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 850, "°C", 0.04, 0.019, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -60, 0, "°C", 0.012, 0, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 180, "°C", 0.012, 0.006, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, -80, 0, "°C", 0.012, 0, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                res.Add(GenerateSpec(IOMethods.R2Only, 0, 260, "°C", 0.012, 0.006, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // Cu10 α427 closes the default R2Only rows with the same single 0.16 span used in
                // every branch.
                res.Add(GenerateSpec(IOMethods.R2Only, -200, 260, "°C", 0.16, 0, "Cu10 α427", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 4));
                // In this branch every sensor label has the same spans under MIL60751 as under
                // R2Only, and only the numbers change. For example, Pt100 α385 above zero goes
                // from 0.015 and 0.012 to 0.05 and 0.014.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 270, "°C", 0.11, 0, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 270, 850, "°C", 0.11, 0.015, "Pt50 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α375", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α389", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α391", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // α3923 comes before α3926 here, matching this branch's R2Only order and the
                // Russian branch.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 600, "°C", 0.05, 0.014, "Pt100 α3923", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 0, "°C", 0.05, 0, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.014, "Pt100 α3926", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -80, "°C", 0.025, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -80, 0, "°C", 0.035, 0, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 260, "°C", 0.04, 0.011, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 260, 850, "°C", 0.06, 0.02, "Pt200 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -100, "°C", 0.015, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -100, 0, "°C", 0.03, 0, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.019, "Pt400 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -120, "°C", 0.015, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -120, -50, "°C", 0.025, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.05, 0, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.05, 0.019, "Pt500 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // The four Pt1000 α385 MIL60751 spans use 0.011, 0.03, 0.043 and 0.043, with 0.019
                // on the top span, the same as in the Ex branch.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, -150, "°C", 0.011, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -150, -50, "°C", 0.03, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -50, 0, "°C", 0.043, 0, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 850, "°C", 0.043, 0.019, "Pt1000 α385", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -60, 0, "°C", 0.042, 0, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 180, "°C", 0.037, 0.001, "Ni100 α618", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, -80, 0, "°C", 0.042, 0, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                res.Add(GenerateSpec(IOMethods.MIL60751, 0, 260, "°C", 0.037, 0.001, "Ni120 α672", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
                // Cu10 α427 with 0.52 is the last row of the default branch.
                res.Add(GenerateSpec(IOMethods.MIL60751, -200, 260, "°C", 0.52, 0, "Cu10 α427", SensorFamilies.Specific, TemperatureScales.Kelvin, RJModes.None, PressureTypes.None, SpecsCalcAlgorithms.None, 0));
            }
            // ToArray copies the list into a new array whose length equals the row count, 135 or
            // 74. So each call returns its own array, and replacing an element in one returned
            // array does not affect any later call.
            return res.ToArray();
        }
    }
}
