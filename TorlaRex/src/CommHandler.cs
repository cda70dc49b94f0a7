/*
 * Sends MC6 calibrator requests over a UsbPort and turns the reply bytes into driver objects. Each
 * method builds a request byte array, passes it by ref to RetryWriteRead (or WriteRead) and reads
 * the reply from the same array. Most getters first ask the port's BufferData, taken from the
 * shared _buffer, and query the device only on a miss; the Set call then stores the parsed value
 * and returns it. Every create path sends the item name with MSG_SET_USER_DATA_ITEM_NAME_BUFFER
 * before the data message, and the data reply carries the new item's code.
 * PerformInternalTestsOnline runs many of these calls against the first connected device as a
 * self-test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using BxCommonInterface;
using System.Security.Permissions;
using TorlaRex.Helpers;
using TorlaRex.DataTransfer;
using TorlaRex.MC6Data;
using BxCommonCode;
using Sensor = TorlaRex.MC6Data.Sensor;

namespace TorlaRex
{
    /// <summary>
    /// Only static members, so every piece of per-device state lives in the BufferData that _buffer
    /// hands out for each UsbPort.
    /// </summary>
    internal sealed class CommHandler : HandlerBase
    {
        /// <summary>
        /// The private constructor stops instances from being created; callers use the static
        /// methods only.
        /// </summary>
        private CommHandler()
        {
            /* empty */
        }

        /// <summary>
        /// Drops every cached value for this port and clears FileHandler's shadow directory for it.
        /// Call this after the device's contents change, so the next getter queries the device
        /// again.
        /// </summary>
        public static void ClearDataBuffers(UsbPort usbPort)
        {
            _buffer.Get(usbPort).Clear();
            FileHandler.ClearShadowDirectory(usbPort);
        }

        /// <summary>
        /// Opens each MC6 communication id on its own temporary port and reads the manufacturer,
        /// model and serial number for its list item. A device whose open or query throws is left
        /// out of the list, and the exception is swallowed. driverPath is the location of this
        /// assembly, so each item points back at this driver.
        /// </summary>
        internal static CalibratorListItem[] GetConnectedDevices()
        {
            List<CalibratorListItem> calibratorList = new List<CalibratorListItem>();
            string[] commIDs = GetConnectedDeviceCommunicationIDs();
            string driverPath = Assembly.GetExecutingAssembly().Location;

            foreach (string commID in commIDs)
            {
                // Declared outside the try so the catch block can close a port that was opened
                // before the failure.
                UsbPort testPort = null;
                try
                {
                    using (testPort = new UsbPort())
                    {
                        testPort.OpenPort(commID);
                        // The model and serial number go through GetCalibratorModel and
                        // GetCalibratorSerialNumber, so they also fill the buffer entries for
                        // testPort.
                        CalibratorListItem newCalibrator = new CalibratorListItem(commID, driverPath, (GetCalibratorInfo(testPort)).GetManufacturerName(), CommHandler.GetCalibratorModel(testPort), CommHandler.GetCalibratorSerialNumber(testPort).ToString(), "");
                        calibratorList.Add(newCalibrator);
                        // The port is closed and disposed here, and the using block disposes it
                        // again when it exits.
                        testPort.Close();
                        testPort.Dispose();
                    }
                }
                catch
                {
                    // testPort is still null only if the UsbPort constructor itself threw.
                    if (testPort != null)
                    {
                        testPort.Close();
                        testPort.Dispose();
                    }
                }
            }
            // The result is empty when no MC6 is on the bus or when every device failed to answer.
            return calibratorList.ToArray();
        }

        /// <summary>
        /// Communication ids of the MC6 calibrators on the USB bus.
        /// </summary>
        private static string[] GetConnectedDeviceCommunicationIDs()
        {
            // Only the MC6 product id is passed to the enumerator, so other USB devices of the
            // same maker are not listed.
            System.Collections.Specialized.StringCollection ids = MiraRen.Enumerator.GetVelleliaUsbDeviceNames(new MiraRen.VelleliaUsbPids[] { MiraRen.VelleliaUsbPids.DEVICE_USB_MC6 });
            string[] result = new string[ids.Count];
            ids.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Echo test on the first MC6 only. It sends the bytes 1, 2, 3 and returns true only when
        /// the call reports CEC_OK and the first three reply bytes come back as 1, 2, 3. It returns
        /// false when no device is found. Exceptions from OpenPort or RetryWriteRead reach the
        /// caller.
        /// </summary>
        internal static bool LoopBackTest()
        {
            string[] commIDs = GetConnectedDeviceCommunicationIDs();

            if (commIDs.Length != 0)
            {
                using (UsbPort testPort = new UsbPort())
                {
                    testPort.OpenPort(commIDs[0]);

                    Status returnedStatus;
                    byte[] dataBytes = { 1, 2, 3 };
                    InternalError internalError = RetryWriteRead(testPort, MessageIds.MSG_LOOPBACK, out returnedStatus, ref dataBytes);
                    if ((internalError == InternalError.CEC_OK) && (dataBytes[0] == 1) && (dataBytes[1] == 2) && (dataBytes[2] == 3))
                    {
                        testPort.Close();
                        testPort.Dispose();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Cached after the first read. The device string has its NUL padding trimmed before it is
        /// stored; for example, a reply of "MC6\0\0" is cached and returned as "MC6".
        /// </summary>
        internal static string GetCalibratorModel(UsbPort usbPort)
        {
            string modelString;
            BufferData buffer = _buffer.Get(usbPort);

            if (buffer.GetCalibratorModel(out modelString))
            {
                return modelString;
            }

            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_CALIBRATOR_MODEL_NAME_STRING, out returnedStatus, ref dataBytes);
            modelString = Conv.ToString(dataBytes);
            return buffer.SetCalibratorModel(modelString.Trim('\0'));
        }

        /// <summary>
        /// The serial number is the first four bytes of the MSG_GET_OPTIONS reply, read by
        /// BitConverter in host byte order. It is cached per port.
        /// </summary>
        internal static int GetCalibratorSerialNumber(UsbPort usbPort)
        {
            int serialNumber;
            BufferData buffer = _buffer.Get(usbPort);

            if (buffer.GetCalibratorSerialnumber(out serialNumber))
            {
                return serialNumber;
            }

            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_OPTIONS, out returnedStatus, ref dataBytes);
            serialNumber = BitConverter.ToInt32(dataBytes, 0);
            return buffer.SetCalibratorSerialNumber(serialNumber);
        }

        /// <summary>
        /// Not cached, so every call costs one options request. The option is the bit with value 2
        /// in reply byte 5. For example, byte 5 = 0x03 gives 3 &amp; 2 = 2, so the result is true.
        /// A reply of five bytes or fewer gives false.
        /// </summary>
        internal static bool GetPartnerCommunicationOptionInstalled(UsbPort usbPort)
        {
            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_OPTIONS, out returnedStatus, ref dataBytes);
            return ((dataBytes.Length > 5)?((dataBytes[5] & 2) == 2):false);
        }

        /// <summary>
        /// Same reading as the partner option, but from bit value 2 of reply byte 7. A reply of
        /// seven bytes or fewer gives false.
        /// </summary>
        internal static bool GetMobileSecurityPlusOptionInstalled(UsbPort usbPort)
        {
            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_OPTIONS, out returnedStatus, ref dataBytes);
            return ((dataBytes.Length > 7) ? ((dataBytes[7] & 2) == 2) : false);
        }

        /// <summary>
        /// A null port throws ArgumentNullException before the buffer is touched. The parsed
        /// CalibratorInfo is cached per port.
        /// </summary>
        internal static CalibratorInfo GetCalibratorInfo(UsbPort usbPort)
        {
            if (usbPort == null)
            {
                throw new ArgumentNullException("usbPort");
            }
            CalibratorInfo calibratorInfo;
            BufferData buffer = _buffer.Get(usbPort);
            if ((buffer).GetCalibratorInfo(out calibratorInfo))
            {
                return calibratorInfo;
            }
            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_CALIBRATOR_INFO, out returnedStatus, ref dataBytes);
            return buffer.SetCalibratorInfo(CalibratorInfo.FromBytes(dataBytes));
        }

        /// <summary>
        /// Makes a single WriteRead call with a 3000 ms timeout instead of going through
        /// RetryWriteRead. The raw result and status are then handed to CommErrorChecking with the
        /// message id. The value is never cached.
        /// </summary>
        internal static FreeDiskDataSpace GetFreeDiskDataSpace(UsbPort usbPort)
        {
            Status returnedStatus;
            byte[] dataBytes = null;
            MessageIds messageId = MessageIds.MSG_GET_FREE_DISK_DATA_SPACE;
            CommErrorChecking(usbPort.WriteRead(messageId, out returnedStatus, ref dataBytes, 3000), returnedStatus, messageId);
            return FreeDiskDataSpace.FromBytes(dataBytes);
        }

        /// <summary>
        /// A command only: the reply is read but ignored.
        /// </summary>
        internal static void UpdateInstrumentList(UsbPort usbPort)
        {
            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_UPDATE_INSTRUMENT_LIST, out returnedStatus, ref dataBytes);
        }

        /// <summary>
        /// The factor for each pressure unit code is cached. On a miss, the request is the code as
        /// a 4-byte int and the reply's first eight bytes hold a double. The result is the input
        /// times the factor; for example, 110 with a factor of 0.01 gives 1.1.
        /// </summary>
        internal static double ConvertBasePressureUnitToAnyPressureUnit(
            UsbPort usbPort,
            double pressureFactorInBaseUnit,
            uint pressureUnitCode)
        {
            double factor;
            BufferData buffer = _buffer.Get(usbPort);

            if (!(buffer).GetAnyPressureUnitConversionFactor(out factor, pressureUnitCode))
            {
                byte[] dataBytes = new byte[4];
                Conv.SetInt(dataBytes, 0, (Int32)pressureUnitCode);

                Status returnedStatus;

                RetryWriteRead(usbPort, MessageIds.MSG_GET_PRESSURE_UNIT_CONVERSION_FACTOR, out returnedStatus, ref dataBytes);
                factor = buffer.SetAnyPressureUnitConversionFactor(
                    BitConverter.ToDouble(dataBytes, 0),
                    pressureUnitCode);
            }
            return pressureFactorInBaseUnit * factor;
        }

        /// <summary>
        /// Shares its factor cache with ConvertBasePressureUnitToAnyPressureUnit, so a call to
        /// either one fills it for both. It divides by the factor instead of multiplying, so 1.1
        /// with a factor of 0.01 gives back 110.
        /// </summary>
        internal static double ConvertAnyPressureUnitToBasePressureUnit(
            UsbPort usbPort,
            double pressureFactorInBaseUnit,
            uint pressureUnitCode)
        {
            double factor;
            BufferData buffer = _buffer.Get(usbPort);
            if (!(buffer).GetAnyPressureUnitConversionFactor(out factor, pressureUnitCode))
            {
                byte[] dataBytes = new byte[4];
                Conv.SetInt(dataBytes, 0, (Int32)pressureUnitCode);

                Status returnedStatus;

                RetryWriteRead(usbPort, MessageIds.MSG_GET_PRESSURE_UNIT_CONVERSION_FACTOR, out returnedStatus, ref dataBytes);
                factor = buffer.SetAnyPressureUnitConversionFactor(
                    BitConverter.ToDouble(dataBytes, 0),
                    pressureUnitCode);
            }
            return pressureFactorInBaseUnit / factor;
        }

        /// <summary>
        /// Works in three tiers. First, UnitBuffer.ConstConvert handles fixed conversions locally.
        /// Second, for storable port modes, a cached factor is used, and on a miss it is fetched
        /// from the device and cached. Third, in every other case the value itself is sent and the
        /// device's converted float is returned. The request is 12 bytes: the float at offset 0,
        /// the unit code at 4 and the port mode at 8.
        /// </summary>
        internal static float ConvertBaseUnitToAnyUnit(UsbPort usbPort, float value, uint unitCode, Constants.function_port_modes portMode)
        {
            byte[] dataBytes = new byte[12];
            Status returnedStatus;
            BufferData buffer = _buffer.Get(usbPort);

            if (UnitBuffer.ConstConvert(ref value, unitCode, portMode, UnitBuffer.ConvDirection.BASE_TO_ANY))
            {
                return value;
            }
            if (UnitBuffer.IsStorableUnit(portMode))
            {
                float factor;
                if ((buffer).GetBaseToAnyFactor(out factor, unitCode, (UInt32)portMode))
                {
                    return (factor * value);
                }
                // Converting 1.0 makes the reply equal to the factor itself. That factor is then
                // reused for any value by multiplying, so this tier holds only where the
                // conversion is a plain scale.
                Conv.SetFloat(dataBytes, 0, 1.0f);
                Conv.SetInt(dataBytes, 4, (Int32)unitCode);
                Conv.SetInt(dataBytes, 8, (Int32)portMode);
                // A factor is stored only when the call returns CEC_OK and the device status is
                // ERR_OK. Any other non-throwing outcome falls through to converting the value
                // itself.
                if (RetryWriteRead(usbPort, MessageIds.MSG_CONVERT_BASE_TO_ANY_UNIT, out returnedStatus, ref dataBytes) == InternalError.CEC_OK && (Status.ERR_OK == returnedStatus))
                {
                    return (value * (buffer).SetBaseToAnyFactor(BitConverter.ToSingle(dataBytes, 0),
                        unitCode,
                        (UInt32)portMode));
                }
            }
            // All three fields are written again because the reply from the factor request may
            // have replaced the array's contents.
            Conv.SetFloat(dataBytes, 0, value);
            Conv.SetInt(dataBytes, 4, (Int32)unitCode);
            Conv.SetInt(dataBytes, 8, (Int32)portMode);
            RetryWriteRead(usbPort, MessageIds.MSG_CONVERT_BASE_TO_ANY_UNIT, out returnedStatus, ref dataBytes);
            return BitConverter.ToSingle(dataBytes, 0);
        }

        /// <summary>
        /// Mirror of ConvertBaseUnitToAnyUnit in the other direction, using
        /// MSG_CONVERT_ANY_TO_BASE_UNIT and the separate any-to-base factor cache.
        /// </summary>
        internal static float ConvertAnyUnitToBaseUnit(UsbPort usbPort, float value, uint unitCode, Constants.function_port_modes portMode)
        {
            byte[] dataBytes = new byte[12];
            Status returnedStatus;
            BufferData buffer = _buffer.Get(usbPort);
            if (UnitBuffer.ConstConvert(ref value, unitCode, portMode, UnitBuffer.ConvDirection.ANY_TO_BASE))
            {
                return value;
            }
            if (UnitBuffer.IsStorableUnit(portMode))
            {
                float factor;
                if ((buffer).GetAnyToBaseFactor(out factor, unitCode, (UInt32)portMode))
                {
                    return factor * value;
                }
                Conv.SetFloat(dataBytes, 0, 1.0f);
                Conv.SetInt(dataBytes, 4, (Int32)unitCode);
                Conv.SetInt(dataBytes, 8, (Int32)portMode);
                if (RetryWriteRead(usbPort, MessageIds.MSG_CONVERT_ANY_TO_BASE_UNIT, out returnedStatus, ref dataBytes) == InternalError.CEC_OK && (Status.ERR_OK == returnedStatus))
                {
                    return value * (buffer).SetAnyToBaseFactor(BitConverter.ToSingle(dataBytes, 0),
                        unitCode,
                        (UInt32)portMode);
                }
            }
            Conv.SetFloat(dataBytes, 0, value);
            Conv.SetInt(dataBytes, 4, (Int32)unitCode);
            Conv.SetInt(dataBytes, 8, (Int32)portMode);
            RetryWriteRead(usbPort, MessageIds.MSG_CONVERT_ANY_TO_BASE_UNIT, out returnedStatus, ref dataBytes);
            return BitConverter.ToSingle(dataBytes, 0);
        }

        /// <summary>
        /// On a miss, the list that GetModuleList handed out is filled from a MSG_LIST_MODULES
        /// reply (4000 ms timeout) and stored. The reply is a run of fixed-size ModuleItem records
        /// of Marshal.SizeOf(ModuleItem) bytes each; for example, with 40-byte records, a 120-byte
        /// reply yields three modules.
        /// </summary>
        internal static ModuleItem[] GetModules(UsbPort usbPort)
        {
            BufferData buffer = _buffer.Get(usbPort);
            List<ModuleItem> modules;
            if (buffer.GetModuleList(out modules))
            {
                return modules.ToArray();
            }

            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_LIST_MODULES, out returnedStatus, ref dataBytes, 4000);

            foreach (byte[] moduleData in Util.SplitIntoArrays(dataBytes, Marshal.SizeOf(typeof(ModuleItem))))
            {
                modules.Add(ModuleItem.FromBytes(moduleData));
            }
            return (buffer.SetModuleList(modules)).ToArray();
        }

        /// <summary>
        /// Cached per module code. returnedStatus starts as ERR_OK so the catch block reads a
        /// defined value even when the call throws before setting it. A failure with status
        /// ERR_NO_DATA_AVAILABLE is rethrown as CommunicationException with ERR_NOT_FOUND, and any
        /// other failure is rethrown unchanged.
        /// </summary>
        internal static ReferenceModule GetSavedModuleData(UsbPort usbPort, uint moduleCode)
        {
            ReferenceModule refModule;
            BufferData buffer = _buffer.Get(usbPort);

            if ((buffer).GetModuleData(out refModule, (uint)moduleCode))
            {
                return refModule;
            }

            Status returnedStatus = Status.ERR_OK;
            byte[] dataBytes = BitConverter.GetBytes(moduleCode);

            try
            {
                RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_REFERENCE_MODULE_DATA, out returnedStatus, ref dataBytes, 4000);
            }
            catch (Exception)
            {
                if (returnedStatus == Status.ERR_NO_DATA_AVAILABLE)
                {
                    throw new CommunicationException("Invalid module code: " + moduleCode, ComStatus.ERR_NOT_FOUND);
                }
                throw;
            }
            return (buffer).SetModuleData(ReferenceModule.FromBytes(dataBytes), moduleCode);
        }

        /// <summary>
        /// Module codes of one reference store (LIST_FIXED_MODULES, LIST_KEYED_MODULES, LIST_REFERENSE_SENSORS).
        /// </summary>
        internal static uint[] GetReferenceModuleCodes(UsbPort usbPort, MessageIds listMessage)
        {
            // The list reply is read as 32-bit ints and each one is cast to uint. A negative int
            // therefore becomes a large code rather than an error.
            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, listMessage, out returnedStatus, ref dataBytes);
            return Array.ConvertAll(Conv.ToArrayOfInt(dataBytes), code => (uint)code);
        }

        /// <summary>
        /// Reads a reference module past the module buffer, since references change while the port is open.
        /// </summary>
        internal static ReferenceModule ReadReferenceModule(UsbPort usbPort, uint moduleCode)
        {
            // Sends the module code and parses the reply without reading or writing the module
            // buffer.
            Status returnedStatus;
            byte[] dataBytes = BitConverter.GetBytes(moduleCode);
            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_REFERENCE_MODULE_DATA, out returnedStatus, ref dataBytes, 4000);
            return ReferenceModule.FromBytes(dataBytes);
        }

        /// <summary>
        /// Stores a reference module with the SET message of its store; module code 0 stores a new one. Returns its code.
        /// </summary>
        internal static uint StoreReferenceModule(UsbPort usbPort, MessageIds setMessage, uint moduleCode, ReferenceModule module)
        {
            // The request is the 4-byte module code followed by the module's bytes. The reply's
            // first four bytes give the code the device stored it under. The module buffer is not
            // touched here.
            Status returnedStatus;
            byte[] dataBytes = Util.AddByteArrays(BitConverter.GetBytes(moduleCode), module.ToBytes());
            RetryWriteRead(usbPort, setMessage, out returnedStatus, ref dataBytes, 4000);
            return BitConverter.ToUInt32(dataBytes, 0);
        }

        /// <summary>
        /// Removes the module on the device only. No buffered copy is changed.
        /// </summary>
        internal static void RemoveReferenceModule(UsbPort usbPort, uint moduleCode)
        {
            Status returnedStatus;
            byte[] dataBytes = BitConverter.GetBytes(moduleCode);
            RetryWriteRead(usbPort, MessageIds.MSG_REMOVE_REFERENCE_MODULE_DATA, out returnedStatus, ref dataBytes);
        }

        /// <summary>
        /// The cache key packs the three inputs into one uint: ((0x8000 + mode) &lt;&lt; 16) |
        /// (sensorCode &lt;&lt; 8) | scale. For example, mode 6 with 0, 0 gives 0x80060000, and
        /// mode 64 gives 0x80400000. The request is 8 bytes: the mode as an int at offset 0, the
        /// sensor code at 4, the scale at 5 and two zero bytes.
        /// </summary>
        internal static ModuleData GetModuleDataForFunctionPort(UsbPort usbPort, int functionPortMode, byte sensorCode, byte temperatureScale)
        {
            ModuleData moduleData;
            UInt32 sensorKey = ((UInt32)(0x8000 + functionPortMode));
            sensorKey = ((sensorKey << 8) + sensorCode);
            sensorKey = ((sensorKey << 8) + temperatureScale);
            BufferData buffer = _buffer.Get(usbPort);
            if ((buffer).GetModuleData(out moduleData, sensorKey))
            {
                return moduleData;
            }

            Status returnedStatus;
            byte[] dataBytes = new byte[8];
            Conv.SetInt(dataBytes, 0, functionPortMode);
            dataBytes[4] = sensorCode;
            dataBytes[5] = temperatureScale;
            dataBytes[6] = 0;
            dataBytes[7] = 0;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_FUNCTION_PORT_INFO_DATA, out returnedStatus, ref dataBytes, 4000);

            return (buffer).SetModuleData(ModuleData.FromBytes(dataBytes), sensorKey);
        }

        /// <summary>
        /// Probes function port mode 6, then mode 9. The first one whose info request does not
        /// throw decides the result. If both throw, EXT1 is returned without checking it. Failed
        /// probes are not cached, so every later call repeats them.
        /// </summary>
        internal static Constants.function_port_modes GetAvailablePressureFPM(UsbPort usbPort)
        {
            try
            {
                GetModuleDataForFunctionPort(usbPort, 6, 0, 0);
                return Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P;
            }
            catch (Exception)
            {
                try
                {
                    GetModuleDataForFunctionPort(usbPort, 9, 0, 0);
                    return Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P;
                }
                catch (Exception)
                {
                    return Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT1_P;
                }
            }
        }

        /// <summary>
        /// Cached as a whole per port. On a miss it makes three list requests (RTD, TC, other) and
        /// then one name request per sensor. In each list reply every two bytes are one
        /// little-endian 16-bit code.
        /// </summary>
        internal static Sensor[] GetSensors(UsbPort usbPort)
        {
            List<Sensor> sensorList;
            BufferData buffer = _buffer.Get(usbPort);

            if ((buffer).GetSensorList(out sensorList))
            {
                return sensorList.ToArray();
            }

            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_LIST_RTD_SENSORS, out returnedStatus, ref dataBytes);

            // The index moves twice per pass, once by ++i inside the expression and once by the
            // loop. For example, the bytes 05 00 81 00 give code 5, typed RTD because it is below
            // 128, and code 129, typed RTD_CVD.
            for (int i = 0; i < dataBytes.Length; i++)
            {
                Sensor sensor = new Sensor();
                sensor.Code = (UInt16)((dataBytes[i] | (((dataBytes[++i]) << 8))));
                if (sensor.Code < 128)
                {
                    sensor.Type = Sensor.Types.RTD;
                }
                else
                {
                    sensor.Type = Sensor.Types.RTD_CVD;
                }
                sensorList.Add(sensor);
            }
            // Reset so the next list request again carries no payload, and the array is not left
            // holding the previous reply.
            dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_LIST_TC_SENSORS, out returnedStatus, ref dataBytes);
            for (int i = 0; i < dataBytes.Length; i++)
            {
                Sensor sensor = new Sensor();
                sensor.Code = (UInt16)((dataBytes[i] | (((dataBytes[++i]) << 8))));
                sensor.Type = Sensor.Types.TC;
                sensorList.Add(sensor);
            }
            dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_LIST_OTHER_SENSORS, out returnedStatus, ref dataBytes);
            for (int i = 0; i < dataBytes.Length; i++)
            {
                Sensor sensor = new Sensor();
                sensor.Code = (UInt16)((dataBytes[i] | (((dataBytes[++i]) << 8))));
                sensor.Type = Sensor.Types.OTHER;
                sensorList.Add(sensor);
            }

            // Each name request puts the sensor code in the low two bytes of a 4-byte payload. Ten
            // sensors therefore cost ten extra round trips.
            foreach (Sensor sensor in sensorList)
            {
                byte[] tmpDataBytes = BitConverter.GetBytes(sensor.Code);
                byte[] sendDataArray = new byte[4];
                sendDataArray[0] = tmpDataBytes[0];
                sendDataArray[1] = tmpDataBytes[1];
                sendDataArray[2] = 0;
                sendDataArray[3] = 0;
                RetryWriteRead(usbPort, MessageIds.MSG_GET_SENSOR_NAME, out returnedStatus, ref sendDataArray);
                sensor.Name = Conv.UnMangleFileName(sendDataArray);
            }
            // Sensors are cached under their codes only after every name has been fetched. A
            // failure part-way through leaves none of the sensors stored.
            foreach (Sensor sensor in sensorList)
            {
                (buffer).SetSensor(sensor, sensor.Code);
            }
            return sensorList.ToArray();
        }

        /// <summary>
        /// Cached per sensor code. The request puts the code in the first two bytes of a 4-byte
        /// array, and UpdateCVDSensor stores the parsed sensor and returns it.
        /// </summary>
        internal static CvDSensor GetCvDSensor(UsbPort usbPort, UInt16 sensorCode)
        {
            CvDSensor cvdSensor;
            BufferData buffer = _buffer.Get(usbPort);

            if ((buffer).GetCVDSensor(out cvdSensor, sensorCode))
            {
                return cvdSensor;
            }
            Status returnedStatus;
            byte[] dataBytes = null;
            byte[] tmpDataBytes = BitConverter.GetBytes(sensorCode);
            dataBytes = new byte[4];
            dataBytes[0] = tmpDataBytes[0];
            dataBytes[1] = tmpDataBytes[1];
            dataBytes[2] = 0;
            dataBytes[3] = 0;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_SENSOR_DATA, out returnedStatus, ref dataBytes);
            
            return (buffer).UpdateCVDSensor(CvDSensor.FromBytes(dataBytes), sensorCode);
        }

        /// <summary>
        /// The name is sent as UTF-8 with a NUL added when it lacks one, and then the sensor data
        /// is sent. The first two reply bytes are the new code, read little-endian; for example,
        /// 0x81 0x00 gives 129. The buffer records the new sensor as type RTD_CVD together with its
        /// data.
        /// </summary>
        internal static UInt16 CreateCvDSensor(UsbPort usbPort, CvDSensor sensor, string sName)
        {
            BufferData buffer = _buffer.Get(usbPort);
            if (usbPort == null)
            {
                throw new ArgumentNullException("usbPort");
            }
            if (sName == null)
            {
                throw new ArgumentNullException("sName");
            }

            Status returnedStatus;
            byte[] data = Util.IfNoNullAtEndAddOne(System.Text.Encoding.UTF8.GetBytes(sName));
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_DATA_ITEM_NAME_BUFFER, out returnedStatus, ref data);

            byte[] tpBytes = sensor.ToBytes();

            List<Byte> dataBytes = new List<byte>();
            dataBytes.AddRange(tpBytes);

            byte[] dataArray = dataBytes.ToArray();
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_SENSOR_DATA, out returnedStatus, ref dataArray);
            UInt16 sensorCode = (UInt16)((dataArray[0] | ((dataArray[1]) << 8)));

            Sensor newSensor = new Sensor();
            newSensor.Code = sensorCode;
            newSensor.Type = Sensor.Types.RTD_CVD;
            newSensor.Name = sName;
            (buffer).SetCVDSensor(newSensor, sensor, sensorCode);
            return sensorCode;
        }

        /// <summary>
        /// The buffer keeps the codes as ints while the device sends 16-bit values, so each path
        /// converts. For example, the reply bytes 01 00 02 00 give the codes 1 and 2, which are
        /// cached as the ints 1 and 2.
        /// </summary>
        internal static UInt16[] GetTransferFunctionCodes(UsbPort usbPort)
        {
            int[] transferIntArray;
            List<UInt16> transferList = new List<UInt16>();
            BufferData buffer = _buffer.Get(usbPort);

            if (buffer.GetTransferFunctionCodes(out transferIntArray))
            {
                foreach (int transferInt in transferIntArray)
                {
                    transferList.Add((UInt16)transferInt);
                }
            }
            else
            {
                Status returnedStatus;
                byte[] dataBytes = null;
                RetryWriteRead(usbPort, MessageIds.MSG_LIST_USER_TRANSFER_FUNCTIONS, out returnedStatus, ref dataBytes, 3000);
                transferList.AddRange(Conv.ToArrayOfUshorts(dataBytes));
                transferIntArray = new int[transferList.Count];
                for (int i = 0; i < transferList.Count; i++)
                {
                    transferIntArray[i] = (int)transferList[i];
                }
                buffer.SetTransferFunctionCodes(transferIntArray);
            }
            return transferList.ToArray();
        }

        /// <summary>
        /// Cached per code. A failure with status ERR_NO_DATA_AVAILABLE becomes
        /// CommunicationException with ERR_TRANSFER_FUNCTION_NOT_AVAILABLE. The reply is a fixed
        /// header, then a name, a gap, the input floats and the output floats.
        /// </summary>
        internal static TransferFunctionData GetTransferFunctionTable(UsbPort usbPort, int transferFunctionCode)
        {
            TransferFunctionData transferFunctionData;
            BufferData buffer = _buffer.Get(usbPort);

            if ((buffer).GetTransferFunctionTable(out transferFunctionData, transferFunctionCode))
            {
                return transferFunctionData;
            }
            Status returnedStatus = Status.ERR_OK;
            byte[] dataBytes = BitConverter.GetBytes(transferFunctionCode);

            try
            {
                RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_TRANSFER_FUNCTION_DATA, out returnedStatus, ref dataBytes, 3000);
            }
            catch (Exception)
            {
                if (returnedStatus == Status.ERR_NO_DATA_AVAILABLE)
                {
                    throw new CommunicationException("Transfer function data for set " + transferFunctionCode + " is not available.", ComStatus.ERR_TRANSFER_FUNCTION_NOT_AVAILABLE);
                }
                throw;
            }

            MemoryStream memoryStream = new MemoryStream(dataBytes);
            BinaryReader tpReader = new BinaryReader(memoryStream);
            // Header layout: 12 ignored bytes, the input count as a ushort at offset 12, the
            // interpolation byte at 14, 13 ignored bytes, the output count as a ushort at 28, then
            // 17 ignored bytes, so the name starts at offset 47.
            tpReader.ReadBytes(12);
            UInt16 noOfPoints = tpReader.ReadUInt16();
            byte interpolationMode = tpReader.ReadByte();
            transferFunctionData.InterpolationMode = (InterpolationModes)(Math.Abs((Int16)interpolationMode));
            tpReader.ReadBytes(13);
            UInt16 noOfOutputPoints = tpReader.ReadUInt16();
            tpReader.ReadBytes(2);
            tpReader.ReadBytes(15);

            // The name's length is measured over the rest of the stream, and then the position is
            // set back to just past the name.
            long offsetToName = tpReader.BaseStream.Position;
            int nameLength = Util.GetStringLength(tpReader.ReadBytes((int)((int)((int)tpReader.BaseStream.Length - (int)tpReader.BaseStream.Position))));
            string name = Conv.ToString(tpReader.ReadBytes(nameLength));
            tpReader.BaseStream.Position = offsetToName + nameLength;
            // The gap skipped here is the reply length minus 47, the name length and eight bytes
            // for each input point and each output point. After it, each point is read as one
            // 4-byte float.
            int test2 = (int)(dataBytes.Length - (47 + nameLength + (noOfPoints * 2 * 4) + (noOfOutputPoints * 2 * 4)));
            tpReader.ReadBytes(test2);

            float[] inputArray = new float[noOfPoints];
            for (int i = 0; i < inputArray.Length; i++)
            {
                inputArray[i] = tpReader.ReadSingle();
            }
            float[] outputArray = new float[noOfOutputPoints];
            for (int i = 0; i < outputArray.Length; i++)
            {
                outputArray[i] = tpReader.ReadSingle();
            }

            // Points are paired by index, and when one list is longer its extra points get only
            // one side. For example, three inputs and two outputs give a third point with only
            // Input set.
            int size = (noOfOutputPoints > noOfPoints) ? noOfOutputPoints : noOfPoints;
            for (int i = 0; i < size; i++)
            {
                TransferPoint transferPoint = new TransferPoint();
                if (outputArray.Length > i)
                {
                    transferPoint.Output = new Value(outputArray[i]);
                }
                if (inputArray.Length > i)
                {
                    transferPoint.Input = new Value(inputArray[i]);
                }
                transferFunctionData.TransferFunctionPoints.Add(transferPoint);
            }

            return (buffer).SetTransferFunctionTable(transferFunctionData, transferFunctionCode);
        }

        /// <summary>
        /// Builds a record laid out like the one GetTransferFunctionTable parses, but with the name
        /// sent separately first through the name buffer. The reply's first int is the new code,
        /// and the caller's points are cached under it together with the interpolation mode.
        /// </summary>
        internal static int CreateTransferFunctionTable(UsbPort usbPort, TransferPoint[] transferArray, InterpolationModes interpolationMode, string sName)
        {
            BufferData buffer = _buffer.Get(usbPort);
            if (usbPort == null)
            {
                throw new ArgumentNullException("usbPort");
            }
            if (transferArray == null)
            {
                throw new ArgumentNullException("transferArray");
            }
            if (sName == null)
            {
                throw new ArgumentNullException("sName");
            }

            List<Single> inputList = new List<Single>();
            List<Single> outputList = new List<Single>();

            foreach (TransferPoint tp in transferArray)
            {
                inputList.Add(tp.Input.ToFloat());
                outputList.Add(tp.Output.ToFloat());
            }

            Status returnedStatus;
            byte[] data;
            data = Util.IfNoNullAtEndAddOne(System.Text.Encoding.UTF8.GetBytes(sName));
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_DATA_ITEM_NAME_BUFFER, out returnedStatus, ref data, 1000);

            Conv.ToByteArray(inputList.ToArray());

            List<Byte> dataBytes = new List<byte>();
            // These header fields add up to 47 bytes: 12 zero bytes, a ushort input count, the
            // mode byte, 13 zero bytes, a ushort output count and 17 zero bytes.
            dataBytes.AddRange(new byte[12]);
            dataBytes.AddRange(BitConverter.GetBytes((UInt16)(inputList.Count)));
            dataBytes.Add((byte)interpolationMode);
            dataBytes.AddRange(new byte[13]);
            dataBytes.AddRange(BitConverter.GetBytes((UInt16)(outputList.Count)));
            dataBytes.AddRange(new byte[2]);
            dataBytes.AddRange(new byte[15]);
            dataBytes.AddRange(new byte[0]);
            // Padding makes the header plus the floats a multiple of four bytes. For example, with
            // three inputs and three outputs, 47 + 12 + 12 = 71, and 71 % 4 = 3, so one zero byte
            // is added.
            int test1 = dataBytes.Count + (inputList.Count * 4) + (outputList.Count * 4);
            if ((test1 % 4) != 0)
            {
                dataBytes.AddRange(new byte[(4 - (test1 % 4))]);
            }
            dataBytes.AddRange(Conv.ToByteArray(inputList.ToArray()));
            dataBytes.AddRange(Conv.ToByteArray(outputList.ToArray()));

            byte[] dataArray = dataBytes.ToArray();
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_TRANSFER_FUNCTION_DATA, out returnedStatus, ref dataArray, 5000);
            int indexSetCode = Conv.ToInt(dataArray, 0);

            TransferFunctionData transferFunctionData = new TransferFunctionData(new List<TransferPoint>(transferArray), interpolationMode);
            (buffer).SetTransferFunctionTable(transferFunctionData, indexSetCode);
            return indexSetCode;
        }

        /// <summary>
        /// On a miss, each code from the list reply, decoded by Conv.ToArrayOfIntByUbyte, is
        /// registered in the buffer with no unit data attached. The index list is then read back
        /// from the buffer and returned.
        /// </summary>
        internal static int[] GetUDPressureUnitCodes(UsbPort usbPort)
        {
            int[] unitIndexList;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetUserDefinedPressureUnitsIndexList(out unitIndexList))
            {
                return unitIndexList;
            }
            Status returnedStatus;
            byte[] dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_LIST_USER_PRESSURE_UNITS, out returnedStatus, ref dataBytes, 3000);
            foreach (uint code in Conv.ToArrayOfIntByUbyte(dataBytes))
            {
                (buffer).SetUserDefinedPressureUnitsIndexList<object>((int)code, null);
            }
            buffer.GetUserDefinedPressureUnitsIndexList(out unitIndexList);
            return unitIndexList;
        }

        /// <summary>
        /// Sends the name, then the unit data. The first two reply bytes are the new code, read
        /// little-endian, and both the unit and its name are cached under that code.
        /// </summary>
        internal static UInt16 CreateUDPressureUnit(UsbPort usbPort, UserDefinedPressureUnit pressureUnit, string sName)
        {
            Status returnedStatus;
            byte[] data = Util.IfNoNullAtEndAddOne(System.Text.Encoding.UTF8.GetBytes(sName));
            BufferData buffer = _buffer.Get(usbPort);
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_DATA_ITEM_NAME_BUFFER, out returnedStatus, ref data);

            byte[] tpBytes = pressureUnit.ToBytes();

            List<Byte> dataBytes = new List<byte>();
            dataBytes.AddRange(tpBytes);

            byte[] dataArray = dataBytes.ToArray();
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_PRESSURE_UNIT_DATA, out returnedStatus, ref dataArray);
            UInt16 unitCode = (UInt16)((dataArray[0] | ((dataArray[1]) << 8)));
            (buffer).SetUserDefinedPressureUnit((int)unitCode, pressureUnit);
            (buffer).SetUserDefinedPressureUnitName((int)unitCode, sName);
            return unitCode;
        }

        /// <summary>
        /// Cached per code. On a miss, the request carries the code in the low two bytes of a
        /// 4-byte array.
        /// </summary>
        internal static UserDefinedPressureUnit GetUDPressureUnit(UsbPort usbPort, UInt16 unitCode)
        {
            UserDefinedPressureUnit tmpPressureUnit;
            BufferData buffer = _buffer.Get(usbPort);
            if ((buffer).GetUserDefinedPressureUnit((int)unitCode, out tmpPressureUnit))
            {
                return tmpPressureUnit;
            }
            Status returnedStatus;
            byte[] dataBytes = null;

            byte[] tmpDataBytes = BitConverter.GetBytes(unitCode);
            dataBytes = new byte[4];
            dataBytes[0] = tmpDataBytes[0];
            dataBytes[1] = tmpDataBytes[1];
            dataBytes[2] = 0;
            dataBytes[3] = 0;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_PRESSURE_UNIT_DATA, out returnedStatus, ref dataBytes);
            tmpPressureUnit = UserDefinedPressureUnit.FromBytes(dataBytes);
            buffer.SetUserDefinedPressureUnit((int)unitCode, tmpPressureUnit);
            return tmpPressureUnit;
        }

        /// <summary>
        /// Cached per code. The reply is turned into text by Conv.UnMangleFileName.
        /// </summary>
        internal static string GetUDPressureUnitName(UsbPort usbPort, UInt16 unitCode)
        {
            string tmpPressureUnitName;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetUserDefinedPressureUnitName((int)unitCode, out tmpPressureUnitName))
            {
                return tmpPressureUnitName;
            }

            Status returnedStatus;
            byte[] dataBytes = null;

            byte[] tmpDataBytes = BitConverter.GetBytes(unitCode);
            dataBytes = new byte[4];
            dataBytes[0] = tmpDataBytes[0];
            dataBytes[1] = tmpDataBytes[1];
            dataBytes[2] = 0;
            dataBytes[3] = 0;
            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_PRESSURE_UNIT_NAME, out returnedStatus, ref dataBytes);
            tmpPressureUnitName = Conv.UnMangleFileName(dataBytes);
            buffer.SetUserDefinedPressureUnitName((int)unitCode, tmpPressureUnitName);
            return tmpPressureUnitName;
        }

        /// <summary>
        /// Nothing is cached. The method reads the save record of each listed database id and
        /// returns the first id whose GUID equals the given one by Util.DoArraysEquals, or null
        /// when none matches. This costs one request per id.
        /// </summary>
        internal static byte? GetDatabaseIdByGuid(UsbPort usbPort, byte[] guid)
        {
            Status returnedStatus;

            foreach (byte index in GetDatabaseIdsList(usbPort))
            {
                byte[] dataBytes = new byte[] { index };

                RetryWriteRead(usbPort, MessageIds.MSG_GET_DB_REFERENCE_SAVE_DATA, out returnedStatus, ref dataBytes);

                MC6Database mc6Database = new MC6Database(dataBytes);
                if (Util.DoArraysEquals(mc6Database.DatabaseGuid, guid))
                {
                    return index;
                }
            }
            return null;
        }

        /// <summary>
        /// The SET reply gives the file length as an int at offset 0 and the assigned id as an int
        /// at offset 4, of which the low byte is kept. Only after that does the database content go
        /// out as a general file of that length. The id returned is the device's, which can differ
        /// from the one passed in.
        /// </summary>
        internal static byte StoreDatabaseInfo(UsbPort usbPort, byte databaseId, string databaseName, MC6Database mc6Database)
        {
            Status returnedStatus;

            DatabaseInfo databaseInfo;
            databaseInfo.DatabaseId = databaseId;
            databaseInfo.DatabaseName = System.Text.Encoding.UTF8.GetBytes(databaseName);

            byte[] data = databaseInfo.ToBytes();
            RetryWriteRead(usbPort, MessageIds.MSG_SET_DB_REFERENCE_SAVE_DATA, out returnedStatus, ref data);

            int fileLength = BitConverter.ToInt32(data, 0);
            databaseId = (byte)BitConverter.ToInt32(data, 4);

            FileHandler.WriteGeneralFileContents(usbPort, fileLength, mc6Database.ToBytes());

            return databaseId;
        }

        /// <summary>
        /// Each reply byte is one database id.
        /// </summary>
        internal static byte[] GetDatabaseIdsList(UsbPort usbPort)
        {
            Status returnedStatus;
            byte[] dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_LIST_DB_REFERENCE_SAVES, out returnedStatus, ref dataBytes);

            return dataBytes;
        }

        internal static void RemoveDatabaseInfo(UsbPort usbPort, byte databaseId)
        {
            Status returnedStatus;
            byte[] dataBytes = { databaseId };

            RetryWriteRead(usbPort, MessageIds.MSG_REMOVE_DB_REFERENCE_SAVE_DATA, out returnedStatus, ref dataBytes);
        }

        /// <summary>
        /// The code list is decoded once before the loop starts, so reusing dataBytes inside the
        /// loop does not change what is enumerated. Accounts with an empty reply are skipped. A
        /// match needs both an equal UserId and an equal database id.
        /// </summary>
        internal static UInt16? GetUserCodeByUserId(UsbPort usbPort, byte databaseId, string userId)
        {
            Status returnedStatus;
            byte[] dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_LIST_USER_ACCOUNT_SAVES, out returnedStatus, ref dataBytes);

            foreach (UInt16 userCode in Conv.ToArrayOfUshorts(dataBytes))
            {
                dataBytes = new byte[4];
                dataBytes[0] = BitConverter.GetBytes(userCode)[0];
                dataBytes[1] = BitConverter.GetBytes(userCode)[1];

                RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_ACCOUNT_SAVE_DATA, out returnedStatus, ref dataBytes);
                if (dataBytes.Length == 0)
                {
                    continue;
                }

                MC6User mc6User = new MC6User(dataBytes);
                if (mc6User.UserId == userId && mc6User.UserManagementData.database_id == databaseId)
                {
                    return userCode;
                }
            }

            return null;
        }

        internal static UInt16[] GetUserCodes(UsbPort usbPort)
        {
            Status returnedStatus;
            byte[] dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_LIST_USER_ACCOUNT_SAVES, out returnedStatus, ref dataBytes);

            return Conv.ToArrayOfUshorts(dataBytes);
        }

        /// <summary>
        /// Makes two requests. The name is decoded from the whole reply as UTF-8, unlike
        /// GetUserName, which uses Conv.UnMangleFileName. An empty data reply returns null even
        /// though userName has already been set.
        /// </summary>
        internal static MC6User ReadUserInfo(UsbPort usbPort, UInt16 userCode, out string userName)
        {
            Status returnedStatus;
            byte[] dataBytes = new byte[4];
            dataBytes[0] = BitConverter.GetBytes(userCode)[0];
            dataBytes[1] = BitConverter.GetBytes(userCode)[1];

            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_ACCOUNT_SAVE_NAME, out returnedStatus, ref dataBytes);
            userName = System.Text.Encoding.UTF8.GetString(dataBytes);

            dataBytes = new byte[4];
            dataBytes[0] = BitConverter.GetBytes(userCode)[0];
            dataBytes[1] = BitConverter.GetBytes(userCode)[1];

            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_ACCOUNT_SAVE_DATA, out returnedStatus, ref dataBytes);
            if (dataBytes.Length == 0)
            {
                return null;
            }

            return new MC6User(dataBytes);
        }

        /// <summary>
        /// Works like StoreDatabaseInfo. The reply gives the file length at offset 0 and the code
        /// at offset 4, cut to 16 bits, and then the user's bytes are written as a general file of
        /// that length.
        /// </summary>
        internal static UInt16 StoreUserInfo(UsbPort usbPort, UInt16 userCode, string userName, MC6User mc6User)
        {
            Status returnedStatus;

            UserInfo userInfo;
            userInfo.UserCode = userCode;
            userInfo.UserName = System.Text.Encoding.UTF8.GetBytes(userName);

            byte[] data = userInfo.ToBytes();
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_ACCOUNT_SAVE_DATA, out returnedStatus, ref data);

            int fileLength = BitConverter.ToInt32(data, 0);
            userCode = (UInt16)BitConverter.ToInt32(data, 4);

            FileHandler.WriteGeneralFileContents(usbPort, fileLength, mc6User.ToBytes());

            return userCode;
        }

        /// <summary>
        /// Passes a null userId, so every account tied to the database is removed.
        /// </summary>
        internal static void RemoveAllUsersWithDatabaseId(UsbPort usbPort, byte databaseId)
        {
            RemoveAllUsersWithDatabaseIdUserId(usbPort, databaseId, null);
        }

        /// <summary>
        /// The code list is taken once before any removal, so removing accounts does not disturb
        /// the loop. A null userId removes every account with the database id. Otherwise only
        /// accounts whose UserId is also equal are removed.
        /// </summary>
        internal static void RemoveAllUsersWithDatabaseIdUserId(UsbPort usbPort, byte databaseId, string userId)
        {
            Status returnedStatus;
            byte[] dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_LIST_USER_ACCOUNT_SAVES, out returnedStatus, ref dataBytes);

            foreach (UInt16 userCode in Conv.ToArrayOfUshorts(dataBytes))
            {
                dataBytes = new byte[4];
                dataBytes[0] = BitConverter.GetBytes(userCode)[0];
                dataBytes[1] = BitConverter.GetBytes(userCode)[1];
                
                RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_ACCOUNT_SAVE_DATA, out returnedStatus, ref dataBytes);
                if (dataBytes.Length == 0)
                {
                    continue;
                }

                MC6User mc6User = new MC6User(dataBytes);
                if (mc6User.UserManagementData.database_id == databaseId)
                {
                    if (userId == null || userId == mc6User.UserId)
                    {
                        dataBytes = new byte[4];
                        dataBytes[0] = BitConverter.GetBytes(userCode)[0];
                        dataBytes[1] = BitConverter.GetBytes(userCode)[1];
                   
                        RetryWriteRead(usbPort, MessageIds.MSG_REMOVE_USER_ACCOUNT_SAVE_DATA, out returnedStatus, ref dataBytes);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the whole seconds since 1970-01-01 as a 4-byte uint, ignoring DateTime.Kind and
        /// dropping the fractional part. For example, 1970-01-02 00:00:30 is sent as 86430.
        /// </summary>
        internal static void SetDateTime(UsbPort usbPort, DateTime date_time)
        {
            Status returnedStatus;
            DateTime init_date = new DateTime(1970, 1, 1, 0, 0, 0, 0); 
            TimeSpan diff = date_time - init_date;

            byte[] dataBytes = BitConverter.GetBytes((uint)diff.TotalSeconds);

            RetryWriteRead(usbPort, MessageIds.MSG_SET_DATE_TIME, out returnedStatus, ref dataBytes, 1000);
        }

        /// <summary>
        /// Uses the same seconds encoding as SetDateTime but a separate message, so the caller
        /// passes a UTC time here.
        /// </summary>
        internal static void SetDateTimeUtc(UsbPort usbPort, DateTime dateTime)
        {
            Status returnedStatus;
            DateTime init_date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            TimeSpan diff = dateTime - init_date;

            byte[] dataBytes = BitConverter.GetBytes((uint)diff.TotalSeconds);

            RetryWriteRead(usbPort, MessageIds.MSG_SET_DATE_TIME_UTC, out returnedStatus, ref dataBytes, 1000);
        }

        /// <summary>
        /// A one-byte payload: 1 when daylight saving is used, 0 when it is not.
        /// </summary>
        internal static void SetDaylightSaving(UsbPort usbPort, bool daylightSavingUsed)
        {
            Status returnedStatus;

            byte[] dataBytes = new byte[1];
            dataBytes[0] = (daylightSavingUsed ? (byte)1 : (byte)0);

            RetryWriteRead(usbPort, MessageIds.MSG_SET_DST_SETTING, out returnedStatus, ref dataBytes, 1000);
        }

        /// <summary>
        /// Reverses the SetDateTime encoding by splitting the seconds into minutes and seconds. For
        /// example, 86430 gives 1440 minutes and 30 seconds, which is 1970-01-02 00:00:30. The
        /// result has Kind Unspecified.
        /// </summary>
        internal static DateTime GetDateTime(UsbPort usbPort)
        {
            Status returnedStatus;
            byte[] dataBytes = null;

            RetryWriteRead(usbPort, MessageIds.MSG_GET_DATE_TIME, out returnedStatus, ref dataBytes, 1000);

            UInt32 the_date_time = BitConverter.ToUInt32(dataBytes, 0);
            TimeSpan addedTime = new TimeSpan(0, (int)(the_date_time / 60), (int)(the_date_time % 60));
            return new DateTime(1970, 1, 1, 0, 0, 0) + addedTime;
        }

        /// <summary>
        /// The list reply is read as 32-bit ints and cached per port.
        /// </summary>
        internal static int[] GetUserTestPointSetCodes(UsbPort usbPort)
        {
            List<int> tpCodes;
            BufferData buffer = _buffer.Get(usbPort);

            if (buffer.GetTestPointSetCodes(out tpCodes))
            {
                return tpCodes.ToArray();
            }

            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_LIST_TEST_POINT_SETS, out returnedStatus, ref dataBytes);
            tpCodes.AddRange(Conv.ToArrayOfInt(dataBytes));

            return buffer.SetTestPointSetCodes(tpCodes).ToArray();
        }

        /// <summary>
        /// Cached per set code. A reply whose first int is -1 returns null and caches nothing.
        /// ERR_NO_DATA_AVAILABLE becomes ERR_TRANSFER_FUNCTION_NOT_AVAILABLE, the code that
        /// PerformInternalTestsOnline checks for.
        /// </summary>
        internal static TestPoint[] GetUserTestPointSet(UsbPort usbPort, int tpSetCode)
        {
            List<TestPoint> tpoints = new List<TestPoint>();
            var buffer = _buffer.Get(usbPort);

            if (buffer.GetTestPointSet(out tpoints, tpSetCode))
            {
                return tpoints.ToArray();
            }

            Status returnedStatus = Status.ERR_OK;
            byte[] dataBytes = BitConverter.GetBytes(tpSetCode);

            try
            {
                RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_USER_TEST_POINT_SET_DATA, out returnedStatus, ref dataBytes);
            }
            catch (Exception)
            {
                if (returnedStatus == Status.ERR_NO_DATA_AVAILABLE)
                {
                    throw new CommunicationException("Test point data for set " + tpSetCode + " is not available.", ComStatus.ERR_TRANSFER_FUNCTION_NOT_AVAILABLE);
                }
                throw;
            }
            if (Conv.ToInt(dataBytes, 0) == -1)
            {
                return null;
            }

            MemoryStream memoryStream = new MemoryStream(dataBytes);
            BinaryReader tpReader = new BinaryReader(memoryStream, System.Text.Encoding.UTF8);
            // Layout: the count field, a skip length, a note count, another int, 8 ignored bytes,
            // then count + 1 floats, the skipped bytes and finally the notes as NUL-terminated
            // UTF-8 strings. For example, a count field of 2 reads 12 bytes, which is three
            // floats.
            UInt32 noOfPoints = tpReader.ReadUInt32();
            int unknownInt = tpReader.ReadInt32();
            int noOfNotes = tpReader.ReadInt32();
            int notesAdded = tpReader.ReadInt32();
            tpReader.ReadBytes(8);
            byte[] inputBytes = tpReader.ReadBytes((int)(4 * (noOfPoints + 1)));
            tpReader.ReadBytes(unknownInt);
            string[] tmpNoteStrings = new string[noOfNotes];
            List<char> newString = new List<char>();
            for (int i = 0; i < noOfNotes; i++)
            {
                newString.Clear();
                // PeekChar looks at the next character without consuming it, and the ReadChar
                // after the loop consumes the terminating NUL.
                while (tpReader.PeekChar() != 0)
                {
                    newString.Add(tpReader.ReadChar());
                }
                tpReader.ReadChar();
                tmpNoteStrings[i] = new string(newString.ToArray());
            }
            float[] inputArray = Conv.ToArrayOfFloat(inputBytes);
            int j = 0;
            // NaN values are dropped, and notes go in order to the points that are kept. For
            // example, the floats [0, NaN, 1] with the notes ["a"] give the points (0, "a") and
            // (1).
            foreach (float f in inputArray)
            {
                if (!float.IsNaN(f))
                {
                    if (tmpNoteStrings.Length != 0 && tmpNoteStrings.Length > j)
                    {
                        tpoints.Add(new TestPoint(new Value(f), tmpNoteStrings[j]));
                    }
                    else
                    {
                        tpoints.Add(new TestPoint(new Value(f)));
                    }
                    j++;
                }
            }

            return (buffer.SetTestPointSet(tpoints, tpSetCode)).ToArray();
        }

        /// <summary>
        /// The header is 24 bytes: the point count minus one, 0, the note count, 0 and 8 zero
        /// bytes. It is followed by the floats and then the notes, if there are any. Three points
        /// are therefore written with a count of 2, which the reader turns back into three floats.
        /// The reply's first int is the new code. The buffer stores tp_list, not testPoints, so the
        /// caller must keep the two matching.
        /// </summary>
        internal static int CreateUserTestPointSet(UsbPort usbPort, string[] notes, float[] testPoints, string sName, List<TestPoint> tp_list)
        {
            BufferData buffer = _buffer.Get(usbPort);
            if (usbPort == null)
            {
                throw new ArgumentNullException("usbPort");
            }
            if (sName == null)
            {
                throw new ArgumentNullException("sName");
            }
            if (testPoints == null)
            {
                throw new ArgumentNullException("testPoints");
            }

            Status returnedStatus;
            byte[] data;
            try
            {
                data = Util.IfNoNullAtEndAddOne(System.Text.Encoding.UTF8.GetBytes(sName));
            }
            catch (ArgumentNullException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            int tmpNotes = 0;
            if (notes != null)
            {
                tmpNotes = notes.Length;
            }
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_DATA_ITEM_NAME_BUFFER, out returnedStatus, ref data);
            byte[] notesBytes = Conv.ToBytes(notes);
            byte[] tpBytes = Conv.ToByteArray(testPoints);

            List<Byte> dataBytes = new List<byte>();
            dataBytes.AddRange(BitConverter.GetBytes(testPoints.Length - 1));
            dataBytes.AddRange(BitConverter.GetBytes(0));
            dataBytes.AddRange(BitConverter.GetBytes(tmpNotes));
            dataBytes.AddRange(BitConverter.GetBytes(0));
            dataBytes.AddRange(new byte[8]);
            dataBytes.AddRange(tpBytes);
            if (tmpNotes > 0)
            {
                dataBytes.AddRange(notesBytes);
            }

            byte[] dataArray = dataBytes.ToArray();
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_USER_TEST_POINT_SET_DATA, out returnedStatus, ref dataArray, (int)5000);

            int new_index = Conv.ToInt(dataArray, 0);
            buffer.SetTestPointSet(tp_list, new_index);
            return new_index;
        }

        /// <summary>
        /// The code is sent as 4 bytes and the reply is turned into a name by
        /// Conv.UnMangleFileName. The name is cached per code.
        /// </summary>
        internal static string GetUserName(UsbPort usbPort, uint code)
        {
            string name;
            var buffer = _buffer.Get(usbPort);

            if (buffer.GetUserName(out name, code))
            {
                return name;
            }

            Status returnedStatus;
            byte[] dataBytes = BitConverter.GetBytes(code);
            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_ACCOUNT_SAVE_NAME, out returnedStatus, ref dataBytes);
            return buffer.SetUserName(Conv.UnMangleFileName(dataBytes), code);
        }
        /// <summary>
        /// LinkDemand makes every direct caller hold unrestricted EnvironmentPermission under code
        /// access security. A start path that does not exist gives empty contents without any
        /// error.
        /// </summary>
        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        internal static CalibratorContents LoadCalibratorContents(UsbPort usbPort, string sStartPath, Version firmwareVersion)
        {
            CalibratorContents calContents = new CalibratorContents();
            if (FileHandler.DoesPathExists(usbPort, sStartPath))
            {
                RecursiveCalContentsLoader(usbPort, sStartPath, firmwareVersion, calContents);
            }
            return calContents;
        }

        /// <summary>
        /// The list reply is read as ints and cached per port.
        /// </summary>
        internal static int[] GetUserTextFreeFields(UsbPort usbPort)
        {
            int[] userTextFreeFieldsIds;
            BufferData buffer = _buffer.Get(usbPort);

            if (buffer.GetUserDefinedTextFreeFieldList(out userTextFreeFieldsIds))
            {
                return userTextFreeFieldsIds;
            }

            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_LIST_USER_TEXT_FREE_FIELDS, out returnedStatus, ref dataBytes);
            return buffer.SetUserDefinedTextFreeFieldList(Conv.ToArrayOfInt(dataBytes));
        }

        /// <summary>
        /// Works the same way as GetUserTextFreeFields, but for the boolean free-field list.
        /// </summary>
        internal static int[] GetUserBooleanFreeFields(UsbPort usbPort)
        {
            int[] userBooleanFreeFieldsIds;
            BufferData buffer = _buffer.Get(usbPort);

            if (buffer.GetUserDefinedBooleanFreeFieldList(out userBooleanFreeFieldsIds))
            {
                return userBooleanFreeFieldsIds;
            }
                
            Status returnedStatus;
            byte[] dataBytes = null;
            RetryWriteRead(usbPort, MessageIds.MSG_LIST_USER_BOOLEAN_FREE_FIELDS, out returnedStatus, ref dataBytes);
            return buffer.SetUserDefinedBooleanFreeFieldList(Conv.ToArrayOfInt(dataBytes));
        }

        /// <summary>
        /// The id is sent as 4 bytes and the name is decoded by Conv.UnMangleFileName. It is cached
        /// per id.
        /// </summary>
        internal static string GetUserFreeFieldName(UsbPort usbPort, int id)
        {
            string name;
            BufferData buffer = _buffer.Get(usbPort);

            if (buffer.GetUserDefinedFreeFieldName(out name, id))
            {
                return name;
            }

            Status returnedStatus;
            byte[] dataBytes = BitConverter.GetBytes(id);
            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_FREE_FIELD_NAME, out returnedStatus, ref dataBytes);
            return buffer.SetUserDefinedFreeFieldName(Conv.UnMangleFileName(dataBytes), id);
        }

        /// <summary>
        /// The first 16 reply bytes are dropped before parsing, matching the 16 zero bytes the
        /// create methods put in front of the data. A reply shorter than 16 bytes is parsed whole.
        /// </summary>
        internal static FreeFieldPrivateData GetFreeFieldData(UsbPort usbPort, int id)
        {
            FreeFieldPrivateData privateData;
            BufferData buffer = _buffer.Get(usbPort);

            if ((buffer).GetUserDefinedFreeFieldData(out privateData, id))
            { 
                return privateData;
            }
            Status returnedStatus;
            byte[] dataBytes = BitConverter.GetBytes(id);
            RetryWriteRead(usbPort, MessageIds.MSG_GET_USER_FREE_FIELD_DATA, out returnedStatus, ref dataBytes);

            List<byte> strippedBytes = new List<byte>(dataBytes);
            if (dataBytes.Length >= 16)
            {
                strippedBytes.RemoveRange(0, 16);
            }

            return (buffer).SetUserDefinedFreeFieldData(FreeFieldPrivateData.FromBytes(strippedBytes.ToArray()), id);
        }

        /// <summary>
        /// Order matters here: the slot number and label go out through CreateFreeFieldFile, and
        /// then the data follows. The payload is 16 zero bytes, the private data, the ushort 0xFFFF
        /// and one zero byte. The reply's first int is the new id, and it is cached with the label
        /// and data.
        /// </summary>
        internal static int CreateFreeTextField(UsbPort usbPort, FreeFieldPrivateData pData, string label)
        {
            CreateFreeFieldFile(usbPort, label);
            Status returnedStatus;
            var buffer = _buffer.Get(usbPort);
            List<byte> tmpDataList = new List<byte>();
            for (int i = 0; i < 16; i++)
            {
                tmpDataList.Add((byte)0);
            }
            tmpDataList.AddRange(pData.GetBytes());
            tmpDataList.AddRange(BitConverter.GetBytes((ushort)(0xFFFF)));
            tmpDataList.Add((byte)0);

            byte[] tmpData = tmpDataList.ToArray();
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_TEXT_FREE_FIELD_DATA, out returnedStatus, ref tmpData);
            return buffer.SetUserDefinedTextFreeField(BitConverter.ToInt32(tmpData, 0), label, pData);
        }

        /// <summary>
        /// Same sequence as CreateFreeTextField, but the payload ends right after the private data,
        /// without the 0xFFFF and zero-byte tail.
        /// </summary>
        internal static int CreateFreeBooleanField(UsbPort usbPort, FreeFieldPrivateData pData, string label)
        {
            CreateFreeFieldFile(usbPort, label);
            Status returnedStatus;
            var buffer = _buffer.Get(usbPort);

            List<byte> tmpDataList = new List<byte>();
            for (int i = 0; i < 16; i++)
            {
                tmpDataList.Add((byte)0);
            }
            tmpDataList.AddRange(pData.GetBytes());
            byte[] tmpData = tmpDataList.ToArray();

            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_BOOLEAN_FREE_FIELD_DATA, out returnedStatus, ref tmpData);
            return buffer.SetUserDefinedBooleanFreeField(BitConverter.ToInt32(tmpData, 0), label, pData);
        }

        /// <summary>
        /// Sends a 4-byte zero slot number and then the NUL-terminated UTF-8 name. This prepares
        /// the device for the free-field data message that follows.
        /// </summary>
        private static void CreateFreeFieldFile(UsbPort usbPort, string name)
        {
            Status returnedStatus;

            byte[] dataBytes = new byte[4];
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_DATA_ITEM_SLOT_NUMBER, out returnedStatus, ref dataBytes);
            byte[] data;
            try
            {
                data = Util.IfNoNullAtEndAddOne(System.Text.Encoding.UTF8.GetBytes(name));
            }
            catch (ArgumentNullException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            RetryWriteRead(usbPort, MessageIds.MSG_SET_USER_DATA_ITEM_NAME_BUFFER, out returnedStatus, ref data);
        }

        /// <summary>
        /// Walks the directory tree depth-first: all files of a folder are handled before its
        /// subfolders. Instrument and result files with a non-empty reply become content items
        /// tagged with the folder path, trimmed of NULs. The option check runs again at every
        /// level, so each folder costs one extra options request.
        /// </summary>
        private static void RecursiveCalContentsLoader(UsbPort usbPort, string sPath, Version firmwareVersion, CalibratorContents calContents)
        {
            DirItem[] items = FileHandler.ListDirItems(usbPort, sPath);
            string exeName = Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            // Each Compare looks only at the first 5, 18 or 21 characters of the executable name.
            // When none of the three prefixes matches, the partner communication option must be
            // installed, or a CommunicationException with status ERROR is thrown.
            if ((0 != string.Compare(exeName, 0, "BxbMU", 0, 5)) && (0 != string.Compare(exeName, 0, "Vellelia.CWSI.Client", 0, 18)) && (0 != string.Compare(exeName, 0, "Vellelia.LOGiCAL.Client", 0, 21)))
            {
                if (!GetPartnerCommunicationOptionInstalled(usbPort))
                {
                    throw new CommunicationException("Partner Communication Option Missing", ComStatus.ERROR);
                }
            }
            foreach (DirItem item in items)
            {
                if (item.IsFile())
                {
                    byte[] ret;
                    if (File.LinkTypeIsInstrument(item.GetFileKey()))
                    {
                        ret = FileHandler.ReceiveInstrOrResltFile(usbPort, sPath, item.GetFileKey(), firmwareVersion);
                        if (ret.Length != 0)
                        {
                            calContents.Items.Add(new ContentsItemInstrument(sPath.Trim('\0'), item.GetFileKey(), ret));
                        }
                    }
                    else
                    {
                        if (File.LinkTypeIsResult(item.GetFileKey()))
                        {
                            ret = FileHandler.ReceiveInstrOrResltFile(usbPort, sPath, item.GetFileKey(), firmwareVersion);
                            if (ret != null && ret.Length != 0)
                            {
                                calContents.Items.Add(new ContentsItemResult(sPath.Trim('\0'), item.GetFileKey(), ret));
                            }
                        }
                    }
                }
            }
            foreach (DirItem item in items)
            {
                if (item.IsDirectory())
                {
                    string tmpPath = FileHandler.CreatePath(sPath, item.GetOriginalDirectoryName());
                    RecursiveCalContentsLoader(usbPort, tmpPath, firmwareVersion, calContents);
                }
            }
        }

        /// <summary>
        /// Perform internal tests for driver and calibrator.
        /// **For internal use**
        /// </summary>
        /// <returns>
        /// <ul>
        /// <li>1 = Device found and test ok</li>
        /// <li>-1 = No device found</li>
        /// <li>0 = Failed</li>
        /// </ul>
        /// </returns>
        public static int PerformInternalTestsOnline(bool massiveCommunication)
        {
            // Returns -1 when no MC6 is found, 0 as soon as any check fails, and 1 after every
            // pass succeeds. It runs 100 passes when massiveCommunication is true and 1 otherwise.
            // The test changes the device: each pass sets its clock and creates a test point set.
            // Exceptions other than the two caught CommunicationExceptions reach the caller.
            CalibratorListItem[] devinfo = CommHandler.GetConnectedDevices();
            if (devinfo.Length != 0)
            {
                int count = massiveCommunication ? 100 : 1;
                for (int i = 0; i < count; i++)
                {
                    // LoopBackTest opens and closes its own port to the first device before the
                    // pass opens testPort.
                    if (!CommHandler.LoopBackTest())
                    {
                        return 0;
                    }
                    using (UsbPort testPort = new UsbPort())
                    {
                        testPort.OpenPort(devinfo[0].CommunicationID);
                        CommHandler.SetDateTime(testPort, DateTime.Now);
                        // The device must report more than one test point set code.
                        if (CommHandler.GetUserTestPointSetCodes(testPort).Length <= 1)
                        {
                            return 0;
                        }
                        int missingSetNotAvailable = 0;
                        // Set 1000 is treated as absent. The pass succeeds only if reading it
                        // throws with ERR_TRANSFER_FUNCTION_NOT_AVAILABLE; a normal return leaves
                        // the flag at 0 and fails.
                        int missingSetCode = 1000;
                        try
                        {
                            CommHandler.GetUserTestPointSet(testPort, missingSetCode);
                        }
                        catch (CommunicationException e)
                        {
                            if (e.Status == ComStatus.ERR_TRANSFER_FUNCTION_NOT_AVAILABLE)
                            {
                                missingSetNotAvailable = 1;
                            }
                        }
                        if (1 != missingSetNotAvailable)
                        {
                            return 0;
                        }
                        uint firstUserCode = 0;
                        string firstUserName = "";
                        // User code 0 must have a name. The non-short-circuit | evaluates both
                        // comparisons.
                        firstUserName = CommHandler.GetUserName(testPort, firstUserCode);
                        if ((firstUserName == null | firstUserName == ""))
                        {
                            return 0;
                        }
                        if (CommHandler.GetSensors(testPort).Length <= 1)
                        {
                            return 0;
                        }

                        bool missingModuleFound = true;
                        // Module 1000 is treated as absent. Only an ERR_NOT_FOUND failure clears
                        // the flag, so a normal return or any other CommunicationException status
                        // fails the pass.
                        uint missingModuleIndex = 1000;
                        try
                        {
                            CommHandler.GetSavedModuleData(testPort, missingModuleIndex);
                        }
                        catch (CommunicationException e)
                        {
                            if (e.Status == ComStatus.ERR_NOT_FOUND)
                            {
                                missingModuleFound = false;
                            }
                        }
                        if (missingModuleFound)
                        {
                            return 0;
                        }
                        if (CommHandler.GetModules(testPort).Length == 0)
                        {
                            return 0;
                        }

                        // The info for mode 64 must echo the same mode and have empty calibration
                        // lab and module names.
                        int functionPortMode = 64;
                        ModuleData tmpModuleData = CommHandler.GetModuleDataForFunctionPort(testPort, functionPortMode, 0, 0);
                        if ((functionPortMode != tmpModuleData.basic_module_data.function_port_mode) | ("" != tmpModuleData.GetCalLabName()) | ("" != tmpModuleData.GetModuleName()))
                        {
                            return 0;
                        }

                        // The device must have at least 10 free blocks, and its disk type must
                        // equal the fixed constant.
                        FreeDiskDataSpace diskFreeSpace = CommHandler.GetFreeDiskDataSpace(testPort);
                        if (diskFreeSpace.blocks_available < 10u)
                        {
                            return 0;
                        }
                        if (1497497427 != diskFreeSpace.type)
                        {
                            return 0;
                        }
                        // The serial number must differ from this one fixed value.
                        if (CommHandler.GetCalibratorSerialNumber(testPort) == 556576)
                        {
                            return 0;
                        }
                        string expectedModel = "MC6";
                        string model = CommHandler.GetCalibratorModel(testPort);
                        if (expectedModel != model)
                        {
                            return 0;
                        }
                        CalibratorInfo calibratorInfo = CommHandler.GetCalibratorInfo(testPort);
                        // The calibrator info must match these constants: model number code 130,
                        // major version 0 and minor revision 1.
                        const uint program_available_version_MC6 = 130;
                        const uint program_version_MC6 = 0;
                        const uint program_revision_MC6 = 1;
                        if ("Vellelia" != calibratorInfo.GetManufacturerName())
                        {
                            return 0;
                        }
                        if (program_available_version_MC6 != calibratorInfo.model_number_code)
                        {
                            return 0;
                        }
                        if (calibratorInfo.program_version_major != program_version_MC6)
                        {
                            return 0;
                        }
                        if (program_revision_MC6 != calibratorInfo.program_revision_minor)
                        {
                            return 0;
                        }
                        Constants.function_port_modes lowestPressureMode = Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P;
                        // This relies on the numeric order of function_port_modes. It fails only
                        // if the probed mode's value is below that of INT1_P.
                        if (CommHandler.GetAvailablePressureFPM(testPort) < lowestPressureMode)
                        {
                            return 0;
                        }

                        float[] tPointsArray = { 0f, 0.5f, 1f };
                        string sName = "CreateUserTestPointSetTest1";
                        bool expected = true;
                        List<TestPoint> tpList = new List<TestPoint>();
                        foreach (Single point in tPointsArray)
                        {
                            tpList.Add(new TestPoint(new Value(point)));
                        }
                        // Creates a three-point set with no notes, so the header count written is
                        // 2. The pass needs a positive code back.
                        bool result = CommHandler.CreateUserTestPointSet(testPort, null, tPointsArray, sName, tpList) > 0;
                        if (expected != result)
                        {
                            return 0;
                        }
                        const float test_value1 = 110f;
                        const uint unit_code_test1 = 4;
                        Constants.function_port_modes port_mode_test1 = Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P;
                        const float expected_float_value1 = 1.1f;
                        // Both conversions are compared with exact float equality. The pass needs
                        // 110 in the base unit to give exactly 1.1f in unit 4 and 1.1f to give
                        // exactly 110 back.
                        float result_float_value1 = CommHandler.ConvertBaseUnitToAnyUnit(testPort, test_value1, unit_code_test1, port_mode_test1);
                        if (expected_float_value1 != result_float_value1)
                        {
                            return 0;
                        }
                        const float test_value2 = 1.1f;
                        const uint unit_code_test2 = 4;
                        Constants.function_port_modes port_mode_test2 = Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P;
                        const float expected_float_value2 = test_value1;
                        float result_float_value2 = CommHandler.ConvertAnyUnitToBaseUnit(testPort, test_value2, unit_code_test2, port_mode_test2);
                        if (expected_float_value2 != result_float_value2)
                        {
                            return 0;
                        }
                        // Closes the port before the next pass; the using block then disposes it.
                        testPort.Close();
                        continue;
                    }
                }
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// One DriverBuffer serves every call in the process, and Get returns the BufferData kept
        /// for a given port.
        /// </summary>
        private static DriverBuffer _buffer = new DriverBuffer();
    }
}
