using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Example;
using Newtonsoft.Json.Linq;
using StandIn;
using Xunit;

namespace Tests
{
    public class RoomStartTests : IDisposable
    {
        public void Dispose() => Host.Reset();

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void Send(NetworkStream stream, int packetId, string json)
        {
            var body = Encoding.UTF8.GetBytes(json);
            var packet = new byte[12 + body.Length];
            BitConverter.GetBytes(packetId).CopyTo(packet, 0);
            BitConverter.GetBytes((long)body.Length).CopyTo(packet, 4);
            body.CopyTo(packet, 12);
            stream.Write(packet);
        }

        public static JObject Receive(NetworkStream stream)
        {
            var header = new byte[12];
            Host.RunUntil(() => stream.DataAvailable, 2000);
            ReadExactly(stream, header);
            var body = new byte[BitConverter.ToInt64(header, 4)];
            ReadExactly(stream, body);
            return JObject.Parse(Encoding.UTF8.GetString(body));
        }

        private static void ReadExactly(NetworkStream stream, byte[] buffer)
        {
            for (int n = 0; n < buffer.Length;)
                n += stream.Read(buffer, n, buffer.Length - n);
        }

        [Fact]
        public void CommandServerGreetsAndRefusesUnknownCommands()
        {
            var port = FreePort();
            RoomScene.Build(port);
            Host.Step(2);
            using var client = new TcpClient();
            var connect = client.ConnectAsync(IPAddress.Loopback, port);
            Host.RunUntil(() => connect.IsCompleted, 2000);
            var stream = client.GetStream();
            Assert.Equal("Server sends hello", (string)Receive(stream)["greetings"]);

            Send(stream, 7, "{\"command\":\"dance\"}");
            var reply = Receive(stream);
            Assert.Equal("-1", (string)reply["replyCode"]);
            Assert.Equal("Unknown command", (string)reply["replyText"]);
        }
    }
}
