using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using CWSIServer;
using Vellelia.CWSI.Client;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Client.Design;
using Vellelia.CWSI.Client.Model;
using Vellelia.CWSI.Client.Services;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Xunit;
using Ci = BxCommonInterface;
using File = System.IO.File;
using HttpStatusCode = Vellelia.CWSI.Domain.CommonApi.Entities.HttpStatusCode;

namespace Chain.Tests
{
    /// <summary>
    /// The whole chain as the tray program joins it: the stand-in server on a free loopback port,
    /// the tray program's ConnectionHandler over its ClientSettings and CommonInterfaceFactory.HandlerInstance
    /// (its ProducerClient and CWSIClientController), the drivers beside the 015 assembly, and two
    /// device folders: a handheld (RAPI stand-in) and a mobile device (WPD stand-in).
    /// </summary>
    public sealed class Chain : IDisposable
    {
        public static readonly Guid ConsumerA = new Guid("00000000-0000-0000-0000-00000000000a");
        public static readonly Guid ConsumerB = new Guid("00000000-0000-0000-0000-00000000000b");
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        private readonly ServerHost _host;
        private readonly ConnectionHandler _connection;

        public Chain()
        {
            Root = Path.Combine(Path.GetTempPath(), "chain-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Handheld, "HKLM"));
            Directory.CreateDirectory(HandheldFiles);
            File.WriteAllText(Path.Combine(Handheld, "HKLM", "Ident.txt"), "Manufacturer=Acme\nModelName=Field PC\nName=PPC-0042\n");
            File.WriteAllText(Path.Combine(Handheld, "osversion.txt"), "5.2.21234");
            Directory.CreateDirectory(Inspections);
            File.WriteAllLines(Path.Combine(Root, "devices", "SV-1001", "device.txt"), new[] { "Model=SV 10", "SerialNumber=1001", "Firmware=2.1" });
            Environment.SetEnvironmentVariable("RAPI_DEVICE_FOLDER", Handheld);
            Environment.SetEnvironmentVariable("WPD_DEVICES_FOLDER", Path.Combine(Root, "devices"));
            // Before the first registry access: Mono keeps the registry root it found first.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            Environment.SetEnvironmentVariable(FcintfCalibrator.Memory.FolderVariable, Path.Combine(Root, "fci"));

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _host = new ServerHost(port, "cwsi", "cwsi", TextWriter.Null);
            _host.Start();

            // The program's own settings (the client's app.config, settings.xml in the chain's folder)
            // and its ConnectionHandler, created as the ViewModelLocator creates them; the test host has
            // no entry assembly, so the product version is the design one.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Settings = new ClientSettings(new VelleliaClientSection(), new AppSettings(), new DesignProductInformation());
            Settings.Port = port;
            _connection = new ConnectionHandler(CommonInterfaceFactory.HandlerInstance, Settings);
            _connection.UnhandledException += (sender, e) => Assert.Fail(e.ExceptionObject.ToString());
            _connection.Connect().Wait();
            Assert.True(_connection.IsConnected);
        }

        public IClientSettings Settings { get; }

        public string Root { get; }
        public string Handheld => Path.Combine(Root, "handheld");
        public string HandheldFiles => Path.Combine(Handheld, "Application Data", "CMX");
        public string Inspections => Path.Combine(Root, "devices", "SV-1001", "bmobile", "inspections");

        /// <summary>
        /// Sends one request as a consumer and returns the reply header and its payload.
        /// </summary>
        public Tuple<MessageMetadata, byte[]> Send(ClientMethod method, string calibratorId = null, object payload = null, Guid? consumer = null,
            string instrumentId = null, string resultId = null, string fileId = null, string userId = null, string referenceId = null)
        {
            var metadata = new MessageMetadata
            {
                ClientMethod = method, SourceGuid = consumer ?? ConsumerA, CalibratorId = calibratorId,
                InstrumentId = instrumentId, ResultId = resultId, FileId = fileId, UserId = userId, ReferenceId = referenceId
            };
            byte[] bytes = null;
            if (payload != null)
            {
                var stream = new MemoryStream();
                ProtoBuf.Serializer.NonGeneric.Serialize(stream, payload);
                bytes = stream.ToArray();
            }

            var reply = _host.Request(metadata, bytes, Timeout);
            Assert.NotNull(reply);
            Assert.Equal(method + "_cb", reply.Item1.ClientMethod.ToString());
            return reply;
        }

        /// <summary>
        /// The reply's status, checked to be <paramref name="expected"/>.
        /// </summary>
        public void Expect(HttpStatusCode expected, ClientMethod method, string calibratorId = null, object payload = null, Guid? consumer = null,
            string instrumentId = null, string resultId = null, string fileId = null, string userId = null, string referenceId = null)
        {
            var reply = Send(method, calibratorId, payload, consumer, instrumentId, resultId, fileId, userId, referenceId);
            Assert.True(expected == reply.Item1.Status.Code, method + ": " + reply.Item1.Status.Code + " " + reply.Item1.Status.Message);
        }

        /// <summary>
        /// Sends the request, checks that it answers OK and returns its DTO.
        /// </summary>
        public T Get<T>(ClientMethod method, string calibratorId = null, object payload = null, string instrumentId = null, string resultId = null,
            string fileId = null, string userId = null, string referenceId = null)
        {
            var reply = Send(method, calibratorId, payload, null, instrumentId, resultId, fileId, userId, referenceId);
            Assert.True(reply.Item1.Status.Code == HttpStatusCode.OK, method + ": " + reply.Item1.Status.Code + " " + reply.Item1.Status.Message);
            return _host.Serializer.GetPayload<T>(reply.Item2);
        }

        /// <summary>
        /// The id under which the calibrator of the model is listed.
        /// </summary>
        public string CalibratorId(string model)
        {
            return Get<CalibratorInfoCollection>(ClientMethod.GetCalibratorInfoList).Items.Single(i => i.Model == model).CalibratorId;
        }

        /// <summary>
        /// Opens or closes communication with the calibrator, with "/" as the plant path separator.
        /// </summary>
        public void Link(string calibratorId, bool active)
        {
            Expect(HttpStatusCode.OK, ClientMethod.SetCalibratorCommunication, calibratorId, new Communication { Active = active, PlantPathSeparator = "/" });
        }

        /// <summary>
        /// Binds the calibrator to the database "Plant", with full-span error graphs.
        /// </summary>
        public void Bind(string calibratorId)
        {
            Expect(HttpStatusCode.OK, ClientMethod.SetCalibratorDatabaseInfo, calibratorId, new DatabaseInfo { Name = "Plant", ErrorGraphScaling = (int)Ci.ErrorGraphScalings.FullSpans });
        }

        public void Add(string calibratorId, Ci.Instrument instrument)
        {
            Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, calibratorId, Dto(instrument));
        }

