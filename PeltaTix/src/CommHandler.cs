/*
 * Static helpers that query and update a USB-connected calibrator by message id, keeping a
 * per-port cache of the replies. Most getters take the port's BufferData from the shared _buffer
 * and return a cached value when there is one. On a miss they send a request with RetryWriteRead,
 * decode the reply bytes and store the result through the matching Set method, whose return value
 * is passed back. Create methods first send a NUL-terminated name with MSG_CREATE_SENSOR_FILE,
 * then write the payload, and cache the new item under the code the device returns.
 * ClearDataBuffers empties a port's cache so later calls query the device again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using MiraRen;
using BxCommonCode;
using BxCommonInterface;
using System.Reflection;
using PeltaTix.DataTransfer;
using PeltaTix.MC4Data;
using static PeltaTix.DataTransfer.Msgs;
using PeltaTix.Helpers;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Permissions;
using System.IO;

namespace PeltaTix
{
    /// <summary>
    /// Communication and helper methods
    /// </summary>
    internal sealed class CommHandler : HandlerBase
    {
        /// <summary>
        /// The private constructor blocks instances, because every member is static.
        /// </summary>
        private CommHandler() { }

        /// <summary>
        /// Clear all the local caches for a USB port
        /// </summary>
        /// <param name="usbPort">The usb port where the caches should be cleared</param>
        public static void ClearDataBuffers(UsbPort usbPort)
        {
            // Drops this port's cached replies and shadow directory, so each caching getter below
            // returns to the device on its next call.
            _buffer.Get(usbPort).Clear();
            FileHandler.ClearShadowDirectory(usbPort);
        }

        /// <summary>
        /// Get list of avaliable devices
        /// </summary>
        /// <returns>Array of CalibratorListItems</returns>
        internal static CalibratorListItem[] GetConnectedDevices()
        {
            // Devices that fail while being opened or queried are left out, so the array can be
            // shorter than the list of IDs, or empty.
            List<CalibratorListItem> deviceList = new List<CalibratorListItem>();
            string[] deviceIDStrings = GetConnectedDeviceCommunicationIDs();
            // The same assembly path is stored in every list item.
            string thisAssemblyLocation = Assembly.GetExecutingAssembly().Location;
            foreach (string communicationID in deviceIDStrings)
            {
                UsbPort usbPort = null;
                // The port is opened for the query only: it is closed and disposed on success and
                // in the catch block, and the loop goes on to the next ID.
                try
                {
                    usbPort = new UsbPort();
                    usbPort.OpenPort(communicationID);
                    // Manufacturer, model and serial come through the caching getters, so these
                    // replies are also stored in _buffer for this temporary port.
                    deviceList.Add(
                        new CalibratorListItem(
                            communicationID,
                            thisAssemblyLocation,
                            GetCalibratorInfo(usbPort).GetManufacturerName(),
                            GetCalibratorModel(usbPort),
                            GetCalibratorSerialNumber(usbPort).ToString(),
                            ""));
                    usbPort.Close();
                    usbPort.Dispose();
                }
                catch (Exception)
                {
                    if (usbPort != null)
                    {
                        usbPort.Close();
                        usbPort.Dispose();
                    }
                }
            }
            return deviceList.ToArray();
        }

        /// <summary>
        /// Get the communication ids of USB devices reported by OS
        /// </summary>
        /// <returns>Array of the communication id strings</returns>
        private static string[] GetConnectedDeviceCommunicationIDs()
        {
            // Asks the enumerator for device names matching either of the two product ids, then
            // copies the StringCollection into a plain array; no match gives an empty array.
            StringCollection strList = Enumerator.GetVelleliaUsbDeviceNames(new VelleliaUsbPids[] { VelleliaUsbPids.DEVICE_USB_MC4_COMMUNICATOR, VelleliaUsbPids.DEVICE_USB_MC40_INTERFACE });

            string[] result = new string[strList.Count];
            strList.CopyTo(result, 0);

            return result;
        }

        /// <summary>
        /// Get the calibrators model name
        /// </summary>
        /// <param name="usbPort">USB interface</param>
        /// <returns>Calibrator's model name</returns>
        internal static string GetCalibratorModel(UsbPort usbPort)
        {
            // Cache first: the device is queried only when the buffer holds no model name for this
            // port.
            string calibratorModel;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetCalibratorModel(out calibratorModel))
            {
                return calibratorModel;
            }

            Status msgStatus;
            byte[] rxData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_MODEL_NAME, out msgStatus, ref rxData);
            calibratorModel = Conv.ToString(rxData);
            // Trim removes NUL characters at both ends of the decoded reply, such as the padding
            // after a fixed-size name field.
            calibratorModel = calibratorModel.Trim(new char[] { '\0' });
            return buffer.SetCalibratorModel(calibratorModel);
        }

        /// <summary>
        /// Get calibrtor serialnumber
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <returns>Calibrator's serialnumber</returns>
        internal static int GetCalibratorSerialNumber(UsbPort usbPort)
        {
            // Besides the serial number, a cache miss also sets EHOptionInstalled from byte 4 of
            // the reply.
            int serialNumber;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetCalibratorSerialnumber(out serialNumber))
            {
                return serialNumber;
            }

            Status msgStatus;
            byte[] rxData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_MODULE_SERIAL, out msgStatus, ref rxData, 1000);
            // The first four reply bytes are read as the Int32 serial in the machine's byte order.
            serialNumber = BitConverter.ToInt32(rxData, 0);

            // Byte 4 is optional: bit 0x40 marks the option. For example 0x41 & 0x40 = 0x40 gives
            // true, 0x3F gives false, and a reply of only four bytes gives false.
            if (rxData.Length > 4)
            {
                buffer.EHOptionInstalled = ((rxData[4] & 0x40) == 0x40);
            }
            else
            {
                buffer.EHOptionInstalled = false;
            }
            return buffer.SetCalibratorSerialNumber(serialNumber);
        }

        /// <summary>
        /// Calls the serial-number getter only for its side effect of filling EHOptionInstalled,
        /// then reads that flag from the buffer. On a cache hit the flag keeps the value set by the
        /// earlier miss.
        /// </summary>
        internal static bool GetPartnerCommunicationOptionInstalled(UsbPort usbPort)
        {
            GetCalibratorSerialNumber(usbPort);
            BufferData buffer = _buffer.Get(usbPort);
            return buffer.EHOptionInstalled;
        }

        /// <summary>
        /// Get information about the calibrator - typed
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <returns>Calibrator info struct</returns>
        internal static PeltaTix.MC4Data.CalibratorInfo GetCalibratorInfo(UsbPort usbPort)
        {
            // A null port is rejected only when no info is cached, since the cache lookup comes
            // first.
            BufferData buffer = _buffer.Get(usbPort);
            PeltaTix.MC4Data.CalibratorInfo calInfo;
            if (buffer.GetCalibratorInfo(out calInfo))
            {
                return calInfo;
            }

            if (usbPort == null)
            {
                throw new System.ArgumentNullException("usbPort");
            }

            Status msgStatus;
            byte[] rxData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_CALIBRATOR_INFO, out msgStatus, ref rxData);
            // FromBytes turns the reply into the typed struct, which is cached and returned.
            return buffer.SetCalibratorInfo(PeltaTix.MC4Data.CalibratorInfo.FromBytes(rxData));
        }

        /// <summary>
        /// Get free disk data space
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <returns>Free disk data presented as bytes</returns>
        internal static FreeDiskDataSpace GetFreeDiskDataSpace(UsbPort usbPort)
        {
            // Free space is never cached, so every call goes to the device.
            Status msgStatus;
            byte[] rxData = null;

            // Calls usbPort.WriteRead directly rather than RetryWriteRead, then hands its result,
            // the status and the message id to CommErrorChecking.
            CommErrorChecking(usbPort.WriteRead(Id.MSG_GET_FREE_DISK_DATA_SPACE, out msgStatus, ref rxData, 3000), msgStatus, Id.MSG_GET_FREE_DISK_DATA_SPACE);

            return FreeDiskDataSpace.FromBytes(rxData);
        }

        /// <summary>
        /// Convert base to any unit conversion factor
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <param name="value">Value to be converted</param>
        /// <param name="unitCode">Unit</param>
        /// <param name="portMode">Port type</param>
        /// <returns>Value in any unit</returns>
        public static float ConvertBaseUnitToAnyUnit(UsbPort usbPort, float value, uint unitCode, Constants.function_port_modes portMode)
        {
            // Request layout in 12 bytes: float value at offset 0, Int32 unit code at 4, Int32
            // port mode at 8. The reply comes back in the same array through ref, with the
            // converted float at offset 0.
            byte[] txData = new byte[12];
            Status msgStatus;
            BufferData buffer = _buffer.Get(usbPort);

            // First tier: ConstConvert handles fixed conversions in place and returns true, and no
            // device call is made.
            if (UnitBuffer.ConstConvert(ref value, unitCode, portMode, UnitBuffer.ConvDirection.BASE_TO_ANY))
            {
                return value;
            }

            // Second tier, only for port modes that UnitBuffer counts as storable: use a cached
            // factor and scale the value, so the conversion is taken as linear. Example: factor
            // 2.5 and value 4 give 10.
            if (UnitBuffer.IsStorableUnit(portMode)) // no need to persis universal units in the buffer
            {
                float conversionFactor;
                if (buffer.GetBaseToAnyFactor(out conversionFactor, unitCode, (uint)portMode))
                {
                    return conversionFactor * value;
                }

                // On a miss the value 1 is sent, so the reply is the factor itself and can be
                // cached for any later value.
                Conv.SetFloat(txData, 0, 1);
                Conv.SetInt(txData, 4, (int)unitCode);
                Conv.SetInt(txData, 8, (int)portMode);
                var status = RetryWriteRead(usbPort, Id.MSG_CONV_BASE_UNIT_TO_ANY_UNIT, out msgStatus, ref txData);

                // The factor is stored only when the call returned 0 and the device reported
                // ERR_OK. Otherwise the second lookup below misses and the code falls through to
                // the direct conversion.
                if ((status == 0) && (msgStatus == Status.ERR_OK))
                {
                    buffer.SetBaseToAnyFactor(BitConverter.ToSingle(txData, 0), unitCode, (uint)portMode);
                }


                if (buffer.GetBaseToAnyFactor(out conversionFactor, unitCode, (uint)portMode))
                {
                    return conversionFactor * value;
                }
            }

            // fallback to getting converted from device
            Conv.SetFloat(txData, 0, value);
            Conv.SetInt(txData, 4, (int)unitCode);
            Conv.SetInt(txData, 8, (int)portMode);
            RetryWriteRead(usbPort, Id.MSG_CONV_BASE_UNIT_TO_ANY_UNIT, out msgStatus, ref txData);

            return BitConverter.ToSingle(txData, 0);
        }

        /// <summary>
        /// Convert any unit to base unit conversion factor
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <param name="value">Value to be converted</param>
        /// <param name="unitCode">Unit</param>
        /// <param name="portMode">Port type</param>
        /// <returns>Value as base unit</returns>
        public static float ConvertAnyUnitToBaseUnit(UsbPort usbPort, float value, uint unitCode, Constants.function_port_modes portMode)
        {
            // Same layout as in ConvertBaseUnitToAnyUnit, with the message id for the other
            // direction.
            byte[] txData = new byte[12];
            Status msgStatus;
            BufferData buffer = _buffer.Get(usbPort);

            // Same three tiers as the base-to-any conversion, with a separate cache of any-to-base
            // factors.
            if (UnitBuffer.ConstConvert(ref value, unitCode, portMode, UnitBuffer.ConvDirection.ANY_TO_BASE))
            {
                return value;
            }

            if (UnitBuffer.IsStorableUnit(portMode)) // no need to cache universal units
            {
                float conversionFactor;
                if (buffer.GetAnyToBaseFactor(out conversionFactor, unitCode, (uint)portMode))
                {
                    return conversionFactor * value;
                }

                // Sending 1 makes the reply the factor itself, so it can be cached and multiplied
                // by later values.
                Conv.SetFloat(txData, 0, 1);
                Conv.SetInt(txData, 4, (int)unitCode);
                Conv.SetInt(txData, 8, (int)portMode);
                var status = RetryWriteRead(usbPort, Id.MSG_CONV_ANY_UNIT_TO_BASE_UNIT, out msgStatus, ref txData);

                // A failed call stores nothing, so the lookup below misses and the direct device
                // conversion runs instead.
                if ((status == 0) && (msgStatus == Status.ERR_OK))
                {
                    buffer.SetAnyToBaseFactor(BitConverter.ToSingle(txData, 0), unitCode, (uint)portMode);
                }

                if (buffer.GetAnyToBaseFactor(out conversionFactor, unitCode, (uint)portMode))
                {
                    return conversionFactor * value;
                }
            }

            // fallback to getting converted from device
            Conv.SetFloat(txData, 0, value);
            Conv.SetInt(txData, 4, (int)unitCode);
            Conv.SetInt(txData, 8, (int)portMode);
            RetryWriteRead(usbPort, Id.MSG_CONV_ANY_UNIT_TO_BASE_UNIT, out msgStatus, ref txData);

            return System.BitConverter.ToSingle(txData, 0);
        }

        /// <summary>
        /// Returns all modules
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <returns>Modules</returns>
        internal static MC4Data.ModuleItem[] GetModules(UsbPort usbPort)
        {
            // On a cache miss the list handed out by GetModuleList is filled in place and then
            // stored, so it must be non-null then.
            BufferData buffer = _buffer.Get(usbPort);
            List<MC4Data.ModuleItem> moduleList;
            if (buffer.GetModuleList(out moduleList))
            {
                return moduleList.ToArray();
            }

            Status msgStatus;
            byte[] rxData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_MODULE_LIST, out msgStatus, ref rxData, 4000);

            // The reply is a packed array of ModuleItem structs. It is cut into chunks of the
            // struct's marshalled size, so a 120-byte reply with a 40-byte struct gives three
            // items.
            foreach (byte[] ar in Util.SplitIntoArrays(rxData, Marshal.SizeOf(typeof(MC4Data.ModuleItem))))
            {
                moduleList.Add(MC4Data.ModuleItem.FromBytes(ar));
            }

            return buffer.SetModuleList(moduleList).ToArray();
        }

        /// <summary>
        /// Reads the stored data for one module code and caches it under that code in the same
        /// module cache that GetModuleDataForFunctionPort uses.
        /// </summary>
        internal static MC4Data.ModuleData GetSavedModuleData(UsbPort usbPort, uint moduleCode)
        {
            MC4Data.ModuleData moduleData;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetModuleData(out moduleData, moduleCode))
            {
                return moduleData;
            }

            // msgStatus starts as ERR_OK so it has a definite value in the catch block, even when
            // the call throws before setting it.
            Status msgStatus = Status.ERR_OK;
            // The request is just the four bytes of the module code, and the reply replaces them.
            byte[] rxData = BitConverter.GetBytes(moduleCode);
            try
            {
                RetryWriteRead(usbPort, Id.MSG_GET_SAVED_MODULE, out msgStatus, ref rxData, 4000);
            }
            catch (Exception ex)
            {
                // Only ERR_NO_DATA_AVAILABLE is turned into a CommunicationException for a missing
                // module; every other failure is thrown again.
                if (msgStatus == Status.ERR_NO_DATA_AVAILABLE)
                {
                    throw new CommunicationException(
                        "Invalid module code: " + moduleCode.ToString(),
                        ComStatus.Motherboard_Module_not_available);
                }

                throw ex;
            }

            return buffer.SetModuleData(MC4Data.ModuleData.FromBytes(rxData), moduleCode);
        }

        /// <summary>
        /// Returns the module data related to a function port
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <param name="module">Module index</param>
        /// <param name="functionPortMode">Function port mode</param>
        /// <returns>Module data</returns>
        internal static MC4Data.ModuleData GetModuleDataForFunctionPort(UsbPort usbPort, int module, int functionPortMode)
        {
            // Cache key: the port mode plus 0x8000 goes in the high 16 bits and the module index
            // in the low bits. Example mode 3, module 1: 0x8003 << 16 wraps into the int sign bit,
            // and the uint cast gives 0x80030001. For modes up to 0x7FFF the top bit is set,
            // keeping these keys away from module codes below 0x80000000 in the shared cache.
            uint moduleKey = (uint)(((functionPortMode + 0x8000) << 16) + module);
            MC4Data.ModuleData retval;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetModuleData(out retval, moduleKey))
            {
                return retval;
            }

            Status msgStatus;
            // Request layout: Int32 module index, Int32 port mode, Int32 zero. The reply, parsed
            // as ModuleData, comes back in the same array.
            byte[] txData = new byte[12];
            Conv.SetInt(txData, 0, module);
            Conv.SetInt(txData, 4, functionPortMode);
            Conv.SetInt(txData, 8, 0);

            RetryWriteRead(usbPort, Id.MSG_GET_MODULE, out msgStatus, ref txData, 3000);
            return buffer.SetModuleData(MC4Data.ModuleData.FromBytes(txData), moduleKey);
        }

        /// <summary>
        /// Probes module 0 for the first internal gauge pressure mode, then the second, and returns
        /// the external mode when both probes throw. The external mode itself is never checked. A
        /// successful probe also caches its module data.
        /// </summary>
        internal static MC4Data.Constants.function_port_modes GetAvailablePressureFPM(UsbPort usbPort)
        {
            try
            {
                MC4Data.ModuleData moduleData = GetModuleDataForFunctionPort(usbPort, 0, (int)Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P);
                return Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P;
            }
            catch (Exception)
            {
                try
                {
                    MC4Data.ModuleData moduleData = GetModuleDataForFunctionPort(usbPort, 0, (int)Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P);
                    return Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P;
                }
                catch (Exception)
                {
                    return Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT_P;
                }
            }
        }

        internal static MC4Data.Sensor[] GetSensors(UsbPort usbPort)
        {
            Status msgStatus;
            BufferData buffer = _buffer.Get(usbPort);
            List<MC4Data.Sensor> retval;
            // On a miss the out list is filled in place with RTD, TC and other sensors, in that
            // order.
            if (buffer.GetSensorList(out retval))
            {
                return retval.ToArray();
            }

            // Calibrator info supplies the first short-list codes that decide where the RTD and TC
            // lists start.
            MC4Data.CalibratorInfo cInfo = GetCalibratorInfo(usbPort);
            byte[] rxData = null;
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_RTD_LIST, out msgStatus, ref rxData);

            // A first short-list code of 0 takes the whole list.
            bool first = false;
            if (cInfo.first_short_list_rtd_sensor == 0)
            {
                first = true;
            }

            foreach (byte sensorCode in rxData)
            {
                // Otherwise codes before the first occurrence of that code are skipped, and it and
                // all later codes are taken. Example: reply {5, 7, 9, 11} with first code 9 gives
                // 9 and 11. If the code never appears, nothing from this list is added.
                if (sensorCode == cInfo.first_short_list_rtd_sensor || first)
                {
                    first = true;
                    MC4Data.Sensor sensor = new MC4Data.Sensor();
                    sensor.Code = sensorCode;

                    // Codes below 128 are plain RTD sensors and codes from 128 up are RTD_CVD
                    // sensors.
                    if (sensorCode < 128)
                    {
                        sensor.Type = MC4Data.Sensor.Types.RTD;
                    }
                    else
                    {
                        sensor.Type = MC4Data.Sensor.Types.RTD_CVD;
                    }
                    retval.Add(sensor);
                }
            }


            // TC
            rxData = null;
            // The TC list uses the same start rule, with the TC first short-list code.
            first = false;
            if (cInfo.first_short_list_tc_sensor == 0)
            {
                first = true;
            }

            HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_TC_LIST, out msgStatus, ref rxData);
            foreach (byte sensorCode in rxData)
            {
                if (sensorCode == cInfo.first_short_list_tc_sensor || first)
                {
                    first = true;
                    MC4Data.Sensor sensor = new MC4Data.Sensor();
                    sensor.Code = sensorCode;
                    sensor.Type = MC4Data.Sensor.Types.TC;
                    retval.Add(sensor);
                }
            }

            rxData = null;
            // The general sensor list has no start filter: every code is added as OTHER.
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_SENSOR_LIST, out msgStatus, ref rxData);
            foreach (byte sensorCode in rxData)
            {
                MC4Data.Sensor sensor = new MC4Data.Sensor();
                sensor.Code = sensorCode;
                sensor.Type = MC4Data.Sensor.Types.OTHER;
                retval.Add(sensor);
            }

            // get (sometimes mangled) file name
            foreach (MC4Data.Sensor sensor in retval)
            {
                // Each sensor needs its own request: four bytes with the code in byte 0. The reply
                // is unmangled into the name.
                byte[] txData = new byte[4];
                txData[0] = sensor.Code; txData[1] = txData[2] = txData[3] = 0;

                HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_SENSOR_INFO, out msgStatus, ref txData);
                sensor.Name = Conv.UnMangleFileName(txData);
            }

            // update buffer
            foreach (MC4Data.Sensor sensor in retval)
            {
                // Each sensor is also stored by its code, separately from the list that is
                // returned.
                buffer.SetSensor(sensor, sensor.Code);
            }

            return retval.ToArray();
        }

        internal static MC4Data.CvDSensor GetCvDSensor(UsbPort usbPort, int sensorCode)
        {
            Status msgStatus;
            // Request layout: sensor code in byte 0 and three zero bytes. The cast keeps only the
            // low byte, so code 300 is sent as 44, while the cache key stays 300.
            byte[] rxData = new byte[4];
            BufferData buffer = _buffer.Get(usbPort);
            MC4Data.CvDSensor sensor;
            if (buffer.GetCVDSensor(out sensor, sensorCode))
            {
                return sensor;
            }

            rxData[0] = (byte)sensorCode;
            rxData[1] = 0;
            rxData[2] = 0;
            rxData[3] = 0;
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_RTD_POLY, out msgStatus, ref rxData);

            sensor = MC4Data.CvDSensor.FromBytes(rxData);
            return buffer.UpdateCVDSensor(sensor, sensorCode);
        }

        /// <summary>
        /// Creates the sensor file from the name, writes the CvD data into it and caches the new
        /// sensor. The device-assigned code comes from the reply to the write.
        /// </summary>
        internal static int CreateCvDSensor(UsbPort usbPort, MC4Data.CvDSensor sensor, string sName)
        {
            Status msgStatus;
            // The UTF-8 name gets a trailing NUL byte when it does not already end with one.
            byte[] sensorName = Util.IfNoNullAtEndAddOne(Encoding.UTF8.GetBytes(sName));

            HandlerBase.RetryWriteRead(usbPort, Id.MSG_CREATE_SENSOR_FILE, out msgStatus, ref sensorName);
            byte[] cvdSensor = sensor.ToBytes();
            List<byte> txDataBuilder = new List<byte>();
            // Write payload: Int32 length of the sensor bytes, four zero bytes, then the sensor
            // bytes.
            txDataBuilder.AddRange(BitConverter.GetBytes(cvdSensor.Length));
            txDataBuilder.Add((byte)0);
            txDataBuilder.Add((byte)0);
            txDataBuilder.Add((byte)0);
            txDataBuilder.Add((byte)0);
            txDataBuilder.AddRange(cvdSensor);

            byte[] txData = txDataBuilder.ToArray();
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_WRITE_SENSOR, out msgStatus, ref txData);

            // The first four reply bytes hold the code the device gave the new sensor.
            int sensorCode = Conv.ToInt(txData, 0);

            // insert into buffer
            MC4Data.Sensor retval = new MC4Data.Sensor();
            // Sensor.Code is a byte, so a code above 255 is truncated here, while the CvD entry is
            // still keyed by the full int code.
            retval.Code = (byte)sensorCode;
            retval.Type = MC4Data.Sensor.Types.RTD_CVD;
            retval.Name = sName;

            BufferData buffer = _buffer.Get(usbPort);
            buffer.SetCVDSensor(retval, sensor, sensorCode);

            return sensorCode;
        }

        internal static int[] GetTransferFunctionCodes(UsbPort usbPort)
        {
            int[] codes;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetTransferFunctionCodes(out codes))
            {
                return codes;
            }

            Status msgStatus;
            byte[] txData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_TRANSFER_FUNCTION_LIST, out msgStatus, ref txData);

            // The reply is a packed ushort array; each value is widened to an int code and the
            // array is cached.
            ushort[] arrConv = Conv.ToArrayOfUshorts(txData);
            codes = new int[arrConv.Length];
            for (int n = 0; n < arrConv.Length; n++)
            {
                codes[n] = arrConv[n];
            }

            return buffer.SetTransferFunctionCodes(codes);
        }

        internal static float[] GetTransferFunctionTable(UsbPort usbPort, int transferFunctionCode)
        {
            List<float> retval;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetTransferFunctionTable(out retval, transferFunctionCode))
            {
                return retval.ToArray();
            }

            // Starts as ERR_OK so the catch block can read it even when the call throws first.
            Status msgStatus = Status.ERR_OK;
            byte[] txData = BitConverter.GetBytes(transferFunctionCode);

            try
            {
                RetryWriteRead(usbPort, Id.MSG_TRANSFER_FUNCTION, out msgStatus, ref txData);
            }
            catch (Exception ex)
            {
                // A missing set becomes a CommunicationException for a nonexistent transfer
                // function; other failures are thrown again.
                if (msgStatus == Status.ERR_NO_DATA_AVAILABLE)
                {
                    throw new CommunicationException(
                        "Transfer function data for set " + transferFunctionCode.ToString() + " is not available.",
                        ComStatus.COM_ERROR_NO_SUCH_TRANSFERFUNCTION_EXISTS);
                }

                throw ex;
            }

            // filter out the payload data
            byte[] payload = new byte[BitConverter.ToInt16(txData, 12) * 2 * 4];
            int start = 32;
            Array.Copy(txData, start, payload, 0, payload.Length);
            float[] arrConv = Conv.ToArrayOfFloat(payload);
            buffer.SetTransferFunctionTable(new List<float>(arrConv), transferFunctionCode);

            return arrConv;
        }

        /// <summary>
        /// Order of arguments is: indication_points[5] then simulation_points[5]. For example:
        /// float[] tfArray = {0, 0.25f, 0.50f, 0.75f, 1.00f,  0, 0.2f, 0.45f, 0.65f, 0.90f};
        /// </summary>
        /// <param name="usbPort">USB port</param>
        /// <param name="transferArray">Indication points followed by simulation points</param>
        /// <param name="sName">File name</param>
        /// <returns>The generated id of the newly created data</returns>
        internal static int CreateTransferFunctionTable(UsbPort usbPort, float[] transferArray, string sName)
        {
            BufferData buffer = _buffer.Get(usbPort);
            float[] indicationPts;
            float[] simulationPts;
            // The array is split at its midpoint, so ten values give five indication and five
            // simulation points.
            Util.SplitFloatArray(transferArray, out indicationPts, out simulationPts, transferArray.Length / 2);

            //Create the file.
            Status msgStatus;
            byte[] fName = Util.IfNoNullAtEndAddOne(Encoding.UTF8.GetBytes(sName));
            // The file must be created before the table is written into it.
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_CREATE_SENSOR_FILE, out msgStatus, ref fName, 1000);

            //Write to file

            int start = 36;
            byte[] convBytes = Conv.ToByteArray(indicationPts);
            byte[] txData = new byte[start + (convBytes.Length * 2)];
            convBytes.CopyTo(txData, start);
            convBytes = Conv.ToByteArray(simulationPts);
            convBytes.CopyTo(txData, start + convBytes.Length);
            // The point count is written as a ushort twice, at offsets 16-17 and 32-33; the other
            // header bytes stay zero.
            convBytes = BitConverter.GetBytes((ushort)(transferArray.Length / 2));
            txData[16] = convBytes[0];
            txData[17] = convBytes[1];
            txData[32] = convBytes[0];
            txData[33] = convBytes[1];

            HandlerBase.RetryWriteRead(usbPort, Id.MSG_WRITE_TRANSFER_FUNCTION, out msgStatus, ref txData, 5000);
            // The reply's first Int32 is the code of the new table, which is the method's result.
            int sensorCode = Conv.ToInt(txData, 0);

            // The whole input array is cached, in the same indication-then-simulation order that
            // GetTransferFunctionTable returns.
            buffer.SetTransferFunctionTable(new List<float>(transferArray), sensorCode);
            return sensorCode;
        }

        internal static void SetDateTime(UsbPort usbPort, DateTime date_time)
        {
            Status msgStatus;
            // The device clock is a uint count of seconds since 1970-01-01 00:00:00. date_time is
            // used as given, with no time-zone conversion, and fractions of a second are dropped
            // by the cast.
            DateTime current = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan ts = date_time - current;
            byte[] txData = BitConverter.GetBytes((uint)ts.TotalSeconds);
            RetryWriteRead(usbPort, Id.MSG_SET_DATE_TIME, out msgStatus, ref txData, 1000);
        }

        internal static DateTime GetDateTime(UsbPort usbPort)
        {
            Status msgStatus;
            byte[] rxData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_DATE_TIME, out msgStatus, ref rxData, 1000);
            uint seconds = BitConverter.ToUInt32(rxData, 0); // Number of seconds from 1st.1.1970 to now,
            // Splits the seconds into minutes and seconds for the TimeSpan constructor. Example:
            // 3661 gives 61 minutes and 1 second, which is 1970-01-01 01:01:01.
            TimeSpan ts = new TimeSpan(0, (int)(seconds / 60), (int)(seconds % 60));
            return (new DateTime(1970, 1, 1, 0, 0, 0) + ts);
        }

        /// <summary>
        /// Converts a double value of a pressure factor in the base pressure unit to the given pressure unit
        /// The returned value is valid for the given pressure factor.
        /// </summary>
        /// <param name="pressureFactorInBaseUnit">value to be converted [base factor]</param>
        /// <param name="pressureUnitCode">the unit to convert to</param>
        /// <returns>[base factor] / [conversion factor] = [any factor]</returns>
        internal static double ConvertBasePressureUnitToAnyPressureUnit(UsbPort usbPort, double pressureFactorInBaseUnit, uint pressureUnitCode)
        {
            // The base-to-any and any-to-base pressure conversions share one cached factor per
            // unit code; on a miss it is fetched with the four unit-code bytes as the request.
            BufferData buffer = _buffer.Get(usbPort);
            double result;
            if (!buffer.GetAnyPressureUnitConversionFactor(out result, pressureUnitCode))
            {
                byte[] txData = BitConverter.GetBytes(pressureUnitCode);
                Status msgStatus;
                RetryWriteRead(usbPort, Id.MSG_CONVERT_PRESSURE_UNIT_TO_PRESSURE_UNIT_FACTOR, out msgStatus, ref txData);
                // The reply's two 4-byte halves are exchanged before it is read as a double.
                result = buffer.SetAnyPressureUnitConversionFactor(BitConverter.ToDouble(SwapBytes(txData), 0), pressureUnitCode);
            }

            // Dividing by the factor converts to the given unit. Example: factor 100 turns 5 base
            // units into 0.05.
            return pressureFactorInBaseUnit / result;
        }

        /// <summary>
        /// Converts a double value of a pressure factor in the given pressure unit to the base pressure unit
        /// The returned value is valid for the given pressure factor.
        /// </summary>
        /// <param name="pressureFactorInAnyUnit">value to be converted [any factor]</param>
        /// <param name="pressureUnitCode">the unit to convert to</param>
        /// <returns>
        /// [any factor] * [conversion factor] = [base factor]
        /// </returns>
        internal static double ConvertAnyPressureUnitToBasePressureUnit(UsbPort usbPort, double pressureFactorInAnyUnit, uint pressureUnitCode)
        {
            BufferData buffer = _buffer.Get(usbPort);
            double result;
            if (!buffer.GetAnyPressureUnitConversionFactor(out result, pressureUnitCode))
            {
                byte[] txData = BitConverter.GetBytes(pressureUnitCode);
                Status msgStatus;
                RetryWriteRead(usbPort, Id.MSG_CONVERT_PRESSURE_UNIT_TO_PRESSURE_UNIT_FACTOR, out msgStatus, ref txData);
                result = buffer.SetAnyPressureUnitConversionFactor(BitConverter.ToDouble(SwapBytes(txData), 0), pressureUnitCode);
            }

            // Multiplying by the factor converts back to the base unit. Example: factor 100 turns
            // 0.05 back into 5.
            return pressureFactorInAnyUnit * result;
        }

        private static byte[] SwapBytes(byte[] arr)
        {
            // Exchanges the first and second 4-byte halves of the first eight bytes, so
            // {0,1,2,3,4,5,6,7} becomes {4,5,6,7,0,1,2,3}. At least eight bytes are needed; any
            // extra bytes are ignored.
            return new byte[8] { arr[4], arr[5], arr[6], arr[7], arr[0], arr[1], arr[2], arr[3] };
        }

        internal static int GetFirstFreeUDPressureUnitIndex(UsbPort usbPort)
        {
            BufferData buffer = _buffer.Get(usbPort);
            int[] theIndexes;
            if (buffer.GetUserDefinedPressureUnitsIndexList(out theIndexes))
            {
                // With a cached list, the count of stored entries is taken as the first free
                // index, which assumes the used entries fill indexes 0 to n-1.
                return theIndexes.Length;
            }

            Status msgStatus;
            byte[] rxData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_USER_PRESSURE_UNIT_LIST, out msgStatus, ref rxData);

            // Walks at most user_pressure_unit_factor_count entries. An entry with an empty name
            // is free and its index is returned at once, so used entries after it are not cached.
            // Each used entry is cached by index.
            for (int ind = 0; ind < GetCalibratorInfo(usbPort).user_pressure_unit_factor_count; ind++)
            {
                MC4Data.UserDefinedPressureUnit udu = MC4Data.UserDefinedPressureUnit.FromBytes(rxData, ind, GetCalibratorInfo(usbPort).user_pressure_unit_factor_count);

                if (udu.name == "")
                {
                    return ind;
                }
                else
                {
                    buffer.SetUserDefinedPressureUnitsIndexList(ind, udu);
                }
            }

            // -1 means every slot is taken, or the calibrator reports zero slots.
            return -1;
        }

        internal static int CreateUDPressureUnit(UsbPort usbPort, MC4Data.UserDefinedPressureUnit pressureUnit, int unitIndex)
        {
            BufferData buffer = _buffer.Get(usbPort);
            Status msgStatus;
            byte[] rxData = pressureUnit.ToBytes();
            List<byte> tmpSend = new List<byte>();
            tmpSend.AddRange(rxData);
            // Write payload: the unit's bytes followed by one byte for the slot index.
            tmpSend.Add((byte)unitIndex);
            byte[] txData = tmpSend.ToArray();
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_ADD_USER_PRESSURE_UNIT, out msgStatus, ref txData);
            buffer.SetUserDefinedPressureUnit(unitIndex, pressureUnit);
            // The code returned is the slot index plus 64, so index 2 gives 66.
            return unitIndex + 64;
        }

        internal static MC4Data.UserDefinedPressureUnit GetUDPressureUnit(UsbPort usbPort, ushort unitCode)
        {
            MC4Data.UserDefinedPressureUnit retval;
            BufferData buffer = _buffer.Get(usbPort);
            if (buffer.GetUserDefinedPressureUnit(unitCode, out retval))
            {
                return retval;
            }

            // Run only for its side effect of caching the used entries; its return value is
            // ignored before the second lookup.
            GetFirstFreeUDPressureUnitIndex(usbPort);
            if (buffer.GetUserDefinedPressureUnit(unitCode, out retval))
            {
                return retval;
            }

            // Returns a default value, not an error, when the code is not found after the refresh.
            return default(MC4Data.UserDefinedPressureUnit);
        }

        /// <summary>
        /// Get User's Test Point Set codes
        /// </summary>
        /// <param name="usbPort">USB MC4 port</param>
        /// <returns>Array of test point set codes</returns>
        internal static int[] GetUserTestPointSetCodes(UsbPort usbPort)
        {
            BufferData buffer = _buffer.Get(usbPort);
            List<int> retval;
            if (buffer.GetTestPointSetCodes(out retval))
            {
                return retval.ToArray();
            }

            Status msgStatus;
            byte[] rxData = null;
            RetryWriteRead(usbPort, Id.MSG_GET_USER_TEST_POINT_SET_LIST, out msgStatus, ref rxData);
            // The reply is a packed Int32 array of codes, added to the list handed out on the
            // miss.
            retval.AddRange(Conv.ToArrayOfInt(rxData));
            return buffer.SetTestPointSetCodes(retval).ToArray();
        }

        /// <summary>
        /// Get single Test Point Set
        /// </summary>
        /// <param name="usbPort">USB MC4 port</param>
        /// <param name="tpSetCode">Unique id for the data</param>
        /// <returns>Test Point Set</returns>
        internal static float[] GetUserTestPointSet(UsbPort usbPort, int tpSetCode)
        {
            BufferData buffer = _buffer.Get(usbPort);
            List<float> retval;
            if (buffer.GetTestPointSet(out retval, tpSetCode))
            {
                return retval.ToArray();
            }

            // Starts as ERR_OK so the catch block can read it even when the call throws first.
            Status msgStatus = Status.ERR_OK;
            byte[] txData = BitConverter.GetBytes(tpSetCode);

            try
            {
                HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_USER_TEST_POINT_SET, out msgStatus, ref txData, 3000);
            }
            catch (Exception ex)
            {
                if (msgStatus == Status.ERR_NO_DATA_AVAILABLE)
                {
                    // A missing set is reported with the transfer-function status code; other
                    // failures are thrown again.
                    throw new CommunicationException(
                        "Test point data for set " + tpSetCode.ToString() + " is not available.",
                        ComStatus.COM_ERROR_NO_SUCH_TRANSFERFUNCTION_EXISTS);
                }

                throw ex;
            }

            // The reply starts with an Int32 type; a negative type throws NotSupportedException
            // and nothing is cached.
            int type = Conv.ToInt(txData, 0);

            if (type < 0)
            {
                throw new NotSupportedException();
            }

            // The bytes after the type are the float points, so a 24-byte reply gives five floats.
            byte[] payload = new byte[txData.Length - 4];
            Array.Copy(txData, 4, payload, 0, txData.Length - 4);
            return buffer.SetTestPointSet(new List<float>(Conv.ToArrayOfFloat(payload)), tpSetCode).ToArray();
        }

        /// <summary>
        /// Create User's Test Point Set file
        /// </summary>
        /// <param name="usbPort">USB MC4 port</param>
        /// <param name="testPoints">Test points</param>
        /// <param name="sName">File name</param>
        /// <returns>The generated id of the newly created data</returns>
        internal static int CreateUserTestPointSet(UsbPort usbPort, float[] testPoints, string sName)
        {
            BufferData buffer = _buffer.Get(usbPort);
            Status msgStatus;

            byte[] fName = Util.IfNoNullAtEndAddOne(Encoding.UTF8.GetBytes(sName));
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_CREATE_SENSOR_FILE, out msgStatus, ref fName);

            // Write layout: Int32 type 0, Int32 point count minus one, then four bytes per point.
            // Six points give 8 + 24 = 32 bytes with 5 in the count field. The float copy and the
            // header writes do not overlap, so their order does not matter.
            byte[] txData = new byte[(testPoints.Length * 4) + 4 + 4];
            Conv.ToByteArray(testPoints).CopyTo(txData, 8);
            Conv.SetInt(txData, 0, 0); // type
            Conv.SetInt(txData, 4, testPoints.Length - 1); // nPoints

            HandlerBase.RetryWriteRead(usbPort, Id.MSG_WRITE_USER_TEST_POINT_SET, out msgStatus, ref txData, 5000);

            // The reply's first Int32 is the new set's code; the input points are cached under it.
            int tpSetCode = Conv.ToInt(txData, 0); // handle
            buffer.SetTestPointSet(new List<float>(testPoints), tpSetCode);
            return tpSetCode;
        }

        internal static string GetUserName(UsbPort usbPort, uint code)
        {
            // Code 0 returns null without a cache lookup or device call.
            if (code == 0)
            {
                return null;
            }

            BufferData buffer = _buffer.Get(usbPort);
            string name;
            if (buffer.GetUserName(out name, code))
            {
                return name;
            }

            Status msgStatus;
            byte[] code_b = BitConverter.GetBytes(code);
            // The request is the four code bytes; the reply replaces them and is unmangled into
            // the name.
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_USER_NAME, out msgStatus, ref code_b);
            name = Conv.UnMangleFileName(code_b);
            return buffer.SetUserName(name, code);
        }

        internal static string GetUserID(UsbPort usbPort, uint code)
        {
            // Code 0 returns null without a cache lookup or device call.
            if (code == 0)
            {
                return null;
            }

            BufferData buffer = _buffer.Get(usbPort);
            string userID;
            if (buffer.GetUserID(out userID, code))
            {
                return userID;
            }

            Status msgStatus;
            byte[] code_b = BitConverter.GetBytes(code);
            HandlerBase.RetryWriteRead(usbPort, Id.MSG_GET_USER_ID, out msgStatus, ref code_b);
            // The ID is taken from reply bytes 16 to 30 and cut at the first zero byte before
            // UTF-8 decoding, so the reply must be at least 31 bytes long.
            byte[] id_b = new byte[15];
            Array.Copy(code_b, 16, id_b, 0, 15);
            userID = Encoding.UTF8.GetString(Util.CutAtFirstZeroChar(id_b));
            return buffer.SetUserID(userID, code);
        }

        /// <summary>
        /// Load calibrator contents inclunding unsaved instrument and/or Result files from calibrator to PC
        /// Use SaveToFileAll after this if you want to save them
        /// </summary>
        /// <param name="usbPort">USB MC4 port</param>
        /// <param name="sStartPath">Load contents from this path</param>
        /// <returns>Calibrator contents</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        internal static CalibratorContents LoadCalibratorContents(UsbPort usbPort, string sStartPath)
        {
            // A start path missing on the device gives empty contents instead of an error.
            CalibratorContents calContents = new CalibratorContents();

            if (FileHandler.DoesPathExists(usbPort, sStartPath))
            {
                RecursiveCalContentsLoader(usbPort, sStartPath, calContents);
            }

            return calContents;
        }

        /// <summary>
        /// Depth-first walk: each directory's files are added before its subdirectories are
        /// visited, so items appear parent first.
        /// </summary>
        private static void RecursiveCalContentsLoader(UsbPort usbPort, string sPath, CalibratorContents calContents)
        {
            // The directory is listed before the licence check below, and both run again at every
            // level.
            DirItem[] dirItems = FileHandler.ListDirItems(usbPort, sPath);

            string currentExecutable = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            // Callers whose executable name starts with one of three fixed prefixes pass without
            // the option. Each string.Compare checks only the given number of leading characters
            // and is case-sensitive. Any other caller needs the partner option bit read from the
            // serial reply, or a CommunicationException is thrown.
            if (string.Compare(currentExecutable, 0, "BxbMU", 0, 5) != 0 &&
                string.Compare(currentExecutable, 0, "Vellelia.CWSI.Client", 0, 18) != 0 &&
                string.Compare(currentExecutable, 0, "Vellelia.LOGiCAL.Client", 0, 21) != 0 &&
                !GetPartnerCommunicationOptionInstalled(usbPort))
            {
                throw new CommunicationException("Partner Communication Option Missing", ComStatus.COM_ERROR_LICENCE_OPTION_NOT_INSTALLED);
            }

            foreach (DirItem oneDirItem in dirItems)
            {
                if (oneDirItem.IsFile())
                {
                    byte[] fileContent;

                    if (File.LinkTypeIsInstrument(oneDirItem.GetFileKey()))
                    {
                        fileContent = FileHandler.ReceiveInstrOrResltFile(usbPort, sPath, oneDirItem.GetFileKey());
                        // Empty instrument files are skipped; result files below are added even
                        // when empty.
                        if (fileContent.Length > 0) // Skip files which are empty
                        {
                            // NUL characters are trimmed from the ends of the path stored with
                            // each item.
                            calContents.Items.Add(new ContentsItemInstrument(sPath.Trim(new char[] { '\0' }), oneDirItem.GetFileKey(), fileContent));
                        }
                    }
                    else if (File.LinkTypeIsResult(oneDirItem.GetFileKey()))
                    {
                        fileContent = FileHandler.ReceiveInstrOrResltFile(usbPort, sPath, oneDirItem.GetFileKey());
                        calContents.Items.Add(new ContentsItemResult(sPath.Trim(new char[] { '\0' }), oneDirItem.GetFileKey(), fileContent));
                    }
                }
            }

            foreach (DirItem oneDirItem in dirItems)
            {
                if (oneDirItem.IsDirectory())
                {
                    // The child path is built from the directory's original name before recursing.
                    string dirToSearch = FileHandler.CreatePath(sPath, oneDirItem.GetOriginalDirectoryName());
                    RecursiveCalContentsLoader(usbPort, dirToSearch, calContents);
                }
            }
        }

        /// <summary>
        /// Shared by all callers of this class: Get returns the cached data for one port, and
        /// ClearDataBuffers empties it.
        /// </summary>
        private static BxCommonCode.DriverBuffer _buffer = new BxCommonCode.DriverBuffer();
    }
}
