// Stand-in for an MC6 calibrator on the USB bus (a device, so a plain stand-in): answers the messages of the MC6
// driver (TorlaRex) through MiraRen's simulated bus (stubs/MiraRen/SimulatedBus.cs). What it holds alike with the
// simulated MC4 (files, user data items, clock, the partner-communication option, not installed unless a test sets
// it) is in stubs/MiraRen/SimulatedCalibrator.cs. Its own folders: users/ and databases/ hold one .name and one .data
// file per slot, references/ one CODE.KIND file per reference module (KIND fixed, keyed or sensor; saved for the
// module data kept with a calibration). Records use the driver's own layouts (TorlaRex.MC6Data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MiraRen;
using TorlaRex.Helpers;
using TorlaRex.MC6Data;
using TorlaRex.MC6Data.Constants;
using Msg = PeltaTix.DataTransfer.Msgs.Id;
using St = PeltaTix.DataTransfer.Msgs.Status;

namespace SimulatedMC6
{
	public class SimulatedMc6 : SimulatedCalibrator
	{
		/// <param name="folder">Folder holding the device's files; its name is the communication id.</param>
		public SimulatedMc6(string folder) : base(folder)
		{
			Directory.CreateDirectory(Path.Combine(Folder, "users"));
			Directory.CreateDirectory(Path.Combine(Folder, "databases"));
			Directory.CreateDirectory(Path.Combine(Folder, "references"));
		}

		public override VelleliaUsbPids Pid => VelleliaUsbPids.DEVICE_USB_MC6;

		protected override byte Answer(byte msgId, byte[] payload, out byte[] reply)
		{
			return (byte)Answer((Msg)msgId, payload, out reply);
		}

