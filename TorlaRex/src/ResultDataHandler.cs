/*
 * Turns the contents already read from a calibrator into the host's result objects.
 * CreateResultsList walks every result chain and every uncalibrated instrument and produces a
 * filtered, de-duplicated and sorted array of ResultListItem entries. CreateCalibrationResult
 * takes one of those entries back and expands it into a Result holding the instrument and, for
 * result keys, one Repeat per chain entry with its points. Point readings are converted from base
 * units over the USB port. The saved modules and sensors used for each point go through
 * GetFullCalibratorObject, which builds Calibrator and Module objects whose accuracy data come
 * from GetSpecs and FillSpecsData. The members shown are static and keep no data between calls, so
 * they only need calContents to have been read before they are called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BxCommonInterface;
using TorlaRex.DataTransfer;
using TorlaRex.Helpers;
using TorlaRex.MC6Data;
using TorlaRex.MC6Data.Constants;
using static BxCommonInterface.IOBlockTemperatureTC;

namespace TorlaRex {
    /// <summary>
    /// Sealed and built only from static members; the private constructor further down stops
    /// callers from creating instances, so every entry point is called through the type name.
    /// </summary>
    internal sealed class ResultDataHandler : HandlerBase {
        /// <summary>
        /// Work item used only while CreateResultsList builds its list. It carries a ResultListItem
        /// together with the save type of the result it came from and a flag for instruments with
        /// no database reference. The duplicate tests and the final sort need both values, and
        /// neither is stored on the list item itself.
        /// </summary>
        private class ResultListItemContainer {
            /// <summary>
            /// Save type byte of the source result; containers made for uncalibrated instruments
            /// receive 0. It is read only by IsCombined.
            /// </summary>
            private byte _currentSaveType;

            /// <summary>
            /// Takes the item, the raw save type and the independence flag exactly as the caller
            /// computed them; nothing here is checked or normalised.
            /// </summary>
            public ResultListItemContainer(ResultListItem rli, byte currentSaveType, bool independentInstr) {
                RLI = rli;
                _currentSaveType = currentSaveType;
                IndependentInstr = independentInstr;
            }

            /// <summary>
            /// The list item that ends up in the returned array; the container itself is dropped
            /// after sorting.
            /// </summary>
            public ResultListItem RLI { get; set; }

            /// <summary>
            /// Set by the callers to true when the instrument's DatabaseReferenceID is 0. Because
            /// the final OrderBy sorts false before true, instruments that carry a database
            /// reference come first in the result list.
            /// </summary>
            public bool IndependentInstr { get; set; }

            /// <summary>
            /// Wraps the single stored byte in a one-element array, because File.IsResultCombined
            /// takes a byte array. IsInstrumentAlreadyInList calls this for each existing
            /// container.
            /// </summary>
            public bool IsCombined() {
                return File.IsResultCombined(new byte[] { _currentSaveType });
            }

            /// <summary>
            /// Debug text, for example "True + " followed by the item's friendly ID; nothing else
            /// in this class uses it.
            /// </summary>
            public override string ToString() {
                return IndependentInstr.ToString() + " + " + RLI.GetFrendlyID();
            }
        }

        #region Resolution enums

        /// <summary>
        /// Resolutions passed to the Value constructor for the per-repeat environment, module,
        /// device and reference-junction temperature fields. The other environment values and the
        /// plain RJ value use 2.
        /// </summary>
        const int _envTempResolution = 2;
        const int _envPresResolution = 2;
        const int _envHumidityResolution = 2;
        const int _moduleTempResolution = 2;
        const int _deviceTempResolution = 2;
        const int _rjTempResolution = 2;
        /// <summary>
        /// Used instead of _rjTempResolution when the input or output port mode was detected as
        /// RTD1 or RTD2, giving those reference-junction temperatures 3 instead of 2.
        /// </summary>
        const int _rjTempResolutionR1R2 = 3;

        #endregion Resolution enums

        /// <summary>
        /// Private and empty, so the class can't be created; all work goes through the static
        /// methods below.
        /// </summary>
        private ResultDataHandler() {
        }

        #region Read methods

        /// <summary>
        /// Builds the flat result list. databaseReferenceId set to null turns off filtering, and
        /// adminMode does the same. Otherwise an item is kept only when its instrument's
        /// DatabaseReferenceID equals the requested ID or is 0. plantPathSeparator is used both to
        /// build the readable PositionPath and to record which separator built it.
        /// </summary>
        internal static ResultListItem[] CreateResultsList(CalibratorContents calContents, byte? databaseReferenceId, bool adminMode, char plantPathSeparator = '/') {
            // Containers rather than bare items are collected, so that the save type and
            // independence flag stay attached until the final sort.
            var rliContainers = new List<ResultListItemContainer>();
            foreach (var result in calContents.GetResultChainStartPoints()) {
                var repeatList = new List<RepeatListItem>();
                // The chain returned for a start point may contain null entries; both loops below
                // skip them.
                var resArr = calContents.GetResultChain(result);
                foreach (var res in resArr) {
                    // Entries without a FileKey are left out, because the pass/fail status and the
                    // As Found / As Left phase are both read from that key.
                    if (res != null && res.FileKey != null) {
                        // One RepeatListItem per chain entry: status from File.IsResultFailed,
                        // phase AsLeft or AsFound from File.IsResultAsLeft, and time from the
                        // stored Unix seconds.
                        repeatList.Add(new RepeatListItem(File.IsResultFailed(res.FileKey) ? PassedFailedStatuses.Failed : PassedFailedStatuses.Passed, File.IsResultAsLeft(res.FileKey) ? Repeat.Phases.AsLeft : Repeat.Phases.AsFound, Conv.UnixSecondsToDateTime(res.Result.ResultGeneralInfo.calibration_date_time)));
                    }
                }

                // The start point's own key gives the chain status only when no usable repeat was
                // collected.
                var chainStatus = File.IsResultFailed(result.FileKey) ? PassedFailedStatuses.Failed : PassedFailedStatuses.Passed;
                if (repeatList.Any()) {
                    // The newest repeat decides the chain status. For example, an As Found repeat
                    // that failed at 10:00 followed by an As Left repeat that passed at 10:30
                    // gives Passed. OrderByDescending is stable, so with equal times the repeat
                    // listed first wins.
                    chainStatus = repeatList.OrderByDescending(r => r.Time).First().Status;
                }

                // A null result here means the start point has no linked instrument; that chain is
                // handled by the orphan branch below.
                ContentsItemInstrument cii = calContents.GetInstrumentForResult(result);
                if (cii != null) {
                    // The item uses the start point's calibration date and path and the
                    // instrument's original key. Its version comes from the contents item,
                    // together with whether it is the original instrument.
                    var rli = new ResultListItem(cii.Instrument.PositionID, cii.Instrument.DeviceID, cii.Instrument.FunctionName, Conv.UnixSecondsToDateTime(result.Result.ResultGeneralInfo.calibration_date_time), chainStatus, repeatList, result.Path, result.FileKey, cii.OriginalInstrumentFileKey) { InstrumentVersion = new InstrumentVersion(cii.InstrumentVersion, cii.IsOriginalInstrument()), PositionPath = CreateReadablePlantPath(result.Path, plantPathSeparator), PositionPathSeparator = plantPathSeparator};

                    // Keep the item when no reference ID was requested, when the IDs match, when
                    // the instrument has reference 0, or in admin mode. Any one of the four is
                    // enough.
                    if (
                        !databaseReferenceId.HasValue || cii.Instrument.DatabaseReferenceID == databaseReferenceId.GetValueOrDefault() ||
                        cii.Instrument.DatabaseReferenceID == 0 || adminMode) {
                        // The duplicate test only matches existing entries whose result was saved
                        // as combined. When there is such a match, the first entry with the same
                        // original key and version is removed and the new item is appended, so a
                        // later chain takes the place of an earlier one. Entries that match only a
                        // non-combined twin are added alongside it.
                        if (!IsInstrumentAlreadyInList(rliContainers, rli)) {
                            rliContainers.Add(new ResultListItemContainer(rli, result.Result.ResultGeneralInfo.current_save_type, cii.Instrument.DatabaseReferenceID == 0));
                        }
                        else {
                            // RemoveInstrumentAlreadyInList changes and returns the same list
                            // instance, so the reassignment keeps the same reference.
                            rliContainers = RemoveInstrumentAlreadyInList(rliContainers, rli);
                            rliContainers.Add(new ResultListItemContainer(rli, result.Result.ResultGeneralInfo.current_save_type, cii.Instrument.DatabaseReferenceID == 0));
                        }
                    }
                }
                else {
                    // Orphan chain: no instrument is linked to the start point, so the instrument
                    // is looked up from the chain's last entry. The start point is used instead
                    // when that last entry is null. An empty chain adds nothing.
                    if (resArr.Length > 0) {
                        ContentsItemResult rh = resArr[resArr.Length - 1];
                        if (rh == null) {
                            rh = result;
                        }

                        // This lookup uses the current-instrument relation instead of
                        // GetInstrumentForResult.
                        cii = calContents.GetInstrumentForCurrentResult(rh);
                        // Orphans without an original instrument key are dropped. Orphans also
                        // skip the database-reference filter used by the linked branch.
                        if (cii != null && cii.OriginalInstrumentFileKey != null) {
                            var rli = new ResultListItem(cii.Instrument.PositionID, cii.Instrument.DeviceID, cii.Instrument.FunctionName, Conv.UnixSecondsToDateTime(result.Result.ResultGeneralInfo.calibration_date_time), chainStatus, repeatList, result.Path, result.FileKey, cii.OriginalInstrumentFileKey) { InstrumentVersion = new InstrumentVersion(cii.InstrumentVersion, cii.IsOriginalInstrument()), PositionPath = CreateReadablePlantPath(result.Path, plantPathSeparator), PositionPathSeparator = plantPathSeparator };
                            // For orphans the first chain found for a key and version is kept and
                            // later ones are skipped, whereas linked chains replace a combined
                            // twin.
                            if (!IsOrphonInstrumentAlreadyInList(rliContainers, rli)) {
                                rliContainers.Add(new ResultListItemContainer(rli, result.Result.ResultGeneralInfo.current_save_type, cii.Instrument.DatabaseReferenceID == 0));
                            }
                        }
                    }
                }
            }

            // Instruments that have no results are listed after all chains have been processed, so
            // they can displace a combined chain entry with the same key and version.
            foreach (var instr in calContents.GetUncalibratedInstruments()) {
                // Fills in a missing original key with the instrument's own key. This writes into
                // the calContents item, so later readers of the same contents see the filled-in
                // value.
                if (instr.OriginalInstrumentFileKey == null) {
                    instr.OriginalInstrumentFileKey = instr.FileKey;
                }

                // Uncalibrated entries get DateTime.MinValue, status Null, an empty repeat list
                // and version 0.
                var rli = new ResultListItem(instr.Instrument.PositionID, instr.Instrument.DeviceID, instr.Instrument.FunctionName, DateTime.MinValue, PassedFailedStatuses.Null, new List<RepeatListItem>(), instr.Path, instr.FileKey, instr.OriginalInstrumentFileKey) { InstrumentVersion = new InstrumentVersion(0, instr.IsOriginalInstrument()), PositionPath = CreateReadablePlantPath(instr.Path, plantPathSeparator), PositionPathSeparator = plantPathSeparator };

                // Same four-way filter as for linked results.
                if (!databaseReferenceId.HasValue || instr.Instrument.DatabaseReferenceID == databaseReferenceId.GetValueOrDefault() || instr.Instrument.DatabaseReferenceID == 0 || adminMode) {
                    if (!IsInstrumentAlreadyInList(rliContainers, rli)) {
                        // Save type 0 is stored, so IsCombined on this container asks
                        // File.IsResultCombined about the value 0.
                        rliContainers.Add(new ResultListItemContainer(rli, 0, instr.Instrument.DatabaseReferenceID == 0));
                    }
                    else {
                        rliContainers = RemoveInstrumentAlreadyInList(rliContainers, rli);
                        rliContainers.Add(new ResultListItemContainer(rli, 0, instr.Instrument.DatabaseReferenceID == 0));
                    }
                }
            }

            // Flattens the containers back into plain items once ordering is done.
            var sortedList = new List<ResultListItem>();
            // Sorted by independence (database-linked first), then by friendly ID, then by time.
            // For the same friendly ID an uncalibrated entry (DateTime.MinValue) comes before any
            // calibrated one.
            foreach (var cont in rliContainers.OrderBy(r => r.IndependentInstr).ThenBy(r => r.RLI.GetFrendlyID()).ThenBy(r => r.RLI.Time)) {
                sortedList.Add(cont.RLI);
            }
            // Returns an empty array when there are no chains or uncalibrated instruments, or when
            // the filter removed every item.
            return sortedList.ToArray();
        }

        /// <summary>
        /// True when some container has the same original instrument key and version number and its
        /// source result was saved as combined. Linear scan, so building the list is quadratic in
        /// the number of entries.
        /// </summary>
        static bool IsInstrumentAlreadyInList(List<ResultListItemContainer> rliList, ResultListItem rli) {
            foreach (var cont in rliList) {
                if (cont.RLI.OriginalInstrumentKey == rli.OriginalInstrumentKey && cont.RLI.InstrumentVersion.Version == rli.InstrumentVersion.Version &&
                    cont.IsCombined()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same key and version test as IsInstrumentAlreadyInList but without the combined
        /// condition; used only for orphan chains.
        /// </summary>
        static bool IsOrphonInstrumentAlreadyInList(List<ResultListItemContainer> rliList, ResultListItem rli) {
            foreach (var cont in rliList) {
                if (cont.RLI.OriginalInstrumentKey == rli.OriginalInstrumentKey && cont.RLI.InstrumentVersion.Version == rli.InstrumentVersion.Version) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the first container with the same original key and version, whether or not it is
        /// combined. The break is required: removing from a List&lt;T&gt; while its foreach
        /// enumerator is active makes the next MoveNext throw InvalidOperationException.
        /// </summary>
        static List<ResultListItemContainer> RemoveInstrumentAlreadyInList(List<ResultListItemContainer> rliList, ResultListItem rli) {
            foreach (var cont in rliList) {
                if (cont.RLI.OriginalInstrumentKey == rli.OriginalInstrumentKey && cont.RLI.InstrumentVersion.Version == rli.InstrumentVersion.Version) {
                    rliList.RemoveAt(rliList.IndexOf(cont));
                    break;
                }
            }

            // Returns the list it was given, now possibly one entry shorter.
            return rliList;
        }

        /// <summary>
        /// Turns a stored plant path into readable text. Segments equal to "cal" or "data", or
        /// starting with "!☰", are dropped. Leading '!' characters are stripped from the remaining
        /// segments, which are then unmangled via their UTF-8 bytes and joined with
        /// plantPathSeparator.
        /// </summary>
        internal static string CreateReadablePlantPath(string fullpath, char plantPathSeparator) {
            string[] spllitedPlantPath = Util.SplitPlantPath(fullpath);
            string plantpathPrep = "";
            foreach (string uf in spllitedPlantPath) {
                // The separator is appended before the skip test. Skipped segments at the start
                // add nothing, but a skipped segment after the first kept one leaves its separator
                // behind. For example, ["cal","A","B"] gives "A/B", while ["A","data","B"] gives
                // "A//B".
                if (plantpathPrep != "") {
                    plantpathPrep += plantPathSeparator.ToString();
                }
                if (uf == "cal" || uf == "data" || uf.StartsWith("!☰")) {
                    continue;
                }
                // TrimStart removes every leading '!', not just one, before the segment is
                // converted back with Conv.UnMangleFileName.
                plantpathPrep += Conv.UnMangleFileName(Encoding.UTF8.GetBytes(uf.TrimStart(new char[] { '!' })));
            }
            return plantpathPrep;
        }

        /// <summary>
        /// Expands one list item into a full Result. Null arguments raise ArgumentNullException. A
        /// key that links to an instrument yields a Result holding only the instrument. Any other
        /// key yields the instrument plus one Repeat per non-null chain entry, each with its points
        /// and the calibrators used.
        /// </summary>
        internal static Result CreateCalibrationResult(UsbPort usbPort, CalibratorContents calContents, ResultListItem rli, char plantPathSeparator, bool isMC6Ex) {
            if (usbPort == null) {
                throw new ArgumentNullException(nameof(usbPort));
            }

            if (calContents == null) {
                throw new ArgumentNullException(nameof(calContents));
            }

            if (rli == null) {
                throw new ArgumentNullException(nameof(rli));
            }

            var result = new Result();

            // Any exception from the link-type check is rethrown as ArgumentException naming
            // "rli.Key", with the original as inner exception.
            var islink = false;
            try {
                islink = File.LinkTypeIsInstrument(rli.Key);
            }
            catch (Exception ex) {
                throw new ArgumentException("Invalid value.", nameof(rli) + "." + nameof(rli.Key), ex);
            }

            // Instrument-only branch: the Result gets no InstrumentKey and no repeats.
            if (islink) {
                ContentsItemInstrument cii = calContents.GetInstrument(rli.Path, rli.Key);
                if (cii == null) {
                    // A missing instrument is reported as ArgumentNullException with the parameter
                    // name "cii", although it is not an argument.
                    throw new ArgumentNullException(nameof(cii));
                }

                result.Instrument = InstrumentDataHandler.CreateInstrumentFromMC6Instr(usbPort, cii.Instrument);
                result.Instrument.PositionPath = CreateReadablePlantPath(rli.Path, plantPathSeparator);
                result.Instrument.PositionPathSeparator = plantPathSeparator;
            }
            else {
                // The item's path and key must identify a chain start point in the contents,
                // otherwise ArgumentNullException is thrown.
                ContentsItemResult rootResult = calContents.GetResult(rli.Path, rli.Key);
                if (rootResult == null) {
                    throw new ArgumentNullException(nameof(rootResult), "Could not get result.");
                }

                // A link to the newest instrument takes precedence; the item's original instrument
                // key is used only when that link is absent.
                if (rootResult.Result.LinkNewestInstrument != null) {
                    result.InstrumentKey = Util.CreateInstrumentKey(rli.Path, rootResult.Result.LinkNewestInstrument);
                }

                if (result.InstrumentKey == null) {
                    result.InstrumentKey = rli.OriginalInstrumentKey;
                }

                // Looks up the instrument through the result link first, then through the
                // current-instrument link.
                ContentsItemInstrument cii = calContents.GetInstrumentForResult(rootResult) ?? calContents.GetInstrumentForCurrentResult(rootResult);
                // The RTD checks on the input and output port modes select the reference-junction
                // resolution used for every repeat in the loop below.
                bool isRTD1 = InstrumentDataHandler.IsRtd1OrRtd2(
                    (function_port_modes)cii.Instrument.InputSetupBlock.function_port_mode);
                bool isRTD2 = InstrumentDataHandler.IsRtd1OrRtd2(
                    (function_port_modes)cii.Instrument.OutputSetupBlock.function_port_mode);

                // Device-side instrument data is converted over the port once per call, not once
                // per repeat.
                result.Instrument = InstrumentDataHandler.CreateInstrumentFromMC6Instr(usbPort, cii.Instrument);
                result.Instrument.PositionPath = CreateReadablePlantPath(rli.Path, plantPathSeparator);
                result.Instrument.PositionPathSeparator = plantPathSeparator;

                // Repeats are added in chain order; null chain entries are skipped and produce no
                // Repeat.
                foreach (ContentsItemResult res in calContents.GetResultChain(rootResult)) {
                    if (res != null) {
                        var repeat = new Repeat();

                        var resultPointNotes = res.Result.ResultPointNotes;
                        // Phase comes from the key, the same way CreateResultsList derives it.
                        if (!File.IsResultAsLeft(res.FileKey)) {
                            repeat.Phase = Repeat.Phases.AsFound;
                        }
                        else {
                            repeat.Phase = Repeat.Phases.AsLeft;
                        }

                        // The stored remark is UTF-8 and is converted to a .NET string.
                        repeat.Note = Conv.UTF8ToUnicode(res.Result.CalibrationRemark);

                        repeat.EnvironmentTemperature = new Value(res.Result.ResultGeneralInfo.environment_temperature.ToFloat(), _envTempResolution);
                        // This handler never fills the second environment temperature; it is
                        // always NaN.
                        repeat.EnvironmentTemperature2 = new Value(double.NaN);

                        // A stored pressure of 0 is treated as not recorded and becomes NaN, not a
                        // zero reading.
                        if (res.Result.ResultGeneralInfo.environment_pressure == 0) {
                            repeat.EnvironmentPressure = new Value(double.NaN);
                        }
                        else {
                            repeat.EnvironmentPressure = new Value(res.Result.ResultGeneralInfo.environment_pressure, _envPresResolution);
                        }
                        // Humidity is set to 6 significant numbers first. When that leaves a
                        // resolution of 0 or less, the value is kept with resolution 0. Otherwise
                        // its text form has trailing zeros trimmed, is parsed back with
                        // double.Parse under the current culture, and is stored with resolution 2.
                        Value envHumidVal = new Value(res.Result.ResultGeneralInfo.environment_humidity);
                        envHumidVal.SetSignificantNumbers(6);

                        if (envHumidVal.Resolution <= 0) {
                            envHumidVal.Resolution = 0;
                            repeat.EnvironmentHumidity = envHumidVal;
                        }
                        else {
                            double h = double.Parse(envHumidVal.ToString().TrimEnd('0'));
                            repeat.EnvironmentHumidity = new Value(h, _envHumidityResolution);
                        }

                        // Device and module temperatures are stored in a compact form and widened
                        // with ToFloat before being wrapped.
                        repeat.DeviceTemperature = new Value(res.Result.ResultGeneralInfo.device_temperature.ToFloat(), _deviceTempResolution);

                        repeat.InputModuleTemperature = new Value(res.Result.ResultGeneralInfo.input_module_temperature.ToFloat(), _moduleTempResolution);
                        repeat.OutputModuleTemperature = new Value(res.Result.ResultGeneralInfo.output_module_temperature.ToFloat(), _moduleTempResolution);

                        // Input RJ temperature gets resolution 3 when the input port mode is RTD1
                        // or RTD2, and 2 otherwise.
                        if (isRTD1) {
                            repeat.InputRJTemperature = new Value(res.Result.InputRJTemperature, _rjTempResolutionR1R2);
                        }
                        else {
                            repeat.InputRJTemperature = new Value(res.Result.InputRJTemperature, _rjTempResolution);
                        }

                        // Output RJ temperature uses the same rule, based on the output port mode.
                        if (isRTD2) {
                            repeat.OutputRJTemperature = new Value(res.Result.OutputRJTemperature, _rjTempResolutionR1R2);
                        }
                        else {
                            repeat.OutputRJTemperature = new Value(res.Result.OutputRJTemperature, _rjTempResolution);
                        }

                        // User-defined fields are read through the port for each repeat.
                        repeat.UserDefinedFields.AddRange(res.Result.GetUserDataResult(usbPort).ToArray());

                        // Working time is stored in seconds and reported as whole minutes. The
                        // cast happens before the integer division, so 125 s gives 2 and 59 s
                        // gives 0.
                        if (res.Result.ResultGeneralInfo.working_time_seconds == 0) {
                            repeat.TaskTime = (int)res.Result.ResultGeneralInfo.working_time_seconds / 60;
                        }
                        else {
                            repeat.TaskTime = (int)res.Result.ResultGeneralInfo.working_time_seconds / 60;
                        }

                        // A person ID of 0 means nobody was recorded. Otherwise the user is read
                        // through the port, the name comes back through the out parameter, and the
                        // ID is taken from the returned user, or null if none was returned.
                        if (res.Result.ResultGeneralInfo.person_id != 0) {
                            var user = CommHandler.ReadUserInfo(usbPort, res.Result.ResultGeneralInfo.person_id, out repeat.CalibratedBy);
                            repeat.CalibratedByID = user?.UserId;
                        }
                        else {
                            repeat.CalibratedBy = null;
                            repeat.CalibratedByID = null;
                        }

                        repeat.CalibrationDate = Conv.UnixSecondsToDateTime(res.Result.ResultGeneralInfo.calibration_date_time);

                        // The UTC difference is stored in quarter hours and multiplied by 15 to
                        // get minutes. For example, 8 gives 120 minutes, so +02:00, and -14 gives
                        // -03:30.
                        repeat.CalibrationTimeUTCOffset = new TimeSpan(0, res.Result.ResultGeneralInfo.time_zone_difference_to_utc * 15, 0);

                        // Only a stored value of exactly 1 counts as daylight saving time.
                        if (res.Result.ResultGeneralInfo.dayligh_saving_time_active == 1) {
                            repeat.CalibrationTimeIsDaylightSavingTime = true;
                        }
                        else {
                            repeat.CalibrationTimeIsDaylightSavingTime = false;
                        }

                        // No time zone name is stored, so only the offset and the DST flag
                        // describe the time.
                        repeat.CalibrationTimeZone = null;
                        // ri is the point index shared by the parallel arrays. Notes, modules,
                        // reference sensors, RJ sensors, controller modules and output values are
                        // all read at ri alongside each input value.
                        int ri = 0;
                        foreach (var r in res.Result.InputValues) {
                            // The point type follows the runtime type of the instrument created
                            // above. Transmitters get input/output points, switches get set/reset
                            // points, and any other type throws.
                            if (result.Instrument is InstrumentXmtr) {
                                var rp = new ResultPointXmtr();
                                // Point notes are optional; points beyond the end of the notes
                                // array simply have no remark.
                                if (resultPointNotes != null && ri < resultPointNotes.Length) {
                                    rp.Remark = resultPointNotes[ri];
                                }

                                // The reading is stored in base units and converted to the
                                // instrument's input unit and port mode through the port.
                                float convertedVal = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, r.value,
                                    cii.Instrument.InputSetupBlock.unit_code,
                                    (function_port_modes)cii.Instrument.InputSetupBlock.function_port_mode);

                                // The stored reading resolution is passed through
                                // GetReadingResolution, which moves negative values one step
                                // toward zero.
                                rp.InputValue = new Value(convertedVal, GetReadingResolution(r.info.resolution));
                                rp.InputValueIsUnstable = r.info.unstability;
                                rp.InputValueStatus = r.ReadingStatus;
                                // An empty module array means no module data was saved. When it is
                                // not empty it must have an entry at ri: an
                                // IndexOutOfRangeException is not caught here, because the catch
                                // only handles CommunicationException.
                                if (res.Result.InputModules.Length > 0) {
                                    try {
                                        // A module ID of 0 means no module was used for this
                                        // point.
                                        if (res.Result.InputModules[ri] != 0) {
                                            var module = CommHandler.GetSavedModuleData(usbPort, res.Result.InputModules[ri]);
                                            // The final flag is true when the point also used an
                                            // external reference sensor. GetFullCalibratorObject
                                            // uses it to prefix temperature range text with "R"
                                            // for models ending in "R".
                                            if (res.Result.InputReferenceSensors.Length > 0 && res.Result.InputReferenceSensors[ri] != 0) {
                                                rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, module, false, false, true, isMC6Ex)); // With external ref sensor
                                            }
                                            else {
                                                rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, module, false, false, false, isMC6Ex));
                                            }
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        // A module that is no longer stored sets the whole
                                        // calibrator list to null, and the later sensors of the
                                        // same point are then left out. Other communication
                                        // errors propagate.
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.InputCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }
                                // A reference sensor is added as an external ReferenceSensor (both
                                // flags true). The null test on InputCalibrator skips the lookup
                                // when an earlier step found a missing module.
                                if (res.Result.InputReferenceSensors.Length > 0) {
                                    try {
                                        if (res.Result.InputReferenceSensors[ri] != 0 && rp.InputCalibrator != null) {
                                            var module = CommHandler.GetSavedModuleData(usbPort,
                                                    res.Result.InputReferenceSensors[ri]);
                                            rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, true, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.InputCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }
                                // RJ reference sensors are treated like reference sensors and
                                // appended to the same input calibrator list.
                                if (res.Result.InputRJReferenceSensors.Length > 0) {
                                    try {
                                        if (res.Result.InputRJReferenceSensors[ri] != 0 && rp.InputCalibrator != null) {
                                            var module = CommHandler.GetSavedModuleData(usbPort,
                                                    res.Result.InputRJReferenceSensors[ri]);
                                            rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, true, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.InputCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }
                                // Controller modules are skipped for pressure port modes. For
                                // other modes they are added as external non-reference modules,
                                // carrying the same reference-sensor flag as the input module.
                                if (res.Result.InputControllerModule.Length > 0 && !UnitHandler.IsPressureUnit(
                                        (function_port_modes)cii.Instrument.InputSetupBlock.function_port_mode)) {
                                    try {
                                        if (res.Result.InputControllerModule[ri] != 0 && rp.InputCalibrator != null) {
                                            var module = CommHandler.GetSavedModuleData(usbPort, res.Result.InputControllerModule[ri]);
                                            if (res.Result.InputReferenceSensors.Length > 0 && res.Result.InputReferenceSensors[ri] != 0) {
                                                rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, false, true, isMC6Ex));
                                            }
                                            else {
                                                rp.InputCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, false, false, isMC6Ex));
                                            }
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.InputCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }

                                // OutputValues is indexed by the input position ri, so it needs at
                                // least as many entries as InputValues. The value is converted
                                // with the output setup block's unit and mode.
                                float convertedOutVal = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, res.Result.OutputValues[ri].value,
                                    cii.Instrument.OutputSetupBlock.unit_code,
                                    (function_port_modes)cii.Instrument.OutputSetupBlock.function_port_mode);

                                rp.OutputValue = new Value(convertedOutVal, GetReadingResolution(res.Result.OutputValues[ri].info.resolution));
                                rp.OutputValueIsUnstable = res.Result.OutputValues[ri].info.unstability;
                                rp.OutputValueStatus = res.Result.OutputValues[ri].ReadingStatus;

                                // The output side follows the input pattern, but the module is
                                // never flagged as using a reference sensor and no controller
                                // module is looked up.
                                if (res.Result.OutputModules.Length > 0) {
                                    try {
                                        if (res.Result.OutputModules[ri] != 0) {
                                            var module = CommHandler.GetSavedModuleData(usbPort, res.Result.OutputModules[ri]);
                                            rp.OutputCalibrator.Add(GetFullCalibratorObject(usbPort, module, false, false, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.OutputCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }
                                if (res.Result.OutputReferenceSensors.Length > 0) {
                                    try {
                                        if (res.Result.OutputReferenceSensors[ri] != 0 && rp.OutputCalibrator != null) {
                                            var module = CommHandler.GetSavedModuleData(usbPort,
                                                    res.Result.OutputReferenceSensors[ri]);
                                            rp.OutputCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, true, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.OutputCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }
                                if (res.Result.OutputRJReferenceSensors.Length > 0) {
                                    try {
                                        if (res.Result.OutputRJReferenceSensors[ri] != 0 && rp.OutputCalibrator != null) {
                                            var module = CommHandler.GetSavedModuleData(usbPort,
                                                    res.Result.OutputRJReferenceSensors[ri]);
                                            rp.OutputCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, true, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.OutputCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }

                                // A point is added even when its calibrator list was set to null
                                // by a missing module.
                                repeat.Points.Add(rp);
                            }
                            else if (result.Instrument is InstrumentSwitch) {
                                // For switches, the input reading is the set value and the output
                                // reading at the same index is the reset value.
                                var rp = new ResultPointSwitch();
                                if (resultPointNotes != null && ri < resultPointNotes.Length) {
                                    rp.Remark = resultPointNotes[ri];
                                }

                                float convertedVal = CommHandler.ConvertBaseUnitToAnyUnit(
                                    usbPort, r.value, cii.Instrument.InputSetupBlock.unit_code,
                                    (function_port_modes)
                                        cii.Instrument.InputSetupBlock.function_port_mode);

                                rp.SetValue = new Value(convertedVal, GetReadingResolution(r.info.resolution));
                                rp.SetValueIsUnstable = r.info.unstability;
                                rp.SetValueStatus = r.ReadingStatus;
                                // Only input-side modules and sensors are looked up for a switch
                                // point; the output arrays are not read.
                                if (res.Result.InputModules.Length > 0) {
                                    try {
                                        if (res.Result.InputModules[ri] != 0) {
                                            var module = CommHandler.GetSavedModuleData(usbPort, res.Result.InputModules[ri]);
                                            rp.SetCalibrator.Add(GetFullCalibratorObject(usbPort, module, false, false, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.SetCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }
                                if (res.Result.InputReferenceSensors.Length > 0) {
                                    try {
                                        if (res.Result.InputReferenceSensors[ri] != 0 && rp.SetCalibrator != null) {
                                            var module = CommHandler.GetSavedModuleData(usbPort,
                                                    res.Result.InputReferenceSensors[ri]);
                                            rp.SetCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, true, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.SetCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }
                                if (res.Result.InputRJReferenceSensors.Length > 0) {
                                    try {
                                        if (res.Result.InputRJReferenceSensors[ri] != 0 && rp.SetCalibrator != null) {
                                            var module = CommHandler.GetSavedModuleData(usbPort,
                                                    res.Result.InputRJReferenceSensors[ri]);
                                            rp.SetCalibrator.Add(GetFullCalibratorObject(usbPort, module, true, true, false, isMC6Ex));
                                        }
                                    }
                                    catch (CommunicationException cEx) {
                                        if (cEx.Status == ComStatus.ModuleNotFound) {
                                            rp.SetCalibrator = null;
                                        }
                                        else {
                                            throw;
                                        }
                                    }
                                }

                                // The reset value is converted with the input setup block's unit
                                // and port mode, the same as the set value.
                                float convertedVal2 = CommHandler.ConvertBaseUnitToAnyUnit(
                                    usbPort, res.Result.OutputValues[ri].value,
                                    cii.Instrument.InputSetupBlock.unit_code,
                                    (function_port_modes)
                                        cii.Instrument.InputSetupBlock.function_port_mode);

                                rp.ResetValue = new Value(convertedVal2, GetReadingResolution(res.Result.OutputValues[ri].info.resolution));
                                rp.ResetValueIsUnstable = res.Result.OutputValues[ri].info.unstability;
                                rp.ResetValueStatus = res.Result.OutputValues[ri].ReadingStatus;
                                // Reset and set share one list instance (or null), so a later
                                // change to either list shows up in both.
                                rp.ResetCalibrator = rp.SetCalibrator;

                                repeat.Points.Add(rp);
                            }
                            else {
                                // Any instrument type other than transmitter or switch aborts the
                                // whole call with an InternalError CommunicationException.
                                throw new CommunicationException(result.Instrument.ToString(), ComStatus.InternalError);
                            }
                            ++ri;
                        }
                        // The repeat is added only after all its points have been built, so an
                        // exception part-way leaves no partial repeat in the result.
                        result.Repeats.Add(repeat);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Negative resolutions are moved one step toward zero and others are returned unchanged:
        /// -3 gives -2, -1 gives 0, 0 and 2 stay as they are. The increment only changes the local
        /// copy.
        /// </summary>
        internal static int GetReadingResolution(int ReadingResolution) {
            if (ReadingResolution < 0) {
                return ++ReadingResolution;
            }

            return ReadingResolution;
        }

        /// <summary>
        /// Builds the calibrator description for one saved module. When the module's function port
        /// mode lies in 0xD0–0xEF, the module data itself supplies the model, serial and
        /// manufacturer, plus an optional short range module. Otherwise the connected device's
        /// identity is read through the port and the module is added with full details and specs.
        /// isExternalModule and isReferenceSensor matter only in the second branch, and
        /// referenceSensorIsUsed only in the first.
        /// </summary>
        internal static Calibrator GetFullCalibratorObject(UsbPort usbPort, ReferenceModule md, bool isExternalModule, bool isReferenceSensor, bool referenceSensorIsUsed, bool isMC6Ex) {
            var cal = new Calibrator();

            if ((md.ModuleData.basic_module_data.function_port_mode >= 0xD0) && (md.ModuleData.basic_module_data.function_port_mode <= 0xEF)) {
                cal.Model = md.ModuleData.GetModuleName();
                cal.SerialNumber = md.ModuleData.GetCalibratorSerialNumber();
                cal.Manufacturer = md.ModuleData.GetManufacturerName();

                string modelAdditionalShort = null;
                // Tests mask 0x04 of mu2_flag_bits; when set, specs change point index 4 supplies
                // the range value.
                if ((md.ModuleData.module_use.mu2_flag_bits & (byte)1 << 2) == (byte)1 << 2) {
                    // '2 is the 3'rd bit.

                    var chp = md.ModuleData.module_specs.specs_change_points[4];
                    // Pressure range text is the change point converted from kPa to bar and to
                    // psi, each rounded to a whole number with "F0". If the conversions give 10
                    // and 145, the text is "10bar/145psi".
                    if (UnitHandler.IsPressureUnit((function_port_modes)md.ModuleData.basic_module_data.function_port_mode)) {
                        modelAdditionalShort = Value.Round(UnitHandler.Convert_kPa_ToBar(chp), 0).ToString("F0") + "bar";
                        modelAdditionalShort += "/";
                        modelAdditionalShort += Value.Round(UnitHandler.Convert_kPa_ToPSI(chp), 0).ToString("F0") + "psi";
                    } else if (UnitHandler.IsTemperatureUnit((function_port_modes)md.ModuleData.basic_module_data.function_port_mode)) {
                        // Temperature range text is "°C/°F" in the form "150C/302F". It gets an
                        // extra leading "R" ("R150C/302F") only when a reference sensor was used
                        // and the model name ends with "R". Other port modes leave the text null.
                        if (referenceSensorIsUsed && cal.Model.EndsWith("R")) {
                            modelAdditionalShort = "R" + Value.Round(chp, 0).ToString("F0") + "C" + "/";
                            modelAdditionalShort += Value.Round(UnitHandler.Convert_degC_To_degF(chp), 0).ToString("F0") + "F";
                        } else {
                            modelAdditionalShort = Value.Round(chp, 0).ToString("F0") + "C" + "/";
                            modelAdditionalShort += Value.Round(UnitHandler.Convert_degC_To_degF(chp), 0).ToString("F0") + "F";
                        }
                    }
                } else if ((md.ModuleData.module_use.mu2_flag_bits & (byte)1 << 6) == (byte)1 << 6) {
                    // '6 is the 7'th bit.
                    if (UnitHandler.IsPressureUnit((function_port_modes)md.ModuleData.basic_module_data.function_port_mode)) {
                        // When mask 0x40 is set instead, only pressure modes get text, taken from
                        // the span high limit rather than a change point. A psi value above 3045.5
                        // is lowered by one before rounding.
                        var barVal = UnitHandler.Convert_kPa_ToBar(md.ModuleData.module_span_limits.span_high_limit);
                        var psiVal = UnitHandler.Convert_kPa_ToPSI(md.ModuleData.module_span_limits.span_high_limit);
                        if (psiVal > 3045.5f) {
                            --psiVal;
                        }

                        // Ranges under 1 bar are shown in mbar, so 0.2 bar becomes "200mbar"; from
                        // 1 bar up whole bars are used.
                        if (barVal < 1) {
                            modelAdditionalShort = Value.Round((barVal * 1000), 0).ToString("F0") + "mbar";
                        } else {
                            modelAdditionalShort = Value.Round(barVal, 0).ToString("F0") + "bar";
                        }
                        modelAdditionalShort += "/";
                        modelAdditionalShort += Value.Round(psiVal, 0).ToString("F0") + "psi";
                    }
                }

                // A Module is added only if range text was produced. With neither flag bit set, or
                // with an unhandled unit, the calibrator has no modules.
                if (modelAdditionalShort != null) {
                    var mod = new Module();
                    mod.Model = modelAdditionalShort;
                    mod.SerialNumber = md.ModuleData.GetModuleSerialNumber();
                    mod.Manufacturer = cal.Manufacturer;
                    // A stored date value of 0 is not passed to Conv.CreateDateTime; the fixed
                    // DateTime on the next branch is used instead.
                    if (md.ModuleData.basic_module_data.cal_date.date.full_value != 0) {
                        mod.CalibrationDate = Conv.CreateDateTime(md.ModuleData.basic_module_data.cal_date.date.LongYear(),
                            md.ModuleData.basic_module_data.cal_date.date.Month(),
                            md.ModuleData.basic_module_data.cal_date.date.Day());
                    } else {
                        mod.CalibrationDate = new DateTime(1900, 1, 1);
                    }

                    cal.Modules.Add(mod);
                }
            } else {
                // Model, serial number and calibrator info are three separate reads through the
                // port, repeated for every module on every point.
                cal.Model = CommHandler.GetCalibratorModel(usbPort);
                cal.SerialNumber = CommHandler.GetCalibratorSerialNumber(usbPort).ToString();

                var ci = CommHandler.GetCalibratorInfo(usbPort);
                // Software version is built as "major.minor.build" from the device info.
                cal.SoftwareVersion = ci.program_version_major.ToString() + "." +
                                      ci.program_revision_minor.ToString() + "." +
                                      ci.program_build_number.ToString();
                cal.Manufacturer = ci.GetManufacturerName();

                Module mod;
                // Reference sensors become ReferenceSensor objects, everything else a plain
                // Module; both are added to cal.Modules the same way.
                if (isReferenceSensor) {
                    mod = new ReferenceSensor();
                }
                else {
                    mod = new Module();
                }
                string manufacturerName = md.ModuleData.GetManufacturerName();
                // An empty manufacturer name in the module data falls back to the device
                // manufacturer.
                if (manufacturerName == "") {
                    mod.Manufacturer = cal.Manufacturer;
                }
                else {
                    mod.Manufacturer = manufacturerName;
                }
                mod.Model = md.ModuleData.GetModuleName();
                mod.SerialNumber = md.ModuleData.GetModuleSerialNumber();
                mod.ReferenceNotes = md.Notes;
                // Unlike the first branch, the calibration date is built without checking for a
                // zero stored date.
                mod.CalibrationDate = Conv.CreateDateTime(md.ModuleData.basic_module_data.cal_date.date.LongYear(), md.ModuleData.basic_module_data.cal_date.date.Month(), md.ModuleData.basic_module_data.cal_date.date.Day());
                mod.CalibrationInterval = md.ModuleData.basic_module_data.cal_date.cal_interval;
                mod.CalibrationLaboratoryName = md.ModuleData.GetCalLabName();
                mod.External = isExternalModule;
                // Specs are derived from the module's own port mode. FillSpecsData throws
                // NotSupportedException for unsupported modes, and that exception leaves this
                // method uncaught.
                var specs = GetSpecs(md.ModuleData, (function_port_modes)md.ModuleData.basic_module_data.function_port_mode, isMC6Ex);

                mod.Specs.AddRange(specs);

                cal.Modules.Add(mod);
            }
                            
            return cal;
        }

        /// <summary>
        /// Makes one Specs per sub range. The first range starts at the span low limit, and each
        /// later range starts at change point i-1. Each range ends at change point i, except the
        /// last, which ends at the span high limit. With 3 sub ranges and change points c0 and c1
        /// this gives [low,c0], [c0,c1], [c1,high]. A sub range count of 0 returns an empty array.
        /// </summary>
        internal static Specs[] GetSpecs(ModuleData md, function_port_modes fpm, bool isMC6Ex) {
            var specsList = new List<Specs>();
            
            for (int i = 0; i < md.module_specs.specs_info.sub_ranges; ++i) {
                var spcs = new Specs();
                // Unit, IO method, pressure type, wire count and RJ mode are set first, because
                // the checks below depend on Unit, PressureType and RJMode.
                FillSpecsData(spcs, fpm);

                if (i > 0) {
                    spcs.Low = new Value(md.module_specs.specs_change_points[i - 1]);
                }
                else {
                    spcs.Low = new Value(md.module_span_limits.span_low_limit);
                }
                if (i == md.module_specs.specs_info.sub_ranges - 1) {
                    spcs.High = new Value(md.module_span_limits.span_high_limit);
                }
                else {
                    spcs.High = new Value(md.module_specs.specs_change_points[i]);
                }

                // Basic error is taken per sub range from the matching entry of module_specs_data.
                spcs.BasicError = new Value(md.module_specs.module_specs_data[i].basic_error);
                // Only Low, High and BasicError are divided by 1000; RelativeError, read next, is
                // not scaled. For example, a stored high of 1000 becomes 1.0 V.
                if (spcs.Unit == "V") { // [Voltage] specification values are stored in mV units in MC6.
                    spcs.Low = new Value((double)spcs.Low / 1000.0);
                    spcs.High = new Value((double)spcs.High / 1000.0);
                    spcs.BasicError = new Value((double)spcs.BasicError / 1000.0);
                }
                spcs.RelativeError = new Value(md.module_specs.module_specs_data[i].relative_error);
                spcs.TemperatureRangeUnit = "°C";

                // Operating temperature defaults: -10 to 50 °C when isMC6Ex is set, -10 to 45 °C
                // otherwise. The pressure branch below overrides them.
                if (isMC6Ex) { // New boundaries according to Exi accuracy did re-calculation.
                    spcs.MinOperatingTemperature = -10;
                    spcs.MaxOperatingTemperature = 50;
                } else { // Old general (non-Exi) MC6.
                    spcs.MinOperatingTemperature = -10;
                    spcs.MaxOperatingTemperature = 45;
                }

                // Pressure specs use a 15–35 °C spec range and -10 to 50 °C operating range
                // whatever isMC6Ex is. The temperature coefficient is 0.002 for module names
                // containing "10mD" and 0.001 otherwise.
                if (spcs.PressureType != PressureTypes.None) {
                    spcs.MinSpecsTemperature = 15;
                    spcs.MaxSpecsTemperature = 35;
                    if ((md.GetModuleName()).Contains("10mD")) {
                        spcs.TemperatureCoefficient = 0.002;
                    }
                    else {
                        spcs.TemperatureCoefficient = 0.001;
                    }
                    spcs.MinOperatingTemperature = -10;
                    spcs.MaxOperatingTemperature = 50;
                }
                else if (spcs.RJMode == RJModes.RjInt) {
                    spcs.MinSpecsTemperature = 15;
                    spcs.MaxSpecsTemperature = 35;
                    spcs.TemperatureCoefficient = 0.005;
                }
                else {
                    if (isMC6Ex) { // New boundaries according to Exi accuracy did re-calculation.
                        spcs.MinSpecsTemperature = -10;
                        spcs.MaxSpecsTemperature = 50;
                    }
                    else { // Old general (non-Exi) MC6.
                        spcs.MinSpecsTemperature = -10;
                        spcs.MaxSpecsTemperature = 45;
                    }
                    spcs.TemperatureCoefficient = 0;
                }
                // Specs are returned in sub range order, so index i matches module_specs_data[i].
                specsList.Add(spcs);
            }
            return specsList.ToArray();
        }
        
        /// <summary>
        /// Fills the mode-dependent fields of one Specs. RJMode is set first for six internal-RJ
        /// thermocouple modes, then the switch sets IOMethod, Unit and, where relevant,
        /// PressureType or WireCount. Fields a case doesn't set keep their Specs defaults.
        /// Unsupported or unlisted modes throw NotSupportedException.
        /// </summary>
        private static void FillSpecsData(Specs spcs, global::TorlaRex.MC6Data.Constants.function_port_modes fpm) {
            // RjInt is set before the switch and no case resets it. Every internal-RJ mode listed
            // here also has a case below, so the switch never throws after this flag is set.
            if (fpm == function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_INT_RJ_ET || fpm == function_port_modes.FPM_SIMULATE_TC1_INT_RJ_ET ||
                fpm == function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_INT_RJ_ET || fpm == function_port_modes.FPM_MEASURE_TC1_INT_RJ_ET ||
                fpm == function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_INT_RJ_ET || fpm == function_port_modes.FPM_MEASURE_TC2_INT_RJ_ET) {
                spcs.RJMode = RJModes.RjInt;
            }
            switch (fpm) {
                // Modes with no port or with entered values carry no module specs and are
                // rejected.
                case global::TorlaRex.MC6Data.Constants.function_port_modes.FPM_NONE_SPECIFIED:
                case global::TorlaRex.MC6Data.Constants.function_port_modes.FPM_ENTERED_VALUE_KEY:
                case global::TorlaRex.MC6Data.Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE_KEY:
                    throw new NotSupportedException();


                #region PRESSURE_MODULES - INTERNAL

                // Internal pressure modules measure in kPa. The pressure type set here also sends
                // GetSpecs into its pressure branch.
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT3_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT4_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT5_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT6_P:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.ABS;
                    break;
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT3_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT4_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT5_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT6_P:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.GAUGE;
                    break;
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT1_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT2_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT3_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT4_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT5_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT6_P:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.DIFF;
                    break;

                #endregion PRESSURE_MODULES - INTERNAL


                #region PRESSURE_MODULES - REF.


                // External pressure modules, slots 1 to 12, use the same units and pressure types
                // as the internal ones.
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT1_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT2_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT3_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT4_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT5_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT6_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT7_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT8_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT9_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT10_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT11_P:
                case function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT12_P:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.ABS;
                    break;
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT1_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT2_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT3_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT4_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT5_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT6_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT7_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT8_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT9_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT10_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT11_P:
                case function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT12_P:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.GAUGE;
                    break;
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT1_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT2_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT3_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT4_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT5_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT6_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT7_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT8_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT9_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT10_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT11_P:
                case function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT12_P:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.DIFF;
                    break;


                #endregion PRESSURE_MODULES - REF.

                // Voltage measurement uses V, so GetSpecs divides its stored values by 1000.
                case function_port_modes.FPM_MEASURE_VOLTAGE_E:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = VoltageUnits.V.ToString();
                    break;


                // Switch sensing has no unit, so Unit is an empty string rather than null.
                case function_port_modes.FPM_SENSE_SWITCH_NORMAL_STATE_E:
                case function_port_modes.FPM_SENSE_SWITCH_INVERTED_STATE_E:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = string.Empty;
                    break;
                case function_port_modes.FPM_MEASURE_FREQUENCY_E:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = FrequencyUnits.Hz.ToString();
                    break;
                // Pulse counting is reported in Hz, the same unit as frequency measurement.
                case function_port_modes.FPM_COUNT_RISING_PULSES_E:
                case function_port_modes.FPM_COUNT_FALLING_PULSES_E:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = FrequencyUnits.Hz.ToString();
                    break;


                #region MEASURE_CURRENT


                // All four current measurement variants are mA inputs, whatever the loop supply
                // setting.
                case function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_E:
                case function_port_modes.FPM_MEASURE_CURRENT_24V_ON_E:
                case function_port_modes.FPM_MEASURE_CURRENT_24V_HART_E:
                case function_port_modes.FPM_MEASURE_CURRENT_24V_FIELDBUS_E:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = CurrentUnits.mA.ToString();
                    break;


                #endregion MEASURE_CURRENT


                #region UNUSED_SPEC_IN_FW
                // Digital protocol port modes have no module specs and are rejected like the
                // unlisted modes.
                case function_port_modes.FPM_DIGITAL_FIELDBUS_H1_24V_OFF_E:
                case function_port_modes.FPM_DIGITAL_FIELDBUS_H1_24V_ON_TERM_E:
                case function_port_modes.FPM_DIGITAL_PROFIBUS_PA_24V_OFF_E:
                case function_port_modes.FPM_DIGITAL_PROFIBUS_PA_24V_ON_TERM_E:
                case function_port_modes.FPM_DIGITAL_HART_24V_OFF_E:
                case function_port_modes.FPM_DIGITAL_HART_24V_ON_TERM_E:
                    throw new NotSupportedException();

                #endregion UNUSED_SPEC_IN_FW


                #region GENERATE_FREQUENCY


                // Frequency and pulse generation are outputs in Hz.
                case function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:
                case function_port_modes.FPM_GENERATE_SYMMETRIC_PULSES_ET:
                case function_port_modes.FPM_GENERATE_POSITIVE_PULSES_ET:
                    spcs.IOMethod = IOMethods.Output;
                    spcs.Unit = FrequencyUnits.Hz.ToString();
                    break;


                #endregion GENERATE_FREQUENCY


                // RTD simulation is specified in Ohm, not in °C as RTD measurement is.
                case function_port_modes.FPM_SIMULATE_RTD_CH1_ET:
                case function_port_modes.FPM_SIMULATE_RESISTANCE_CH1_ET:
                    spcs.IOMethod = IOMethods.Output;
                    spcs.Unit = ResistanceUnits.Ohm.ToString();
                    break;
                // Voltage generation uses V, so its stored values are divided by 1000 in GetSpecs.
                case function_port_modes.FPM_GENERATE_VOLTAGE_ET:
                    spcs.IOMethod = IOMethods.Output;
                    spcs.Unit = VoltageUnits.V.ToString();
                    break;


                #region GENERATE_CURRENT


                // Current source and sink are both mA outputs.
                case function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET:
                case function_port_modes.FPM_GENERATE_CURRENT_SINK_ET:
                    spcs.IOMethod = IOMethods.Output;
                    spcs.Unit = CurrentUnits.mA.ToString();
                    break;


                #endregion GENERATE_CURRENT


                // Simulation of other sensors, including the thermocouple RJ variant, is specified
                // in Ohm.
                case function_port_modes.FPM_SIMULATE_OTHER_SENSOR_RJ_TC1_ET:
                case function_port_modes.FPM_SIMULATE_OTHER_SENSOR_OHMS_CH1_ET:
                    spcs.IOMethod = IOMethods.Output;
                    spcs.Unit = ResistanceUnits.Ohm.ToString();
                    break;


                #region GENERATE_LOW_VOLTAGE_TC1


                // Low-voltage generation is in V for every RJ variant. The INT variant also
                // carries RjInt from the check above the switch.
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_0C_RJ_ET:
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_INT_RJ_ET:
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_MAN_RJ_ET:
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET:
                case function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET:
                    spcs.IOMethod = IOMethods.Output;
                    spcs.Unit = VoltageUnits.V.ToString();
                    break;


                #endregion GENERATE_LOW_VOLTAGE_TC1


                #region SIMULATE_TC1


                // Thermocouple simulation is reported in °C, as thermocouple measurement is.
                case function_port_modes.FPM_SIMULATE_TC1_0C_RJ_ET:
                // The RJ variants share IO method and unit; only the INT variant differs, through
                // the RjInt set before the switch.
                case function_port_modes.FPM_SIMULATE_TC1_INT_RJ_ET:
                case function_port_modes.FPM_SIMULATE_TC1_MAN_RJ_ET:
                case function_port_modes.FPM_SIMULATE_TC1_EXT_RTD1_RJ_ET:
                case function_port_modes.FPM_SIMULATE_TC1_EXT_RTD2_RJ_ET:
                    spcs.IOMethod = IOMethods.Output;
                    spcs.Unit = "°C";
                    break;


                #endregion SIMULATE_TC1


                #region MEASURE_LOW_VOLTAGE_TC1


                // Low-voltage measurement on the first thermocouple input uses V.
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_0C_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_INT_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_MAN_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = VoltageUnits.V.ToString();
                    break;


                #endregion MEASURE_LOW_VOLTAGE_TC1


                #region MEASURE_TC1


                // Thermocouple measurement on the first input is specified in °C.
                case function_port_modes.FPM_MEASURE_TC1_0C_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC1_INT_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC1_MAN_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC1_EXT_RTD1_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC1_EXT_RTD2_RJ_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = "°C";
                    break;


                #endregion MEASURE_TC1


                #region MEASURE_LOW_VOLTAGE_TC2 


                // Low-voltage measurement on the second thermocouple input uses V, the same as the
                // first input.
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_0C_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_INT_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_MAN_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD1_RJ_ET:
                case function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD2_RJ_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = VoltageUnits.V.ToString();
                    break;


                #endregion MEASURE_LOW_VOLTAGE_TC2 


                #region MEASURE_TC2 


                // Thermocouple measurement on the second input is specified in °C.
                case function_port_modes.FPM_MEASURE_TC2_0C_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC2_INT_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC2_MAN_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC2_EXT_RTD1_RJ_ET:
                case function_port_modes.FPM_MEASURE_TC2_EXT_RTD2_RJ_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = "°C";
                    break;


                #endregion MEASURE_TC2 


                #region MEASURE_RTD


                // RTD measurement is specified in °C; unlike resistance measurement it leaves
                // WireCount at its default.
                case function_port_modes.FPM_MEASURE_RTD_CH1_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = "°C";
                    break;


                #endregion


                #region MEASURE_RTD_CH2_MUXPORT


                // Multiplexed RTD ports 1 to 8 are handled the same as plain RTD measurement.
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT1_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT2_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT3_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT4_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT5_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT6_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT7_ET:
                case function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT8_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = "°C";
                    break;


                #endregion MEASURE_RTD_CH2_MUXPORT


                #region MEASURE_RESISTANCE & MEASURE_RESISTANCE_CH2_MUXPORT


                // Resistance measurement, plain or multiplexed, is in Ohm with a wire count of 4.
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH1_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT1_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT2_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT3_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT4_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT5_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT6_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT7_ET:
                case function_port_modes.FPM_MEASURE_RESISTANCE_CH2_MUXPORT8_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = ResistanceUnits.Ohm.ToString();
                    spcs.WireCount = 4;
                    break;


                #endregion MEASURE_RESISTANCE & MEASURE_RESISTANCE_CH2_MUXPORT


                #region MEASURE_OTHER_SENSOR_RJ_TC & MEASURE_OTHER_SENSOR_OHMS


                // Measurement of other sensors, including the thermocouple RJ variants, is
                // specified like resistance: Ohm and 4 wires.
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_RJ_TC1_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_RJ_TC2_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH1_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT1_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT2_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT3_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT4_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT5_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT6_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT7_ET:
                case function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT8_ET:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = ResistanceUnits.Ohm.ToString();
                    spcs.WireCount = 4;
                    break;


                #endregion MEASURE_OTHER_SENSOR_RJ_TC & MEASURE_OTHER_SENSOR_OHMS


                // Environment temperature is an input in °C with no pressure type, so GetSpecs
                // uses its last branch for it.
                case function_port_modes.FPM_MEASURE_ENVIRONMENT_TEMP_ENV:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = "°C";
                    break;
                // Humidity is reported in percent.
                case function_port_modes.FPM_MEASURE_ENVIRONMENT_HUMIDITY_ENV:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = "%";
                    break;
                // The barometer is an absolute kPa input, so GetSpecs gives it the pressure branch
                // settings.
                case function_port_modes.FPM_MEASURE_ENVIRONMENT_BAROMETER_ENV:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.ABS;
                    break;


                #region PRESSURE_ONLY_MEASURE_CTRL1-4 & PRESSURE_CTRL_MEASURE (1-4)


                // Measure-only controller channels count as plain inputs.
                case function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL1:
                case function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL2:
                case function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL3:
                case function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL4:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.ABS;
                    break;
                case function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL1:
                case function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL2:
                case function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL3:
                case function_port_modes.FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL4:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.GAUGE;
                    break;
                case function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL1:
                case function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL2:
                case function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL3:
                case function_port_modes.FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL4:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.DIFF;
                    break;

                // Controlling pressure modes use IOMethods.PressureController instead of Input.
                case function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL1:
                case function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL2:
                case function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL3:
                case function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL4:
                    spcs.IOMethod = IOMethods.PressureController;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.ABS;
                    break;
                case function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL1:
                case function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL2:
                case function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL3:
                case function_port_modes.FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL4:
                    spcs.IOMethod = IOMethods.PressureController;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.GAUGE;
                    break;
                case function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL1:
                case function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL2:
                case function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL3:
                case function_port_modes.FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL4:
                    spcs.IOMethod = IOMethods.PressureController;
                    spcs.Unit = PressureUnits.kPa.ToString();
                    spcs.PressureType = PressureTypes.DIFF;
                    break;


                #endregion PRESSURE_ONLY_MEASURE_CTRL1-4 & PRESSURE_CTRL_MEASURE (1-4)


                #region MEASURE_TEMP_CTRL1-4 & CONTROL_MEASURE_TEMP_CTRL1-4


                case function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL1:
                case function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL2:
                case function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL3:
                case function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL4:
                    spcs.IOMethod = IOMethods.Input;
                    spcs.Unit = "°C";
                    break;
                // Controlling temperature modes also get IOMethods.PressureController, with unit
                // °C.
                case function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1:
                case function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL2:
                case function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL3:
                case function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL4:
                    spcs.IOMethod = IOMethods.PressureController;
                    spcs.Unit = "°C";
                    break;
                // Any mode not listed, including future enum values, throws NotSupportedException,
                // which ends GetSpecs and the calibrator build that called it.
                default:
                    throw new NotSupportedException();


                #endregion MEASURE_TEMP_CTRL1-4 & CONTROL_MEASURE_TEMP_CTRL1-4
            }
        }

        #endregion Read methods
    }
}
