/*
 * Turns one as-found and one as-left calibration RESULT into Repeat records on a Result.
 * CreateResultFromData is the entry point: it picks the transmitter or switch builder for each
 * phase, appends the repeats as-found first, and then copies the as-found input and output ranges
 * onto the instrument. The builders take each point's resolution from the instrument's calibration
 * procedure when it fits the data, and otherwise from fixed rounding. Units codes are mapped to
 * Celsius values and unit strings, and GetPhaseCount counts repeats by phase.
 */
using System;
using System.Collections.Generic;
using BxCommonInterface;
using Fcintf_wrapper;
using BxDriverFCINTF.FCINTF;

namespace BxDriverFCINTF
{
    /// <summary>
    /// Holds no state; each method works only on its arguments.
    /// </summary>
    public static class ResultDataHandler
    {
        /// <summary>
        /// For each side, Results is used first and SwitchResults only when Results is null; a side
        /// with both null adds no repeat. A data kind that does not match ResultType throws
        /// NotSupportedException. Because as-found is handled first, an as-left failure leaves the
        /// as-found repeat already added.
        /// </summary>
        public static void CreateResultFromData(
            Result result,
            string pszwDeviceTag,
            string pszwDeviceSerialNum,
            string pszwTechnician,
            string pszwServiceNote,
            string pszwCalManufacurer,
            string pszwCalModel,
            string pszwCalSerialNum,
            RESULT pAsFound,
            RESULT pAsLeft)
        {
            // Reused for both phases; each value is appended before it is overwritten.
            Repeat repeat = null;
            if (pAsFound.Results != null)
            {
                if (pAsFound.ResultType == TESTTTYPE.FCIR_XMTR)
                {
                    repeat = CreateRepeatXmtr(result, pAsFound.Results, pszwTechnician, pszwServiceNote, pszwCalManufacurer, pszwCalModel, pszwCalSerialNum, false);
                }
                else
                {
                    throw new NotSupportedException();
                }
                result.Repeats.Add(repeat);
            }
            else if (pAsFound.SwitchResults != null)
            {
                if (pAsFound.ResultType == TESTTTYPE.FCIR_SWITCH)
                {
                    repeat = CreateRepeatSwitch(result, pAsFound.SwitchResults, pszwTechnician, pszwServiceNote, pszwCalManufacurer, pszwCalModel, pszwCalSerialNum, false);
                }
                else
                {
                    throw new NotSupportedException();
                }
                result.Repeats.Add(repeat);
            }
            // Runs after the as-found block, so when both sides exist Repeats is ordered as-found,
            // then as-left.
            if (pAsLeft.Results != null)
            {
                if (pAsLeft.ResultType == TESTTTYPE.FCIR_XMTR)
                {
                    repeat = CreateRepeatXmtr(result, pAsLeft.Results, pszwTechnician, pszwServiceNote, pszwCalManufacurer, pszwCalModel, pszwCalSerialNum, true);
                }
                else
                {
                    throw new NotSupportedException();
                }
                result.Repeats.Add(repeat);
            }
            else if (pAsLeft.SwitchResults != null)
            {
                if (pAsLeft.ResultType == TESTTTYPE.FCIR_SWITCH)
                {
                    repeat = CreateRepeatSwitch(result, pAsLeft.SwitchResults, pszwTechnician, pszwServiceNote, pszwCalManufacurer, pszwCalModel, pszwCalSerialNum, true);
                }
                else
                {
                    throw new NotSupportedException();
                }
                result.Repeats.Add(repeat);
            }
            // Ranges come only from the as-found data and are set only after both repeats are
            // built. CreateRepeatXmtr above therefore derived its nominal points from the
            // instrument's earlier ranges, and moving this block first would change those
            // resolutions.
            if (pAsFound.Results != null)
            {
                // The cast yields null for a null Instrument, which this check skips, but throws
                // InvalidCastException for another instrument type. A unit code that
                // GetUnitFromFcintfUnit does not list throws CommunicationException after Low and
                // High, with the repeats already added.
                if (((InstrumentXmtr)result.Instrument) != null && ((InstrumentXmtr)result.Instrument).Input != null)
                {
                    ((InstrumentXmtr)result.Instrument).Input.Low = new Value(Value.Round(pAsFound.Results.dInputLowerRangeValue, 5));
                    ((InstrumentXmtr)result.Instrument).Input.High = new Value(Value.Round(pAsFound.Results.dInputUpperRangeValue, 5));
                    ((InstrumentXmtr)result.Instrument).Input.Unit = new Unit(GetUnitFromFcintfUnit(pAsFound.Results.nInputRangeUnits));
                }
                if (((InstrumentXmtr)result.Instrument) != null && ((InstrumentXmtr)result.Instrument).Output != null)
                {
                    ((InstrumentXmtr)result.Instrument).Output.Low = new Value(Value.Round(pAsFound.Results.dOutputLowerRangeValue, 5));
                    ((InstrumentXmtr)result.Instrument).Output.High = new Value(Value.Round(pAsFound.Results.dOutputUpperRangeValue, 5));
                    ((InstrumentXmtr)result.Instrument).Output.Unit = new Unit(GetUnitFromFcintfUnit(pAsFound.Results.nOutputRangeUnits));
                }
            }
        }

