/*
 * Defines the numeric codes the calibrator interface uses for units, pressure types, cold junction
 * compensation modes and probes, each as a ushort enum. The values must equal the interface's
 * table entries, because the device definitions carry these codes as plain ushort fields.
 * Renumbering a member therefore changes which code it stands for. In the three smaller tables 251
 * marks none, and 252 marks invalid where that member exists.
 */
namespace Bx.Proxy
{
    /// <summary>
    /// Unit codes of the calibrator interface (the UNIT_ table).
    /// </summary>
    public enum Units : ushort
    {
        inH2O = 1,
        inhga = 2,
        ftH2o = 3,
        mmiwc = 4,
        mmhga = 5,
        psia = 6,
        bar = 7,
        millibar = 8,
        /// <summary>
        /// Codes 9 and 10 are skipped, and later members jump to 145, 163 and 237, so a member's
        /// position in the list does not give its code.
        /// </summary>
        pa = 11,
        kpa = 12,
        torr = 13,
        atm = 14,
        /// <summary>
        /// tempc, tempf and kelvin have the same values as TEMPERATURESTD's celsius, fahrenheit and
        /// kelvin, so the two enums must change together.
        /// </summary>
        tempc = 32,
        tempf = 33,
        rankine = 34,
        kelvin = 35,
        millivolt = 36,
        ohm = 37,
        hertz = 38,
        milliampere = 39,
        bxDay = 53,
        volt = 58,
        inH2o60f = 145,
        kiloohm = 163,
        mpa = 237,
        inH2o4c = 238,
        mmH2o4c = 239,
        None = 251
    }

    /// <summary>
    /// Pressure type codes (the PRESSURE_TYPE_ table).
    /// </summary>
    public enum PressureType : ushort
    {
        ptypeGauge = 1,
        ptypeAbsolute = 2,
        ptypeNone = 251,
        ptypeInvalid = 252
    }

    /// <summary>
    /// Thermocouple cold junction compensation codes (the TC_CJC_ table).
    /// </summary>
    public enum CjMode : ushort
    {
        cjcInternal = 1,
        cjcExternal = 2,
        cjcManual = 3,
        cjcNone = 251,
        cjcInvalid = 252
    }

    /// <summary>
    /// Probe codes (the PROBE_ table). Pt100 α391 has no code there and is sent as unknown.
    /// </summary>
    public enum Probe : ushort
    {
        Pt50A385 = 11,
        Pt100A385 = 12,
        Pt200A385 = 13,
        Pt500A385 = 14,
        Pt1000A385 = 15,
        Pt50A3916 = 21,
        Pt100A3916 = 22,
        Pt50A392 = 31,
        Pt100A392 = 32,
        Pt200A392 = 33,
        Pt500A392 = 34,
        Pt1000A392 = 35,
        Pt10A3923 = 40,
        Pt100A3923 = 41,
        Pt200A3923 = 42,
        Pt100A3926 = 51,
        Ni50A672 = 61,
        Ni100A672 = 62,
        Ni120A672 = 63,
        Ni1000A672 = 64,
        Ni50A618 = 71,
        Ni100A618 = 72,
        Ni120A618 = 73,
        Ni1000A618 = 74,
        Cu10A427 = 80,
        Cu100A427 = 81,
        /// <summary>
        /// Codes 131 to 147 follow on without gaps.
        /// </summary>
        ProbeThermocoupleB = 131,
        ProbeThermocoupleC = 132,
        ProbeThermocoupleD = 133,
        ProbeThermocoupleE = 134,
        ProbeThermocoupleG = 135,
        ProbeThermocoupleJ = 136,
        ProbeThermocoupleK = 137,
        ProbeThermocoupleN = 138,
        ProbeThermocoupleR = 139,
        ProbeThermocoupleS = 140,
        ProbeThermocoupleT = 141,
        ProeThermocoupleLDIN = 142,
        ProbeThermocoupleTDIN = 143,
        ProbeThermocouplePt40Rh = 144,
        ProbeThermocoupleIr40 = 145,
        ProbePlatinel2 = 146,
        ProbeNickelMolybdenum = 147,
        /// <summary>
        /// 252 here is also the invalid code of PressureType and CjMode.
        /// </summary>
        Pt100A391 = 252
    }
}
