/*
 * Translates between application unit strings and the integer unit codes of the MC6 Constants
 * enums, in both directions. UnitToMC6Unit turns a string into an enum member cast to int. That
 * int does not record which enum it came from, so the two MC6UnitToUnit overloads need a function
 * port mode or a keyed-value quantity to choose the enum before mapping the code back to the same
 * spelling. The string and mode predicates group units or port modes into quantity families, and
 * the mode predicates drive the mode-based overload. Calibration-interval codes have their own
 * reverse mapping, and three float helpers convert kPa to bar, kPa to psi and Celsius to
 * Fahrenheit.
 */
namespace TorlaRex.Helpers
{
    using System;
    using BxCommonInterface;
    using TorlaRex.MC6Data;
    
    /// <summary>
    /// Holds no fields, so every member is a self-contained lookup or arithmetic function. Calls
    /// need no setup and can be made in any order.
    /// </summary>
    internal static class UnitHandler
    {
        /// <summary>
        /// Returns the int value of the Constants enum member that matches the unit string.
        /// Matching is an exact, case-sensitive ordinal string comparison, so "Mv" or "mV " with a
        /// trailing space will not match. There are three outcomes. A supported unit returns its
        /// code. A recognised but unsupported unit throws CommunicationException with
        /// ComStatus.BA_UNKNOWN_UNIT. Anything else, including null, falls out of the switch to
        /// int.MinValue. Callers therefore have to handle both the exception and the sentinel.
        /// </summary>
        internal static int UnitToMC6Unit(string sUnit)
        {
            // The cases mix codes from the voltage, current, frequency, resistance, pressure,
            // temperature and calibration-interval enums into one int. The caller must keep track
            // of which quantity the string belonged to, because reversing the mapping needs that
            // context.
            switch( sUnit )
            {
                //none units => handle as comm EX
                case "Undefined": throw new CommunicationException( sUnit, ComStatus.BA_UNKNOWN_UNIT );
                //voltage
                case "mV":
                    // The voltage spellings here (mV, V and, further down, µV) are exactly the
                    // strings that IsVoltageUnit(string) accepts and MC6UnitToUnit returns.
                    // Changing one spelling in only one place breaks the string-to-code-to-string
                    // round trip.
                    return (int) Constants.voltage_units.V_UNIT_mV;

                case "V":
                    return (int) Constants.voltage_units.V_UNIT_V;

                //current
                    //mA
                case "mA":
                    // Only mA and µA have current codes. The µA case appears further down the
                    // switch, and case order does not matter because every label is a distinct
                    // constant.
                    return (int) Constants.current_units.C_UNIT_mA;

                case "A":
                    // Whole amperes are recognised but rejected: "A" throws BA_UNKNOWN_UNIT rather
                    // than silently returning int.MinValue. IsCurrentUnit(string) also returns
                    // false for "A".
                    throw new CommunicationException( sUnit, ComStatus.BA_UNKNOWN_UNIT );

                //frequency
                    //hertz
                case "Hz":
                    // Hz and kHz are the plain frequency codes. MC6UnitToUnit maps FQ_UNIT_Hz and
                    // FQ_UNIT_kHz back to these same two strings.
                    return (int) Constants.frequency_units.FQ_UNIT_Hz;

                case "kHz":
                    return (int) Constants.frequency_units.FQ_UNIT_kHz;

                //do not support here
                case "MHz":
                    // "MHz" throws even though IsFrequencyUnit(string) returns true for it. A
                    // caller that checks the family first and then converts can still reach this
                    // exception.
                    throw new CommunicationException( sUnit, ComStatus.BA_UNKNOWN_UNIT );

                    //period
                case "1/Hz (s)":
                    // The period spellings include a space and the time unit in parentheses, for
                    // example "1/kHz (ms)". They must match character for character. MC6UnitToUnit
                    // returns exactly these strings for the FQ_UNIT_1_per_* codes, so the period
                    // strings round-trip unchanged.
                    return (int) Constants.frequency_units.FQ_UNIT_1_per_Hz;

                case "1/kHz (ms)":
                    return (int) Constants.frequency_units.FQ_UNIT_1_per_kHz;

                case "1/MHz (µs)":
                    return (int) Constants.frequency_units.FQ_UNIT_1_per_MHz;

                    //pulses

                case "cph":
                    // Pulse-rate units share frequency_units with Hz and the periods. A code
                    // decoded under a frequency port mode or the FREQUENCY quantity therefore
                    // comes back as "cph" or "cpm".
                    return (int) Constants.frequency_units.FQ_UNIT_cph;

                case "cpm":
                    return (int) Constants.frequency_units.FQ_UNIT_cpm;

                    //resistance
                case "ohm":
                    // Only lower-case "ohm" is accepted here. IsResistanceUnit(string) also
                    // answers true for "Ohm", but that spelling reaches no case in this switch and
                    // returns int.MinValue.
                    return (int) Constants.resistance_units.R_UNIT_Ohm;

                case "V (AC)":
                    // AC voltage throws the same unknown-unit exception. IsVoltageUnit(string)
                    // also returns false for "V (AC)", so nothing in this class treats it as a
                    // voltage.
                    throw new CommunicationException( sUnit, ComStatus.BA_UNKNOWN_UNIT );

                case "µV":
                    // The µ is compared by code point like every other character. A visually
                    // identical letter with a different code point does not match and ends in
                    // int.MinValue.
                    return (int) Constants.voltage_units.V_UNIT_uV;

                case "µA":
                    return (int) Constants.current_units.C_UNIT_uA;

                case "kohm":
                    // kohm and ohm are the only resistance codes. Both are reproduced by the
                    // resistance branches of MC6UnitToUnit.
                    return (int) Constants.resistance_units.R_UNIT_kOhm;

                case "psi":
                    // The pressure cases below form the full forward table. Each one has a
                    // matching reverse case in both MC6UnitToUnit overloads. A new pressure unit
                    // needs the identical spelling in all three places.
                    return (int) Constants.pressure_units.P_UNIT_psi;

                case "Pa":
                    return (int) Constants.pressure_units.P_UNIT_Pa;

                case "kPa":
                    return (int) Constants.pressure_units.P_UNIT_kPa;

                case "MPa":
                    return (int) Constants.pressure_units.P_UNIT_MPa;

                case "mbar":
                    return (int) Constants.pressure_units.P_UNIT_mbar;

                case "bar":
                    return (int) Constants.pressure_units.P_UNIT_bar;

                case "mmH2O":
                    return (int) Constants.pressure_units.P_UNIT_mmH2O;

                case "mH2O":
                    return (int) Constants.pressure_units.P_UNIT_mH2O;

                case "mmHg":
                    return (int) Constants.pressure_units.P_UNIT_mmHg;

                case "iwc":
                    return (int) Constants.pressure_units.P_UNIT_iwc;

                case "ftH2O":
                    return (int) Constants.pressure_units.P_UNIT_ftH2O;

                case "at":
                    // "at" has its own case and member, separate from "kgf/cm²" and "kp/cm²"
                    // below. Each of the three spellings maps to a different member and
                    // round-trips to itself.
                    return (int) Constants.pressure_units.P_UNIT_at;
                    //technically use kgf/cm? instead

                case "kgf/cm²":
                    // The superscript two is a single character, so "kgf/cm2" written with a plain
                    // digit does not match and returns int.MinValue.
                    return (int) Constants.pressure_units.P_UNIT_kgf_per_cm2;

                case "inHg":
                    return (int) Constants.pressure_units.P_UNIT_inHg;

                case "inH2O":
                    return (int) Constants.pressure_units.P_UNIT_inH2O;

                case "hPa":
                    return (int) Constants.pressure_units.P_UNIT_hPa;

                case "kgf/m²":
                    return (int) Constants.pressure_units.P_UNIT_kgf_per_m2;

                case "gf/cm²":
                    return (int) Constants.pressure_units.P_UNIT_gf_per_cm2;

                case "kp/cm²":
                    return (int) Constants.pressure_units.P_UNIT_kp_per_cm2;

                case "torr":
                    return (int) Constants.pressure_units.P_UNIT_torr;

                case "atm":
                    return (int) Constants.pressure_units.P_UNIT_atm;

                case "inHg@0°C":
                    // Reference-temperature variants carry an "@" suffix and map to their own
                    // members. "inHg@0°C" never falls back to plain "inHg", and the reverse tables
                    // return the suffixed spelling.
                    return (int) Constants.pressure_units.P_UNIT_inHg_at_0_deg_C;

                case "mmHg@0°C":
                    return (int) Constants.pressure_units.P_UNIT_mmHg_at_0_deg_C;

                case "cmHg":
                    return (int) Constants.pressure_units.P_UNIT_cmHg;

                case "mHg":
                    return (int) Constants.pressure_units.P_UNIT_mHg;

                case "cmH2O":
                    return (int) Constants.pressure_units.P_UNIT_cmH2O;

                case "mmH2O@68°F":
                    // Water-column units exist at 4 °C, 60 °F and 68 °F for mm, cm, in and ft.
                    // Each combination is a separate case, so an unlisted combination returns
                    // int.MinValue.
                    return (int) Constants.pressure_units.P_UNIT_mmH2O_at_68_deg_F;

                case "inH2O@68°F":
                    return (int) Constants.pressure_units.P_UNIT_inH2O_at_68_deg_F;

                case "ftH2O@68°F":
                    return (int) Constants.pressure_units.P_UNIT_ftH2O_at_68_deg_F;

                case "mmH2O@4°C":
                    return (int) Constants.pressure_units.P_UNIT_mmH2O_at_4_deg_C;

                case "inH2O@4°C":
                    return (int) Constants.pressure_units.P_UNIT_inH2O_at_4_deg_C;

                case "ftH2O@4°C":
                    return (int) Constants.pressure_units.P_UNIT_ftH2O_at_4_deg_C;

                case "inH2O@60°F":
                    return (int) Constants.pressure_units.P_UNIT_inH2O_at_60_deg_F;

                case "lbf/ft²":
                    return (int) Constants.pressure_units.P_UNIT_lbf_per_ft2;

                case "ozf/in²":
                    // The input spelling is "ozf/in²" although the member is P_UNIT_osi. The
                    // reverse tables return "ozf/in²", so the string side never uses "osi".
                    return (int) Constants.pressure_units.P_UNIT_osi;

                case "cmH2O@4°C":
                    return (int) Constants.pressure_units.P_UNIT_cmH2O_at_4_deg_C;

                case "mmH2O@60°F":
                    return (int) Constants.pressure_units.P_UNIT_mmH2O_at_60_deg_F;

                case "cmH2O@60°F":
                    return (int) Constants.pressure_units.P_UNIT_cmH2O_at_60_deg_F;

                case "ftH2O@60°F":
                    return (int) Constants.pressure_units.P_UNIT_ftH2O_at_60_deg_F;

                case "cmH2O@68°F":
                    return (int) Constants.pressure_units.P_UNIT_cmH2O_at_68_deg_F;

                case "°C":
                    // Temperature strings share temperature_units. The reverse tables return them
                    // for temperature port modes or for any of the three temperature quantities.
                    return (int) Constants.temperature_units.T_UNIT_DEG_C;

                case "°F":
                    return (int) Constants.temperature_units.T_UNIT_DEG_F;

                case "K":
                    return (int) Constants.temperature_units.T_UNIT_K;

                case "°Ré":
                    // Réaumur and Rankine use the degree sign plus "Ré" and "Ra". Like the other
                    // strings, they must match exactly, accented letter included.
                    return (int) Constants.temperature_units.T_UNIT_DEG_REAMUR;

                case "°Ra":
                    return (int) Constants.temperature_units.T_UNIT_RANKINE;

                //freq, MC6 interval really

                case "DAY":
                // Interval units accept an all-upper-case and an all-lower-case spelling through
                // stacked labels that share one return. Mixed case such as "Day" returns
                // int.MinValue. MC6TimeUnitToUnit always answers in lower case, so "DAY" →
                // CIU_DAYS → "day".
                case "day":
                    return (int) Constants.calibration_interval_units.CIU_DAYS;

                case "WEEK":
                case "week":
                    return (int) Constants.calibration_interval_units.CIU_WEEKS;

                case "MONTH":
                case "month":
                    return (int) Constants.calibration_interval_units.CIU_MONTHS;

                case "YEAR":
                case "year":
                    return (int) Constants.calibration_interval_units.CIU_YEARS;
            }

            // Sentinel for any string no case matched, including null. It is not a member of any
            // of the unit enums handled here, so callers must test for it before casting the
            // result to one of those enums.
            return int.MinValue;
        }

