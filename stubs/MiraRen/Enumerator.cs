// Stand-in for MiraRen's USB device enumeration: lists the communication ids of the simulated units attached to
// SimulatedBus (see SimulatedBus.cs) instead of asking Windows for the USB devices present.
using System.Collections.Specialized;

namespace MiraRen
{
	/// <summary>Product ids of the calibrators that MiraRen can enumerate.</summary>
	public enum VelleliaUsbPids
	{
		DEVICE_USB_MC4_COMMUNICATOR,
		DEVICE_USB_MC40_INTERFACE,
		DEVICE_USB_MC6
	}

	public static class Enumerator
	{
		public static StringCollection GetVelleliaUsbDeviceNames(VelleliaUsbPids[] pids)
		{
			StringCollection names = new StringCollection();
			foreach (ISimulatedUnit unit in SimulatedBus.Units)
			{
				if (System.Array.IndexOf(pids, unit.Pid) >= 0)
					names.Add(unit.CommunicationId);
			}
			return names;
		}
	}
}
