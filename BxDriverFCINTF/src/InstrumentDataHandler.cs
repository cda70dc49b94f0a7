/*
 * Converts a generic instrument description, either a transmitter or a switch, into the set of
 * FCINTF structures a calibration needs: device identity, communication settings, input and output
 * device definitions, the input-to-output relation, the test definition, and the before and after
 * notes. GetFCINTFDataFromInstrument is the entry point. It validates the instrument, has
 * GetInputSetupFromIOBlock and GetOutputSetupFromIOBlock build the device definitions and report
 * their channels, and then fills the test, communication and relation structures from the
 * procedure and transfer function. The remaining private helpers turn symbols and enum values into
 * the numeric codes FCINTF expects. Unsupported values raise a CommunicationException carrying a
 * ComStatus code. The class holds no state, so its calls need no particular order.
 */
using System;
using System.Collections.Generic;
using BxCommonInterface;
using Calc=BxCommonInterface.Calculations;
using Fcintf_wrapper;
using BxCommonInterface.Extensions;
using Bx.Proxy;

namespace BxDriverFCINTF
{
    /// <summary>
    /// Converts the general BxCommonInterface.Instrument classes to FCINTF specific objects.
    /// </summary>
    public static partial class InstrumentDataHandler
    {
        #region FC methods
         /// <summary>
         /// Sets every out parameter or throws: the transmitter and switch branches each assign all
         /// nine before returning, and any other instrument type ends in the final throw. A null
         /// instrument fails at the first property access with a NullReferenceException, not a
         /// CommunicationException. Validation runs before any structure is built, so a rejected
         /// instrument produces no partial output.
         /// </summary>
         public static void GetFCINTFDataFromInstrument(Instrument instrument,
                                                      out string deviceTag,
                                                      out string deviceSerialNum,
                                                      out COMMDEF commDef,
                                                      out DEVIN inputDef,
                                                      out DEVOUT outputDef,
                                                      out DEVRELATION relationDef,
                                                      out TEST testDef,
                                                      out string setupInstructions,
                                                      out string cleanupInstructions)
        {
            // Tag and serial number are copied for every instrument type, including ones later
            // rejected by the final throw.
            deviceTag = instrument.PositionID;
            deviceSerialNum = instrument.DeviceSerialNumber;

            // Type tests run in order, so an instrument that is both a transmitter and a switch
            // would be handled as a transmitter.
            if (instrument is InstrumentXmtr)
            {
                InstrumentXmtr instrXmtr = instrument as InstrumentXmtr;
                // Runs before the I/O helpers, so too many test points or a channel number above 1
                // is reported before any input or output definition is built.
                ValidateXmtrInstrument(instrXmtr);
                ushort inputChannel = 0, powerChannel;
                ushort measureOutputChannel = 0;
                ushort sourceInputChannel = 0;
                ushort powerSourceChannel = 0;
                // The procedure's set-point delay is narrowed to float for the input and output
                // definitions. The channel outputs feed the proportional test below.
                GetInputSetupFromIOBlock(instrXmtr.Input, (float)instrXmtr.CalibrationProcedure.SetPointDelayTime, out inputDef, out inputChannel, out sourceInputChannel, out powerChannel);
                GetOutputSetupFromIOBlock(instrXmtr.Output, (float)instrXmtr.CalibrationProcedure.SetPointDelayTime, out outputDef, out measureOutputChannel, out powerSourceChannel);

                // Set up the test procedure
                TEST proportionalTest = new TEST { TestType = TESTTTYPE.restProportional, Test = new TEST_PROPORTIONAL() };
                // Only a constant (absolute) rejection limit can be sent. Any non-zero relative
                // limit rejects the whole instrument before it is used.
                if (instrXmtr.CalibrationProcedure.RejectIfRelative.ToFloat() != 0)
                {
                    throw new CommunicationException("", (ushort)ComStatus.PROPORTIONALRELATIVETOLERANCENOTSUPPORTED);
                }
                proportionalTest.Test.rMaxErrorLimit = instrXmtr.CalibrationProcedure.RejectIfConstant.ToFloat();
                proportionalTest.Test.rAdjustmentLimit = instrXmtr.CalibrationProcedure.AdjustIf.ToFloat();
                // Per-point deviations are reduced to the single largest value, because the test
                // carries one tolerance for all points.
                proportionalTest.Test.rTestPointTolerance = GetTestPointTolerance(instrXmtr.CalibrationProcedure.TestPoints);
                proportionalTest.Test.wCalReadInput = inputChannel;
                proportionalTest.Test.wCalMeasureOutput = measureOutputChannel;
                proportionalTest.Test.wCalSourceInput = sourceInputChannel;
                // Picks the power source channel. The output helper's channel wins only when it is
                // 1 and differs from the input helper's. For example, input 0 and output 1 gives
                // 1. Input 0 and output 0 gives 0. Input 1 and output 0 gives 1, taken from the
                // input.
                if (powerChannel != powerSourceChannel && powerSourceChannel == 1)
                {
                    proportionalTest.Test.wPowerSource = 1;
                }
                else
                {
                    proportionalTest.Test.wPowerSource = powerChannel;
                }
                // Tag-scalable test points are converted in place on the instrument before they
                // are counted and copied, so the loop below reads the converted values.
                if (instrXmtr.CalibrationProcedure.TestPointScalabilityMode == ProcedureBase.TestPointScalabilityModes.ScalableWithTag)
                {
                    CIHelpers.TestPointsToScalableValues(instrXmtr);
                }
                // Validation limits the count to 21, so the ushort cast cannot truncate.
                proportionalTest.Test.wNumTestPoints = (ushort)instrXmtr.CalibrationProcedure.TestPoints.Count;
                for (int i = 0; i < instrXmtr.CalibrationProcedure.TestPoints.Count; i++)
                {
                    // Each point's raw reading is scaled by 100. For example, a raw reading of
                    // 0.25 is sent as 25.
                    proportionalTest.Test.arTestPoint[i] = (float)(instrXmtr.CalibrationProcedure.TestPoints[i].Value.GetRawReading() * 100);
                }
                testDef = proportionalTest;

                // Set up communication
                commDef = new COMMDEF();
                // HART communication is chosen only for a digital output whose IO method is HART.
                // Every other combination, including non-digital outputs, falls back to
                // instruction-type communication.
                if (instrXmtr.Output is IOBlockDigital)
                {
                    if (instrXmtr.Output.IOMethod == IOBlockQuantity.IOMethods.HART)
                    {
                        commDef.CommType = COMMTYPE.COMM_HART;
                        commDef.HartData = new COMMDEF_HART();
                        // The HART block id, polling address and revision are fixed values, set
                        // the same way for every HART transmitter.
                        commDef.HartData.cBlockId = 80;
                        commDef.HartData.cPollAddr = 0;
                        commDef.HartData.cURev = 6;
                    }
                    else
                    {
                        commDef.CommType = COMMTYPE.COMM_INSTRUCTION;
                    }
                }
                else
                {
                    commDef.CommType = COMMTYPE.COMM_INSTRUCTION;
                }

                // Set up relations (transfer function)
                relationDef = new DEVRELATION();
                // Only fixed transfer functions are accepted. Any other transfer function type is
                // rejected below, as is a fixed function other than linear or square root.
                if (instrXmtr.TransferFunction is TransferFunctionFixed)
                {
                    if ((instrXmtr.TransferFunction as TransferFunctionFixed).Function == TransferFunctions.LINEAR)
                    {
                        relationDef.RelType = RELATIONTYPE.restLinear;
                    }
                    else if ((instrXmtr.TransferFunction as TransferFunctionFixed).Function == TransferFunctions.SQUARE_ROOT)
                    {
                        // A square-root transfer function is expressed as a flow relation with its
                        // breakpoint set to 0.
                        relationDef.RelType = RELATIONTYPE.restFlow;
                        relationDef.SqrtData = new RELDEF_SQRT();
                        relationDef.SqrtData.rBreakPoint = 0;
                    }
                    else
                    {
                        throw new CommunicationException("Transfer function not supported.", (ushort)ComStatus.TRANSFERFUNCTIONNOTSUPPORTED);
                    }
                }
                else
                {
                    throw new CommunicationException("Transfer function not supported.", (ushort)ComStatus.TRANSFERFUNCTIONNOTSUPPORTED);
                }

                // Get before and after steps
                setupInstructions = instrXmtr.CalibrationProcedure.BeforeCalibrationNote;
                cleanupInstructions = instrXmtr.CalibrationProcedure.AfterCalibrationNote;
                // Returns so that the unknown-type throw at the end is reached only by instruments
                // that are neither transmitters nor switches.
                return;
            }
            else if (instrument is InstrumentSwitch)
            {
                // Switches use a delay of 0 for both I/O definitions, because their timing comes
                // from the procedure's travel time instead.
                InstrumentSwitch instrSwitch = instrument as InstrumentSwitch;
                ValidateSwitchInstrument(instrSwitch);
                ushort inputChannel, powerChannel;
                ushort outputMeasureSource; // only output measure source is used
                ushort powerSourceChannel;
                GetInputSetupFromIOBlock(instrSwitch.Input, (float)0, out inputDef, out inputChannel, out powerSourceChannel, out powerChannel);
                GetOutputSetupFromIOBlock(instrSwitch.Output, (float)0, out outputDef, out outputMeasureSource, out powerChannel);

                // Set up the test procedure
                TEST switchTest = new TEST { TestType = TESTTTYPE.restSwitch, SwitchTest = new TEST_SWITCH() };
                switchTest.SwitchTest.bTestReset = 1;
                // Deadband tolerance is the rejection limit scaled by the reset error multiplier.
                // For example, RejectIf 0.5 and ResetErrMult 2 give 1.0.
                switchTest.SwitchTest.rDeadbandTolerance = (float)(instrSwitch.CalibrationProcedure.RejectIf * instrSwitch.CalibrationProcedure.ResetErrMult);  
                // The deadband is the distance between trip and reset points regardless of
                // direction. For example, set point 10 and reset point 8 give 2, and so do 8 and
                // 10.
                switchTest.SwitchTest.rResetDeadband = (float)Math.Abs(instrSwitch.Output.SetPoint - instrSwitch.Output.ReSetPoint);
                switchTest.SwitchTest.rTripSetPoint = (float)instrSwitch.Output.SetPoint;
                switchTest.SwitchTest.rTripTolerance = (float)instrSwitch.CalibrationProcedure.RejectIf;
                // Travel time is divided by 1000 before it is sent as the ramp time. For example,
                // 5000 becomes 5.
                switchTest.SwitchTest.rRampTime = (float)(instrSwitch.CalibrationProcedure.TravelTime / 1000);
                testDef = switchTest;

                // Set up communication
                commDef = new COMMDEF();
                // Switches always use instruction-type communication, whatever their output block
                // is.
                commDef.CommType = COMMTYPE.COMM_INSTRUCTION;

                // Set up relations (transfer function)
                relationDef = new DEVRELATION();
                // Every switch gets the same hydrostatic relation; its transfer function is not
                // consulted.
                relationDef.RelType = RELATIONTYPE.restHydrostatic;

                // Get before and after steps
                setupInstructions = instrSwitch.CalibrationProcedure.BeforeCalibrationNote;
                cleanupInstructions = instrSwitch.CalibrationProcedure.AfterCalibrationNote;
                return;
            }

            // Reached only by instrument types other than transmitter and switch, after the tag
            // and serial number have already been assigned.
            throw new CommunicationException(" ", (ushort)ComStatus.INSTRUMENTACTIONUNKNOWN);
        }