        /// <summary>
        /// Reverses UnitToMC6Unit for a code read together with a function port mode. The mode
        /// chooses the enum: the family predicates are tried in the order current, voltage,
        /// pressure, temperature, resistance, frequency. Within a family, the int is cast to that
        /// family's enum and matched against its members. Returns null when the mode is in no
        /// family or the code matches none of the listed members. Calibration-interval codes are
        /// never decoded here.
        /// </summary>
        internal static string MC6UnitToUnit(int unit,
                                             Constants.function_port_modes mode)
        {
            // Current modes include measuring with the 24 V supply off, on, with HART and with
            // fieldbus, plus generating as a source or a sink. Only "µA" or "mA" can come back.
            if( IsCurrentUnit( mode ) )
            {
                // Casting an int to an enum never throws in C#. An unlisted code just matches no
                // case and control moves on to the next family test.
                switch( (Constants.current_units) unit )
                {
                    case Constants.current_units.C_UNIT_uA:
                        return "µA";

                    case Constants.current_units.C_UNIT_mA:
                        return "mA";
                } //switch
            }

            // The TC1 and TC2 low-voltage modes are counted as voltage, so thermocouple millivolt
            // modes decode to V, mV or µV here, not to a temperature string.
            if( IsVoltageUnit( mode ) )
            {
                switch( (Constants.voltage_units) unit )
                {
                    case Constants.voltage_units.V_UNIT_V:
                        return "V";

                    case Constants.voltage_units.V_UNIT_mV:
                        return "mV";

                    case Constants.voltage_units.V_UNIT_uV:
                        return "µV";
                }
            }

            // The pressure family covers every pressure port-mode variant that IsPressureUnit
            // lists. All of them share one table, so the same code decodes identically whichever
            // module or channel produced it.
            if( IsPressureUnit( mode ) )
            {
                // This table is the exact inverse of the pressure cases in UnitToMC6Unit. For
                // example, P_UNIT_osi gives back "ozf/in²", and "ozf/in²" maps forward to
                // P_UNIT_osi.
                switch( (Constants.pressure_units) unit )
                {
                    case Constants.pressure_units.P_UNIT_at:
                        return "at";

                    case Constants.pressure_units.P_UNIT_atm:
                        return "atm";

                    case Constants.pressure_units.P_UNIT_bar:
                        return "bar";

                    case Constants.pressure_units.P_UNIT_cmH2O:
                        return "cmH2O";

                    case Constants.pressure_units.P_UNIT_cmH2O_at_4_deg_C:
                        return "cmH2O@4°C";

                    case Constants.pressure_units.P_UNIT_cmH2O_at_60_deg_F:
                        return "cmH2O@60°F";

                    case Constants.pressure_units.P_UNIT_cmH2O_at_68_deg_F:
                        return "cmH2O@68°F";

                    case Constants.pressure_units.P_UNIT_cmHg:
                        return "cmHg";

                    case Constants.pressure_units.P_UNIT_ftH2O:
                        return "ftH2O";

                    case Constants.pressure_units.P_UNIT_ftH2O_at_4_deg_C:
                        return "ftH2O@4°C";

                    case Constants.pressure_units.P_UNIT_ftH2O_at_60_deg_F:
                        return "ftH2O@60°F";

                    case Constants.pressure_units.P_UNIT_ftH2O_at_68_deg_F:
                        return "ftH2O@68°F";

                    case Constants.pressure_units.P_UNIT_gf_per_cm2:
                        return "gf/cm²";

                    case Constants.pressure_units.P_UNIT_hPa:
                        return "hPa";

                    case Constants.pressure_units.P_UNIT_inH2O:
                        return "inH2O";

                    case Constants.pressure_units.P_UNIT_inH2O_at_4_deg_C:
                        return "inH2O@4°C";

                    case Constants.pressure_units.P_UNIT_inH2O_at_60_deg_F:
                        return "inH2O@60°F";

                    case Constants.pressure_units.P_UNIT_inH2O_at_68_deg_F:
                        return "inH2O@68°F";

                    case Constants.pressure_units.P_UNIT_inHg:
                        return "inHg";

                    case Constants.pressure_units.P_UNIT_inHg_at_0_deg_C:
                        return "inHg@0°C";

                    case Constants.pressure_units.P_UNIT_iwc:
                        return "iwc";

                    case Constants.pressure_units.P_UNIT_kgf_per_cm2:
                        return "kgf/cm²";

                    case Constants.pressure_units.P_UNIT_kgf_per_m2:
                        return "kgf/m²";

                    case Constants.pressure_units.P_UNIT_kp_per_cm2:
                        return "kp/cm²";

                    case Constants.pressure_units.P_UNIT_kPa:
                        return "kPa";

                    case Constants.pressure_units.P_UNIT_lbf_per_ft2:
                        return "lbf/ft²";

                    case Constants.pressure_units.P_UNIT_mbar:
                        return "mbar";

                    case Constants.pressure_units.P_UNIT_mH2O:
                        return "mH2O";

                    case Constants.pressure_units.P_UNIT_mHg:
                        return "mHg";

                    case Constants.pressure_units.P_UNIT_mmH2O:
                        return "mmH2O";

                    case Constants.pressure_units.P_UNIT_mmH2O_at_4_deg_C:
                        return "mmH2O@4°C";

                    case Constants.pressure_units.P_UNIT_mmH2O_at_60_deg_F:
                        return "mmH2O@60°F";

                    case Constants.pressure_units.P_UNIT_mmH2O_at_68_deg_F:
                        return "mmH2O@68°F";

                    case Constants.pressure_units.P_UNIT_mmHg:
                        return "mmHg";

                    case Constants.pressure_units.P_UNIT_mmHg_at_0_deg_C:
                        return "mmHg@0°C";

                    case Constants.pressure_units.P_UNIT_MPa:
                        return "MPa";

                    case Constants.pressure_units.P_UNIT_osi:
                        return "ozf/in²";

                    case Constants.pressure_units.P_UNIT_Pa:
                        return "Pa";

                    case Constants.pressure_units.P_UNIT_psi:
                        return "psi";

                    case Constants.pressure_units.P_UNIT_torr:
                        return "torr";
                }
            }

            if( IsTemperatureUnit( mode ) )
            {
                // The five temperature members come back with the same spellings UnitToMC6Unit
                // accepts. This covers thermocouple and RTD temperature modes, not their
                // low-voltage counterparts.
                switch( (Constants.temperature_units) unit )
                {
                    case Constants.temperature_units.T_UNIT_DEG_C:
                        return "°C";

                    case Constants.temperature_units.T_UNIT_DEG_F:
                        return "°F";

                    case Constants.temperature_units.T_UNIT_DEG_REAMUR:
                        return "°Ré";

                    case Constants.temperature_units.T_UNIT_K:
                        return "K";

                    case Constants.temperature_units.T_UNIT_RANKINE:
                        return "°Ra";
                }
            }

            if( IsResistanceUnit( mode ) )
            {
                // Resistance modes, including the other-sensor ohms modes, decode only to "ohm" or
                // "kohm". The capitalised "Ohm" never comes back from here.
                switch( (Constants.resistance_units) unit )
                {
                    case Constants.resistance_units.R_UNIT_Ohm:
                        return "ohm";

                    case Constants.resistance_units.R_UNIT_kOhm:
                        return "kohm";
                }
            }

            if( IsFrequencyUnit( mode ) )
            {
                // The frequency table has no MHz entry, matching UnitToMC6Unit, which rejects
                // "MHz". The period units still reach microseconds through "1/MHz (µs)".
                switch( (Constants.frequency_units) unit )
                {
                    case Constants.frequency_units.FQ_UNIT_cph:
                        return "cph";

                    case Constants.frequency_units.FQ_UNIT_cpm:
                        return "cpm";

                    case Constants.frequency_units.FQ_UNIT_Hz:
                        return "Hz";

                    case Constants.frequency_units.FQ_UNIT_kHz:
                        return "kHz";

                    case Constants.frequency_units.FQ_UNIT_1_per_Hz:
                        return "1/Hz (s)";

                    case Constants.frequency_units.FQ_UNIT_1_per_kHz:
                        return "1/kHz (ms)";

                    case Constants.frequency_units.FQ_UNIT_1_per_MHz:
                        return "1/MHz (µs)";
                }
            }

            // Null means the combination was not recognised, not that the unit is empty. Callers
            // must null-check before using the string.
            return null;
        }

