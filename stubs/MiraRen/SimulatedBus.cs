// Stand-in for the USB bus behind MiraRen: instead of real calibrators, the units attached here answer the requests.
// A simulated calibrator implements ISimulatedUnit and is attached with SimulatedBus.Attach; UsbIo.Open finds it by
// its communication id, UsbIo.Write hands it each request and UsbIo.Read returns its reply.
using System.Collections.Generic;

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
		private static readonly List<ISimulatedUnit> _units = new List<ISimulatedUnit>();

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
