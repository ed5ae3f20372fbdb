/*
 * Starts the room with its TCP command server and talks to it as a client. FreePort picks a port,
 * StartAndConnect builds the room on it and checks the greeting, and Send and Receive frame the
 * JSON messages. Each message is a 12-byte header, made of a 4-byte packet id and an 8-byte body
 * length, followed by the UTF-8 body. Reply joins a reply's replyCode and replyText into strings
 * such as "0 ok". The tests cover loads one after another, a load refused while one runs, recovery
 * from failed loads, freeing the port, unknown commands and quitting.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using CameraScripts;
using Example;
using Garlarel;
using Garlarel.CameraScripts;
using Garlarel.Network;
using Garlarel.SceneManagement.Loading;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.XR;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class RoomStartTests : IDisposable
    {
        public void Dispose() => Host.Reset();

        /// <summary>
        /// Binding to port 0 lets the system pick a free port. The listener is stopped before
        /// returning, so the caller can bind that port itself.
        /// </summary>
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
            // For a 20-byte body the packet is 32 bytes: the id in bytes 0–3, the length as a long
            // in bytes 4–11, and the body from byte 12. BitConverter writes both numbers in the
            // machine's byte order.
            var packet = new byte[12 + body.Length];
            BitConverter.GetBytes(packetId).CopyTo(packet, 0);
            BitConverter.GetBytes((long)body.Length).CopyTo(packet, 4);
            body.CopyTo(packet, 12);
            stream.Write(packet);
        }

        // A frame of the stand-in takes microseconds: waits on the command server's socket threads get millions of them.
        public static JObject Receive(NetworkStream stream)
        {
            var header = new byte[12];
            Assert.True(Host.RunUntil(() => stream.DataAvailable, 5_000_000));
            ReadExactly(stream, header);
            // The body length is the long at offset 4, and ToInt64 reads it in the same byte order
            // Send used.
            var body = new byte[BitConverter.ToInt64(header, 4)];
            ReadExactly(stream, body);
            return JObject.Parse(Encoding.UTF8.GetString(body));
        }

        private static void ReadExactly(NetworkStream stream, byte[] buffer)
        {
            // Read may return fewer bytes than asked for, so it is called again from offset n
            // until the buffer is full.
            for (int n = 0; n < buffer.Length;)
                n += stream.Read(buffer, n, buffer.Length - n);
        }

        private static NetworkStream Connect(TcpClient client, int port)
        {
            var connect = client.ConnectAsync(IPAddress.Loopback, port);
            Assert.True(Host.RunUntil(() => connect.IsCompleted, 5_000_000));
            var stream = client.GetStream();
            // The server's greeting must be the first message on every connection, and it is read
            // before anything is sent.
            Assert.Equal("Server sends hello", (string)Receive(stream)["greetings"]);
            return stream;
        }

        private static string Reply(NetworkStream stream)
        {
            var reply = Receive(stream);
            // replyCode 0 with replyText "ok" gives "0 ok".
            return reply["replyCode"] + " " + reply["replyText"];
        }

        // The room start on a free port, with this client connected to its command server.
        private static NetworkStream StartAndConnect(TcpClient client)
        {
            var port = FreePort();
            RoomScene.Build(port);
            Host.Step(2);
            return Connect(client, port);
        }

        private static string LoadCommand(string jscene) =>
            new JObject { ["command"] = "load_scene", ["jscene"] = jscene, ["resource_path"] = Path.ChangeExtension(jscene, null) }.ToString();

        // Another building for the same run: the sample with the guids of building n.
        private static string BuildingGuid(string guid, int n) => guid.Replace("-0000-0000-0000-", $"-0000-0000-000{n}-");

        private static string WriteBuilding(int n) => SampleScene.Write(Directory.CreateTempSubdirectory("room").FullName, scene =>
        {
            // The whole scene is turned into text so that every guid changes at once. With n = 1,
            // "C0000000-0000-0000-0000-000000000005" becomes
            // "C0000000-0000-0000-0001-000000000005".
            var other = JObject.Parse(BuildingGuid(scene.ToString(), n));
            // The callback changes the object it is given, so its properties are cleared and the
            // parsed copy's properties are added back.
            scene.RemoveAll();
            foreach (var property in other.Properties())
                scene.Add(property.Name, property.Value);
        });

        [Fact]
        public void LoadSceneAnswersOkRefusesASecondLoadThenFinishesInTheRoomWithVr()
        {
            var jscene = SampleScene.Write(Directory.CreateTempSubdirectory("room").FullName);
            using var client = new TcpClient();
            var stream = StartAndConnect(client);
            Send(stream, 1, LoadCommand(jscene));
            // The second load is sent before any reply to the first is read.
            Send(stream, 2, LoadCommand(jscene));
            Assert.Equal("0 ok", Reply(stream));
            Assert.Equal("-1 Previous scene not finished", Reply(stream));
            // "finished loading" arrives only after both immediate replies.
            Assert.Equal("0 finished loading", Reply(stream));
            Assert.True(VRModeSwticher.VREnabled && XRSettings.enabled);
            var observer = Object.FindObjectOfType<RoomObserver>().transform.position;
            Assert.True(Mathf.Abs(observer.x) < 1.9f && Mathf.Abs(observer.z) < 1.4f);

            // Another building loads after the first, its scene built once.
            Send(stream, 3, LoadCommand(WriteBuilding(1)));
            Assert.Equal("0 ok", Reply(stream));
            Assert.Equal("0 finished loading", Reply(stream));
            // The loaded ground has the building 1 form of FloorGuid, so the second scene replaced
            // the first.
            Assert.Equal(BuildingGuid(SampleScene.FloorGuid, 1), SceneLoader.LoadedBuilding.Floors.Single().Rooms.Single(r => !r.Ground.Clockwise).Ground.Surface.Guid);

            Send(stream, 4, "{\"command\":\"disconnect\"}");
            // A socket that polls readable while nothing is left to read has been closed by the
            // server.
            Assert.True(Host.RunUntil(() => client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0, 5_000_000));
            // The next client is served.
            using var next = new TcpClient();
            // The port is read from the live handler component.
            var nextStream = Connect(next, Object.FindObjectOfType<TCPCommandHandler>().Port);
            Send(nextStream, 5, "{\"command\":\"dance\"}");
            Assert.Equal("-1 Unknown command", Reply(nextStream));
        }

        [Fact]
        public void DestroyedCommandServerFreesItsPort()
        {
            var port = FreePort();
            RoomScene.Build(port);
            Host.Step(2);
            // After the handler is destroyed, the loop below tries to bind its port until a bind
            // succeeds.
            Object.Destroy(Object.FindObjectOfType<TCPCommandHandler>());
            Assert.True(Host.RunUntil(() =>
            {
                // Each try makes and stops its own listener, so a failed attempt does not keep the
                // port.
                var listener = new TcpListener(IPAddress.Loopback, port);
                try
                {
                    listener.Start();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
                finally
                {
                    listener.Stop();
                }
            }, 5_000_000));
        }

        [Fact]
        public void FailedLoadDoesNotBlockTheNextOne()
        {
            var jscene = SampleScene.Write(Directory.CreateTempSubdirectory("room").FullName);
            using var client = new TcpClient();
            var stream = StartAndConnect(client);
            // ".missing" names a file that does not exist. The command is still answered "0 ok",
            // and the test then waits for IsLoading to turn false.
            Send(stream, 1, LoadCommand(jscene + ".missing"));
            Assert.Equal("0 ok", Reply(stream));
            Assert.True(Host.RunUntil(() => !CeramicSceneLoader.Instance.IsLoading, 5_000_000));
            Send(stream, 2, LoadCommand(jscene));
            Assert.Equal("0 ok", Reply(stream));
            Assert.Equal("0 finished loading", Reply(stream));

            // A scene whose mesh file is missing does not block the next one either.
            var broken = WriteBuilding(1);
            // The mesh file of building 1 is deleted from its resource folder before the load.
            File.Delete(Path.Combine(Path.ChangeExtension(broken, null), "cube.cmesh"));
            Send(stream, 3, LoadCommand(broken));
            Assert.Equal("0 ok", Reply(stream));
            Assert.True(Host.RunUntil(() => !CeramicSceneLoader.Instance.IsLoading, 5_000_000));
            Send(stream, 4, LoadCommand(WriteBuilding(2)));
            Assert.Equal("0 ok", Reply(stream));
            Assert.Equal("0 finished loading", Reply(stream));
        }

        [Fact]
        public void CommandServerRefusesUnknownCommandsAndQuitsOnCloseApp()
        {
            using var client = new TcpClient();
            var stream = StartAndConnect(client);
            Send(stream, 7, "{\"command\":\"dance\"}");
            Assert.Equal("-1 Unknown command", Reply(stream));
            // A header split over two writes is read whole.
            var server = (TcpClient)typeof(TCPCommandHandler).GetField("_connectedTcpClient", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Object.FindObjectOfType<TCPCommandHandler>());
            // The header is built by hand, as in Send, so that it can be written in two pieces.
            var body = Encoding.UTF8.GetBytes("{\"command\":\"dance\"}");
            var header = new byte[12];
            BitConverter.GetBytes(9).CopyTo(header, 0);
            BitConverter.GetBytes((long)body.Length).CopyTo(header, 4);
            // Only the first 2 of the 12 header bytes are written here; the other 10 and the body
            // follow once the server has read these.
            stream.Write(header, 0, 2);
            // The server has taken the first part off its socket.
            Assert.True(Host.RunUntil(() => server.Available == 0, 5_000_000));
            stream.Write(header, 2, 10);
            stream.Write(body);
            Assert.Equal("-1 Unknown command", Reply(stream));
            Send(stream, 8, "{\"command\":\"close_app\"}");
            // close_app must make Host record a quit.
            Assert.True(Host.RunUntil(() => Host.HasQuit, 5_000_000));
        }
    }
}