        /// <summary>
        /// Checks run in this order, and only the first failure is reported. Passing all checks
        /// means at most 21 test points, points defined on the input side, percent-of-span errors,
        /// and electrical channel numbers of 0 or 1.
        /// </summary>
        private static void ValidateXmtrInstrument(InstrumentXmtr instrXmtr)
        {
            // 21 points are accepted and 22 are rejected. The count is checked before any
            // tag-scalable conversion runs.
            if (instrXmtr.CalibrationProcedure.TestPoints.Count > 21)
            {
                throw new CommunicationException("Too many test points.", (ushort)ComStatus.TOOMANYTESTPOINTS);
            }
            if (instrXmtr.CalibrationProcedure.TestPointsOnOutput)
            {
                throw new CommunicationException("Output testpoints not supported.", (ushort)ComStatus.OUTPUTTESTPOINTSNOTSUPPORTED);
            }
            if ((instrXmtr.CalibrationProcedure.ErrorType != ProcedureBase.ErrorTypes.PercentSpan))
            {
                throw new CommunicationException("Only percent of span error type supported.", (ushort)ComStatus.PERCENTSPANERRORONLYERRORTYPE);
            }
            // Only electrical blocks are checked. Non-electrical inputs pass regardless of any
            // channel they carry.
            if (instrXmtr.Input is IOBlockElectrical && (ushort)(instrXmtr.Input as IOBlockElectrical).ChannelNumber > (ushort)1)
            {
                throw new CommunicationException("Input channel number too big.", (ushort)ComStatus.MAXIOMODULESAE);
            }
             if (instrXmtr.Output is IOBlockElectrical && (ushort)(instrXmtr.Output as IOBlockElectrical).ChannelNumber > (ushort)1)
            {
                throw new CommunicationException("Output channel number too big.", (ushort)ComStatus.MAXIOMODULESAE);
            }
        }

