namespace TorlaRex.Helpers
{
    // Units of the calibrator's base values, by their symbols (Enum.ToString gives the symbol).

    internal enum PressureUnits { kPa }

    internal enum VoltageUnits { V }

    internal enum CurrentUnits { mA }

    internal enum ResistanceUnits { Ohm }

    internal enum FrequencyUnits { Hz }
}
