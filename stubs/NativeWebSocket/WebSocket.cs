// Stand-in for NativeWebSocket's WebSocket class (a Unity-only package no registry serves), over System.Net.WebSockets.
// Compiled into the project assembly, as it implements the project's IWebSocket. Connect returns once the socket is open
// (or failed) and a background loop then hands each received message to OnMessage, until the socket closes.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace NativeWebSocket
{
    public class WebSocket : IWebSocket
    {
        public event WebSocketOpenEventHandler OnOpen;
        public event WebSocketMessageEventHandler OnMessage;
        public event WebSocketErrorEventHandler OnError;
        public event WebSocketCloseEventHandler OnClose;

        private readonly Uri uri;
        private ClientWebSocket socket;
        private CancellationTokenSource cancellation;
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

        public WebSocket(string url)
        {
            uri = new Uri(url);
        }

        public WebSocketState State
        {
            get
            {
                switch (socket?.State ?? System.Net.WebSockets.WebSocketState.None)
                {
                    case System.Net.WebSockets.WebSocketState.Connecting: return WebSocketState.Connecting;
                    case System.Net.WebSockets.WebSocketState.Open: return WebSocketState.Open;
                    case System.Net.WebSockets.WebSocketState.CloseSent:
                    case System.Net.WebSockets.WebSocketState.CloseReceived: return WebSocketState.Closing;
                    default: return WebSocketState.Closed;
                }
            }
        }

        public async Task Connect()
        {
            try
            {
                cancellation = new CancellationTokenSource();
                socket = new ClientWebSocket();
                await socket.ConnectAsync(uri, cancellation.Token);
                OnOpen?.Invoke();
                _ = Task.Run(() => Receive(socket, cancellation.Token));
            }
            catch (Exception e)
            {
                OnError?.Invoke(e.Message);
                OnClose?.Invoke(WebSocketCloseCode.Abnormal);
            }
        }

        public async Task SendText(string message)
        {
            if (State != WebSocketState.Open) return;
            await sendLock.WaitAsync();
            try { await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, cancellation.Token); }
            finally { sendLock.Release(); }
        }

        private async Task Receive(ClientWebSocket ws, CancellationToken token)
        {
            var closeCode = WebSocketCloseCode.Abnormal;
            var buffer = new ArraySegment<byte>(new byte[8192]);
            try
            {
                while (ws.State == System.Net.WebSockets.WebSocketState.Open)
                {
                    using var message = new MemoryStream();
                    WebSocketReceiveResult received;
                    do
                    {
                        received = await ws.ReceiveAsync(buffer, token);
                        message.Write(buffer.Array, buffer.Offset, received.Count);
                    } while (!received.EndOfMessage);

                    if (received.MessageType == WebSocketMessageType.Close)
                    {
                        closeCode = received.CloseStatus.HasValue ? (WebSocketCloseCode)(int)received.CloseStatus.Value : WebSocketCloseCode.NoStatus;
                        if (ws.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                            await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        break;
                    }
                    // Each message is handed over on the receive loop's thread-pool thread as soon
                    // as its last frame arrives. NativeWebSocket instead queues received messages
                    // outside WebGL and raises OnMessage only from DispatchMessageQueue, which is
                    // usually called on the main thread.
                    OnMessage?.Invoke(message.ToArray());
                }
            }
            catch (Exception e)
            {
                OnError?.Invoke(e.Message);
            }
            finally
            {
                cancellation.Cancel();
                OnClose?.Invoke(closeCode);
            }
        }
    }
}