        /// <summary>
        /// Maps a unit symbol to an FCINTF unit code by exact, case-sensitive string match. Listed
        /// but unsupported symbols throw UNITNOTSUPPORTED with the symbol as the message. Symbols
        /// that are not listed at all, and a null symbol, fall to the default case and return
        /// Units.None without throwing. Several symbols share a code: inHg and inHg@0°C both give
        /// Units.inhga, and mmHg and mmHg@0°C both give Units.mmhga.
        /// </summary>
        private static ushort GetFcintfUnit(string unitSymbol)
        {
            switch (unitSymbol)
            {
                case "Undefined":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "mV":
                    return (ushort)Units.millivolt;
                case "V":
                    return (ushort)Units.volt;
                case "mA":
                    return (ushort)Units.milliampere;
                case "A":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "Hz":
                    return (ushort)Units.hertz;
                case "kHz":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "MHz":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "1/Hz (s)":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "1/kHz (ms)":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "1/MHz (µs)":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "cph":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "cpm":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "ohm":
                    return (ushort)Units.ohm;
                case "V (AC)":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "µV":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "µA":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "kohm":
                    return (ushort)Units.kiloohm;
                case "psi":
                    // psi is mapped to the absolute psi code. GetFcintfPressureType handles the
                    // pressure type separately.
                    return (ushort)Units.psia;
                case "Pa":
                    return (ushort)Units.pa;
                case "kPa":
                    return (ushort)Units.kpa;
                case "MPa":
                    return (ushort)Units.mpa;
                case "mbar":
                    return (ushort)Units.millibar;
                case "bar":
                    return (ushort)Units.bar;
                case "mmH2O":
                    return (ushort)Units.mmiwc;
                case "mH2O":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "mmHg":
                    return (ushort)Units.mmhga;
                case "iwc":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                // at is rejected like kgf/cm²; only atm maps to Units.atm.
                case "at":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "kgf/cm²":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "inHg":
                    return (ushort)Units.inhga;
                case "inH2O":
                    return (ushort)Units.inH2O;
                case "ftH2O":
                    return (ushort)Units.ftH2o;
                case "hPa":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "kgf/m²":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "gf/cm²":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "kp/cm²":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "torr":
                    return (ushort)Units.torr;
                case "atm":
                    return (ushort)Units.atm;
                case "inHg@0°C":
                    return (ushort)Units.inhga;
                case "mmHg@0°C":
                    return (ushort)Units.mmhga;
                case "cmHg":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "mHg":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "cmH2O":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "mmH2O@68°F":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "inH2O@68°F":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "ftH2O@68°F":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "mmH2O@4°C":
                    return (ushort)Units.mmH2o4c;
                case "inH2O@4°C":
                    return (ushort)Units.inH2o4c;
                case "ftH2O@4°C":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "inH2O@60°F":
                    return (ushort)Units.inH2o60f;
                case "lbf/ft²":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "ozf/in²":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "cmH2O@4°C":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "mmH2O@60°F":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "cmH2O@60°F":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "ftH2O@60°F":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "cmH2O@68°F":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "°C":
                    return (ushort)Units.tempc;
                case "°F":
                    return (ushort)Units.tempf;
                case "K":
                    return (ushort)Units.kelvin;
                case "°Ré":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "°Ra":
                    return (ushort)Units.rankine;
                case "DAY":
                    return (ushort)Units.bxDay;
                case "WEEK":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "MONTH":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);
                case "YEAR":
                    throw new CommunicationException(unitSymbol, (ushort)ComStatus.UNITNOTSUPPORTED);

                // Unknown symbols are not treated as errors here. Callers receive Units.None and
                // must handle it themselves.
                default:
                    return (ushort)Units.None;
            }
        }

