// The producer side of the tray program, run by hand under Mono's C# shell through the program's
// own classes, created as its ViewModelLocator creates them (their WPF views are not touched):
// ClientSettings over the client's configuration and the user's settings.xml, SerialDeviceSettings
// applying the saved serial devices, and the ConnectionHandler over CommonInterfaceFactory.HandlerInstance,
// with the drivers loaded from beside the 015 assembly. Ctrl-C while connecting cancels the connect
// (the tray's Cancel connect); once connected it stays until Ctrl-C, then disconnects.
//
//   dotnet build tests/Chain.Tests
//   cd tests/Chain.Tests/bin/Debug/net48 && MONO_IOMAP=all csharp ../../../run-producer.csx
//
// The settings are the program's settings.xml (its path is printed): the first run writes it from
// Vellelia.CWSI.Client.exe.config and lists the serial devices in it. The devices come from
// RAPI_DEVICE_FOLDER (handheld) and WPD_DEVICES_FOLDER (mobile devices); the FCI calibrator from
// MONO_REGISTRY_PATH and FCINTF_CALIBRATOR_DIR.
LoadAssembly("System.Configuration");
LoadAssembly("Mono.Posix");
LoadAssembly("Vellelia.CWSI.Domain.ClientApi.dll");
LoadAssembly("Vellelia.CWSI.Client.CommonInterface.dll");
LoadAssembly("Vellelia.CWSI.Client.exe");

using System.Reflection;
using Mono.Unix;
using Mono.Unix.Native;
using Vellelia.CWSI.Client;
using Vellelia.CWSI.Client.CommonInterface;

// The shell is the process's program, so the configuration read is the shell's: the client's own
// takes its place before anything reads it.
((AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
    .GetValue(AppDomain.CurrentDomain)).ConfigurationFile = System.IO.Path.GetFullPath("Vellelia.CWSI.Client.exe.config");

var client = typeof(IClientSettings).Assembly;
Func<string, object[], object> Create = (name, args) => Activator.CreateInstance(client.GetType("Vellelia.CWSI.Client." + name), args);
var handler = CommonInterfaceFactory.HandlerInstance;
var section = Create("Model.VelleliaClientSection", new object[0]);
var product = (IProductInformation)Create("Model.ProductInformation", new[] { section });
var settings = (IClientSettings)Create("Model.ClientSettings", new[] { section, Create("Model.AppSettings", new object[0]), product });
Console.WriteLine("settings: " + Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Vellelia Oy Ab/CWSI/" + product.Version + "/settings.xml, server " + settings.ClientConfiguration.Location);
foreach (var device in ((ISerialDeviceSettings)Create("Model.SerialDeviceSettings", new object[] { handler, settings })).SerialDevices)
{
    Console.WriteLine("serial device " + device.CalibratorListItem.CalModel + " " + device.CalibratorListItem.driver_clsid + (device.Serial.Enabled ? " enabled on " + device.Serial.GetPort().DtoResult?.Serial : " disabled"));
}

var connection = (IConnectionHandler)Create("Services.ConnectionHandler", new object[] { handler, settings });
connection.ConnectionChanged += (sender, e) => Console.WriteLine("connection changed: " + e.IsConnected + ", client id " + connection.ClientUniqueId);
connection.ReConnectChanged += (sender, e) => Console.WriteLine("reconnect event: " + e.EventType + " " + e.ClientGuid);
connection.UnhandledException += (sender, e) => Console.WriteLine("error: " + e.ExceptionObject.GetType().Name + ": " + ((Exception)e.ExceptionObject).Message);

var signals = new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
var connect = connection.Connect();
while (!connect.Wait(200))
{
    if (signals.Any(s => s.IsSet))
    {
        Array.ForEach(signals, s => s.Reset());
        connection.CancelConnect();
    }
}

if (connection.IsConnected)
{
    // Ctrl-C (or a plain kill) disconnects as the tray program's Disconnect does.
    UnixSignal.WaitAny(signals);
    connection.Disconnect();
}

Environment.Exit(0);