		private St Answer(Msg id, byte[] p, out byte[] reply)
		{
			reply = null;
			switch (id)
			{
				case Msg.MSG_GET_CALIBRATOR_MODEL_NAME_STRING: reply = Encoding.ASCII.GetBytes("MC6\0"); break;
				case Msg.MSG_GET_OPTIONS:
					reply = new byte[8];
					BitConverter.GetBytes(Serial).CopyTo(reply, 0);
					reply[5] = (byte)(PartnerCommunicationOption ? 2 : 0);
					break;
				case Msg.MSG_GET_CALIBRATOR_INFO: reply = Info().ToBytes(); break;
				case Msg.MSG_GET_FREE_DISK_DATA_SPACE:
					reply = new FreeDiskDataSpace { type = 1497497427, block_size = 4096, blocks_total = 4096, blocks_available = 4000 }.ToBytes();
					break;
				case Msg.MSG_SET_DST_SETTING:
				case Msg.MSG_UPDATE_INSTRUMENT_LIST:
				case Msg.MSG_SET_USER_DATA_ITEM_SLOT_NUMBER: break;
				case Msg.MSG_LIST_MODULES: reply = Util.AddByteArrays(new ModuleItem { Number = 0, Data = PressureModule() }.ToBytes(), new ModuleItem { Number = Info().mm_max_nbr_of_pressure_modules, Data = Module("INpm", "", 0, 0, 0, 0) }.ToBytes()); break;
				case Msg.MSG_GET_FUNCTION_PORT_INFO_DATA: reply = Module("INpm", "2501", p[0], -25, 25, 0.001f).ToBytes(); break;
				case Msg.MSG_LIST_FIXED_MODULES: reply = References("fixed"); break;
				case Msg.MSG_LIST_KEYED_MODULES: reply = References("keyed"); break;
				case Msg.MSG_LIST_REFERENSE_SENSORS: reply = References("sensor"); break;
				case Msg.MSG_SET_FIXED_MODULE_DATA: return StoreReference("fixed", BitConverter.ToUInt32(p, 0), p.Skip(4).ToArray(), out reply);
				case Msg.MSG_SET_USER_KEYED_MODULE_DATA: return StoreReference("keyed", BitConverter.ToUInt32(p, 0), p.Skip(4).ToArray(), out reply);
				case Msg.MSG_SET_USER_REFERENCE_SENSOR_DATA: return StoreReference("sensor", BitConverter.ToUInt32(p, 0), p.Skip(4).ToArray(), out reply);
				case Msg.MSG_GET_USER_REFERENCE_MODULE_DATA:
					string reference = ReferenceFile(BitConverter.ToUInt32(p, 0));
					if (reference == null)
						return St.ERR_NO_DATA_AVAILABLE;
					reply = System.IO.File.ReadAllBytes(reference);
					break;
				case Msg.MSG_REMOVE_REFERENCE_MODULE_DATA:
					string removed = ReferenceFile(BitConverter.ToUInt32(p, 0));
					if (removed == null)
						return St.ERR_NO_DATA_AVAILABLE;
					System.IO.File.Delete(removed);
					break;
				// Both conversions hand back the first four payload bytes unchanged, and the
				// pressure unit factor below is always 1.0, so in this stub every unit acts as the
				// base unit, unlike a real MC6, which converts values between units.
				case Msg.MSG_CONVERT_ANY_TO_BASE_UNIT:
				case Msg.MSG_CONVERT_BASE_TO_ANY_UNIT: reply = p.Take(4).ToArray(); break;
				case Msg.MSG_GET_PRESSURE_UNIT_CONVERSION_FACTOR: reply = BitConverter.GetBytes(1.0); break;
				case Msg.MSG_GET_DIRECTORY_LISTING: return Listing(HostPath(Text(p)), out reply);
				case Msg.MSG_READ_FILE_CONTENTS_BY_NAME:
					string named = FilePath(p);
					if (named == null || !System.IO.File.Exists(named))
						return St.ERR_NO_DATA_AVAILABLE;
					reply = System.IO.File.ReadAllBytes(named);
					break;
				case Msg.MSG_REMOVE_INSTRUMENT_AND_RESULTS_ALL:
				case Msg.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP: return Remove(FilePath(p), id == Msg.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP);
				case Msg.MSG_LIST_RTD_SENSORS: reply = Codes(Item("rtd"), 1, 128); break;
				case Msg.MSG_LIST_TC_SENSORS: reply = BitConverter.GetBytes((ushort)0x101); break;
				case Msg.MSG_LIST_OTHER_SENSORS: reply = new byte[0]; break;
				case Msg.MSG_GET_SENSOR_NAME:
					ushort sensor = BitConverter.ToUInt16(p, 0);
					reply = Encoding.UTF8.GetBytes((sensor == 1 ? "Pt100 α385" : sensor == 0x101 ? "K" : Name(Item("rtd"), sensor - 128)) + "\0");
					break;
				case Msg.MSG_GET_USER_SENSOR_DATA: return (St)Get(Item("rtd"), BitConverter.ToUInt16(p, 0) - 128, out reply);
				case Msg.MSG_SET_USER_SENSOR_DATA: reply = BitConverter.GetBytes((ushort)(128 + Store("rtd", p))); break;
				case Msg.MSG_LIST_USER_TRANSFER_FUNCTIONS: reply = Codes(Item("tf"), 2, (int)transfer_functions.TF_USER_FIRST); break;
				case Msg.MSG_GET_USER_TRANSFER_FUNCTION_DATA: return (St)Get(Item("tf"), BitConverter.ToInt32(p, 0) - (int)transfer_functions.TF_USER_FIRST, out reply);
				case Msg.MSG_SET_USER_TRANSFER_FUNCTION_DATA: reply = BitConverter.GetBytes((int)transfer_functions.TF_USER_FIRST + Store("tf", p)); break;
				case Msg.MSG_LIST_TEST_POINT_SETS: reply = Codes(Item("tp"), 4, (int)test_point_set_codes.TPC_USERMIN); break;
				case Msg.MSG_GET_USER_USER_TEST_POINT_SET_DATA: return (St)Get(Item("tp"), BitConverter.ToInt32(p, 0) - (int)test_point_set_codes.TPC_USERMIN, out reply);
				case Msg.MSG_SET_USER_USER_TEST_POINT_SET_DATA: reply = BitConverter.GetBytes((int)test_point_set_codes.TPC_USERMIN + Store("tp", p)); break;
				case Msg.MSG_LIST_USER_PRESSURE_UNITS: reply = Item("pu").Select((d, i) => (byte)((int)user_defined_pressure_unit_codes.PRES_UNIT_MIN + i)).ToArray(); break;
				case Msg.MSG_GET_USER_PRESSURE_UNIT_NAME: reply = Encoding.UTF8.GetBytes(Name(Item("pu"), BitConverter.ToUInt16(p, 0) - (int)user_defined_pressure_unit_codes.PRES_UNIT_MIN) + "\0"); break;
				case Msg.MSG_GET_USER_PRESSURE_UNIT_DATA: return (St)Get(Item("pu"), BitConverter.ToUInt16(p, 0) - (int)user_defined_pressure_unit_codes.PRES_UNIT_MIN, out reply);
				case Msg.MSG_SET_USER_PRESSURE_UNIT_DATA: reply = BitConverter.GetBytes((ushort)((int)user_defined_pressure_unit_codes.PRES_UNIT_MIN + Store("pu", p))); break;
				case Msg.MSG_LIST_USER_TEXT_FREE_FIELDS: reply = Codes(Item("text"), 4, 1); break;
				case Msg.MSG_LIST_USER_BOOLEAN_FREE_FIELDS: reply = Codes(Item("bool"), 4, 1001); break;
				case Msg.MSG_GET_USER_FREE_FIELD_NAME:
				case Msg.MSG_GET_USER_FREE_FIELD_DATA:
					int field = BitConverter.ToInt32(p, 0);
					List<byte[]> fields = Item(field > 1000 ? "bool" : "text");
					if (id == Msg.MSG_GET_USER_FREE_FIELD_DATA)
						return (St)Get(fields, field % 1000 - 1, out reply);
					reply = Encoding.UTF8.GetBytes(Name(fields, field % 1000 - 1) + "\0");
					break;
				case Msg.MSG_SET_USER_TEXT_FREE_FIELD_DATA: reply = BitConverter.GetBytes(1 + Store("text", p)); break;
				case Msg.MSG_SET_USER_BOOLEAN_FREE_FIELD_DATA: reply = BitConverter.GetBytes(1001 + Store("bool", p)); break;
				case Msg.MSG_LIST_DB_REFERENCE_SAVES: reply = Slots("databases").Select(s => (byte)s).ToArray(); break;
				case Msg.MSG_GET_DB_REFERENCE_SAVE_DATA: return Slot("databases", p[0], ".data", out reply);
				case Msg.MSG_SET_DB_REFERENCE_SAVE_DATA: reply = SetSlot("databases", p[0], p.Skip(1)); break;
				case Msg.MSG_REMOVE_DB_REFERENCE_SAVE_DATA: return RemoveSlot("databases", p[0]);
				case Msg.MSG_LIST_USER_ACCOUNT_SAVES: reply = Slots("users").SelectMany(s => BitConverter.GetBytes((ushort)s)).ToArray(); break;
				case Msg.MSG_GET_USER_ACCOUNT_SAVE_NAME: return Slot("users", BitConverter.ToUInt16(p, 0), ".name", out reply);
				case Msg.MSG_GET_USER_ACCOUNT_SAVE_DATA:
					Slot("users", BitConverter.ToUInt16(p, 0), ".data", out reply);
					reply = reply ?? new byte[0];
					break;
				case Msg.MSG_SET_USER_ACCOUNT_SAVE_DATA: reply = SetSlot("users", BitConverter.ToUInt16(p, 0), p.Skip(2)); break;
				case Msg.MSG_REMOVE_USER_ACCOUNT_SAVE_DATA: return RemoveSlot("users", BitConverter.ToUInt16(p, 0));
				default: return St.ERR_UNKNOWN_MESSAGE;
			}
			return St.ERR_OK;
		}

