namespace BxCommonInterface
{
    /// <summary>
    /// Helpers shared by the drivers.
    /// </summary>
    public static class CIHelpers
    {
        /// <summary>
        /// Rewrites the test points of a transmitter in place as fractions of its input range:
        /// (value - Low) / (High - Low), so 25 in a 0...100 range becomes 0.25.
        /// </summary>
        public static void TestPointsToScalableValues(InstrumentXmtr instrument)
        {
            double low = instrument.Input.Low.Reading;
            double span = instrument.Input.High.Reading - low;
            foreach (TestPoint testPoint in instrument.CalibrationProcedure.TestPoints)
            {
                testPoint.Value = new Value((testPoint.Value.Reading - low) / span);
            }
        }
    }

    /// <summary>
    /// Calculations shared by the drivers. None is called yet.
    /// </summary>
    public static class Calculations
    {
    }
}
