/*
 * Presents the stored blocks of one instrument record as typed properties: each getter fetches a
 * block's bytes through GetBlockData and decodes them, and each setter encodes a value and passes
 * the bytes to SetBlockData. Text goes through Conv as UTF-8, integers and floats through
 * BitConverter, and structured blocks through their own FromBytes and ToBytes, with the expected
 * read size taken from Marshal.SizeOf. Getters name a block by a BlockDescriptorsMap value cast to
 * BlockDescriptorIDs, while setters use a BlockDescriptorIDs member directly. SetUserFieldResult
 * builds the user-field block from a list through FreeFieldInfo, and IsSwitch and IsKeyedOutput
 * test the output block's port mode.
 */
using TorlaRex.Helpers;
using TorlaRex.MC6Data;
using TorlaRex.DataTransfer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using TorlaRex.MC6Data.Constants;

namespace TorlaRex.MC6Data
{
    partial class MC6Instrument
    {
        /// <summary>
        /// Link bytes are returned and stored as they are, with no conversion, so their layout is
        /// left to the caller. The getter reaches the block through a BlockDescriptorsMap value
        /// cast to BlockDescriptorIDs, and the setter through BlockDescriptorIDs itself. A written
        /// value reads back only if both name the same block.
        /// </summary>
        public byte[] LinkNewestResult
        {
            get { return GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.LINK_NEWEST_OTHER); }
            set { SetBlockData(BlockDescriptorIDs.LINK_NEWEST_OTHER, value); }
        }