        /// <summary>
        /// Builds one point per test point, reading adInput and adOutput at indexes 0 to
        /// nNumberOfTestPoints−1, so both arrays must hold at least that many entries.
        /// </summary>
        private static Repeat CreateRepeatXmtr(Result CIresult, RESULT_PROPORTIONAL resultData, string pszwTechnician, string pszwServiceNote, string pszwCalManufacurer, string pszwCalModel, string pszwCalSerialNum, bool asLeftResult)
        {
            Repeat repeat = new Repeat();
            for (int i = 0; i < resultData.nNumberOfTestPoints; i++)
            {
                ResultPointXmtr resultPoint = new ResultPointXmtr();
                // Procedure resolutions are used only when TestPoints has exactly as many entries
                // as the data, because TestPoints[i] is read with the same index. Any mismatch
                // falls through to the fixed rounding below.
                if (CIresult != null && CIresult.Instrument != null &&
                    ((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure != null && ((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.TestPoints != null &&
                    ((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.TestPoints.Count == resultData.nNumberOfTestPoints)
                {
                    // With points on the output, the output's resolution follows the nominal point
                    // and the input gets ErrorResolution. The else branch swaps these roles.
                    if (((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.TestPointsOnOutput)
                    {
                        resultPoint.InputValue = new Value(resultData.adInput[i], (int)((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.ErrorResolution);
                        // The nominal output is Low + Span × point reading, with the reading taken
                        // as a fraction of span: Low 4, Span 16 and reading 0.25 give 8. Only its
                        // Resolution, after the test point's significant numbers are applied, is
                        // used to format the measured output.
                        Value calcVal = new Value(((InstrumentXmtr)CIresult.Instrument).Output.Span.Reading * ((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.TestPoints[i].Value.Reading + ((InstrumentXmtr)CIresult.Instrument).Output.Low.Reading);
                        calcVal.SetSignificantNumbers(((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.TestPoints[i].Value.SignificantNumbers);
                        resultPoint.OutputValue = new Value(resultData.adOutput[i], calcVal.Resolution);
                    }
                    else
                    {
                        // Same derivation on the input range: Low 0, Span 100 and reading 0.5 give
                        // 50.
                        Value calcVal = new Value(((InstrumentXmtr)CIresult.Instrument).Input.Span.Reading * ((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.TestPoints[i].Value.Reading + ((InstrumentXmtr)CIresult.Instrument).Input.Low.Reading);
                        calcVal.SetSignificantNumbers(((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.TestPoints[i].Value.SignificantNumbers);
                        resultPoint.InputValue = new Value(resultData.adInput[i], calcVal.Resolution);
                        resultPoint.OutputValue = new Value(resultData.adOutput[i], (int)((InstrumentXmtr)CIresult.Instrument).CalibrationProcedure.ErrorResolution);
                    }
                }
                else
                {
                    // Without a matching procedure, each value goes through Value.Round with 5 and
                    // its significant numbers are then capped at 6.
                    resultPoint.InputValue = new Value(Value.Round(resultData.adInput[i], 5));
                    if (resultPoint.InputValue.SignificantNumbers > 6)
                    {
                        resultPoint.InputValue.SetSignificantNumbers(6);
                    }
                    resultPoint.OutputValue = new Value(Value.Round(resultData.adOutput[i], 5));
                    if (resultPoint.OutputValue.SignificantNumbers > 6)
                    {
                        resultPoint.OutputValue.SetSignificantNumbers(6);
                    }
                }

                // Two separate Calibrator objects with the same data go to the input and output
                // lists, so the lists share no instance.
                Calibrator calc = new Calibrator();
                calc.Manufacturer = pszwCalManufacurer;
                calc.Model = pszwCalModel;
                calc.SerialNumber = pszwCalSerialNum;
                resultPoint.InputCalibrator.Add(calc);
                Calibrator calc2 = new Calibrator();
                calc2.Manufacturer = pszwCalManufacurer;
                calc2.Model = pszwCalModel;
                calc2.SerialNumber = pszwCalSerialNum;
                resultPoint.OutputCalibrator.Add(calc2);

                repeat.Points.Add(resultPoint);
            }

            repeat.CalibrationDate = resultData.TestDate;
            if (!asLeftResult)
            {
                repeat.Phase = Repeat.Phases.AsFound;
            }
            else
            {
                repeat.Phase = Repeat.Phases.AsLeft;
            }
            repeat.CalibratedBy = pszwTechnician;
            repeat.Note = pszwServiceNote;
            // Ambient temperature is stored in Celsius with 2 passed as resolution. An ambient
            // unit other than °C, °F, °R or K becomes 0.0.
            repeat.EnvironmentTemperature = new Value(ConvertTemperatureUnitToCelsius(resultData.dAmbientTemperature, resultData.nAmbientTemperatureUnits), 2);
            // The remaining environment and module readings are NaN because no field of resultData
            // feeds them.
            repeat.DeviceTemperature = new Value(double.NaN);
            repeat.EnvironmentHumidity = new Value(double.NaN);
            repeat.EnvironmentPressure = new Value(double.NaN);
            repeat.EnvironmentTemperature2 = new Value(double.NaN);
            repeat.InputModuleTemperature = new Value(double.NaN);
            repeat.OutputModuleTemperature = new Value(double.NaN);
            return repeat;
        }

        /// <summary>
        /// Builds a single switch point: the trip value always, and the reset value only when
        /// bResetTested equals 1. Any other value leaves ResetValue and ResetCalibrator unset.
        /// </summary>
        private static Repeat CreateRepeatSwitch(Result CIresult, RESULT_SWITCH resultData, string pszwTechnician, string pszwServiceNote, string pszwCalManufacurer, string pszwCalModel, string pszwCalSerialNum, bool asLeftResult)
        {
            Repeat repeat = new Repeat();

            ResultPointSwitch resultPoint = new ResultPointSwitch();
            // Only CIresult and Instrument are checked; the cast to InstrumentSwitch throws
            // InvalidCastException for another instrument type.
            if (CIresult != null && CIresult.Instrument != null)
            {
                resultPoint.SetValue = new Value(resultData.rTripPoint, (int)((InstrumentSwitch)CIresult.Instrument).CalibrationProcedure.ErrorResolution);
            }
            else
            {
                // Without an instrument, the trip value gets 5 as resolution and at most 6
                // significant numbers; the reset value below follows the same rule.
                resultPoint.SetValue = new Value(resultData.rTripPoint, 5);
                if (resultPoint.SetValue.SignificantNumbers > 6)
                {
                    resultPoint.SetValue.SetSignificantNumbers(6);
                }
            }

            Calibrator calc = new Calibrator();
            calc.Manufacturer = pszwCalManufacurer;
            calc.Model = pszwCalModel;
            calc.SerialNumber = pszwCalSerialNum;
            resultPoint.SetCalibrator.Add(calc);

            if (resultData.bResetTested == 1)
            {
                if (CIresult != null && CIresult.Instrument != null)
                {
                    resultPoint.ResetValue = new Value(resultData.rResetPoint, (int)((InstrumentSwitch)CIresult.Instrument).CalibrationProcedure.ErrorResolution);
                }
                else
                {
                    resultPoint.ResetValue = new Value(resultData.rResetPoint, 5);
                    if (resultPoint.ResetValue.SignificantNumbers > 6)
                    {
                        resultPoint.ResetValue.SetSignificantNumbers(6);
                    }
                }

                Calibrator calc2 = new Calibrator();
                calc2.Manufacturer = pszwCalManufacurer;
                calc2.Model = pszwCalModel;
                calc2.SerialNumber = pszwCalSerialNum;
                resultPoint.ResetCalibrator.Add(calc2);
            }

            repeat.Points.Add(resultPoint);
            
            repeat.CalibrationDate = resultData.TestDate;
            if (!asLeftResult)
            {
                repeat.Phase = Repeat.Phases.AsFound;
            }
            else
            {
                repeat.Phase = Repeat.Phases.AsLeft;
            }
            repeat.CalibratedBy = pszwTechnician;
            repeat.Note = pszwServiceNote;
            // Unlike the transmitter path, no ambient temperature is read here, so every
            // environment and module value is NaN.
            repeat.EnvironmentTemperature = new Value(double.NaN);
            repeat.DeviceTemperature = new Value(double.NaN);
            repeat.EnvironmentHumidity = new Value(double.NaN);
            repeat.EnvironmentPressure = new Value(double.NaN);
            repeat.EnvironmentTemperature2 = new Value(double.NaN);
            repeat.InputModuleTemperature = new Value(double.NaN);
            repeat.OutputModuleTemperature = new Value(double.NaN);
            return repeat;
        }

        /// <summary>
        /// Counts repeats in one phase: AsLeft when asLeft is true, otherwise AsFound, and repeats
        /// in any other phase are never counted. For [AsFound, AsLeft, AsLeft] with asLeft true it
        /// returns 2; a null list throws NullReferenceException.
        /// </summary>
        public static int GetPhaseCount(List<Repeat> repeats, bool asLeft)
        {
            int count = 0;
            foreach (Repeat r in repeats)
            {
                if (!asLeft)
                {
                    if (r.Phase == Repeat.Phases.AsFound)
                    {
                        count++;
                    }
                }
                else
                {
                    if (r.Phase == Repeat.Phases.AsLeft)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Converts a reading to Celsius by its Units code: 212 °F gives (212−32)×5/9 = 100, 671.67
        /// °R gives 100, and 373.15 K gives 100.
        /// </summary>
        static private double ConvertTemperatureUnitToCelsius(double value, int unit)
        {
            switch (unit)
            {
                case (int)Units.UNIT_DEGC:
                    return value;
                case (int)Units.UNIT_DEGF:
                    return (value - 32.0) * 5.0 / 9.0;
                case (int)Units.UNIT_DEGR:
                    return (value - 491.67) * 5.0 / 9.0;
                case (int)Units.UNIT_KELVIN:
                    return value - 273.15;
                default:
                    // Any other code returns 0.0 rather than throwing.
                    return 0.0;
            }
        }

        /// <summary>
        /// Maps a Units code to the string passed to new Unit. Only electrical, pressure and
        /// temperature codes and the day code are listed.
        /// </summary>
        static private string GetUnitFromFcintfUnit(int unit)
        {
            switch (unit)
            {
                case (int)Units.UNIT_MV:
                    return "mV";
                case (int)Units.UNIT_V:
                    return "V";
                case (int)Units.UNIT_MA:
                    return "mA";
                case (int)Units.UNIT_HZ:
                    return "Hz";
                case (int)Units.UNIT_OHM:
                    return "ohm";
                case (int)Units.UNIT_KOHM:
                    return "kohm";
                case (int)Units.UNIT_PSI:
                    return "psi";
                case (int)Units.UNIT_PA:
                    return "Pa";
                case (int)Units.UNIT_KPA:
                    return "kPa";
                case (int)Units.UNIT_MPA:
                    return "MPa";
                case (int)Units.UNIT_MBAR:
                    return "mbar";
                case (int)Units.UNIT_BAR:
                    return "bar";
                case (int)Units.UNIT_MMH2O:
                    return "mmH2O";
                case (int)Units.UNIT_MMHG:
                    return "mmHg";
                case (int)Units.UNIT_INHG:
                    return "inHg";
                case (int)Units.UNIT_INH2O:
                    return "inH2O";
                case (int)Units.UNIT_FTH2O:
                    return "ftH2O";
                case (int)Units.UNIT_TORR:
                    return "torr";
                case (int)Units.UNIT_ATM:
                    return "atm";
                case (int)Units.UNIT_MMH2O_4DEGC:
                    return "mmH2O@4°C";
                case (int)Units.UNIT_INH2O_4DEGC:
                    return "inH2O@4°C";
                case (int)Units.UNIT_INH2O_60DEGF:
                    return "inH2O@60°F";
                case (int)Units.UNIT_DEGC:
                    return "°C";
                case (int)Units.UNIT_DEGF:
                    return "°F";
                case (int)Units.UNIT_KELVIN:
                    return "K";
                case (int)Units.UNIT_DEGR:
                    return "°Ra";
                case (int)Units.UNIT_DAY:
                    return "DAY";
                default:
                    // Every other code, such as flow or mass units, throws CommunicationException
                    // with WrongData.
                    throw new CommunicationException(ComStatus.WrongData);
            }
        }
    }
}
