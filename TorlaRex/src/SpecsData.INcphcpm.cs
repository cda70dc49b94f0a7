/*
 * Builds the fixed table of measurement range specs for the MC6-IN-ncphcpm: six ranges in cpm
 * followed by six in cph, each produced by GenerateSpec with IOMethods.All and an empty last
 * argument. Two readonly flags choose one of three branches. All three branches add the same
 * twelve specs with the same arguments in the same order, so the returned table does not depend on
 * the flags. A new array is built on each call.
 */
using BxCommonInterface;

namespace TorlaRex
{
    /// <summary>
    /// Class for generating the specs data.
    /// </summary>
    internal partial class SpecsData
    {
        /// <summary>
        /// Readonly, so it is fixed once the object is constructed. It is tested before
        /// _mc6ExVersion, so when both flags are true the first branch runs.
        /// </summary>
        private readonly bool _russianVersion;
        /// <summary>
        /// Consulted only when _russianVersion is false. Like that flag, it cannot change after
        /// construction.
        /// </summary>
        private readonly bool _mc6ExVersion;

        #region public operations (Init, Update, Close, and data fetch)

        /// <summary>
        /// Gets specs for the MC6-IN-ncphcpm.
        /// </summary>
        /// <returns>specs array</returns>
        public Specs[] GetMC6INcphcpmSpecs()
        {
            // Specs are appended in range order, so the number in each "Range N" comment equals
            // that spec's index in the returned array. Adding, removing or reordering a range
            // shifts the index of every later entry.
            System.Collections.Generic.List<Specs> specs = new System.Collections.Generic.List<Specs>();

            /* Current ranges (cpm):
             0.162 .. 30
             30 .. 300
             300 .. 3000
             3000 .. 30000
             30000 .. 300000
             300000 .. 3060000
             (9.72 .. 1 800)
             (1 800 .. 18 000)
             (18 000 .. 180 000)
             (180 000 .. 1 800 000)
             (1 800 000 .. 18 000 000)
             (18 000 000 .. 99 999 999)
            */


            if (_russianVersion)
            {
                // cpm
                specs.Add(GenerateSpec(                                             // Range 0
                IOMethods.All, 0.162, 30, "cpm", 0.00012, 0.002, ""));


                // The cpm ranges are consecutive decades, and each upper bound is the next range's
                // lower bound (0.162–30, 30–300, up to 300000–3060000). The fourth argument grows
                // tenfold per range, from 0.00012 to 12, while the fifth stays 0.002 for every
                // range.
                specs.Add(GenerateSpec(                                             // Range 1
                    IOMethods.All, 30, 300, "cpm", 0.0012, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 2
                    IOMethods.All, 300, 3000, "cpm", 0.012, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 3
                    IOMethods.All, 3000, 30000, "cpm", 0.12, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 4
                    IOMethods.All, 30000, 300000, "cpm", 1.2, 0.002, ""));

                // This last cpm range stops at 3060000 rather than at a round decade, so it spans
                // a little more than a tenfold step above 300000.
                specs.Add(GenerateSpec(                                             // Range 5
                    IOMethods.All, 300000, 3060000, "cpm", 12, 0.002, ""));


                // cph
                specs.Add(GenerateSpec(                                             // Range 6
                    IOMethods.All, 9.72, 1800, "cph", 0.0072, 0.002, ""));

                // Each cph lower bound and fourth argument is its cpm counterpart times 60. For
                // example, Range 0's 0.162 × 60 = 9.72 and 30 × 60 = 1800 give Range 6's bounds,
                // and 0.00012 × 60 = 0.0072 gives its fourth argument.
                specs.Add(GenerateSpec(                                             // Range 7
                    IOMethods.All, 1800, 18000, "cph", 0.072, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 8
                    IOMethods.All, 18000, 180000, "cph", 0.72, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 9
                    IOMethods.All, 180000, 1800000, "cph", 7.2, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 10
                    IOMethods.All, 1800000, 18000000, "cph", 72, 0.002, ""));

                // The upper bound here is 99999999, not Range 5's 3060000 × 60 = 183600000, so
                // this cph range ends below the cpm table's top.
                specs.Add(GenerateSpec(                                             // Range 11
                    IOMethods.All, 18000000, 99999999, "cph", 720, 0.002, ""));
            }
            else if (_mc6ExVersion)
            {
                // cpm
                specs.Add(GenerateSpec(                                             // Range 0
             IOMethods.All, 0.162, 30, "cpm", 0.00012, 0.002, ""));

                // Same arguments as the matching range in the _russianVersion branch. Any change
                // to a range must be repeated in every branch for the flags to keep giving the
                // same result.
                specs.Add(GenerateSpec(                                             // Range 1
            IOMethods.All, 30, 300, "cpm", 0.0012, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 2
            IOMethods.All, 300, 3000, "cpm", 0.012, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 3
            IOMethods.All, 3000, 30000, "cpm", 0.12, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 4
            IOMethods.All, 30000, 300000, "cpm", 1.2, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 5
            IOMethods.All, 300000, 3060000, "cpm", 12, 0.002, ""));


                // cph
                specs.Add(GenerateSpec(                                             // Range 6
                    IOMethods.All, 9.72, 1800, "cph", 0.0072, 0.002, ""));

                // Ranges 6 to 11 in this branch repeat the cph values of the first branch, with
                // the same 60× relation to the cpm ranges above.
                specs.Add(GenerateSpec(                                             // Range 7
                    IOMethods.All, 1800, 18000, "cph", 0.072, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 8
                    IOMethods.All, 18000, 180000, "cph", 0.72, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 9
                    IOMethods.All, 180000, 1800000, "cph", 7.2, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 10
                    IOMethods.All, 1800000, 18000000, "cph", 72, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 11
                    IOMethods.All, 18000000, 99999999, "cph", 720, 0.002, ""));
            }
            else
            {
                // cpm
                specs.Add(GenerateSpec(                                             // Range 0
                IOMethods.All, 0.162, 30, "cpm", 0.00012, 0.002, ""));


                // Reached when neither flag is set, and it adds the same twelve specs as the two
                // branches above.
                specs.Add(GenerateSpec(                                             // Range 1
                    IOMethods.All, 30, 300, "cpm", 0.0012, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 2
                    IOMethods.All, 300, 3000, "cpm", 0.012, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 3
                    IOMethods.All, 3000, 30000, "cpm", 0.12, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 4
                    IOMethods.All, 30000, 300000, "cpm", 1.2, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 5
                    IOMethods.All, 300000, 3060000, "cpm", 12, 0.002, ""));


                // cph
                specs.Add(GenerateSpec(                                             // Range 6
                    IOMethods.All, 9.72, 1800, "cph", 0.0072, 0.002, ""));

                // The fifth argument is again 0.002 for each cph range, matching the cpm ranges.
                specs.Add(GenerateSpec(                                             // Range 7
                    IOMethods.All, 1800, 18000, "cph", 0.072, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 8
                    IOMethods.All, 18000, 180000, "cph", 0.72, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 9
                    IOMethods.All, 180000, 1800000, "cph", 7.2, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 10
                    IOMethods.All, 1800000, 18000000, "cph", 72, 0.002, ""));

                specs.Add(GenerateSpec(                                             // Range 11
                    IOMethods.All, 18000000, 99999999, "cph", 720, 0.002, ""));
            }

            // ToArray copies the list into a new array, so each call returns a separate table, and
            // changing it does not affect later calls.
            return specs.ToArray();
        }
        #endregion

    }
}
