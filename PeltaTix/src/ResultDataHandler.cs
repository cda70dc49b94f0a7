/*
 * Converts a calibrator's stored contents into the list items and detail objects used by the rest
 * of the program. CreateResultsList walks the result chain start points and the uncalibrated
 * instruments in a CalibratorContents. It returns one ResultListItem for each start point that has
 * an instrument and one for each uncalibrated instrument. CreateCalibrationResult takes one of
 * those items back, looks up its instrument or result by path and key, and builds a Result with
 * one Repeat per chain member and one point per input reading. Unit conversions, user names and
 * saved module data are fetched through CommHandler on the given UsbPort while the Result is
 * built. GetFullCalibratorObject, GetSpecs and FillSpecsData describe each module and its accuracy
 * ranges, and CreateReadablePlantPath builds the display path for both entry points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxCommonInterface;
using PeltaTix.DataTransfer;
using PeltaTix.MC4Data;
using PeltaTix.MC4Data.Constants;
using PeltaTix.Helpers;


namespace PeltaTix
{
    /// <summary>
    /// Holds only constants and static methods, so calls need no setup and can come in any order;
    /// every CommHandler call made here receives the UsbPort argument passed in by the caller.
    /// </summary>
    internal sealed class ResultDataHandler
    {
		/// <summary>
		/// These are the resolutions passed with each Value built for a repeat's environment and
		/// device readings: pressure and RJ temperature carry 2, the temperatures and humidity
		/// carry 1. Changing one changes only the resolution stored with that reading, not the
		/// number read.
		/// </summary>
		private const int _envTempResolution = 1;
		private const int _envPresResolution = 2;
		private const int _envHumidityResolution = 1;
		private const int _moduleTempResolution = 1;
		private const int _deviceTempResolution = 1;
		private const int _rjTempResolution = 2;

        /// <summary>
        /// Result items come first, in the order GetResultChainStartPoints yields them, and
        /// uncalibrated instruments follow. The separator, '/' unless another is given, is used
        /// both to build PositionPath and as PositionPathSeparator on every item.
        /// </summary>
        internal static ResultListItem[] CreateResultsList(CalibratorContents calContents, char plantPathSeparator = '/')
        {
            var resList = new List<ResultListItem>();

            var resultStartPoints = calContents.GetResultChainStartPoints();
            foreach (ContentsItemResult resStartRead in resultStartPoints)
            {
                ResultListItem resLi;

                // The summary has one entry per chain member, with pass/fail and as-found/as-left
                // read from the member's file key and its time converted from the stored Unix
                // seconds.
                var repeatSummary = new List<RepeatListItem>();
                var resultChain = calContents.GetResultChain(resStartRead);
                foreach (var subresult in resultChain)
                {
                    repeatSummary.Add(
                        new RepeatListItem(
                            File.IsResultFailed(subresult.FileKey) ? PassedFailedStatuses.Failed : PassedFailedStatuses.Passed,
                            File.IsResultAsLeft(subresult.FileKey) ? Repeat.Phases.AsLeft : Repeat.Phases.AsFound,
                            Conv.UnixSecondsToDateTime(
                                subresult.Result.ResultGeneralInfo.calibration_date_time)));
                }

                // The start point's own file status is only a fallback, and it stays in effect
                // only when the chain is empty.
                PassedFailedStatuses pfs = File.IsResultFailed(resStartRead.FileKey)
                    ? PassedFailedStatuses.Failed
                    : PassedFailedStatuses.Passed;

                if (repeatSummary.Any())
                {
                    // Otherwise the newest repeat decides. Take repeats at 10:00 (Failed, as
                    // found) and 10:30 (Passed, as left): the item shows Passed even if the start
                    // point's file is marked failed. OrderByDescending is stable, so on equal
                    // times the one earliest in chain order wins.
                    pfs = repeatSummary.OrderByDescending(r => r.Time).First().Status;
                }

                var rezInstrument = calContents.GetInstrumentForResult(resStartRead);
                // A start point with no matching instrument is left out of the list, although its
                // chain has already been read.
                if (rezInstrument != null)
                {
                    // The date shown is the start point's calibration time, while the status comes
                    // from the newest repeat, so the two can belong to different repeats. The
                    // version pairs the instrument version with whether the linked instrument is
                    // the original.
                    resLi = new ResultListItem(rezInstrument.Instrument.PositionID, rezInstrument.Instrument.DeviceID,
                        rezInstrument.Instrument.FunctionName,
                        Conv.UnixSecondsToDateTime(resStartRead.Result.ResultGeneralInfo.calibration_date_time), pfs, repeatSummary,
                        resStartRead.Path, resStartRead.FileKey, rezInstrument.OriginalInstrumentFileKey)
                        {
                            InstrumentVersion =
                                new InstrumentVersion(rezInstrument.InstrumentVersion,
                                                      rezInstrument.IsOriginalInstrument()),
                            PositionPath = CreateReadablePlantPath(resStartRead.Path, plantPathSeparator),
                            PositionPathSeparator = plantPathSeparator
                        };
                    resList.Add(resLi);
                }
            }

            // Instruments that have no results are appended after all result items.
            var uncalibratedInstruments = calContents.GetUncalibratedInstruments();
            foreach (ContentsItemInstrument u in uncalibratedInstruments)
            {
                // A missing original key is filled with the instrument's own key. This writes into
                // the item object returned by GetUncalibratedInstruments, not only into the list
                // entry built below.
                if (u.OriginalInstrumentFileKey == null)
                    u.OriginalInstrumentFileKey = u.FileKey;

                // With no calibration, the date is DateTime.MinValue, the status NotAvailable, the
                // repeat list empty and the instrument version 0. The NotAvailable status is what
                // separates these items from result items.
                var resli = new ResultListItem(u.Instrument.PositionID, u.Instrument.DeviceID, u.Instrument.FunctionName,
                    DateTime.MinValue, PassedFailedStatuses.NotAvailable, new List<RepeatListItem>(), u.Path, u.FileKey,
                    u.OriginalInstrumentFileKey)
                {
                    InstrumentVersion = new InstrumentVersion(0, u.IsOriginalInstrument()),
                    PositionPath = CreateReadablePlantPath(u.Path, plantPathSeparator),
                    PositionPathSeparator = plantPathSeparator
                };
                resList.Add(resli);
            }

            return resList.ToArray();
        }

        /// <summary>
        /// Items named "cal" or "data" are dropped from the display path. Every kept item has all
        /// leading '!' characters trimmed and its UTF-8 bytes passed through Conv.UnMangleFileName.
        /// A separator is written before an item only once something has already been written, so
        /// leading dropped items leave no separator: items cal, data, Area, Pump with '/' give the
        /// unmangled Area and Pump joined as Area/Pump.
        /// </summary>
        internal static string CreateReadablePlantPath(string fullpath, char plantPathSeparator)
        {
            string[] pathItems = Util.SplitPlantPath(fullpath);

            string npath = "";
            foreach (string item in pathItems)
            {
                if (npath != "")
                    npath += plantPathSeparator;
                if (item != "cal" && item != "data")
                    npath += Conv.UnMangleFileName(System.Text.Encoding.UTF8.GetBytes(item.TrimStart('!')));
            }

            return npath;
        }

        /// <summary>
        /// Builds the detail Result for one list item. A key that links to an instrument yields a
        /// Result holding only the instrument and its path, with no repeats. Any other key is
        /// treated as a result, and its chain supplies the repeats. Exceptions from the lookups and
        /// from CommHandler reach the caller, except the missing-module status handled per point.
        /// </summary>
        internal static Result CreateCalibrationResult(UsbPort usbPort, CalibratorContents calContents, ResultListItem rli, char plantPathSeparator = '/')
        {
            var res = new Result();

            if (File.LinkTypeIsInstrument(rli.Key))
            {
                // Instrument items need no result lookup; the instrument found by path and key is
                // converted as it stands.
                ContentsItemInstrument ci = calContents.GetInstrument(rli.Path, rli.Key);
                res.Instrument = InstrumentDataHandler.CreateInstrumentFromMC4Instr(usbPort, ci.Instrument, true);
                res.Instrument.PositionPath = CreateReadablePlantPath(rli.Path, plantPathSeparator);
                res.Instrument.PositionPathSeparator = plantPathSeparator;

            }
            else
            {
                ContentsItemResult cr = calContents.GetResult(rli.Path, rli.Key);
                // InstrumentKey combines the item's path with the result's link to its newest
                // instrument. The instrument converted just below is the one
                // GetInstrumentForResult returns for this result.
                res.InstrumentKey = Util.CreateInstrumentKey(rli.Path, cr.Result.LinkNewestInstrument);
                ContentsItemInstrument ci = calContents.GetInstrumentForResult(cr);

                // ci's input and output setup blocks are also used for every unit conversion in
                // the point loop, so this lookup must come before that loop.
                res.Instrument = InstrumentDataHandler.CreateInstrumentFromMC4Instr(usbPort, ci.Instrument, true);
                res.Instrument.PositionPath = CreateReadablePlantPath(rli.Path, plantPathSeparator);
                res.Instrument.PositionPathSeparator = plantPathSeparator;

                // Each chain member becomes one Repeat, and the Repeats are added to the Result in
                // chain order.
                var resultChain = calContents.GetResultChain(cr);
                foreach (var subresult in resultChain)
                {
                    Repeat rep = new Repeat();

                    // A member's phase comes from its file key alone, in the same way as in the
                    // list summary.
                    if (!File.IsResultAsLeft(subresult.FileKey))
                        rep.Phase = Repeat.Phases.AsFound;
                    else
                        rep.Phase = Repeat.Phases.AsLeft;

                    rep.Note = Conv.UTF8ToUnicode(subresult.Result.CalibrationRemark);
                    rep.EnvironmentTemperature = new Value(subresult.Result.ResultGeneralInfo.enviroment_temperature.ToFloat(), _envTempResolution);
                    // No second environment temperature is stored, so it is set to NaN with no
                    // resolution argument.
                    rep.EnvironmentTemperature2 = new Value(double.NaN);
                    rep.EnvironmentPressure = new Value(subresult.Result.ResultGeneralInfo.environment_pressure, _envPresResolution);
                    // Humidity is cast to float before it is wrapped, the same type the ToFloat
                    // readings above produce.
                    rep.EnvironmentHumidity = new Value((float)subresult.Result.ResultGeneralInfo.enviroment_humidity, _envHumidityResolution);
                    rep.DeviceTemperature = new Value(subresult.Result.ResultGeneralInfo.device_temperature.ToFloat(), _deviceTempResolution);
                    rep.InputModuleTemperature = new Value(subresult.Result.ResultGeneralInfo.input_module_temperature.ToFloat(), _moduleTempResolution);
                    rep.OutputModuleTemperature = new Value(subresult.Result.ResultGeneralInfo.output_module_temperature.ToFloat(), _moduleTempResolution);

                    // Artemis stores RJ temperature for either input or output but not both
                    if (res.Instrument is InstrumentXmtr)
                    {
                        // For a transmitter, the single stored RJ value goes to the input if the
                        // input block is a thermocouple, otherwise to the output if that one is.
                        // With neither, no RJ temperature is set on the repeat.
                        if (((InstrumentXmtr)res.Instrument).Input is BxCommonInterface.IOBlockTemperatureTC)
                            rep.InputRJTemperature = new Value(subresult.Result.ResultGeneralInfo.rj_temperature, _rjTempResolution);
                        else if (((InstrumentXmtr)res.Instrument).Output is BxCommonInterface.IOBlockTemperatureTC)
                            rep.OutputRJTemperature = new Value(subresult.Result.ResultGeneralInfo.rj_temperature, _rjTempResolution);
                    }
                    else // InstrumentSwitch
                        rep.InputRJTemperature = new Value(subresult.Result.ResultGeneralInfo.rj_temperature, _rjTempResolution);

                    // Calc taskTime
                    if (subresult.Result.ResultGeneralInfo.work_minutes == 0)
                        rep.TaskTime = (int)(subresult.Result.ResultGeneralInfo.finish_date_time - subresult.Result.ResultGeneralInfo.start_date_time) / 60;
                    else
                        rep.TaskTime = (int)subresult.Result.ResultGeneralInfo.work_minutes;

                    // The task time set above uses the stored work minutes when they are nonzero.
                    // Otherwise it takes finish minus start in seconds and divides by 60 in
                    // integer math: start 1000 s and finish 1150 s give 150 / 60 = 2 minutes. Name
                    // and ID then cost two CommHandler calls per repeat for the same person_id.
                    rep.CalibratedBy = CommHandler.GetUserName(usbPort, subresult.Result.ResultGeneralInfo.person_id);
                    rep.CalibratedByID = CommHandler.GetUserID(usbPort, subresult.Result.ResultGeneralInfo.person_id);
                    // The same stored seconds feed the list summary, so list and detail show the
                    // same time for each repeat.
                    rep.CalibrationDate = Conv.UnixSecondsToDateTime(subresult.Result.ResultGeneralInfo.calibration_date_time);
                    rep.CalibrationTimeUTCOffset = TimeSpan.MinValue; // Local time zone offset is used by default
                    rep.CalibrationTimeIsDaylightSavingTime = false;
                    rep.CalibrationTimeZone = null;

                    // There is one point per input reading. Index i also selects the matching
                    // output reading and the module, reference sensor and RJ reference sensor
                    // entries, so any of those arrays that is non-empty must be at least as long
                    // as InputValues. Otherwise an IndexOutOfRangeException escapes, because the
                    // handlers below catch only CommunicationException.
                    for (int i = 0; i < subresult.Result.InputValues.Length; i++)
                    {
                        Reading iv = subresult.Result.InputValues[i];

                        // The instrument type is tested per point, so an instrument of another
                        // type throws only when the repeat has at least one reading.
                        if (res.Instrument is InstrumentXmtr)
                        {
                            var rp = new ResultPointXmtr();

                            // input value
                            float inputValue = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, iv.value,
                                ci.Instrument.InputSetupBlock.UnitCode, (function_port_modes)ci.Instrument.InputSetupBlock.FunctionPortMode);

                            // The stored resolution goes through GetReadingResolution before it is
                            // kept with the converted value.
                            rp.InputValue = new Value(inputValue, GetReadingResolution(iv.info.resolution));
                            rp.InputValueIsUnstable = iv.info.unstability;
                            rp.InputValueStatus = iv.ReadingStatus;

                            // input calibrator
                            if (subresult.Result.InputModules.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.InputModules[i] != 0)
                                    {
                                        // The main module is fetched by its saved number and
                                        // described with the external and reference-sensor flags
                                        // both false.
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.InputModules[i]);
                                        rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, md, false, false));
                                    }
                                }
                                // returning null messes UI
                                catch (CommunicationException ce)
                                {
                                    // Only the missing-module status is absorbed. It drops the
                                    // input calibrator list to null for this point, and the sensor
                                    // blocks below then skip their adds. Any other status is
                                    // rethrown and ends the whole conversion.
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.InputCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // input reference sensor
                            if (subresult.Result.InputReferenceSensors.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.InputReferenceSensors[i] != 0)
                                    {
                                        // Each reference sensor is added to the same input
                                        // calibrator list as a separate Calibrator with both flags
                                        // true, and only while that list is still non-null.
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.InputReferenceSensors[i]);
                                        if (rp.InputCalibrator != null)
                                            rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, md, true, true));
                                    }
                                }
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.InputCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // input RJ reference sensor
                            if (subresult.Result.InputRjReferenceSensors.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.InputRjReferenceSensors[i] != 0)
                                    {
                                        // RJ reference sensors follow the reference sensor pattern
                                        // above exactly: same flags, same null check, same
                                        // missing-module handling.
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.InputRjReferenceSensors[i]);
                                        if (rp.InputCalibrator != null)
                                            rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, md, true, true));
                                    }
                                }
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.InputCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // output value
                            float outputValue = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, subresult.Result.OutputValues[i].value,
                                ci.Instrument.OutputSetupBlock.UnitCode, (function_port_modes)ci.Instrument.OutputSetupBlock.FunctionPortMode);

                            // The output reading at the same index is converted with the output
                            // setup block's unit and port mode.
                            rp.OutputValue = new Value(outputValue, GetReadingResolution(subresult.Result.OutputValues[i].info.resolution));
                            rp.OutputValueIsUnstable = subresult.Result.OutputValues[i].info.unstability;
                            rp.OutputValueStatus = subresult.Result.OutputValues[i].ReadingStatus;

                            // output calibrator
                            if (subresult.Result.OutputModules.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.OutputModules[i] != 0)
                                    {
                                        // The output side repeats the input pattern: the main
                                        // module first, then reference and RJ reference sensors
                                        // added to OutputCalibrator. The missing-module status
                                        // nulls only that list, so the input side's list is
                                        // untouched.
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.OutputModules[i]);
                                        rp.OutputCalibrator.Add(GetFullCalibratorObject(usbPort, md, false, false));
                                    }
                                }
                                // returning null messes UI
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.OutputCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // output reference sensor
                            if (subresult.Result.OutputReferenceSensors.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.OutputReferenceSensors[i] != 0)
                                    {
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.OutputReferenceSensors[i]);
                                        if (rp.OutputCalibrator != null)
                                            rp.OutputCalibrator.Add(GetFullCalibratorObject(usbPort, md, true, true));
                                    }
                                }
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.OutputCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // output RJ reference sensor
                            if (subresult.Result.OutputRjReferenceSensors.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.OutputRjReferenceSensors[i] != 0)
                                    {
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.OutputRjReferenceSensors[i]);
                                        if (rp.OutputCalibrator != null)
                                            rp.OutputCalibrator.Add(GetFullCalibratorObject(usbPort, md, true, true));
                                    }
                                }
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.OutputCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // The point is added once both sides are filled, even when one or both
                            // calibrator lists were set to null.
                            rep.Points.Add(rp);
                        }
                        else if (res.Instrument is InstrumentSwitch)
                        {
                            // A switch point reuses the input-side module and sensor arrays for
                            // its set calibrator, and its reset calibrator shares that list.
                            var rp = new ResultPointSwitch();

                            // set value
                            float setValue = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, iv.value,
                                ci.Instrument.InputSetupBlock.UnitCode, (function_port_modes)ci.Instrument.InputSetupBlock.FunctionPortMode);

                            // The set value is the input reading, converted with the input setup
                            // block the same way as a transmitter input.
                            rp.SetValue = new Value(setValue, GetReadingResolution(iv.info.resolution));
                            rp.SetValueIsUnstable = iv.info.unstability;
                            rp.SetValueStatus = iv.ReadingStatus;

                            // set calibrator
                            if (subresult.Result.InputModules.Length != 0)
                            {
                                try
                                {
                                    // Same module handling as the transmitter input, applied to
                                    // SetCalibrator.
                                    if (subresult.Result.InputModules[i] != 0)
                                    {
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.InputModules[i]);
                                        rp.SetCalibrator.Add(GetFullCalibratorObject(usbPort, md, false, false));
                                    }
                                }
                                // returning null messes UI
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.SetCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // input reference sensor
                            if (subresult.Result.InputReferenceSensors.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.InputReferenceSensors[i] != 0)
                                    {
                                        // Reference sensors are added to SetCalibrator with both
                                        // flags true, while that list is non-null.
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.InputReferenceSensors[i]);
                                        if (rp.SetCalibrator != null)
                                            rp.SetCalibrator.Add(GetFullCalibratorObject(usbPort, md, true, true));
                                    }
                                }
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.SetCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // input RJ reference sensor
                            if (subresult.Result.InputRjReferenceSensors.Length != 0)
                            {
                                try
                                {
                                    if (subresult.Result.InputRjReferenceSensors[i] != 0)
                                    {
                                        // RJ reference sensors also go into SetCalibrator, under
                                        // the same null check.
                                        var md = CommHandler.GetSavedModuleData(usbPort, (uint)subresult.Result.InputRjReferenceSensors[i]);
                                        if (rp.SetCalibrator != null)
                                            rp.SetCalibrator.Add(GetFullCalibratorObject(usbPort, md, true, true));
                                    }
                                }
                                catch (CommunicationException ce)
                                {
                                    if (ce.Status == ComStatus.Motherboard_Module_not_available) //from 0 to 100 cal module is not in the mb
                                        rp.SetCalibrator = null;
                                    else
                                        throw;
                                }
                            }

                            // output value
                            // yes, it's the input's function port mode that we need here
                            float resetValue = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, subresult.Result.OutputValues[i].value,
                                ci.Instrument.InputSetupBlock.UnitCode, (function_port_modes)ci.Instrument.InputSetupBlock.FunctionPortMode);

                            // The reset value is the output reading, but it is converted with the
                            // input unit and mode, so set and reset are expressed in the same
                            // unit.
                            rp.ResetValue = new Value(resetValue, GetReadingResolution(subresult.Result.OutputValues[i].info.resolution));
                            rp.ResetValueIsUnstable = subresult.Result.OutputValues[i].info.unstability;
                            rp.ResetValueStatus = subresult.Result.OutputValues[i].ReadingStatus;

                            // reset calibrator
                            rp.ResetCalibrator = rp.SetCalibrator;

                            // ResetCalibrator was given the SetCalibrator reference just above, so
                            // both hold the same list, or are both null, and a change to one shows
                            // in the other.
                            rep.Points.Add(rp);
                        }
                        else
                        {
                            // Neither transmitter nor switch: the conversion stops here with
                            // Unknown_instrument_type, and the partly built Result is never
                            // returned.
                            throw new CommunicationException(res.Instrument.ToString(), ComStatus.Unknown_instrument_type);
                        }
                    }

                    // A repeat is added even when it has no points, for example when InputValues
                    // is empty.
                    res.Repeats.Add(rep);
                }
            }

            return res;
        }

        /// <summary>
        /// Zero and positive resolutions pass through unchanged, and negative ones are raised by
        /// one: -1 becomes 0 and -3 becomes -2.
        /// </summary>
        internal static int GetReadingResolution(int ReadingResolution)
        {
            //if resolution is negative, array index conversion must be done
            if (ReadingResolution < 0)
                return ReadingResolution += 1;
            else
                return ReadingResolution;
        }

        /// <summary>
        /// Gets the full Calibrator object, including model and serial number
        /// </summary>
        /// <param name="usbPort"></param>
        /// <param name="md"></param>
        /// <param name="isExternalModule"></param>
        /// <returns></returns>
        internal static Calibrator GetFullCalibratorObject(UsbPort usbPort, ModuleData md, bool isExternalModule, bool isReferenceSensor)
        {
            // Every call queries the calibrator afresh with three CommHandler calls: model, serial
            // number and info. A point side with a main module and two reference sensors therefore
            // makes nine such calls.
            var c = new Calibrator();
            c.Model = CommHandler.GetCalibratorModel(usbPort);
            c.SerialNumber = CommHandler.GetCalibratorSerialNumber(usbPort).ToString(); //int
            var info = CommHandler.GetCalibratorInfo(usbPort);
            // The version joins major, minor and build with dots: 2, 5 and 17 give "2.5.17".
            c.SoftwareVersion = info.program_version_major + "." + info.program_revision_minor + "." + info.program_build_number;
            c.Manufacturer = info.GetManufacturerName();

            Module m;

            // Reference sensors get the ReferenceSensor subtype, and everything set afterwards is
            // the same for both kinds.
            if (isReferenceSensor)
            {
                m = new ReferenceSensor();
            }
            else
            {
                m = new Module();
            }

            // The module manufacturer is copied from the calibrator info, not read from the module
            // data.
            m.Manufacturer = c.Manufacturer;
            m.Model = md.GetModuleName();
            m.SerialNumber = md.GetModuleSerialNumber();
            try
            {
                // A zero stored date means none was set, and it maps to 1 January 1900, the same
                // placeholder used when no date can be built.
                if (md.calibration_date.full_value == 0)
                {
                    m.CalibrationDate = new DateTime(1900, 1, 1);
                }
                else
                {
                    m.CalibrationDate = new DateTime((int)md.calibration_date.LongYear(), (int)md.calibration_date.Month(), (int)md.calibration_date.Day());
                }
            }
            //there's a time when MC4 reports year 63856 (USB data was extracted just then). catch this
            catch (Exception)
            {
                // Any exception while the date is built, including DateTime rejecting a year above
                // 9999 or an invalid month or day, falls back to the 1900 placeholder.
                m.CalibrationDate = new DateTime(1900, 1, 1);
            }
            m.CalibrationInterval = md.calibration_interval;
            m.CalibrationLaboratoryName = md.GetCalLabName();
            m.External = isExternalModule;
            // Specs use the module's own function port mode. An unsupported mode throws
            // NotSupportedException from FillSpecsData, and nothing in this class catches it, as
            // long as the module has at least one spec range.
            Specs[] specList = GetSpecs(md, (function_port_modes)md.function_port_mode);
            m.Specs.AddRange(specList);

            // The returned Calibrator always holds exactly this one module.
            c.Modules.Add(m);

            return c;
        }

        /// <summary>
        /// Splits the module span into specs_ranges contiguous ranges at the stored change points.
        /// With span 0 to 100 and change points 10 and 50 for three ranges, the ranges are 0–10,
        /// 10–50 and 50–100, and a single range covers the whole span. Zero ranges give an empty
        /// array without ever calling FillSpecsData.
        /// </summary>
        internal static Specs[] GetSpecs(ModuleData md, function_port_modes fpm)
        {
            var speclist = new List<Specs>();

            for (int i = 0; i < md.module_specs.specs_ranges; i++)
            {
                var spcs = new Specs();
                // This is filled per range, but the mode is the same for all of them, so every
                // range gets the same unit, IO method and pressure type.
                FillSpecsData(spcs, fpm);

                if (i > 0)
                    spcs.Low = new Value(md.module_specs.GetChangePoint(i - 1));
                else
                    spcs.Low = new Value(md.span_low_limit);

                if (i == md.module_specs.specs_ranges - 1)
                    spcs.High = new Value(md.span_high_limit);
                else
                    spcs.High = new Value(md.module_specs.GetChangePoint(i));

                // Basic and relative errors are read per range index, so range i pairs with the
                // errors stored at i.
                spcs.BasicError = new Value(md.module_specs.GetBasicError(i));
                spcs.RelativeError = new Value(md.module_specs.GetRelativeError(i));
                // The operating band is fixed at -10 to 50 °C for every range, and only the specs
                // band and the coefficient depend on unit and pressure type.
                spcs.TemperatureRangeUnit = "°C";
                spcs.MinOperatingTemperature = -10;
                spcs.MaxOperatingTemperature = 50;

                // The unit is tested before the pressure type, so frequency ranges get the -10 to
                // 50 band with a zero coefficient.
                if (spcs.Unit == "Hz")
                {
                    spcs.MinSpecsTemperature = -10;
                    spcs.MaxSpecsTemperature = 50;
                    spcs.TemperatureCoefficient = 0;
                }
                else if (spcs.PressureType != BxCommonInterface.PressureTypes.None)
                {
                    // Any pressure type other than None narrows the specs band to 15 to 35 °C.
                    spcs.MinSpecsTemperature = 15;
                    spcs.MaxSpecsTemperature = 35;

                    // This is a plain, case-sensitive substring test on the module name.
                    if (md.GetModuleName().Contains("10mD"))
                    {
                        spcs.TemperatureCoefficient = 0.002;
                    }
                    else
                    {
                        spcs.TemperatureCoefficient = 0.001;
                    }
                }
                else
                {
                    // All other units, such as mA, mV, Ohm, °C and the empty switch-state unit,
                    // get 18 to 28 °C and 0.0015.
                    spcs.MinSpecsTemperature = 18;
                    spcs.MaxSpecsTemperature = 28;
                    spcs.TemperatureCoefficient = 0.0015;
                }

                speclist.Add(spcs);
            }

            return speclist.ToArray();
        }

        /// <summary>
        /// Sets the IO method and unit, plus the pressure type for pressure modes, from a port
        /// mode. The listed measure, sense and impedance modes give Measure, and the listed
        /// generate and simulate modes give Generate. Entered value, none specified and any
        /// unlisted mode throw NotSupportedException, which passes up through GetSpecs.
        /// </summary>
        private static void FillSpecsData(Specs spcs, function_port_modes fpm)
        {
            switch (fpm)
            {
                // Counting pulses is reported as a measured frequency range.
                case function_port_modes.FPM_COUNT_RISING_PULSES_EL_MEASURE:
                case function_port_modes.FPM_COUNT_FALLING_PULSES_EL_MEASURE:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "Hz";
                    break;

                case function_port_modes.FPM_ENTERED_VALUE_KEY:
                    throw new NotSupportedException();

                // Current source and current sink both map to a generated mA range.
                case function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET:
                case function_port_modes.FPM_GENERATE_CURRENT_SINK_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Generate;
                    spcs.Unit = "mA";
                    break;

                // Low-voltage generation maps to mV whatever the RJ choice.
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_0C_RJ_ET:
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_EXT_RJ_ET:
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_INT_RJ_ET:
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_MAN_RJ_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Generate;
                    spcs.Unit = "mV";
                    break;

                // Pulse and frequency generation share the Hz unit, so GetSpecs gives them the
                // frequency temperature band.
                case function_port_modes.FPM_GENERATE_SYMMETRIC_PULSES_ET:
                case function_port_modes.FPM_GENERATE_POSITIVE_PULSES_ET:
                case function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Generate;
                    spcs.Unit = "Hz";
                    break;

                case function_port_modes.FPM_GENERATE_VOLTAGE_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Generate;
                    spcs.Unit = "mV";
                    break;

                // Absolute pressure modes set the Absolute pressure type, whatever the port they
                // are on.
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT_P:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "kPa";
                    spcs.PressureType = BxCommonInterface.PressureTypes.Absolute;
                    break;

                // The "any" pressure modes are classed as Gauge, the same as the gauge modes
                // further down.
                case function_port_modes.FPM_MEASURE_ANY_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_ANY_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_ANY_PRESSURE_EXT_P:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "kPa";
                    spcs.PressureType = BxCommonInterface.PressureTypes.Gauge;
                    break;

                // Barometric pressure is classed as Absolute, like the absolute modes.
                case function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_EXT_P:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "kPa";
                    spcs.PressureType = BxCommonInterface.PressureTypes.Absolute;
                    break;

                // Current measurement maps to mA whatever the loop supply setting.
                case function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_EL_MEASURE:
                case function_port_modes.FPM_MEASURE_CURRENT_24V_ON_EL_MEASURE:
                case function_port_modes.FPM_MEASURE_CURRENT_24V_HART_EL_MEASURE:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "mA";
                    break;

                // Differential modes are the only ones given the Differential type.
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT_P:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "kPa";
                    spcs.PressureType = BxCommonInterface.PressureTypes.Differential;
                    break;

                case function_port_modes.FPM_MEASURE_FREQUENCY_EL_MEASURE:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "Hz";
                    break;

                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT_P:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "kPa";
                    spcs.PressureType = BxCommonInterface.PressureTypes.Gauge;
                    break;

                // Low-voltage measurement maps to mV whatever the RJ choice.
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_0C_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_EXT_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_INT_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_MAN_RJ_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "mV";
                    break;

                // Other-sensor and resistance measurement are reported in Ohm.
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_RJ_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "Ohm";
                    break;

                // Thermocouple, RTD and RJ measurement are reported in °C, unlike their simulate
                // counterparts below.
                case function_port_modes.FPM_MEASURE_TC_0C_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC_EXT_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC_INT_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC_MAN_RJ_ET:
                case function_port_modes.FPM_MEASURE_RTD_ET:
                case function_port_modes.FPM_MEASURE_RJ_RTD_ET:
                case function_port_modes.FPM_MEASURE_RJ_INTERNAL_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "°C";
                    break;

                case function_port_modes.FPM_MEASURE_VOLTAGE_EL_MEASURE:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "mV";
                    break;

                // Impedance modes are measured in Ohm even though their names carry NONE.
                case function_port_modes.FPM_NONE_I_IMPEDANCE_EL_MEASURE:
                case function_port_modes.FPM_NONE_U_IMPEDANCE_EL_MEASURE:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "Ohm";
                    break;

                case function_port_modes.FPM_NONE_SPESIFIED:
                    throw new NotSupportedException();

                // Switch-state sensing has an empty unit, so GetSpecs gives it the default 18 to
                // 28 °C band.
                case function_port_modes.FPM_SENSE_SWITCH_STATE_EL_MEASURE:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Measure;
                    spcs.Unit = "";
                    break;

                // Every simulate mode listed, the thermocouple ones included, is reported as a
                // generated Ohm range.
                case function_port_modes.FPM_SIMULATE_RTD_ET:
                case function_port_modes.FPM_SIMULATE_RESISTANCE_ET:
                case function_port_modes.FPM_SIMULATE_TC_0C_RJ_ET:
                case function_port_modes.FPM_SIMULATE_TC_EXT_RJ_ET:
                case function_port_modes.FPM_SIMULATE_TC_INT_RJ_ET:
                case function_port_modes.FPM_SIMULATE_TC_MAN_RJ_ET:
                case function_port_modes.FPM_SIMULATE_OTHER_SENSOR_RJ_ET:
                case function_port_modes.FPM_SIMULATE_OTHER_SENSOR_OHMS_ET:

                    spcs.IOMethod = BxCommonInterface.IOMethods.Generate;
                    spcs.Unit = "Ohm";
                    break;

                // Any mode not listed above, new ones included, stops spec building with
                // NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
