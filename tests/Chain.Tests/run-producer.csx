// The producer side of the tray program, run by hand under Mono's C# shell, built as 003's
// ConnectionHandler builds it: the connection settings give a CWSIClientConfiguration, a
// CWSIClientController over CommonInterfaceFactory.HandlerInstance serves the requests, and the
// drivers are loaded from beside the 015 assembly. It stays connected until Ctrl-C, then
// releases the calibrators and shuts the connection down.
//
//   dotnet build tests/Chain.Tests
//   cd tests/Chain.Tests/bin/Debug/net48 && MONO_IOMAP=all csharp ../../../run-producer.csx
//
// Settings from the environment: CWSI_ADDRESS (localhost), CWSI_PORT (8080), CWSI_ENDPOINT (cwsi),
// CWSI_RECONNECT_ATTEMPTS (3), CWSI_RECONNECT_TIMEOUT (seconds, 2). The devices come from
// RAPI_DEVICE_FOLDER (handheld) and WPD_DEVICES_FOLDER (mobile devices); the FCI calibrator from
// MONO_REGISTRY_PATH and FCINTF_CALIBRATOR_DIR, enabled on a port by CWSI_SERIAL_DEVICES.
LoadAssembly("System.Configuration");
LoadAssembly("Mono.Posix");
LoadAssembly("Vellelia.CWSI.Domain.CommonApi.dll");
LoadAssembly("Vellelia.CWSI.Domain.ClientApi.dll");
LoadAssembly("Vellelia.CWSI.Infrastructure.dll");
LoadAssembly("Vellelia.CWSI.Infrastructure.Configuration.Client.dll");
LoadAssembly("Vellelia.CWSI.Clients.ClientBase.dll");
LoadAssembly("Vellelia.CWSI.Clients.Producer.dll");
LoadAssembly("Vellelia.CWSI.Client.CommonInterface.dll");
LoadAssembly("Vellelia.CWSI.Client.Common.dll");

using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;
using Vellelia.CWSI.Client.Common;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Clients.Producer;
using Vellelia.CWSI.Infrastructure.Configuration.Client;
using Vellelia.CWSI.Infrastructure.Configuration.CustomSections;

Func<string, string, string> Setting = (name, fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

var settings = new ClientConfiguration();
settings.ServerLocation.Scheme = "ws";
settings.ServerLocation.Address = Setting("CWSI_ADDRESS", "localhost");
settings.ServerLocation.Port = int.Parse(Setting("CWSI_PORT", "8080"));
settings.ServerLocation.Endpoint = Setting("CWSI_ENDPOINT", "cwsi");
settings.Subprotocol.Name = "CWSI";
settings.Authentication.UserName = Environment.UserName;
settings.Authentication.Secret = "secret";
settings.ClientTypeConfig.Description = Environment.MachineName;
settings.Reconnect.Attempts = int.Parse(Setting("CWSI_RECONNECT_ATTEMPTS", "3"));
settings.Reconnect.Timeout = int.Parse(Setting("CWSI_RECONNECT_TIMEOUT", "2"));

var handler = CommonInterfaceFactory.HandlerInstance;

// Serial calibrators get their saved settings as 003's SerialDeviceSettings applies them: each
// "clsid=COMn" entry of CWSI_SERIAL_DEVICES (';' between entries) enables that device on that port.
foreach (var entry in Setting("CWSI_SERIAL_DEVICES", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
{
    foreach (var item in handler.GetClientInfo().DtoResult.SerialDevices)
    {
        var calibrator = handler.GetCalibratorById(item.CalibratorId, Guid.Empty).DtoResult;
        if (calibrator != null && calibrator.Serial != null && string.Equals(calibrator.CalibratorListItem.driver_clsid, entry.Split('=')[0], StringComparison.OrdinalIgnoreCase))
        {
            calibrator.Serial.Enabled = true;
            calibrator.Serial.SetPort(new Vellelia.CWSI.Domain.ClientApi.Entities.Port { Serial = entry.Split('=')[1] });
            Console.WriteLine("serial device " + calibrator.CalibratorListItem.CalModel + " enabled on " + entry.Split('=')[1]);
        }
    }
}
var producer = new ProducerClient(CWSIClientConfiguration.FromSettings(settings), new CWSIClientController(handler));
producer.NotifyReconnectEvent += (sender, e) => Console.WriteLine("reconnect event: " + e.EventType + " " + e.ClientGuid);
var status = producer.ConnectAsync(new CancellationTokenSource(180 * 1000).Token).Result;
Console.WriteLine("connect: " + status.Code + " " + status.Message + ", client id " + producer.ConnectionInfo?.ClientId);

// Ctrl-C (or a plain kill) disconnects as the tray program's Disconnect does.
var signal = UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
var released = handler.ReleaseAllCalibrators();
producer.Shutdown();
producer.Dispose();
Console.WriteLine("disconnected");
Environment.Exit(0);
