// Stand-in for an MC4 calibrator on the USB bus (a device, so a plain stand-in): answers the messages of the MC4
// driver (PeltaTix) through MiraRen's simulated bus (stubs/MiraRen/SimulatedBus.cs). What it holds alike with the
// simulated MC6 (files under /data/cal, user data items, clock, the partner-communication option, not installed
// unless a test sets it) is in stubs/MiraRen/SimulatedCalibrator.cs. Its own folders: saved/ holds the module data
// kept with a calibration (CODE.bin), pressure-units/ the user pressure units (SLOT.bin), users/ the user accounts
// (CODE.bin: name, NUL, id). Records use the driver's own layouts (PeltaTix.MC4Data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MiraRen;
using PeltaTix.MC4Data;
using Fpm = PeltaTix.MC4Data.Constants.function_port_modes;
using Msg = PeltaTix.DataTransfer.Msgs.Id;
using St = PeltaTix.DataTransfer.Msgs.Status;

namespace SimulatedMC4
{
	public class SimulatedMc4 : SimulatedCalibrator
	{
		private const int PressureUnitSlots = 8, FirstUserPressureUnit = 64, FirstUserSensor = 128, FirstUserTransferFunction = 10, FirstUserTestPointSet = 50;

		/// <summary>Built-in sensors: RTD and thermocouple codes and names.</summary>
		private static readonly Dictionary<byte, string> BuiltInSensors = new Dictionary<byte, string> { { 1, "Pt100 α3926" }, { 2, "Pt100 α385" }, { 69, "J  Fe/CuNi" }, { 70, "K  NiCr/NiAl" } };

		/// <param name="folder">Folder holding the device's files; its name is the communication id.</param>
		public SimulatedMc4(string folder) : base(folder)
		{
			Directory.CreateDirectory(Path.Combine(Folder, "saved"));
			Directory.CreateDirectory(Path.Combine(Folder, "pressure-units"));
			Directory.CreateDirectory(Path.Combine(Folder, "users"));
		}

		public override VelleliaUsbPids Pid => VelleliaUsbPids.DEVICE_USB_MC4_COMMUNICATOR;

		protected override byte Answer(byte msgId, byte[] payload, out byte[] reply)
		{
			return (byte)Answer((Msg)msgId, payload, out reply);
		}

