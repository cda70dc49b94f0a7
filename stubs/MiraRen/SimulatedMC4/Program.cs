// Stand-in for an MC4 calibrator: the commands that set up a simulated MC4 in a folder for runs and record a
// calibration on it, as if made on the device.
using System;
using System.IO;

namespace SimulatedMC4
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length >= 2 && args[0] == "init")
			{
				SimulatedMc4 unit = new SimulatedMc4(args[1]);
				File.WriteAllLines(Path.Combine(unit.Folder, "unit.txt"), new[] { typeof(SimulatedMc4).Assembly.Location, typeof(SimulatedMc4).FullName });
				Console.WriteLine("MC4 " + unit.CommunicationId + " in " + unit.Folder);
				return 0;
			}
			if (args.Length >= 3 && args[0] == "calibrate")
			{
				try
				{
					byte[] key = new SimulatedMc4(args[1]).RecordCalibration(args[2], args.Length > 3 ? float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture) : 0);
					Console.WriteLine("result " + BitConverter.ToString(key) + " recorded for " + args[2]);
					return 0;
				}
				catch (ArgumentException e)
				{
					Console.Error.WriteLine(e.Message);
					return 1;
				}
			}
			Console.Error.WriteLine("usage: SimulatedMC4 init FOLDER | calibrate FOLDER POSITION-ID [ERROR%]");
			return 2;
		}
	}
}