        /// <summary>
        /// Maps the generic pressure type to an FCINTF pressure code. Differential and Undefined
        /// both give ptypeNone. Values outside the enum's listed members give ptypeInvalid. Nothing
        /// here throws.
        /// </summary>
        private static ushort GetFcintfPressureType(PressureTypes pressureType)
        {
            switch (pressureType)
            {
                case PressureTypes.Absolute:
                    return (ushort)PressureType.ptypeAbsolute;
                case PressureTypes.Gauge:
                    return (ushort)PressureType.ptypeGauge;
                case PressureTypes.Sealed:
                    // Sealed returns the literal 1 rather than a PressureType member.
                    return (ushort)1;
                case PressureTypes.Differential:
                case PressureTypes.Undefined:
                    return (ushort)PressureType.ptypeNone;
                default:
                    return (ushort)PressureType.ptypeInvalid;
            }
        }

        /// <summary>
        /// Maps the reference-junction mode to a cold-junction compensation code. Disabled and
        /// NotSpecified both throw CJCDISABLED, so every thermocouple sent must name a compensation
        /// mode. ANALOG maps to cjcNone, and unlisted enum values give cjcInvalid instead of
        /// throwing.
        /// </summary>
        private static ushort GetFcintfCjCompensationMode(IOBlockTemperatureTC.RJModes rjMode)
        {
            switch (rjMode)
            {
                case IOBlockTemperatureTC.RJModes.Disabled:
                    throw new CommunicationException("", (ushort)ComStatus.CJCDISABLED);
                case IOBlockTemperatureTC.RJModes.NotSpecified:
                    throw new CommunicationException("", (ushort)ComStatus.CJCDISABLED);
                case IOBlockTemperatureTC.RJModes.MANUAL:
                    return (ushort)CjMode.cjcManual;
                case IOBlockTemperatureTC.RJModes.INTERNAL:
                    return (ushort)CjMode.cjcInternal;
                case IOBlockTemperatureTC.RJModes.EXTERNAL:
                    return (ushort)CjMode.cjcExternal;
                case IOBlockTemperatureTC.RJModes.ANALOG:
                    return (ushort)CjMode.cjcNone;
                default:
                    return (ushort)CjMode.cjcInvalid;
            }
        }