		private St Answer(Msg id, byte[] p, out byte[] reply)
		{
			reply = null;
			switch (id)
			{
				case Msg.MSG_GET_MODEL_NAME: reply = Encoding.ASCII.GetBytes("MC4\0"); break;
				case Msg.MSG_GET_MODULE_SERIAL: reply = BitConverter.GetBytes(Serial).Concat(new[] { (byte)(PartnerCommunicationOption ? 0x40 : 0) }).ToArray(); break;
				case Msg.MSG_GET_CALIBRATOR_INFO: reply = Info().ToBytes(); break;
				case Msg.MSG_GET_FREE_DISK_DATA_SPACE:
					reply = new FreeDiskDataSpace { type = 1497497427, block_size = 4096, blocks_total = 1024, blocks_available = 1000 }.ToBytes();
					break;
				case Msg.MSG_GET_MODULE_LIST: reply = new ModuleItem { Number = 0, Data = PressureModule() }.ToBytes().Concat(new ModuleItem { Number = Info().mm_max_nbr_of_pressure_modules, Data = Barometer() }.ToBytes()).ToArray(); break;
				case Msg.MSG_GET_MODULE:
					if (BitConverter.ToInt32(p, 0) == 0)
						reply = PressureModule().ToBytes();
					else if (BitConverter.ToInt32(p, 0) == Info().mm_max_nbr_of_pressure_modules)
						reply = Barometer().ToBytes();
					else
						return St.ERR_NO_DATA_AVAILABLE;
					break;
				case Msg.MSG_GET_SAVED_MODULE:
					string saved = Path.Combine(Folder, "saved", BitConverter.ToUInt32(p, 0) + ".bin");
					if (!File.Exists(saved))
						return St.ERR_NO_DATA_AVAILABLE;
					reply = File.ReadAllBytes(saved);
					break;
				case Msg.MSG_CONV_ANY_UNIT_TO_BASE_UNIT:
				case Msg.MSG_CONV_BASE_UNIT_TO_ANY_UNIT: reply = p.Take(4).ToArray(); break;
				case Msg.MSG_CONVERT_PRESSURE_UNIT_TO_PRESSURE_UNIT_FACTOR:
					// The size of the unit in the base unit (user units: their factor), its two 32-bit halves swapped.
					uint unit = BitConverter.ToUInt32(p, 0);
					byte[] factor = BitConverter.GetBytes(unit >= FirstUserPressureUnit ? (double)PressureUnit((int)unit - FirstUserPressureUnit).factor_in_base_units : 1.0);
					reply = factor.Skip(4).Concat(factor.Take(4)).ToArray();
					break;
				case Msg.MSG_GET_USER_PRESSURE_UNIT_LIST:
					// Column-wise: all names, then all factors, then all reference units.
					UserDefinedPressureUnit[] units = Enumerable.Range(0, PressureUnitSlots).Select(PressureUnit).ToArray();
					reply = units.SelectMany(u => u.ToBytes().Take(UserDefinedPressureUnit.NAME_SIZE))
						.Concat(units.SelectMany(u => BitConverter.GetBytes(u.factor_in_base_units)))
						.Concat(units.Select(u => u.reference_unit)).ToArray();
					break;
				case Msg.MSG_ADD_USER_PRESSURE_UNIT:
					if (p.Length < 1 || p[p.Length - 1] >= PressureUnitSlots)
						return St.ERR_BAD_PARAM;
					File.WriteAllBytes(Path.Combine(Folder, "pressure-units", p[p.Length - 1] + ".bin"), p.Take(p.Length - 1).ToArray());
					break;
				case Msg.MSG_GET_DIR_STAT: return Listing(HostPath(Text(p)), out reply);
				case Msg.MSG_REMOVE_INSTRUMENT_AND_RESULTS_ALL:
				case Msg.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP: return Remove(FilePath(p), id == Msg.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP);
				case Msg.MSG_GET_RTD_LIST: reply = BuiltInSensors.Keys.Where(c => c < 64).Concat(Enumerable.Range(FirstUserSensor, Item("rtd").Count).Select(c => (byte)c)).ToArray(); break;
				case Msg.MSG_GET_TC_LIST: reply = BuiltInSensors.Keys.Where(c => c >= 64).ToArray(); break;
				case Msg.MSG_GET_SENSOR_LIST: reply = new byte[0]; break;
				case Msg.MSG_GET_SENSOR_INFO:
					reply = Encoding.UTF8.GetBytes((BuiltInSensors.TryGetValue(p[0], out string sensor) ? sensor : Name(Item("rtd"), p[0] - FirstUserSensor)) + "\0");
					break;
				case Msg.MSG_GET_RTD_POLY: return (St)Get(Item("rtd"), p[0] - FirstUserSensor, out reply);
				case Msg.MSG_WRITE_SENSOR: reply = BitConverter.GetBytes(FirstUserSensor + Store("rtd", p.Skip(8).ToArray())); break;
				case Msg.MSG_GET_TRANSFER_FUNCTION_LIST: reply = Codes(Item("tf"), 2, FirstUserTransferFunction); break;
				case Msg.MSG_TRANSFER_FUNCTION: return (St)Get(Item("tf"), BitConverter.ToInt32(p, 0) - FirstUserTransferFunction, out reply);
				// Written with 4 leading bytes more than it is read.
				case Msg.MSG_WRITE_TRANSFER_FUNCTION: reply = BitConverter.GetBytes(FirstUserTransferFunction + Store("tf", p.Skip(4).ToArray())); break;
				case Msg.MSG_GET_USER_TEST_POINT_SET_LIST: reply = Codes(Item("tp"), 4, FirstUserTestPointSet); break;
				case Msg.MSG_GET_USER_TEST_POINT_SET: return (St)Get(Item("tp"), BitConverter.ToInt32(p, 0) - FirstUserTestPointSet, out reply);
				// Written as [type][count - 1][points], read as [type][points].
				case Msg.MSG_WRITE_USER_TEST_POINT_SET: reply = BitConverter.GetBytes(FirstUserTestPointSet + Store("tp", p.Take(4).Concat(p.Skip(8)).ToArray())); break;
				case Msg.MSG_GET_USER_NAME:
				case Msg.MSG_GET_USER_ID:
					string user = Path.Combine(Folder, "users", BitConverter.ToUInt32(p, 0) + ".bin");
					if (!File.Exists(user))
						return St.ERR_NO_DATA_AVAILABLE;
					string[] nameAndId = Text(File.ReadAllBytes(user).Concat(new byte[1]).ToArray()).Split('\n');
					reply = new byte[32];
					Put(reply, nameAndId[0]);
					if (id == Msg.MSG_GET_USER_ID)
						Encoding.UTF8.GetBytes(nameAndId.Length > 1 ? nameAndId[1] : "").Take(15).ToArray().CopyTo(reply, 16);
					break;
				default: return St.ERR_UNKNOWN_MESSAGE;
			}
			return St.ERR_OK;
		}