		/// <summary>
		/// Records a calibration of the current version of the instrument with the position id, as the device does
		/// when a calibration is saved: a result file beside the instrument (as found, passed) with five readings over
		/// its input range, the output off by <paramref name="errorPercent"/> of its span, linked to the instrument
		/// and to its newest earlier result. Returns the result's file key.
		/// </summary>
		public byte[] RecordCalibration(string positionId, float errorPercent = 0, DateTime? time = null)
		{
			lock (Lock)
			{
				foreach (string file in Directory.GetFiles(Path.Combine(Folder, "fs"), "*", SearchOption.AllDirectories))
				{
					byte[] instrumentKey = Key(Path.GetFileName(file));
					if (instrumentKey == null || (instrumentKey[0] & 0x80) != 0)
						continue;
					MC6Instrument instrument = new MC6Instrument(System.IO.File.ReadAllBytes(file));
					if (instrument.PositionID != positionId || instrument.LinkNewerInstrument != null)
						continue;

					string dir = Path.GetDirectoryName(file);
					byte[] key = NewKey(errorPercent > 0.5f ? 0xC1 : 0xC0);
					MC6Result result = new MC6Result();
					result.LinkNewestInstrument = instrumentKey;
					result.LinkOlderResult = instrument.LinkNewestResult;
					result.ResultGeneralInfo = new ResultGeneralInfo { calibration_date_time = (uint)((time ?? DateTime.UtcNow) - new DateTime(1970, 1, 1)).TotalSeconds, environment_temperature = new ResultTemperature(21.5f), environment_humidity = 40 };
					IORange range = instrument.IORange;
					result.InputValues = Enumerable.Range(0, 5).Select(i => new Reading { value = range.input_range.range_0_value + range.input_range.range_span_value * i / 4, info = new ReadingInfo { resolution = 3 } }).ToArray();
					result.OutputValues = Enumerable.Range(0, 5).Select(i => new Reading { value = range.output_range.range_0_value + range.output_range.range_span_value * (i / 4f + errorPercent / 100), info = new ReadingInfo { resolution = 3 } }).ToArray();
					StoreReference("saved", 0, new ReferenceModule { ModuleData = PressureModule(), Notes = "" }.ToBytes(), out byte[] module);
					result.InputModules = Enumerable.Repeat(BitConverter.ToUInt32(module, 0), 5).ToArray();
					result.CalibrationRemark = "recorded on the device";
					System.IO.File.WriteAllBytes(Path.Combine(dir, Hex(key)), result.ToBytes());

					if (instrument.LinkNewestResult != null && System.IO.File.Exists(Path.Combine(dir, Hex(instrument.LinkNewestResult))))
					{
						MC6Result older = new MC6Result(System.IO.File.ReadAllBytes(Path.Combine(dir, Hex(instrument.LinkNewestResult))));
						older.LinkNewerResult = key;
						System.IO.File.WriteAllBytes(Path.Combine(dir, Hex(instrument.LinkNewestResult)), older.ToBytes());
					}
					instrument.LinkNewestResult = key;
					System.IO.File.WriteAllBytes(file, instrument.ToBytes());
					return key;
				}
				throw new ArgumentException("No instrument with position id " + positionId + " on the device.", nameof(positionId));
			}
		}

