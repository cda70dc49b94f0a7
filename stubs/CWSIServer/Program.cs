// Stand-in for the CWSI server, the host that a producer (the CWSI client) connects to and that
// forwards consumers' requests to it. It accepts one producer, sends the requests of a script and
// prints each reply; it does no routing between consumers and producers.
//
//   mono CWSIServer.exe [--port 8080] [--endpoint cwsi] [--subprotocol cwsi] [--timeout 10] [script]
//
// The script (a file, else standard input) holds one command a line:
//   RequestName [cal=ID] [instrument=ID] [result=ID] [file=ID] [user=ID] [reference=ID] [as=a|b] [JSON payload]
//   wait | drop | sleep SECONDS | quit        (# starts a comment)
//   device FILE [salt=TEXT] {item}, {item}   writes a mobile device's file as the device does
// RequestName is a ClientMethod (GetClientInfo, ReserveCalibrator, ...; Empty sends no method).
// $CAL, $INSTRUMENT, $RESULT, $FILE, $USER and $REFERENCE stand for the first id of the last list
// reply of that kind, %NAME% for an environment variable. "as=b" sends as a second consumer; "bad"
// as the payload sends bytes that are not a message.
namespace CWSIServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    using Vellelia.CWSI.Domain.ClientApi.Entities;
    using Vellelia.CWSI.Domain.CommonApi;

    using File = Vellelia.CWSI.Domain.ClientApi.Entities.File;

    public static class Program
    {
        private static readonly Guid ConsumerA = new Guid("00000000-0000-0000-0000-00000000000a");

        private static readonly Guid ConsumerB = new Guid("00000000-0000-0000-0000-00000000000b");

        /// <summary>Payload type of the requests that carry one.</summary>
        private static readonly Dictionary<ClientMethod, Type> RequestTypes = new Dictionary<ClientMethod, Type>
            {
                { ClientMethod.SetApiVersion, typeof(ApiVersionInfo) },
                { ClientMethod.UpdateCalibratorSettings, typeof(Settings) },
                { ClientMethod.SetCalibratorCommunication, typeof(Communication) },
                { ClientMethod.AddCalibratorInstrument, typeof(Instrument) },
                { ClientMethod.UpdateCalibratorInstrument, typeof(Instrument) },
                { ClientMethod.DoesCalibratorInstrumentExist, typeof(Instrument) },
                { ClientMethod.DoesCalibratorInstrumentWithResultExist, typeof(Instrument) },
                { ClientMethod.AddCalibratorData, typeof(Data) },
                { ClientMethod.AddCalibratorFile, typeof(File) },
                { ClientMethod.AddCalibratorUser, typeof(User) },
                { ClientMethod.UpdateCalibratorUserList, typeof(UserCollection) },
                { ClientMethod.SetCalibratorDatabaseInfo, typeof(DatabaseInfo) },
                { ClientMethod.AddCalibratorReference, typeof(Reference) },
                { ClientMethod.UpdateCalibratorReference, typeof(Reference) },
                { ClientMethod.UpdateCalibratorReferenceList, typeof(ReferenceCollection) }
            };

        /// <summary>Payload type of the replies that carry one.</summary>
        public static readonly Dictionary<ClientMethod, Type> ReplyTypes = new Dictionary<ClientMethod, Type>
            {
                { ClientMethod.GetClientInfo_cb, typeof(ClientInfo) },
                { ClientMethod.GetCalibratorInfoList_cb, typeof(CalibratorInfoCollection) },
                { ClientMethod.GetCalibratorInfo_cb, typeof(CalibratorInfo) },
                { ClientMethod.GetCalibratorSettings_cb, typeof(Settings) },
                { ClientMethod.GetCalibratorCommunication_cb, typeof(Communication) },
                { ClientMethod.GetCalibratorInstrumentList_cb, typeof(InstrumentCollection) },
                { ClientMethod.AddCalibratorInstrument_cb, typeof(InstrumentCollectionItem) },
                { ClientMethod.GetCalibratorInstrument_cb, typeof(Instrument) },
                { ClientMethod.DoesCalibratorInstrumentExist_cb, typeof(Instrument) },
                { ClientMethod.GetCalibratorResultList_cb, typeof(ResultCollection) },
                { ClientMethod.GetCalibratorResult_cb, typeof(Result) },
                { ClientMethod.GetCalibratorData_cb, typeof(Data) },
                { ClientMethod.GetCalibratorFileList_cb, typeof(FileCollection) },
                { ClientMethod.GetCalibratorFile_cb, typeof(File) },
                { ClientMethod.AddCalibratorFile_cb, typeof(FileCollectionItem) },
                { ClientMethod.GetCalibratorUserList_cb, typeof(UserCollection) },
                { ClientMethod.GetCalibratorUser_cb, typeof(User) },
                { ClientMethod.GetCalibratorReferenceList_cb, typeof(ReferenceCollection) },
                { ClientMethod.GetCalibratorReference_cb, typeof(Reference) }
            };

        private static readonly Dictionary<string, string> Ids = new Dictionary<string, string>();

        public static int Main(string[] args)
        {
            int port = 8080;
            string endpoint = "cwsi";
            string subProtocol = "cwsi";
            int timeout = 10;
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--endpoint": endpoint = args[++i]; break;
                    case "--subprotocol": subProtocol = args[++i]; break;
                    case "--timeout": timeout = int.Parse(args[++i]); break;
                    default: script = args[i]; break;
                }
            }

            TextReader input = script == null ? Console.In : new StreamReader(script);
            using (var host = new ServerHost(port, endpoint, subProtocol, Console.Out))
            {
                host.Start();
                Console.WriteLine($"listening on ws://127.0.0.1:{port}/{endpoint} ({subProtocol})");
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }

                    if (line == "quit")
                    {
                        break;
                    }

                    try
                    {
                        Run(host, line, TimeSpan.FromSeconds(timeout));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"error: {ex.Message}");
                    }
                }
            }

            return 0;
        }

        private static void Run(ServerHost host, string line, TimeSpan timeout)
        {
            foreach (var id in Ids)
            {
                line = line.Replace("$" + id.Key, id.Value);
            }

            line = Environment.ExpandEnvironmentVariables(line);

            int json = line.IndexOf('{');
            string payloadText = json < 0 ? null : line.Substring(json);
            string[] words = (json < 0 ? line : line.Substring(0, json)).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "wait":
                    Console.WriteLine(host.WaitForProducer(timeout) ? $"producer {host.ProducerId}" : "no producer");
                    return;
                case "drop":
                    host.DropProducer();
                    return;
                case "sleep":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
                    return;
                case "device":
                    WriteDeviceFile(words[1], words.Length > 2 ? words[2].Substring("salt=".Length) : "", payloadText);
                    Console.WriteLine($"wrote {words[1]}");
                    return;
            }

            var method = (ClientMethod)Enum.Parse(typeof(ClientMethod), words[0]);
            var metadata = new MessageMetadata { ClientMethod = method, SourceGuid = ConsumerA };
            byte[] payload = null;
            foreach (string word in words.Skip(1))
            {
                string[] pair = word.Split(new[] { '=' }, 2);
                string value = pair.Length > 1 ? pair[1] : null;
                switch (pair[0])
                {
                    case "cal": metadata.CalibratorId = value; break;
                    case "instrument": metadata.InstrumentId = value; break;
                    case "result": metadata.ResultId = value; break;
                    case "file": metadata.FileId = value; break;
                    case "user": metadata.UserId = value; break;
                    case "reference": metadata.ReferenceId = value; break;
                    case "as": metadata.SourceGuid = value == "b" ? ConsumerB : ConsumerA; break;
                    case "bad": payload = new byte[] { 0xff, 0xff, 0xff, 0xff }; break;
                    default: throw new ArgumentException($"unknown argument {word}");
                }
            }

            if (payload == null && RequestTypes.TryGetValue(method, out Type requestType))
            {
                object dto = payloadText == null ? Activator.CreateInstance(requestType) : JsonConvert.DeserializeObject(payloadText, requestType);
                using (var stream = new MemoryStream())
                {
                    ProtoBuf.Serializer.NonGeneric.Serialize(stream, dto);
                    payload = stream.ToArray();
                }
            }

            Tuple<MessageMetadata, byte[]> reply = host.Request(metadata, payload, timeout);
            if (reply == null)
            {
                Console.WriteLine($"{method}: no reply");
                return;
            }

            MessageMetadata answer = reply.Item1;
            string status = answer.Status == null ? "no status" : $"{(int)answer.Status.Code} {answer.Status.Message}";
            Console.WriteLine($"{answer.ClientMethod} [{status}]");
            if (ReplyTypes.TryGetValue(answer.ClientMethod, out Type replyType))
            {
                object dto;
                using (var stream = new MemoryStream(reply.Item2))
                {
                    dto = ProtoBuf.Serializer.NonGeneric.Deserialize(replyType, stream);
                }

                Console.WriteLine(JsonConvert.SerializeObject(dto, new StringEnumConverter()));
                Capture(dto);
            }
        }

        /// <summary>
        /// Writes a file of a mobile device's inspections folder (results.json, ...) as the device's
        /// software does: indented JSON whose checksum is the uppercase hex SHA-512 of the salt and
        /// the text with the checksum empty.
        /// </summary>
        public static void WriteDeviceFile(string path, string salt, string items)
        {
            string json = "{\n  \"items\": [\n    " + items + "\n  ],\n  \"checksum\": \"\",\n  \"version\": \"1.0\"\n}";
            using (var sha = SHA512.Create())
            {
                string checksum = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + json))).Replace("-", "");
                System.IO.File.WriteAllText(path, json.Replace("\"checksum\": \"\"", "\"checksum\": \"" + checksum + "\""));
            }
        }

        /// <summary>Keeps the first id of a list reply for the $ names.</summary>
        private static void Capture(object dto)
        {
            switch (dto)
            {
                case CalibratorInfoCollection c when c.Items.Count > 0:
                    Ids["CAL"] = c.Items[0].CalibratorId;
                    break;
                case InstrumentCollection c when c.Items.Count > 0:
                    Ids["INSTRUMENT"] = c.Items[0].InstrumentId;
                    if (c.Items[0].Results.Count > 0)
                    {
                        Ids["RESULT"] = c.Items[0].Results[0].ResultId;
                    }

                    break;
                case ResultCollection c when c.Items.Count > 0:
                    Ids["RESULT"] = c.Items[0].ResultId;
                    break;
                case FileCollection c when c.Items.Count > 0:
                    Ids["FILE"] = c.Items[0].FileId;
                    break;
                case UserCollection c when c.Items.Count > 0:
                    Ids["USER"] = c.Items[0].UserId;
                    break;
                case ReferenceCollection c when c.Items.Count > 0:
                    Ids["REFERENCE"] = c.Items[0].ReferenceId;
                    break;
            }
        }
    }
}