		/// <summary>
		/// Records a calibration of the current version of the instrument with the position id, as the device does
		/// when a calibration is saved: a result file beside the instrument (as found; failed above 0.5 %) with five
		/// readings over its input range, the output off by <paramref name="errorPercent"/> of its span, the pressure
		/// module's data saved for it, linked to the instrument and to its newest earlier result. Returns its file key.
		/// </summary>
		public byte[] RecordCalibration(string positionId, float errorPercent = 0, DateTime? time = null)
		{
			lock (Lock)
			{
				foreach (string file in Directory.GetFiles(Path.Combine(Folder, "fs"), "*", SearchOption.AllDirectories))
				{
					byte[] instrumentKey = Key(Path.GetFileName(file));
					if (instrumentKey == null || (instrumentKey[0] & 0x80) != 0 || new FileInfo(file).Length == 0)
						continue;
					MC4Instrument instrument = new MC4Instrument(File.ReadAllBytes(file));
					if (instrument.PositionID != positionId || instrument.LinkNewerInstrument != null)
						continue;

					string dir = Path.GetDirectoryName(file);
					byte[] key = NewKey(errorPercent > 0.5f ? 0x81 : 0x80);
					uint moduleCode = (uint)Directory.GetFiles(Path.Combine(Folder, "saved")).Length + 1;
					File.WriteAllBytes(Path.Combine(Folder, "saved", moduleCode + ".bin"), PressureModule().ToBytes());
					MC4Result result = new MC4Result();
					result.LinkNewestInstrument = instrumentKey;
					result.LinkOlderResult = instrument.LinkNewestResult;
					result.ResultGeneralInfo = new ResultGeneralInfo { calibration_date_time = (uint)((time ?? DateTime.UtcNow) - new DateTime(1970, 1, 1)).TotalSeconds, enviroment_temperature = new Temperature { centi_degrees = 2150 }, enviroment_humidity = 40 };
					IORange range = instrument.IORange;
					result.InputValues = Enumerable.Range(0, 5).Select(i => new Reading { value = range.input_range.range_0_value + range.input_range.range_span_value * i / 4, info = new ReadingInfo { resolution = 3 } }).ToArray();
					result.OutputValues = Enumerable.Range(0, 5).Select(i => new Reading { value = range.output_range.range_0_value + range.output_range.range_span_value * (i / 4f + errorPercent / 100), info = new ReadingInfo { resolution = 3 } }).ToArray();
					result.InputModules = Enumerable.Repeat((int)moduleCode, 5).ToArray();
					result.CalibrationRemark = "recorded on the device";
					File.WriteAllBytes(Path.Combine(dir, Hex(key)), result.ToBytes());

					if (instrument.LinkNewestResult != null && File.Exists(Path.Combine(dir, Hex(instrument.LinkNewestResult))))
					{
						MC4Result older = new MC4Result(File.ReadAllBytes(Path.Combine(dir, Hex(instrument.LinkNewestResult))));
						older.LinkNewerResult = key;
						File.WriteAllBytes(Path.Combine(dir, Hex(instrument.LinkNewestResult)), older.ToBytes());
					}
					instrument.LinkNewestResult = key;
					File.WriteAllBytes(file, instrument.ToBytes());
					return key;
				}
				throw new ArgumentException("No instrument with position id " + positionId + " on the device.", nameof(positionId));
			}
		}

		private static CalibratorInfo Info()
		{
			CalibratorInfo info = CalibratorInfo.FromBytes(null);
			info.program_version_major = 4;
			info.program_revision_minor = 20;
			info.program_build_number = 7;
			info.mm_max_nbr_of_pressure_modules = 4;
			info.mm_first_external_module_index = 2;
			info.user_pressure_unit_factor_count = PressureUnitSlots;
			info.communication_capabilities1 = 7;
			Put(info.manufacturer_name, "Vellelia");
			return info;
		}

		private static ModuleData PressureModule()
		{
			ModuleData module = Module("P20C", "4410", (int)Fpm.FPM_MEASURE_GAUGE_PRESSURE_INT1_P, -100, 2000, 0.05f);
			module.pressure_module_basic_pressure_type = (byte)PeltaTix.MC4Data.Constants.pressure_module_type_eeprom.GAUGE_TYPE_EEPROM;
			return module;
		}