		private static CalibratorInfo Info()
		{
			CalibratorInfo info = CalibratorInfo.FromBytes(null);
			info.program_version_major = 1;
			info.program_revision_minor = 71;
			info.program_build_number = 4;
			info.model_number_code = (byte)calibrator_model.CALIBRATOR_MODEL_NUMBER_CODE_MC6_MF;
			info.mm_max_nbr_of_pressure_modules = 4;
			info.mm_first_external_module_index = 2;
			info.communication_capabilities1 = 0x10;
			Put(info.manufacturer_name, "Vellelia");
			return info;
		}

		private static ModuleData PressureModule()
		{
			ModuleData module = Module("P20C", "4410", (byte)function_port_modes.INT_GAUGE_PRESSURE, -100, 2000, 0.05f);
			module.module_use.pressure_module_basic_pressure_type = (byte)pressure_module_type_eeprom.GAUGE_TYPE_EEPROM;
			return module;
		}

		private static ModuleData Module(string name, string serial, byte portMode, float low, float high, float basicError)
		{
			ModuleData module = ModuleData.FromBytes(null);
			module.basic_module_data.function_port_mode = portMode;
			module.basic_module_data.cal_date.date = new Date(new DateTime(2026, 1, 15));
			module.basic_module_data.cal_date.cal_interval = 12;
			module.module_span_limits.span_low_limit = low;
			module.module_span_limits.span_high_limit = high;
			module.module_specs.specs_info.sub_ranges = (byte)(basicError > 0 ? 1 : 0);
			module.module_specs.module_specs_data[0].basic_error = basicError;
			module.module_specs.module_specs_data[0].relative_error = basicError / 2;
			Put(module.module_name, name);
			Put(module.module_serial_number, serial);
			Put(module.manufacturer_name, "Vellelia");
			Put(module.cal_lab_name, "Vellelia Lab");
			return module;
		}

		private St Listing(string dir, out byte[] reply)
		{
			reply = null;
			if (!Directory.Exists(dir))
				return St.ERR_INTERNAL_ERROR;
			List<byte> entries = new List<byte>();
			foreach (KeyValuePair<byte[], ushort> entry in Entries(dir))
				entries.AddRange(Util.AddByteArrays(Util.AddByteArrays(new byte[8], BitConverter.GetBytes(entry.Value)), Util.AddByteArrays(entry.Key, new byte[1])));
			reply = entries.ToArray();
			return St.ERR_OK;
		}

