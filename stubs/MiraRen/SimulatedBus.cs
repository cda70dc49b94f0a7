// Stand-in for the USB bus behind MiraRen: instead of real calibrators, the units attached here answer the requests.
// A simulated calibrator implements ISimulatedUnit and is attached with SimulatedBus.Attach; UsbIo.Open finds it by
// its communication id, UsbIo.Write hands it each request and UsbIo.Read returns its reply. For runs, each sub-folder
// of the folder named by the environment variable MIRAREN_UNITS_FOLDER that holds a unit.txt (line 1: the assembly
// file of the simulated unit, line 2: its class, created with the sub-folder's path) is attached at first use.
using System;
using System.Collections.Generic;
using System.IO;

namespace MiraRen
{
	/// <summary>A simulated calibrator on the USB bus.</summary>
	public interface ISimulatedUnit
	{
		/// <summary>Product id the enumerator filters on.</summary>
		VelleliaUsbPids Pid { get; }

		/// <summary>Communication id, as listed by the enumerator and passed to UsbIo.Open.</summary>
		string CommunicationId { get; }

		/// <summary>Answers one request (message id and payload, null for none). Returns the message status byte
		/// (0 = OK) and sets the reply payload (null for none).</summary>
		byte HandleRequest(byte msgId, byte[] payload, out byte[] reply);
	}

	public static class SimulatedBus
	{
		private static readonly List<ISimulatedUnit> _units = LoadFolder(Environment.GetEnvironmentVariable("MIRAREN_UNITS_FOLDER"));

		private static List<ISimulatedUnit> LoadFolder(string folder)
		{
			List<ISimulatedUnit> units = new List<ISimulatedUnit>();
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
				return units;
			foreach (string unitFolder in Directory.GetDirectories(folder))
			{
				string[] lines = File.Exists(Path.Combine(unitFolder, "unit.txt")) ? File.ReadAllLines(Path.Combine(unitFolder, "unit.txt")) : new string[0];
				if (lines.Length >= 2)
					units.Add((ISimulatedUnit)Activator.CreateInstance(System.Reflection.Assembly.LoadFrom(lines[0]).GetType(lines[1], true), unitFolder));
			}
			return units;
		}

		public static void Attach(ISimulatedUnit unit)
		{
			lock (_units)
			{
				_units.RemoveAll(u => u.CommunicationId == unit.CommunicationId);
				_units.Add(unit);
			}
		}

		public static void Detach(ISimulatedUnit unit)
		{
			lock (_units)
				_units.Remove(unit);
		}

		internal static ISimulatedUnit[] Units
		{
			get { lock (_units) return _units.ToArray(); }
		}

		internal static ISimulatedUnit Find(string communicationId)
		{
			lock (_units)
				return _units.Find(u => u.CommunicationId == communicationId);
		}
	}
}