        public T Read<T>(string calibratorId, string instrumentId)
        {
            return (T)(object)FromXml<Ci.Instrument>(Get<Instrument>(ClientMethod.GetCalibratorInstrument, calibratorId, instrumentId: instrumentId).InstrumentXml);
        }

        /// <summary>
        /// The request's instrument: the BxCommonInterface instrument in XmlSerializer form.
        /// </summary>
        public static Instrument Dto(Ci.Instrument instrument)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(Ci.Instrument)).Serialize(writer, instrument);
            return new Instrument { InstrumentXml = writer.ToString() };
        }

        public static T FromXml<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        /// <summary>
        /// Sets a serial device's entry in the settings as the Serial options do, after the program's
        /// start has listed the attached devices there, and applies it as the next start does
        /// (SerialDeviceSettings); returns the calibrator. Mono's registry gives the id in lower case.
        /// </summary>
        public ICalibrator SerialDevice(string clsid, bool enabled, string port)
        {
            new SerialDeviceSettings(CommonInterfaceFactory.HandlerInstance, Settings);
            var saved = Settings.SerialDevices.Single(d => string.Equals(d.id, clsid, StringComparison.OrdinalIgnoreCase));
            saved.enabled = enabled;
            saved.port = port;
            return new SerialDeviceSettings(CommonInterfaceFactory.HandlerInstance, Settings).SerialDevices.Single(d => d.CalibratorListItem.driver_clsid == saved.id);
        }

        public void Dispose()
        {
            _connection.Disconnect();
            _host.Dispose();
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("chain")]
    public class ChainCollection : ICollectionFixture<Chain>
    {
    }
}