        /// <summary>
        /// Maps a sensor symbol to an FCINTF probe code by exact match. The first block covers
        /// resistance sensors, keyed by element and alpha coefficient. The second block covers
        /// thermocouples, whose symbols include two spaces after the type letter, for example "K
        /// NiCr/NiAl". Unlike GetFcintfUnit, any symbol not listed, including null, throws
        /// SENSORNOTSUPPORTED with the symbol as the message.
        /// </summary>
        private static ushort GetFcintfProbe(string sensorSymbol)
        {
            switch (sensorSymbol)
            {
	            case "Pt100 α391": 
                    return (ushort)Probe.Pt100A391;
	            case "Cu10 α427": 
                    return (ushort)Probe.Cu10A427;
	            case "Cu100 α427": 
                    return (ushort)Probe.Cu100A427;
	            case "Ni100 α618": 
                    return (ushort)Probe.Ni100A618;
	            case "Ni100 α672": 
                    return (ushort)Probe.Ni100A672;
	            case "Ni1000 α618": 
                    return (ushort)Probe.Ni1000A618;
	            case "Ni1000 α672": 
                    return (ushort)Probe.Ni1000A672;
	            case "Ni120 α618": 
                    return (ushort)Probe.Ni120A618;
	            case "Ni120 α672": 
                    return (ushort)Probe.Ni120A672;
	            case "Ni50 α618": 
                    return (ushort)Probe.Ni50A618;
	            case "Ni50 α672": 
                    return (ushort)Probe.Ni50A672;
	            case "Pt10 α3923": 
                    return (ushort)Probe.Pt10A3923;
	            case "Pt100 α385":
                    return (ushort)Probe.Pt100A385;
	            case "Pt100 α3916": 
                    return (ushort)Probe.Pt100A3916;
	            case "Pt100 α392": 
                    return (ushort)Probe.Pt100A392;
	            case "Pt100 α3923": 
                    return (ushort)Probe.Pt100A3923;
	            case "Pt100 α3926": 
                    return (ushort)Probe.Pt100A3926;
	            case "Pt1000 α385":
                    return (ushort)Probe.Pt1000A385;
	            case "Pt1000 α392": 
                    return (ushort)Probe.Pt1000A392;
	            case "Pt200 α385":
                    return (ushort)Probe.Pt200A385;
	            case "Pt200 α392": 
                    return (ushort)Probe.Pt200A392;
	            case "Pt200 α3923": 
                    return (ushort)Probe.Pt200A3923;
	            case "Pt50 α385": 
                    return (ushort)Probe.Pt50A385;
	            case "Pt50 α3916": 
                    return (ushort)Probe.Pt50A3916;
	            case "Pt50 α392": 
                    return (ushort)Probe.Pt50A392;
	            case "Pt500 α385":
                    return (ushort)Probe.Pt500A385;
	            case "Pt500 α392": 
                    return (ushort)Probe.Pt500A392;
	            
	            case "B  Pt30Rh/Pt6Rh": 
                    return (ushort)Probe.ProbeThermocoupleB;
	            case "C  W5Rh/W26Rh": 
                    return (ushort)Probe.ProbeThermocoupleC;
	            case "D  W3Rh/W25Rh": 
                    return (ushort)Probe.ProbeThermocoupleD;
	            case "E  NiCr/CuNi": 
                    return (ushort)Probe.ProbeThermocoupleE;
	            case "G  W/W26Rh": 
                    return (ushort)Probe.ProbeThermocoupleG;
	            case "Ir40Rh/Ir": 
                    return (ushort)Probe.ProbeThermocoupleIr40;
	            case "J  Fe/CuNi": 
                    return (ushort)Probe.ProbeThermocoupleJ;
	            case "K  NiCr/NiAl": 
                    return (ushort)Probe.ProbeThermocoupleK;
	            case "L  Fe/CuNi J-DIN": 
                    return (ushort)Probe.ProeThermocoupleLDIN;
	            case "N  NiCrSi/NiSi": 
                    return (ushort)Probe.ProbeThermocoupleN;
	            case "Ni18Mo/Ni0.8Co": 
                    return (ushort)Probe.ProbeNickelMolybdenum;
	            case "Platinel II": 
                    return (ushort)Probe.ProbePlatinel2;
	            case "Pt40Rh/Pt20Rh": 
                    return (ushort)Probe.ProbeThermocouplePt40Rh;
	            case "R  Pt13Rh/Pt": 
                    return (ushort)Probe.ProbeThermocoupleR;
	            case "S  Pt10Rh/Pt": 
                    return (ushort)Probe.ProbeThermocoupleS;
	            case "T  Cu/CuNi": 
                    return (ushort)Probe.ProbeThermocoupleT;
	            case "U  Cu/CuNi T-DIN": 
                    return (ushort)Probe.ProbeThermocoupleTDIN;
                default:
                    throw new CommunicationException(sensorSymbol, (ushort)ComStatus.SENSORNOTSUPPORTED);
            };
        }
        /// <summary>
        /// Returns the largest MaxDeviation among the points, starting from 0. An empty list gives
        /// 0, and negative deviations never lower the result. For example, deviations 0.2, 0.5 and
        /// 0.3 give 0.5.
        /// </summary>
        private static float GetTestPointTolerance(List<TestPoint> testpoints)
        {
            float tolerance = 0;
            foreach (TestPoint tp in testpoints)
            {
                if (tolerance < tp.MaxDeviation)
                {
                    // Each comparison is made against the current float, so a deviation equal to
                    // it leaves it unchanged.
                    tolerance = (float)tp.MaxDeviation;
                }
            }
            return tolerance;
        }