        //get full unit for rest of keys
        internal static string MC6UnitToUnit(int unit,
                                             Constants.keyed_value_quantities quantity)
        {
            // This overload uses the same string tables, but the family comes straight from a
            // keyed_value_quantities value instead of the port-mode predicates. Any quantity not
            // tested here, and any code not listed in its family's table, returns null. Changes to
            // a table should be mirrored in the mode-based overload so both give the same
            // spelling.
            if( quantity == Constants.keyed_value_quantities.CURRENT )
            {
                switch( (Constants.current_units) unit )
                {
                    case Constants.current_units.C_UNIT_uA:
                        return "µA";

                    case Constants.current_units.C_UNIT_mA:
                        return "mA";
                } //switch
            } //current

            if( quantity == Constants.keyed_value_quantities.VOLTAGE )
            {
                switch( (Constants.voltage_units) unit )
                {
                    case Constants.voltage_units.V_UNIT_V:
                        return "V";

                    case Constants.voltage_units.V_UNIT_mV:
                        return "mV";

                    case Constants.voltage_units.V_UNIT_uV:
                        return "µV";
                }
            } //voltage

            if( quantity == Constants.keyed_value_quantities.PRESSURE )
            {
                switch( (Constants.pressure_units) unit )
                {
                    case Constants.pressure_units.P_UNIT_at:
                        return "at";

                    case Constants.pressure_units.P_UNIT_atm:
                        return "atm";

                    case Constants.pressure_units.P_UNIT_bar:
                        return "bar";

                    case Constants.pressure_units.P_UNIT_cmH2O:
                        return "cmH2O";

                    case Constants.pressure_units.P_UNIT_cmH2O_at_4_deg_C:
                        return "cmH2O@4°C";

                    case Constants.pressure_units.P_UNIT_cmH2O_at_60_deg_F:
                        return "cmH2O@60°F";

                    case Constants.pressure_units.P_UNIT_cmH2O_at_68_deg_F:
                        return "cmH2O@68°F";

                    case Constants.pressure_units.P_UNIT_cmHg:
                        return "cmHg";

                    case Constants.pressure_units.P_UNIT_ftH2O:
                        return "ftH2O";

                    case Constants.pressure_units.P_UNIT_ftH2O_at_4_deg_C:
                        return "ftH2O@4°C";

                    case Constants.pressure_units.P_UNIT_ftH2O_at_60_deg_F:
                        return "ftH2O@60°F";

                    case Constants.pressure_units.P_UNIT_ftH2O_at_68_deg_F:
                        return "ftH2O@68°F";

                    case Constants.pressure_units.P_UNIT_gf_per_cm2:
                        return "gf/cm²";

                    case Constants.pressure_units.P_UNIT_hPa:
                        return "hPa";

                    case Constants.pressure_units.P_UNIT_inH2O:
                        return "inH2O";

                    case Constants.pressure_units.P_UNIT_inH2O_at_4_deg_C:
                        return "inH2O@4°C";

                    case Constants.pressure_units.P_UNIT_inH2O_at_60_deg_F:
                        return "inH2O@60°F";

                    case Constants.pressure_units.P_UNIT_inH2O_at_68_deg_F:
                        return "inH2O@68°F";

                    case Constants.pressure_units.P_UNIT_inHg:
                        return "inHg";

                    case Constants.pressure_units.P_UNIT_inHg_at_0_deg_C:
                        return "inHg@0°C";

                    case Constants.pressure_units.P_UNIT_iwc:
                        return "iwc";

                    case Constants.pressure_units.P_UNIT_kgf_per_cm2:
                        return "kgf/cm²";

                    case Constants.pressure_units.P_UNIT_kgf_per_m2:
                        return "kgf/m²";

                    case Constants.pressure_units.P_UNIT_kp_per_cm2:
                        return "kp/cm²";

                    case Constants.pressure_units.P_UNIT_kPa:
                        return "kPa";

                    case Constants.pressure_units.P_UNIT_lbf_per_ft2:
                        return "lbf/ft²";

                    case Constants.pressure_units.P_UNIT_mbar:
                        return "mbar";

                    case Constants.pressure_units.P_UNIT_mH2O:
                        return "mH2O";

                    case Constants.pressure_units.P_UNIT_mHg:
                        return "mHg";

                    case Constants.pressure_units.P_UNIT_mmH2O:
                        return "mmH2O";

                    case Constants.pressure_units.P_UNIT_mmH2O_at_4_deg_C:
                        return "mmH2O@4°C";

                    case Constants.pressure_units.P_UNIT_mmH2O_at_60_deg_F:
                        return "mmH2O@60°F";

                    case Constants.pressure_units.P_UNIT_mmH2O_at_68_deg_F:
                        return "mmH2O@68°F";

                    case Constants.pressure_units.P_UNIT_mmHg:
                        return "mmHg";

                    case Constants.pressure_units.P_UNIT_mmHg_at_0_deg_C:
                        return "mmHg@0°C";

                    case Constants.pressure_units.P_UNIT_MPa:
                        return "MPa";

                    case Constants.pressure_units.P_UNIT_osi:
                        return "ozf/in²";

                    case Constants.pressure_units.P_UNIT_Pa:
                        return "Pa";

                    case Constants.pressure_units.P_UNIT_psi:
                        return "psi";

                    case Constants.pressure_units.P_UNIT_torr:
                        return "torr";
                } //switch
            }

            // Three temperature quantities (RTD, thermocouple and generic) share one temperature
            // table. A code decodes the same whichever of them is given.
            if( quantity == Constants.keyed_value_quantities.RTD_TEMPERATURE ||
                quantity == Constants.keyed_value_quantities.TC_TEMPERATURE || quantity == Constants.keyed_value_quantities.TEMPERATURE )
            {
                switch( (Constants.temperature_units) unit )
                {
                    case Constants.temperature_units.T_UNIT_DEG_C:
                        return "°C";

                    case Constants.temperature_units.T_UNIT_DEG_F:
                        return "°F";

                    case Constants.temperature_units.T_UNIT_DEG_REAMUR:
                        return "°Ré";

                    case Constants.temperature_units.T_UNIT_K:
                        return "K";

                    case Constants.temperature_units.T_UNIT_RANKINE:
                        return "°Ra";
                } //switch
            } //RTD_TEMPERATURE || TC_TEMPERATURE

            if( quantity == Constants.keyed_value_quantities.RESISTANCE )
            {
                // Resistance codes from this quantity decode exactly as they do under the
                // resistance port modes.
                switch( (Constants.resistance_units) unit )
                {
                    case Constants.resistance_units.R_UNIT_Ohm:
                        return "ohm";

                    case Constants.resistance_units.R_UNIT_kOhm:
                        return "kohm";
                }
            } //resistance

            if( quantity == Constants.keyed_value_quantities.FREQUENCY )
            {
                // The frequency table matches the mode-based overload entry for entry, pulse-rate
                // and period units included.
                switch( (Constants.frequency_units) unit )
                {
                    case Constants.frequency_units.FQ_UNIT_cph:
                        return "cph";

                    case Constants.frequency_units.FQ_UNIT_cpm:
                        return "cpm";

                    case Constants.frequency_units.FQ_UNIT_Hz:
                        return "Hz";

                    case Constants.frequency_units.FQ_UNIT_kHz:
                        return "kHz";

                    case Constants.frequency_units.FQ_UNIT_1_per_Hz:
                        return "1/Hz (s)";

                    case Constants.frequency_units.FQ_UNIT_1_per_kHz:
                        return "1/kHz (ms)";

                    case Constants.frequency_units.FQ_UNIT_1_per_MHz:
                        return "1/MHz (µs)";
                }
            } //freq

            // Null for any quantity outside the tested ones or any code outside the chosen
            // family's table.
            return null;
        }