        /// <summary>
        /// The same raw pass-through applies here and to LinkOlderInstrument below.
        /// </summary>
        public byte[] LinkNewerInstrument
        {
            get { return GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.LINK_NEWER_SAME); }
            set { SetBlockData(BlockDescriptorIDs.LINK_NEWER_SAME, value); }
        }

        public byte[] LinkOlderInstrument
        {
            get { return GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.LINK_OLDER_SAME); }
            set { SetBlockData(BlockDescriptorIDs.LINK_OLDER_SAME, value); }
        }

        /// <summary>
        /// The key is read as two bytes in the machine's byte order, as BitConverter uses it. On a
        /// little-endian host the bytes 0x34 0x12 give 0x1234, and the setter writes them back in
        /// that same order.
        /// </summary>
        public UInt16 SortOrderKey
        {
            get { return BitConverter.ToUInt16(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.SORT_ORDER_KEY, sizeof(UInt16)), 0); }
            set { SetBlockData(BlockDescriptorIDs.SORT_ORDER_KEY, BitConverter.GetBytes(value)); }
        }

        /// <summary>
        /// This and the other string properties store the text as UTF-8 bytes made by
        /// Conv.GetUTF8BytesFromString and decode the block with Conv.ToString on read. The value
        /// is kept as bytes and goes through that round trip on every access.
        /// </summary>
        public string PositionID
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.POSITION_IDENTIFIER)); }
            set { SetBlockData(BlockDescriptorIDs.POSITION_IDENTIFIER, Conv.GetUTF8BytesFromString(value)); }
        }

        public string PositionName
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.POSITION_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.POSITION_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        public string PositionLocation
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.POSITION_LOCATION)); }
            set { SetBlockData(BlockDescriptorIDs.POSITION_LOCATION, Conv.GetUTF8BytesFromString(value)); }
        }

        public string DeviceID
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs)BlockDescriptorsMap.DEVICE_IDENTIFIER)); }
            set { SetBlockData(BlockDescriptorIDs.DEVICE_IDENTIFIER, Conv.GetUTF8BytesFromString(value)); }
        }

        public string DeviceSerialNumber
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DEVICE_SERIAL_NUMBER)); }
            set { SetBlockData(BlockDescriptorIDs.DEVICE_SERIAL_NUMBER, Conv.GetUTF8BytesFromString(value)); }
        }

        public string DeviceManufacturer
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DEVICE_MANUFACTURER)); }
            set { SetBlockData(BlockDescriptorIDs.DEVICE_MANUFACTURER, Conv.GetUTF8BytesFromString(value)); }
        }

        public string DeviceModelName
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DEVICE_MODEL_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.DEVICE_MODEL_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        public string SensorSerialNumber
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.SENSOR_SERIAL_NUMBER)); }
            set { SetBlockData(BlockDescriptorIDs.SENSOR_SERIAL_NUMBER, Conv.GetUTF8BytesFromString(value)); }
        }

        public string FunctionName
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.FUNCTION_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.FUNCTION_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        /// <summary>
        /// Four bytes in host byte order. On a little-endian machine the bytes 0x02 0x00 0x00 0x00
        /// read as channel 2.
        /// </summary>
        public UInt32 ChannelIndex
        {
            get { return BitConverter.ToUInt32(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.CHANNEL_INDEX, sizeof(UInt32)), 0); }
            set { SetBlockData(BlockDescriptorIDs.CHANNEL_INDEX, BitConverter.GetBytes(value)); }
        }

        public string BeforeCalibrationNote
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.BEFORE_CALIBRATION_NOTE)); }
            set { SetBlockData(BlockDescriptorIDs.BEFORE_CALIBRATION_NOTE, Conv.GetUTF8BytesFromString(value)); }
        }

        public string AdjustmentNote
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.ADJUSTMENT_NOTE)); }
            set { SetBlockData(BlockDescriptorIDs.ADJUSTMENT_NOTE, Conv.GetUTF8BytesFromString(value)); }
        }

        public string AfterCalibrationNote
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.AFTER_CALIBRATION_NOTE)); }
            set { SetBlockData(BlockDescriptorIDs.AFTER_CALIBRATION_NOTE, Conv.GetUTF8BytesFromString(value)); }
        }

        public string InputFieldbusOrKeyedUnit
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.INPUT_FIELDBUS_KEYED_UNIT_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.INPUT_FIELDBUS_KEYED_UNIT_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        public string OutputFieldbusOrKeyedUnit
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.OUTPUT_FIELDBUS_KEYED_UNIT_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.OUTPUT_FIELDBUS_KEYED_UNIT_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        public string InputScaledUnit
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.INPUT_SCALED_UNIT_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.INPUT_SCALED_UNIT_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        public string OutputScaledUnit
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.OUTPUT_SCALED_UNIT_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.OUTPUT_SCALED_UNIT_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        public string WorkOrderNumber
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.WORK_ORDER_NUMBER)); }
            set { SetBlockData(BlockDescriptorIDs.WORK_ORDER_NUMBER, Conv.GetUTF8BytesFromString(value)); }
        }

        public string DatabaseName
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DATABASE_NAME)); }
            set { SetBlockData(BlockDescriptorIDs.DATABASE_NAME, Conv.GetUTF8BytesFromString(value)); }
        }

        public string DatabaseKeyID
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DATABASE_KEY_ID)); }
            set { SetBlockData(BlockDescriptorIDs.DATABASE_KEY_ID, Conv.GetUTF8BytesFromString(value)); }
        }

        /// <summary>
        /// A single byte. The getter reads the block with an expected size of one and returns its
        /// first element, and the setter wraps the value in a one-byte array.
        /// </summary>
        public byte DatabaseReferenceID
        {
            get { return (GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DATABASE_REFERENCE_ID, sizeof(byte)))[0]; }
            set { byte[] newValue = new byte[1]; newValue[0] = value; SetBlockData(BlockDescriptorIDs.DATABASE_REFERENCE_ID, newValue); }
        }

        /// <summary>
        /// Read-only view of the DATABASE_FLAGS block, which the DatabaseFlags property below also
        /// reads and writes. A write through DatabaseFlags therefore changes what this returns.
        /// </summary>
        public Boolean AllowSaveAsBoth
        {
            get
            {
                //Inverted value
                byte[] bytes = new byte[2];
                // The array allocated on the line above is discarded and replaced by the returned
                // block, so only the first two bytes of that block take part in the test below.
                bytes = GetBlockData((BlockDescriptorIDs)BlockDescriptorsMap.DATABASE_FLAGS, sizeof(UInt16));
                // Bit 7 decides the result: it is true when byte 0 has bit 7 set or byte 1 has bit
                // 7 clear. For example, byte 0 = 0x00 and byte 1 = 0x80 gives false, and byte 0 =
                // 0x80 gives true whatever byte 1 holds.
                return (((~bytes[1]) | bytes[0]) & 128) > 0;

            }
        }

        /// <summary>
        /// Handled as a UTF-8 string through Conv, the same way as the text fields above, rather
        /// than as raw bytes.
        /// </summary>
        public string DriverPrivateData
        {
            get { return Conv.ToString(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DRIVER_PRIVATE_DATA_FOREVER)); }
            set { SetBlockData(BlockDescriptorIDs.DRIVER_PRIVATE_DATA_FOREVER, Conv.GetUTF8BytesFromString(value)); }
        }

        /// <summary>
        /// Writes every text and boolean user field into the USER_FIELD_RESULT block, replacing its
        /// whole content. Fields of other types add no bytes, and the records follow the order of
        /// the list.
        /// </summary>
        public void SetUserFieldResult(BxCommonInterface.UserDefinedFieldList freeFields, UsbPort usbPort)
        {
            // A null or empty list returns before SetBlockData, so any earlier USER_FIELD_RESULT
            // block stays as it was rather than being cleared.
            if (freeFields == null)
                return;
            if (freeFields.Count == 0)
                return;

            // Records are appended here in list order and written in a single SetBlockData call at
            // the end. An exception partway through the loop therefore leaves the
            // USER_FIELD_RESULT block untouched.
            List<byte> bytesToSave = new List<byte>();

            // One FreeFieldInfo serves the whole loop, and it is reassigned by the lookups below,
            // so the instance used for one field is the one the previous field left behind.
            FreeFieldInfo fieldInfo = new FreeFieldInfo(usbPort);

            foreach (BxCommonInterface.UserDefinedFieldBase field in freeFields)
            {
                
                if(field is BxCommonInterface.UserDefinedFieldText)
                {
                    
                    // A field's external number can map to several internal ids. The label decides
                    // which of them is reused.
                    List<int> internalFields = fieldInfo.FindAllIdCodesOnExternal(field.Number, FreeFieldType.Text);


                    // A null result means no internal id exists yet for this number and the Text
                    // type, so CreateField is called with the field's number and label.
                    if (internalFields == null)
                    {
                        fieldInfo.CreateField(new FreeFieldPrivateData(field.Number), field.Label, FreeFieldType.Text);
                    }
                    else
                    {
                        // found records whether the loop ended on a label match. The comparison
                        // uses string equality, so it is ordinal and case-sensitive: "Temp" and
                        // "temp" do not match.
                        bool found = false;
                        foreach (int internalID in internalFields)
                        {
                            // fieldInfo is replaced on each pass. After the loop it holds either
                            // the entry whose label matched or the last entry looked up.
                            fieldInfo = fieldInfo.FindOnInternal(internalID);
                            if (fieldInfo.Label == field.Label)
                            {
                                found = true;
                                break;
                            }
                        }

                        // With no label match, CreateField is called on the entry from the last
                        // lookup, with the same number, label and Text type as in the null case.
                        if (!found)
                        {
                            fieldInfo.CreateField(new FreeFieldPrivateData(field.Number), field.Label, FreeFieldType.Text);
                        }
                    }

                    UserTextField textData = new UserTextField();
                    // The cast to UInt16 keeps only the low 16 bits of InternalId, because C#
                    // casts are unchecked by default. An id of 65537, for example, would be
                    // written as 1.
                    textData.user_defined_field_n_identifier = (UInt16)fieldInfo.InternalId;
                    textData.user_defined_field_n_value = ((BxCommonInterface.UserDefinedFieldText)field).Value;
                    // The length counts UTF-8 bytes plus one, so "abc" gives 4 and "é" gives 3. A
                    // null value gives 0.
                    textData.user_defined_field_n_length = (UInt16)(textData.user_defined_field_n_value == null ? 0 : Conv.GetUTF8BytesFromString(textData.user_defined_field_n_value).Length + 1);
                    // GetBytes serializes the finished record, and its bytes go after the records
                    // of earlier fields.
                    bytesToSave.AddRange(textData.GetBytes());

                }
                // This is a separate if rather than an else, so each field is tested against both
                // types in turn.
                if(field is BxCommonInterface.UserDefinedFieldBoolean)
                {

                        // The lookup and creation steps match the text branch above, but are keyed
                        // on the Boolean type, so a text field and a boolean field with the same
                        // number do not share an entry.
                        List<int> internalFields = fieldInfo.FindAllIdCodesOnExternal(field.Number, FreeFieldType.Boolean);

                        // A null list means no boolean entry exists for this number yet.
                        if (internalFields == null)
                        {
                            fieldInfo.CreateField(new FreeFieldPrivateData(field.Number), field.Label, FreeFieldType.Boolean);
                        }
                        else
                        {

                            bool found = false;
                            foreach (int internalID in internalFields)
                            {

                                // As in the text branch, fieldInfo ends up as either the matching
                                // entry or the last one looked up.
                                fieldInfo = fieldInfo.FindOnInternal(internalID);

                                if (fieldInfo.Label == field.Label)
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                fieldInfo.CreateField(new FreeFieldPrivateData(field.Number), field.Label, FreeFieldType.Boolean);
                            }
                            
                        }


                        UserBooleanField booleanData = new UserBooleanField();
                        // The identifier goes through the same UInt16 cast as for text records,
                        // with the same 16-bit limit.
                        booleanData.user_defined_field_n_identifier = (UInt16)fieldInfo.InternalId;
                        // Convert.ToByte on a bool gives 1 for true and 0 for false.
                        booleanData.user_defined_field_n_value = Convert.ToByte(((BxCommonInterface.UserDefinedFieldBoolean)field).Value);
                        // Padding byte, always written as zero.
                        booleanData.fill = 0;
                        // The boolean record is appended after whatever the earlier fields in the
                        // list produced.
                        bytesToSave.AddRange(booleanData.GetBytes());

                    
                }


            }

            // A list that has only fields of other types still gets here and writes an empty
            // block.
            SetBlockData(BlockDescriptorIDs.USER_FIELD_RESULT, bytesToSave.ToArray());
        }

        /// <summary>
        /// Input and output setup share the IOSetupBlock layout but are read and written through
        /// different identifiers, INSTRUMENT_INPUT and INSTRUMENT_OUTPUT.
        /// </summary>
        public IOSetupBlock InputSetupBlock
        {
            // The expected size is the marshalled struct size, so the block is read with the same
            // length that FromBytes parses.
            get { return IOSetupBlock.FromBytes(GetBlockData((BlockDescriptorIDs)BlockDescriptorsMap.INSTRUMENT_INPUT, Marshal.SizeOf(typeof(IOSetupBlock)))); }
            set { SetBlockData(BlockDescriptorIDs.INSTRUMENT_INPUT, value.ToBytes()); }
        }

        /// <summary>
        /// IsSwitch and IsKeyedOutput read function_port_mode from this block, so replacing it
        /// changes what both return.
        /// </summary>
        public IOSetupBlock OutputSetupBlock
        {
            get { return IOSetupBlock.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.INSTRUMENT_OUTPUT, Marshal.SizeOf(typeof(IOSetupBlock)))); }
            set { SetBlockData(BlockDescriptorIDs.INSTRUMENT_OUTPUT, value.ToBytes()); }
        }

        /// <summary>
        /// IORange and SwitchInstrumentRange read and write the same RANGES block as two layouts.
        /// Setting either one overwrites the other, so read only the view that matches IsSwitch().
        /// </summary>
        public IORange IORange
        {
            get { return IORange.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.RANGES, Marshal.SizeOf(typeof(IORange)))); }
            set { SetBlockData(BlockDescriptorIDs.RANGES, value.ToBytes()); }
        }

        public SwitchInstrumentRange SwitchInstrumentRange
        {
            get { return SwitchInstrumentRange.FromBytes(GetBlockData((BlockDescriptorIDs)BlockDescriptorsMap.RANGES, Marshal.SizeOf(typeof(SwitchInstrumentRange)))); }
            set { SetBlockData(BlockDescriptorIDs.RANGES, value.ToBytes()); }
        }

        /// <summary>
        /// The structured blocks from here down follow one pattern. Each is read with the
        /// marshalled struct size as the expected length, parsed with FromBytes, and stored as
        /// whatever ToBytes produces.
        /// </summary>
        public AcceptMethod AcceptMethod
        {
            get { return AcceptMethod.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.ACCEPT_METHOD, Marshal.SizeOf(typeof (AcceptMethod)))); }
            set { SetBlockData(BlockDescriptorIDs.ACCEPT_METHOD, value.ToBytes()); }
        }

        /// <summary>
        /// The getter names this block DESIRED_CALIBRATION_REPEATS through BlockDescriptorsMap, and
        /// the setter names it DESIRED_REPEATS in BlockDescriptorIDs.
        /// </summary>
        public DesiredCalibrationRepeats DesiredCalibrationRepeats
        {
            get { return DesiredCalibrationRepeats.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.DESIRED_CALIBRATION_REPEATS, Marshal.SizeOf(typeof (DesiredCalibrationRepeats) ))); }
            set { SetBlockData(BlockDescriptorIDs.DESIRED_REPEATS, value.ToBytes()); }
        }

        public CalibrationDueInterval CalibrationDueInterval
        {
            get { return CalibrationDueInterval.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.CALIBRATION_DUE_INTERVAL, Marshal.SizeOf(typeof(CalibrationDueInterval)))); }
            set { SetBlockData(BlockDescriptorIDs.CALIBRATION_DUE_INTERVAL, value.ToBytes()); }
        }

        public ErrorCalculation ErrorCalculation
        {
            get { return ErrorCalculation.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.ERROR_CALCULATION, Marshal.SizeOf(typeof(ErrorCalculation)))); }
            set { SetBlockData(BlockDescriptorIDs.ERROR_CALCULATION, value.ToBytes()); }
        }

        public ErrorLimits ErrorLimits
        {
            get { return ErrorLimits.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.ERROR_LIMITS_VALUES, Marshal.SizeOf(typeof(ErrorLimits)))); }
            set { SetBlockData(BlockDescriptorIDs.ERROR_LIMITS_VALUES, value.ToBytes()); }
        }

        public OtherErrorLimits OtherErrorLimits
        {
            get { return OtherErrorLimits.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.OTHER_ERROR_LIMITS, Marshal.SizeOf(typeof(OtherErrorLimits)))); }
            set { SetBlockData(BlockDescriptorIDs.OTHER_ERROR_LIMITS, value.ToBytes()); }
        }

        /// <summary>
        /// Four bytes are read as an IEEE single-precision value in host byte order. On a
        /// little-endian machine, 1.0 is stored as 0x00 0x00 0x80 0x3F.
        /// </summary>
        public float SwitchResetPointErrorMultiplier
        {
            get { return BitConverter.ToSingle(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.SWITCH_RESET_POINT_ERROR_MULTIPLIER , sizeof(Single)), 0); }
            // The setter's identifier is SWITCH_RESET_ERROR_LIMITS, while the getter maps from
            // SWITCH_RESET_POINT_ERROR_MULTIPLIER.
            set { SetBlockData(BlockDescriptorIDs.SWITCH_RESET_ERROR_LIMITS, BitConverter.GetBytes(value)); }
        }

        public SwitchScanRanges SwitchScanRanges
        {
            get { return SwitchScanRanges.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.SWITCH_SCAN_RANGES, Marshal.SizeOf(typeof(SwitchScanRanges)))); }
            // The two accessors use different names here too: SWITCH_SCAN_RANGES in the map for
            // reading and SWITCH_PRESCAN for writing.
            set { SetBlockData(BlockDescriptorIDs.SWITCH_PRESCAN, value.ToBytes()); }
        }

        public InputExtraSettings InputExtraSettings
        {
            get { return InputExtraSettings.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.INPUT_EXTRA_SETTINGS, Marshal.SizeOf(typeof(InputExtraSettings)))); }
            set { SetBlockData(BlockDescriptorIDs.INPUT_EXTRA_SETTINGS, value.ToBytes()); }
        }

        /// <summary>
        /// The getter asks for two entries' worth of bytes and splits them into entries of the
        /// struct's marshalled size. The setter writes as many entries as the array holds.
        /// </summary>
        public DatabaseFlags[] DatabaseFlags
        {
            get {
                List<MC6Data.DatabaseFlags> retVal = new List<MC6Data.DatabaseFlags>();

                int size = Marshal.SizeOf(typeof(MC6Data.DatabaseFlags));
                // If the marshalled size were 2, for example, 4 bytes would be requested and split
                // into chunks of 2, giving two entries.
                byte[][] bytes = Util.SplitIntoArrays(GetBlockData((BlockDescriptorIDs)BlockDescriptorsMap.DATABASE_FLAGS, size * 2), size);

                foreach (byte[] arr in bytes)
                {
                    // Each chunk is parsed on its own, so the entries come out in the order their
                    // bytes have in the block.
                    retVal.Add(MC6Data.DatabaseFlags.FromBytes(arr));
                }
                return retVal.ToArray();
            }
            set
            {
                List<byte> bytes = new List<byte>();
                
                // A null array throws here, and an empty array stores an empty block.
                foreach (MC6Data.DatabaseFlags tmp in value)
                {
                    // Entries are joined with nothing between them, which matches the fixed-size
                    // chunks the getter splits on.
                    bytes.AddRange(tmp.ToBytes());
                }
                
                SetBlockData(BlockDescriptorIDs.DATABASE_FLAGS, bytes.ToArray());
            }
        }

        /// <summary>
        /// Read and written as one struct with its marshalled size, like the other structured
        /// blocks.
        /// </summary>
        public WorkOrderParameters WorkOrderParameters
        {
            get { return WorkOrderParameters.FromBytes(GetBlockData((BlockDescriptorIDs) BlockDescriptorsMap.WORK_ORDER_PARAMETERS, Marshal.SizeOf(typeof(WorkOrderParameters)))); }
            set { SetBlockData(BlockDescriptorIDs.WORK_ORDER_PARAMETERS, value.ToBytes()); }
        }

  
        #region fast check properties


        /// <summary>
        /// Each call parses OutputSetupBlock again from the stored bytes. Both the normal and
        /// inverted switch-sensing modes count as a switch.
        /// </summary>
        public Boolean IsSwitch()
        {
            // OutputSetupBlock is parsed from the stored bytes here, so the result reflects the
            // latest write to the output block.
            Constants.function_port_modes pm = (Constants.function_port_modes)OutputSetupBlock.function_port_mode;

            return pm == Constants.function_port_modes.FPM_SENSE_SWITCH_NORMAL_STATE_E || pm == Constants.function_port_modes.FPM_SENSE_SWITCH_INVERTED_STATE_E;

        }


        /// <summary>
        /// This also parses OutputSetupBlock on each call, so checking both IsSwitch and
        /// IsKeyedOutput parses the block twice.
        /// </summary>
        public Boolean IsKeyedOutput()
        {
            // This compares the raw port-mode value and does not go through the
            // function_port_modes cast used in IsSwitch.
            return OutputSetupBlock.function_port_mode == 1;
        }

        #endregion

    }
}