		private static ModuleData Barometer()
		{
			ModuleData module = Module("NPMB", "4411", (int)Fpm.FPM_MEASURE_BAROMETRIC_PRESSURE_INT1_P, 700, 1200, 0.3f);
			module.pressure_module_basic_pressure_type = (byte)PeltaTix.MC4Data.Constants.pressure_module_type_eeprom.BAROM_TYPE_EEPROM;
			return module;
		}

		private static ModuleData Module(string name, string serial, int portMode, float low, float high, float basicError)
		{
			ModuleData module = ModuleData.FromBytes(null);
			module.function_port_mode = portMode;
			module.calibration_date = new CalDate { full_value = (2026u << 16) | (1 << 8) | 15 };
			module.calibration_interval = 12;
			module.span_low_limit = low;
			module.span_high_limit = high;
			module.module_specs.specs_ranges = 1;
			module.module_specs.basic_error[0] = basicError;
			module.module_specs.relative_error[0] = basicError / 2;
			Put(module.module_name, name);
			Put(module.module_serial_number, serial);
			Put(module.cal_lab_name, "Vellelia Lab");
			return module;
		}

		private UserDefinedPressureUnit PressureUnit(int slot)
		{
			string file = Path.Combine(Folder, "pressure-units", slot + ".bin");
			return File.Exists(file) ? UserDefinedPressureUnit.FromBytes(File.ReadAllBytes(file), 0, 1) : new UserDefinedPressureUnit { name = "" };
		}

		/// <summary>
		/// Entries of [size][16 bytes][mode][79 bytes][name], size counting the whole entry. A directory's name ends in
		/// NUL; a file's is its 4-byte key alone, as the device answers it to a sent file (the driver keeps the NUL it
		/// cuts a name at).
		/// </summary>
		private static St Listing(string dir, out byte[] reply)
		{
			reply = null;
			if (!Directory.Exists(dir))
				return St.ERR_INTERNAL_ERROR;
			List<byte> entries = new List<byte>();
			foreach (KeyValuePair<byte[], ushort> entry in Entries(dir))
			{
				byte[] item = new byte[103 + entry.Key.Length + (entry.Value == 0x4000 ? 1 : 0)];
				BitConverter.GetBytes(item.Length).CopyTo(item, 0);
				BitConverter.GetBytes((int)entry.Value).CopyTo(item, 20);
				entry.Key.CopyTo(item, 103);
				entries.AddRange(item);
			}
			reply = entries.ToArray();
			return St.ERR_OK;
		}

		/// <summary>
		/// Removes an instrument (all versions before it too) with its results, or only its results (keep). A result
		/// key stands for the instrument it is linked to.
		/// </summary>
		private static St Remove(string file, bool keepInstrument)
		{
			if (file == null || !File.Exists(file))
				return St.ERR_NO_DATA_AVAILABLE;
			string dir = Path.GetDirectoryName(file);
			byte[] key = Key(Path.GetFileName(file));
			if ((key[0] & 0x80) != 0)
				key = new MC4Result(File.ReadAllBytes(file)).LinkNewestInstrument;
			string instrumentFile = key == null ? null : Path.Combine(dir, Hex(key));
			if (instrumentFile == null || !File.Exists(instrumentFile))
			{
				File.Delete(file);
				return St.ERR_OK;
			}
			MC4Instrument instrument = new MC4Instrument(File.ReadAllBytes(instrumentFile));
			for (byte[] result = instrument.LinkNewestResult; result != null && File.Exists(Path.Combine(dir, Hex(result)));)
			{
				string resultFile = Path.Combine(dir, Hex(result));
				result = new MC4Result(File.ReadAllBytes(resultFile)).LinkOlderResult;
				File.Delete(resultFile);
			}
			if (keepInstrument)
			{
				instrument.LinkNewestResult = null;
				File.WriteAllBytes(instrumentFile, instrument.ToBytes());
			}
			else
			{
				for (byte[] older = key; older != null && File.Exists(Path.Combine(dir, Hex(older)));)
				{
					string olderFile = Path.Combine(dir, Hex(older));
					older = new MC4Instrument(File.ReadAllBytes(olderFile)).LinkOlderInstrument;
					File.Delete(olderFile);
				}
			}
			return St.ERR_OK;
		}
	}
}
