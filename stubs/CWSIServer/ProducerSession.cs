// Stand-in for the CWSI server (see Program.cs): the server side of one producer's WebSocket.
namespace CWSIServer
{
    using System;

    using Vellelia.CWSI.Domain.CommonApi;

    using WebSocketSharp;
    using WebSocketSharp.Server;

    /// <summary>
    /// Prints the producer's handshake headers, gives it a new id with the Connected message and
    /// hands every binary message it sends to the host.
    /// </summary>
    public class ProducerSession : WebSocketBehavior
    {
        internal ServerHost Host { get; set; }

        internal Guid ProducerId { get; private set; }

        internal void SendFrame(byte[] frame)
        {
            Send(frame);
        }

        internal void Drop()
        {
            Sessions.CloseSession(ID);
        }

        protected override void OnOpen()
        {
            foreach (string name in new[] { "ClientType", "UserName", "Secret", "Description", "ServerApiVersion" })
            {
                Host.Out.WriteLine($"header {name}: {Context.Headers[name]}");
            }

            ProducerId = Guid.NewGuid();
            var connected = new MessageMetadata
                                {
                                    Source = "CWSIServer",
                                    ServerMethod = ServerMethod.Connected,
                                    DestinationGuid = ProducerId
                                };
            Send(Host.Serializer.PackNoPayloadMessage(connected));
            Host.Out.WriteLine($"producer connected, id {ProducerId}");
            Host.SetSession(this);
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            if (e.IsBinary)
            {
                Host.Receive(e.RawData);
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            Host.Out.WriteLine($"producer {ProducerId} disconnected");
            Host.ClearSession(this);
        }
    }
}