		/// <summary>
		/// Removes an instrument (all versions before it too) with its results, or only its results (keep). A result
		/// key stands for the instrument it is linked to.
		/// </summary>
		private St Remove(string file, bool keepInstrument)
		{
			if (file == null || !System.IO.File.Exists(file))
				return St.ERR_NO_DATA_AVAILABLE;
			string dir = Path.GetDirectoryName(file);
			byte[] key = Key(Path.GetFileName(file));
			if ((key[0] & 0x80) != 0)
				key = new MC6Result(System.IO.File.ReadAllBytes(file)).LinkNewestInstrument;
			string instrumentFile = key == null ? null : Path.Combine(dir, Hex(key));
			if (instrumentFile == null || !System.IO.File.Exists(instrumentFile))
			{
				System.IO.File.Delete(file);
				return St.ERR_OK;
			}
			MC6Instrument instrument = new MC6Instrument(System.IO.File.ReadAllBytes(instrumentFile));
			for (byte[] result = instrument.LinkNewestResult; result != null && System.IO.File.Exists(Path.Combine(dir, Hex(result)));)
			{
				string resultFile = Path.Combine(dir, Hex(result));
				result = new MC6Result(System.IO.File.ReadAllBytes(resultFile)).LinkOlderResult;
				System.IO.File.Delete(resultFile);
			}
			if (keepInstrument)
			{
				instrument.LinkNewestResult = null;
				System.IO.File.WriteAllBytes(instrumentFile, instrument.ToBytes());
			}
			else
			{
				for (byte[] older = key; older != null && System.IO.File.Exists(Path.Combine(dir, Hex(older)));)
				{
					string olderFile = Path.Combine(dir, Hex(older));
					older = new MC6Instrument(System.IO.File.ReadAllBytes(olderFile)).LinkOlderInstrument;
					System.IO.File.Delete(olderFile);
				}
			}
			return St.ERR_OK;
		}

		private IEnumerable<int> Slots(string kind)
		{
			return Directory.GetFiles(Path.Combine(Folder, kind), "*.data").Select(f => int.Parse(Path.GetFileNameWithoutExtension(f))).OrderBy(s => s);
		}

		private St Slot(string kind, int slot, string part, out byte[] reply)
		{
			string file = Path.Combine(Folder, kind, slot + part);
			reply = System.IO.File.Exists(file) ? System.IO.File.ReadAllBytes(file) : null;
			return reply == null ? St.ERR_NO_DATA_AVAILABLE : St.ERR_OK;
		}

		/// <summary>Names a slot (0 = the first free one) and opens a handle to write its data: [handle][slot].</summary>
		private byte[] SetSlot(string kind, int slot, IEnumerable<byte> name)
		{
			if (slot == 0)
				slot = Enumerable.Range(1, 250).First(s => !Slots(kind).Contains(s));
			System.IO.File.WriteAllBytes(Path.Combine(Folder, kind, slot + ".name"), name.ToArray());
			System.IO.File.WriteAllBytes(Path.Combine(Folder, kind, slot + ".data"), new byte[0]);
			return Util.AddByteArrays(BitConverter.GetBytes(Open(Path.Combine(Folder, kind, slot + ".data"))), BitConverter.GetBytes(slot));
		}

		/// <summary>The file of the reference module with the code, of any kind, or null.</summary>
		private string ReferenceFile(uint code)
		{
			return Directory.GetFiles(Path.Combine(Folder, "references"), code + ".*").FirstOrDefault();
		}

		private byte[] References(string kind)
		{
			return Directory.GetFiles(Path.Combine(Folder, "references"), "*." + kind).Select(f => uint.Parse(Path.GetFileNameWithoutExtension(f))).OrderBy(c => c).SelectMany(c => BitConverter.GetBytes(c)).ToArray();
		}

		/// <summary>Stores a reference module record under its code (0: the first free code); replies the code.</summary>
		private St StoreReference(string kind, uint code, byte[] record, out byte[] reply)
		{
			reply = null;
			if (code == 0)
				code = (uint)Enumerable.Range(1, int.MaxValue - 1).First(c => ReferenceFile((uint)c) == null);
			else if (ReferenceFile(code) == null)
				return St.ERR_NO_DATA_AVAILABLE;
			else
				System.IO.File.Delete(ReferenceFile(code));
			System.IO.File.WriteAllBytes(Path.Combine(Folder, "references", code + "." + kind), record);
			reply = BitConverter.GetBytes(code);
			return St.ERR_OK;
		}

		private St RemoveSlot(string kind, int slot)
		{
			if (!System.IO.File.Exists(Path.Combine(Folder, kind, slot + ".data")))
				return St.ERR_NO_DATA_AVAILABLE;
			System.IO.File.Delete(Path.Combine(Folder, kind, slot + ".data"));
			System.IO.File.Delete(Path.Combine(Folder, kind, slot + ".name"));
			return St.ERR_OK;
		}
	}
}