        #region Unit detection

        /// <summary>
        /// String membership test for the current family. It is true only for "µA" and "mA", the
        /// two spellings UnitToMC6Unit maps, and false for "A" and for null.
        /// </summary>
        internal static bool IsCurrentUnit(string sUnit)
        {
            if( sUnit == "µA" )
                return true;

            if( sUnit == "mA" )
                return true;

            return false;
        }

        /// <summary>
        /// True for the six current port modes, which are the same set that routes the mode-based
        /// MC6UnitToUnit to the current table.
        /// </summary>
        internal static bool IsCurrentUnit(Constants.function_port_modes mode)
        {
            switch( mode )
            {
                case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_E:
                case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_ON_E:
                case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_HART_E:
                case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_FIELDBUS_E:
                case Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET:
                case Constants.function_port_modes.FPM_GENERATE_CURRENT_SINK_ET:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True for "V", "mV" and "µV", each of which UnitToMC6Unit maps to a voltage code. False
        /// for "V (AC)", which that method rejects, and for null.
        /// </summary>
        internal static bool IsVoltageUnit(string sUnit)
        {
            if( sUnit == "V" )
                return true;

            if( sUnit == "mV" )
                return true;

            if( sUnit == "µV" )
                return true;

            return false;
        }

        /// <summary>
        /// Besides plain voltage measuring and generating, this includes the TC1 generate and the
        /// TC1/TC2 measure low-voltage modes. Each comes in zero-degree, internal, manual and
        /// external RTD1 or RTD2 reference-junction variants.
        /// </summary>
        internal static bool IsVoltageUnit(Constants.function_port_modes mode)
        {
            switch( mode )
            {
                case Constants.function_port_modes.FPM_MEASURE_VOLTAGE_E:
                case Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD2_RJ_ET:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lists absolute, gauge and differential variants for internal modules 1–6 and external
        /// modules 1–12, the environment barometer, and controller channels 1–4 in both
        /// measure-only and control-and-measure forms. Any pressure mode not listed here decodes to
        /// null in MC6UnitToUnit.
        /// </summary>
        internal static bool IsPressureUnit(Constants.function_port_modes mode)
        {
            switch( mode )
            {
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT3_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT3_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT3_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT4_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT4_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT4_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT5_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT5_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT5_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT6_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT6_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT6_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT1_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT1_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT1_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT2_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT2_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT2_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT3_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT3_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT3_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT4_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT4_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT4_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT5_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT5_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT5_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT6_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT6_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT6_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT7_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT7_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT7_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT8_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT8_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT8_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT9_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT9_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT9_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT10_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT10_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT10_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT11_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT11_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT11_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT12_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT12_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT12_P:
                case Constants.function_port_modes.FPM_MEASURE_ENVIRONMENT_BAROMETER_ENV:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL1:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL1:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL1:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL1:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL1:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL1:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL2:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL2:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL2:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL2:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL2:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL2:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL3:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL3:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL3:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL3:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL3:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL3:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL4:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL4:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL4:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL4:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL4:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL4:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Covers RTD simulation on channel 1 and TC1 simulation in five reference-junction
        /// variants. It also covers TC1 and TC2 measuring, RTD measuring on channel 1, channel 2
        /// and channel 2 multiplexer ports 1–8, and controller temperature channels 1–4.
        /// Thermocouple low-voltage modes are excluded because IsVoltageUnit claims them.
        /// </summary>
        internal static bool IsTemperatureUnit(Constants.function_port_modes mode)
        {
            switch( mode )
            {
                case Constants.function_port_modes.FPM_SIMULATE_RTD_CH1_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT3_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT4_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT5_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT6_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT7_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT8_ET:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL1:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL2:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL2:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL3:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL3:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL4:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL4:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True for "Ohm", "ohm" and "kohm". UnitToMC6Unit maps only "ohm" and "kohm", so a true
        /// result here does not guarantee that the string converts; "Ohm" yields int.MinValue
        /// there.
        /// </summary>
        internal static bool IsResistanceUnit(string sUnit)
        {
            if( sUnit == "Ohm" )
                return true;

            if( sUnit == "ohm" )
                return true;

            if( sUnit == "kohm" )
                return true;

            return false;
        }

        /// <summary>
        /// Covers plain resistance and other-sensor ohms modes: simulation on channel 1, and
        /// measuring on channel 1, channel 2 and channel 2 multiplexer ports 1–8.
        /// </summary>
        internal static bool IsResistanceUnit(Constants.function_port_modes mode)
        {
            switch( mode )
            {
                case Constants.function_port_modes.FPM_SIMULATE_RESISTANCE_CH1_ET:
                case Constants.function_port_modes.FPM_SIMULATE_OTHER_SENSOR_OHMS_CH1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT3_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT4_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT5_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT6_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT7_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT8_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH1_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT1_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT2_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT3_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT4_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT5_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT6_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT7_ET:
                case Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT8_ET:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pulse-counting and pulse-generating modes count as frequency, so their codes decode
        /// through the frequency table, which includes "cph" and "cpm".
        /// </summary>
        internal static bool IsFrequencyUnit(Constants.function_port_modes mode)
        {
            switch( mode )
            {
                case Constants.function_port_modes.FPM_MEASURE_FREQUENCY_E:
                case Constants.function_port_modes.FPM_COUNT_RISING_PULSES_E:
                case Constants.function_port_modes.FPM_COUNT_FALLING_PULSES_E:
                case Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:
                case Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_PULSES_ET:
                case Constants.function_port_modes.FPM_GENERATE_POSITIVE_PULSES_ET:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True for eight spellings, including "MHz". UnitToMC6Unit throws BA_UNKNOWN_UNIT for
        /// "MHz" but maps the other seven, so a true result does not by itself mean the string
        /// converts.
        /// </summary>
        internal static bool IsFrequencyUnit(string sUnit)
        {
            if( sUnit == "Hz" )
                return true;

            if( sUnit == "kHz" )
                return true;

            if( sUnit == "MHz" )
                return true;

            if( sUnit == "cpm" )
                return true;

            if( sUnit == "cph" )
                return true;

            if( sUnit == "1/Hz (s)" )
                return true;

            if( sUnit == "1/kHz (ms)" )
                return true;

            if( sUnit == "1/MHz (µs)" )
                return true;

            return false;
        }

        #endregion Unit detection

        #region Asset and cal point intervals

        /// <summary>
        /// Reverse of the interval cases in UnitToMC6Unit. It always answers in lower case, for
        /// example CIU_WEEKS → "week", so an upper-case input string does not survive a round trip
        /// unchanged.
        /// </summary>
        internal static string MC6TimeUnitToUnit(Constants.calibration_interval_units ciu)
        {
            switch( ciu )
            {
                case Constants.calibration_interval_units.CIU_DAYS: return "day";
                case Constants.calibration_interval_units.CIU_WEEKS: return "week";
                case Constants.calibration_interval_units.CIU_MONTHS: return "month";
                case Constants.calibration_interval_units.CIU_YEARS: return "year";

            }
            // Any value outside the four listed members, including an arbitrary int cast to the
            // enum, throws with the parameter name "ciu" rather than returning null as the other
            // reverse lookups do.
            throw new ArgumentOutOfRangeException( "ciu" );
        }

        #endregion Asset and cal point intervals

        #region Unit conversions

        //only give in numeric
        internal static float Convert_kPa_ToBar(float kPa)
        {
            // One kPa is 0.01 bar, so 250 kPa gives 2.5 bar. There is no range check; negative,
            // infinite and NaN inputs pass straight through the multiplication.
            return kPa*0.01f;
        }

        internal static float Convert_kPa_ToPSI(float kPa)
        {
            // The float factor keeps about seven significant digits. 100 kPa gives 14.503774 psi,
            // and 1000 kPa gives about 145.03774 psi, which rounds to 145.0377 at single
            // precision.
            return kPa*0.14503774f;
        }

        internal static float Convert_degC_To_degF(float c)
        {
            // Multiplies by 9, divides by 5, then adds 32. 100 °C gives 212 °F, 0 gives 32, and
            // -40 gives -40. The result is a plain float with no rounding beyond single precision.
            return (c*9f/5f) + 32f;
        }
        #endregion Unit conversions
    }
}
