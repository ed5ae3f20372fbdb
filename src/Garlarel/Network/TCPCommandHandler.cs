/*
 * Runs a TCP server that serves one client at a time and reads framed packets: a 4-byte packet id,
 * an 8-byte body length, then a UTF-8 JSON body. The receive loop only queues (id, text) pairs.
 * Update dequeues one per frame, reads its command field and dispatches load_scene, disconnect or
 * close_app, or answers anything else with an error. SendData writes replies in the same framing.
 * The listener, the read loop and the disconnect command share one CancellationTokenSource. Stop
 * and disconnect cancel it and replace it with a fresh one.
 */
using Garlarel.Commands;
using Garlarel.Network.DTOs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Garlarel.Network
{
    public class TCPCommandHandler : MonoBehaviour
    {
        public SceneLoader SceneLoader;

        public string IP = "127.0.0.1";
        public int Port = 8800;
        /// <summary>
        /// Body lengths above this cap, or zero or negative ones, get an error reply and the
        /// connection is dropped.
        /// </summary>
        public long MaxDataSize = 1073741824; //1GB
        /// <summary>
        /// Header layout: 4 bytes of int packet id followed by 8 bytes of long body size, read from
        /// offsets 0 and 4.
        /// </summary>
        public int HeaderSizeInBytes = 12;

        private TcpListener _tcpListener;
        private TcpClient _connectedTcpClient;

        private bool _isRunning;

        /// <summary>
        /// Filled by the receive loop and by LoadScene, drained by Update on frames; each item is a
        /// packet id and its raw JSON text.
        /// </summary>
        private Queue<(int, string)> _messageQueue;

        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Called after every stream read and after a caught client error; the disconnect command
        /// sets it so that the client is closed once the cancelled read throws.
        /// </summary>
        private Action _endAsyncOperation;

        private async void Start()
        {
            _messageQueue = new Queue<(int, string)>();
            _cancellationTokenSource = new CancellationTokenSource();
            // Run only returns when the accept loop ends, so this await lasts for the server's
            // lifetime.
            await Run();
        }

        public async Task Run()
        {
            _isRunning = true;
            await ListenForIncommingRequestsAsync();
        }

        public void LoadScene(string jscene, string folder)
        {
            if (File.Exists(jscene) && Directory.Exists(folder))
            {
                // Builds the same JSON a client would send, with absolute paths and backslashes
                // turned into forward slashes, e.g. C:\a\s.json becomes C:/a/s.json; nothing is
                // queued if the file or folder is missing.
                var command = $"\"command\":\"load_scene\",\"jscene\":\"{Path.GetFullPath(jscene).Replace('\\', '/')}\",\"resource_path\":\"{Path.GetFullPath(folder).Replace('\\', '/')}\"";
                // Queued with packet id 0, so it passes through the same Update dispatch as
                // network commands.
                _messageQueue.Enqueue((0, $"{{{command}}}"));
            }
        }

        public void Stop()
        {
            _isRunning = false;

            _cancellationTokenSource.Cancel();
            // A fresh source is needed because a cancelled token stays cancelled and would make
            // every later await fail at once.
            _cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Waits for new client to connect.
        /// When a client is connected it is then waited for a request.
        /// Later, a response is being sent back to a client. 
        /// </summary>
        private async Task ListenForIncommingRequestsAsync()
        {
            try
            {
                _tcpListener = new TcpListener(IPAddress.Parse(IP), Port);
                _tcpListener.Start();
                Debug.Log("Server started");

                // A failure with one client is logged by the inner catch and the loop goes back to
                // accepting, as long as _isRunning holds.
                while (_isRunning)
                {
                    try
                    {
                        Debug.Log("Waiting for clients.");
                        using (_connectedTcpClient = await _tcpListener.AcceptTcpClientAsync(_cancellationTokenSource.Token))
                        {
                            Debug.Log("New client connected.", this.gameObject);

                            //Get stream and wait
                            await HandleClientAsync();

                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, this.gameObject);
                        // A cancellation from the disconnect command lands here, so the queued
                        // close callback runs at this point.
                        _endAsyncOperation?.Invoke();
                    }
                }
            }

            //Critical Exception - server does't work(Completly).
            catch (Exception e)
            {
                // Reached when the listener itself fails, for example on an unparsable IP or a
                // busy port; the server then stops for good.
                Debug.LogException(e, this.gameObject);
            }
            finally
            {
                _tcpListener?.Stop();
            }
        }

        private async Task HandleClientAsync()
        {
            //When bonded, send hello (soft check)
            SendData(new Hello() { greetings = "Server sends hello" }, 0);

            using (var stream = _connectedTcpClient.GetStream())
            {
                var client = _connectedTcpClient;

                while (_isRunning)
                {
                    if (!client.Connected)
                    {
                        break;
                    }

                    byte[] data = new byte[HeaderSizeInBytes];
                    int length = 0;
                    // ReadAsync may return fewer bytes than asked, so reads accumulate until the
                    // whole header is in; a read of 0 means the peer closed the stream.
                    while (length < data.Length)
                    {
                        int read = await stream.ReadAsync(data, length, data.Length - length, _cancellationTokenSource.Token);
                        _endAsyncOperation?.Invoke();

                        if (read == 0)
                        {
                            break;
                        }

                        length += read;
                    }

                    // A partial header ends the session and disposes the stream.
                    if (length < data.Length)
                    {
                        break;
                    }

                    int packetId = BitConverter.ToInt32(data, 0);
                    long messageSize = BitConverter.ToInt64(data, sizeof(int));

                    // The error reply reuses the header's packet id so that the client can match
                    // it.
                    if (messageSize <= 0 || messageSize > MaxDataSize)
                    {
                        SendData(new Response { replyCode = "-1", replyText = $"Message is bigger than MaxDataSize: {messageSize}" }, packetId);
                        break;
                    }

                    if (!client.Connected)
                    {
                        break;
                    }

                    data = new byte[messageSize];

                    length = 0;
                    while (length < messageSize)
                    {
                        // The remaining count is cast to int, which holds for sizes within the 1
                        // GB default cap.
                        int read = await stream.ReadAsync(data, length, (int)messageSize - length, _cancellationTokenSource.Token);
                        _endAsyncOperation?.Invoke();

                        if (read == 0 || !client.Connected)
                        {
                            break;
                        }

                        length += read;
                    }

                    if (length < messageSize)
                    {
                        break;
                    }

                    var message = Encoding.UTF8.GetString(data);
                    // The body is only decoded and queued here; parsing and execution happen in
                    // Update.
                    _messageQueue.Enqueue((packetId, message));
                }
            }
        }

        private void OnDestroy()
        {
            Stop();
        }

        /// <summary>
        /// Send message to client using socket connection.
        /// </summary>
        public bool SendData(BasePacket packet, int packetID)
        {
            // Returns false before any client has ever connected.
            if (_connectedTcpClient == null)
            {
                return false;
            }

            try
            {
                NetworkStream stream = _connectedTcpClient.GetStream();

                if (stream.CanWrite)
                {
                    string serverMessage = JsonConvert.SerializeObject(packet);

                    Byte[] serverMessageBuffer = Encoding.UTF8.GetBytes(serverMessage);
                    Byte[] packetIDBuffer = BitConverter.GetBytes(packetID);
                    // Example: a 2-byte JSON body goes out as 4 id bytes, 8 length bytes and 2
                    // body bytes, 14 bytes in all.
                    Byte[] messageSizeBuffer = BitConverter.GetBytes((long)serverMessageBuffer.Length);

                    stream.Write(packetIDBuffer, 0, packetIDBuffer.Length);
                    stream.Write(messageSizeBuffer, 0, messageSizeBuffer.Length);
                    stream.Write(serverMessageBuffer, 0, serverMessageBuffer.Length);
                    return true;
                }
            }
            catch (SocketException)
            {
            }
            catch (IOException)
            {
            }

            // Reached when the stream cannot write or a socket or IO error was swallowed above.
            return false;
        }

        /// <summary>
        /// Only one queued message is handled per frame; because this is async void, later frames
        /// keep running while a load_scene command is still awaited.
        /// </summary>
        private async void Update()
        {
            if (_messageQueue.Count > 0)
            {
                var (packetId, message) = _messageQueue.Dequeue();
                Debug.Log($"Got message: {message}.");
                var command = JsonConvert.DeserializeObject<Command>(message);
                // The id from the framing header overrides any packetId field inside the JSON.
                command.packetId = packetId;

                switch (command.command)
                {
                    case "load_scene":
                        // The same text is deserialized again into the concrete command type that
                        // carries its own fields.
                        var loadSceneCommand = JsonConvert.DeserializeObject<LoadSceneCommand>(message);
                        await loadSceneCommand.ExecuteAsync(new BaseContext { TCP = this, PacketId = packetId });
                        break;
                    case "disconnect":
                        // Cancelling wakes the pending ReadAsync, whose exception reaches the
                        // catch that invokes _endAsyncOperation.
                        _cancellationTokenSource.Cancel();
                        _cancellationTokenSource = new CancellationTokenSource();
                        _endAsyncOperation += () =>
                        {
                            _connectedTcpClient.Close();
                            Debug.Log("Connection closed.");
                            _endAsyncOperation = null;
                        };
                        break;
                    case "close_app":
                        Application.Quit(0);
                        break;
                    default:
                        Debug.LogError($"Unknown command: {command.command}.", this.gameObject);
                        SendData(new Response { replyCode = "-1", replyText = "Unknown command" }, packetId);
                        break;
                }
            }
        }
    }
}
