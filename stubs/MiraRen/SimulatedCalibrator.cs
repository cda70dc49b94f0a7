// Stand-in for what the simulated calibrators on the USB bus (a device, so a plain stand-in) hold alike: their files
// in a folder (fs/ holds the device paths, /data/cal/...; a file is named by the hex of its 4-byte key), their user
// data items (items/KIND/N.bin: name, NUL, data), their clock and the purchased partner-communication option (not
// installed unless a test sets it); and the answers to the messages they share with the same layout: loopback, clock,
// file status, directories, files by handle, the user data item name. Each device adds its own messages and records.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MiraRen
{
	public abstract class SimulatedCalibrator : ISimulatedUnit
	{
		/// <summary>Message ids and statuses both devices share.</summary>
		private enum Shared : byte
		{
			LOOPBACK = 0, GET_DATE_TIME = 1, SET_DATE_TIME = 2, GET_FILE_STATUS = 27, CLOSE_FILE_HANDLE = 29,
			READ_FILE_CONTENTS = 30, WRITE_FILE_CONTENTS = 32, CREATE_DIRECTORY = 35, SET_FILENAME_BUFFER = 36,
			OPEN_FILE_HANDLE_FLAGS_MODE = 39, SET_USER_DATA_ITEM_NAME_BUFFER = 150, CREATE_NEW_INSTRUMENT_FILENAME = 205,
			SET_DATE_TIME_UTC = 206,
		}

		protected const byte OK = 0, BAD_PARAM = 5, NO_DATA_AVAILABLE = 6, INTERNAL_ERROR = 7;

		protected readonly object Lock = new object();
		private readonly Dictionary<int, string> _handles = new Dictionary<int, string>();
		private readonly Random _random = new Random();
		private int _nextHandle = 1;
		private byte[] _fileName;
		private string _itemName = "";
		private long _clockOffset;

		/// <param name="folder">Folder holding the device's files; its name is the communication id.</param>
		protected SimulatedCalibrator(string folder)
		{
			Folder = Path.GetFullPath(folder);
			Directory.CreateDirectory(Path.Combine(Folder, "fs", "data", "cal"));
			Serial = 100000 + (Path.GetFileName(Folder).GetHashCode() & 0xFFFF);
		}

		public string Folder { get; }

		public int Serial { get; set; }

		/// <summary>The purchased partner-communication option; not installed unless set.</summary>
		public bool PartnerCommunicationOption { get; set; }

		public abstract VelleliaUsbPids Pid { get; }

		public string CommunicationId => Path.GetFileName(Folder);

		public byte HandleRequest(byte msgId, byte[] payload, out byte[] reply)
		{
			lock (Lock)
			{
				reply = null;
				try
				{
					return AnswerShared(msgId, payload ?? new byte[0], out reply) ?? Answer(msgId, payload ?? new byte[0], out reply);
				}
				catch (IOException)
				{
					reply = null;
					return INTERNAL_ERROR;
				}
			}
		}

		/// <summary>Answers a message of the device's own (status, reply).</summary>
		protected abstract byte Answer(byte msgId, byte[] p, out byte[] reply);

		private byte? AnswerShared(byte msgId, byte[] p, out byte[] reply)
		{
			reply = null;
			switch ((Shared)msgId)
			{
				case Shared.LOOPBACK: reply = p; break;
				case Shared.GET_DATE_TIME: reply = BitConverter.GetBytes((uint)(Now() + _clockOffset)); break;
				case Shared.SET_DATE_TIME:
				case Shared.SET_DATE_TIME_UTC: _clockOffset = BitConverter.ToUInt32(p, 0) - Now(); break;
				case Shared.GET_FILE_STATUS:
					string path = HostPath(Text(p));
					if (Directory.Exists(path) || File.Exists(path))
						reply = new byte[8].Concat(BitConverter.GetBytes((ushort)(Directory.Exists(path) ? 0x4000 : 0x8000))).ToArray();
					break;
				case Shared.CREATE_DIRECTORY: Directory.CreateDirectory(HostPath(Text(p))); break;
				case Shared.CREATE_NEW_INSTRUMENT_FILENAME:
					byte[] key = NewKey(0x40);
					string dir = HostPath(Text(p));
					if (!Directory.Exists(dir))
						return INTERNAL_ERROR;
					File.WriteAllBytes(Path.Combine(dir, Hex(key)), new byte[0]);
					reply = BitConverter.GetBytes(Open(Path.Combine(dir, Hex(key)))).Concat(key).ToArray();
					break;
				case Shared.SET_FILENAME_BUFFER: _fileName = p; break;
				case Shared.OPEN_FILE_HANDLE_FLAGS_MODE:
					string file = FilePath(_fileName);
					if (file == null || !File.Exists(file))
						return NO_DATA_AVAILABLE;
					if ((BitConverter.ToInt32(p, 0) & 0x200) != 0)
						File.WriteAllBytes(file, new byte[0]);
					reply = BitConverter.GetBytes(Open(file));
					break;
				case Shared.WRITE_FILE_CONTENTS: return Write(p);
				case Shared.CLOSE_FILE_HANDLE: return _handles.Remove(BitConverter.ToInt32(p, 0)) ? OK : BAD_PARAM;
				case Shared.READ_FILE_CONTENTS:
					if (!_handles.TryGetValue(BitConverter.ToInt32(p, 0), out string handleFile))
						return BAD_PARAM;
					reply = File.ReadAllBytes(handleFile);
					break;
				case Shared.SET_USER_DATA_ITEM_NAME_BUFFER: _itemName = Text(p); break;
				default: return null;
			}
			return OK;
		}

		private static long Now()
		{
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		protected static void Put(byte[] field, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			Array.Copy(bytes, field, Math.Min(bytes.Length, field.Length - 1));
		}

		protected static string Text(byte[] data)
		{
			int end = Array.IndexOf(data, (byte)0);
			return Encoding.UTF8.GetString(data, 0, end < 0 ? data.Length : end);
		}

		protected static string Hex(byte[] key)
		{
			return BitConverter.ToString(key).Replace("-", "").ToLowerInvariant();
		}

		/// <summary>The key of a host file name, or null if it is not one.</summary>
		protected static byte[] Key(string hex)
		{
			if (hex.Length != 8)
				return null;
			byte[] key = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				if (!byte.TryParse(hex.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out key[i]))
					return null;
			}
			return key;
		}

		protected byte[] NewKey(int typeAndFlags)
		{
			return new byte[] { (byte)typeAndFlags, (byte)_random.Next(0x41, 0x7B), (byte)_random.Next(0x41, 0x7B), (byte)_random.Next(0x41, 0x7B) };
		}

		protected string HostPath(string devicePath)
		{
			string[] parts = devicePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			return parts.Any(s => s == "..") ? Path.Combine(Folder, "fs", "..invalid") : Path.Combine(new[] { Folder, "fs" }.Concat(parts).ToArray());
		}

		/// <summary>The host file of a "dir/" + 4-byte key + NUL request, or null if it is not one.</summary>
		protected string FilePath(byte[] data)
		{
			int slash = data == null ? -1 : Array.LastIndexOf(data, (byte)'/', Math.Max(0, data.Length - 5));
			if (slash < 0 || data.Length < slash + 5)
				return null;
			return Path.Combine(HostPath(Encoding.UTF8.GetString(data, 0, slash)), Hex(data.Skip(slash + 1).Take(4).ToArray()));
		}

		/// <summary>The sub-directories (name, mode 0x4000) and keyed files (key, mode 0x8000) of a host directory.</summary>
		protected static IEnumerable<KeyValuePair<byte[], ushort>> Entries(string dir)
		{
			foreach (string sub in Directory.GetDirectories(dir))
				yield return new KeyValuePair<byte[], ushort>(Encoding.UTF8.GetBytes(Path.GetFileName(sub)), 0x4000);
			foreach (string file in Directory.GetFiles(dir))
			{
				byte[] key = Key(Path.GetFileName(file));
				if (key != null)
					yield return new KeyValuePair<byte[], ushort>(key, 0x8000);
			}
		}

		protected int Open(string file)
		{
			_handles[_nextHandle] = file;
			return _nextHandle++;
		}

		private byte Write(byte[] p)
		{
			if (p.Length < 12 || !_handles.TryGetValue(BitConverter.ToInt32(p, 0), out string file))
				return BAD_PARAM;
			int offset = BitConverter.ToInt32(p, 4);
			int length = BitConverter.ToInt32(p, 8);
			using (FileStream stream = new FileStream(file, FileMode.OpenOrCreate))
			{
				stream.Position = offset;
				stream.Write(p, 12, Math.Min(length, p.Length - 12));
			}
			return OK;
		}

		/// <summary>User data items of one kind (sensors, transfer functions, ...), each stored as name, NUL, data.</summary>
		protected List<byte[]> Item(string kind)
		{
			string dir = Path.Combine(Folder, "items", kind);
			Directory.CreateDirectory(dir);
			return Enumerable.Range(0, Directory.GetFiles(dir).Length).Select(i => File.ReadAllBytes(Path.Combine(dir, i + ".bin"))).ToList();
		}

		/// <summary>Stores an item under the last name set; returns its index.</summary>
		protected int Store(string kind, byte[] data)
		{
			int index = Item(kind).Count;
			File.WriteAllBytes(Path.Combine(Folder, "items", kind, index + ".bin"), Encoding.UTF8.GetBytes(_itemName + "\0").Concat(data).ToArray());
			return index;
		}

		protected static string Name(List<byte[]> list, int index)
		{
			return index >= 0 && index < list.Count ? Text(list[index]) : "";
		}

		protected static byte Get(List<byte[]> list, int index, out byte[] reply)
		{
			reply = null;
			if (index < 0 || index >= list.Count)
				return NO_DATA_AVAILABLE;
			reply = list[index].Skip(Array.IndexOf(list[index], (byte)0) + 1).ToArray();
			return OK;
		}

		protected static byte[] Codes(List<byte[]> list, int size, int first)
		{
			return Enumerable.Range(first, list.Count).SelectMany(c => BitConverter.GetBytes(c).Take(size)).ToArray();
		}
	}
}