        /// <summary>
        /// Converts a millivolt or volt value to volts. For example, 250 mV becomes 0.25 and 3 V
        /// stays 3. Any other unit throws UNITNOTSUPPORTED with the unit as the message.
        /// </summary>
        private static float ConvertUnitToVolt(float value, string unit)
        {
            switch (unit)
            {
                case "mV":
                    return value / 1000;
                case "V":
                    return value;
            }
            throw new CommunicationException(unit, (ushort)ComStatus.UNITNOTSUPPORTED);
        }

        /// <summary>
        /// Maps a waveform to an FCINTF code. Sinus and Triangle share code 0 and Square is 1.
        /// Undefined and None return their own fixed codes rather than throwing. Only enum values
        /// outside these five throw WAVEFORMNOTSUPPORTED.
        /// </summary>
        private static ushort GetWaveForm(IOBlockFrequency.WaveForms waveForm)
        {
            switch (waveForm)
            {
                case IOBlockFrequency.WaveForms.Sinus:
                    return (ushort)0;
                case IOBlockFrequency.WaveForms.Square:
                    return (ushort)1;
                case IOBlockFrequency.WaveForms.Triangle:
                    return (ushort)0;
                case IOBlockFrequency.WaveForms.Undefined:
                    return (ushort)252;
                case IOBlockFrequency.WaveForms.None:
                    return (ushort)251;
                default:
                throw new CommunicationException("", (ushort)ComStatus.WAVEFORMNOTSUPPORTED);
            };
        }

        #endregion
    }
}
