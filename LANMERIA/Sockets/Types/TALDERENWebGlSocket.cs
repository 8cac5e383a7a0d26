/*
 * Connects a user over a raw NativeWebSocket instead of a Socket.IO client, for the WebGL builds
 * that TALDERENSocketFactory routes here. Messages in both directions are JSON MessageEnvelopes
 * whose payload is itself a JSON string. CreateSocket builds a ws or wss URL carrying the session
 * id, attaches the message and open listeners, then runs OnFirstConnect, which connects and sends
 * player_connection. HandleRawMessage decodes incoming envelopes. game_increase is queued to
 * QUDOUI.Jobs and answered with a game_increase_response envelope holding a signed activity
 * report, after which the user's activity counters are zeroed on every path.
 */
using LANMERIA.Exceptions;
using LANMERIA.Monitoring;
using LANMERIA.Sockets;
using LANMERIA.Sockets.Types;
using LANMERIA.UnityObjects;
using LANMERIA.Utils;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using UnityEngine;
using static LANMERIA.Configurations.TALDERENConfigurations;
using LANMERIA.Serializers;
using Newtonsoft.Json;
using LANMERIA.Configurations;
using LANMERIA.Users;
using System.Collections.Generic;
using NativeWebSocket;


namespace LANMERIA.Sockets.Types
{
    /// <summary>
    /// Wire format for every message here. Because payload is a string, the outer JSON holds the
    /// inner JSON as an escaped string value, and a receiver must parse twice.
    /// </summary>
    [Serializable]
    class MessageEnvelope
    {
        public string evento;
        public string payload; // JSON genérico
    }

    internal class TALDERENWebGlSocket : BaseSocket
    {
        private NativeWebSocket.WebSocket Socket;
        private TALDERENUser User;
        private int socketRefreshCounter;


        
        /// <summary>
        /// Awaits the library's Connect. A null Socket does nothing, and a failure is logged and
        /// raised through OnError instead of being thrown.
        /// </summary>
        public override async UniTask ConnectSocket()
        {
            try
            {
              
                
                if (Socket != null)
                {

                    await Socket.Connect();

                    Debug.Log($"🟢 Depois do Connect(): State = {Socket.State}");

                }
            }
            catch (Exception e)
            {
                Debug.LogError($"WebSocket Connect Error: {e.Message}");
                OnError?.Invoke(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Builds the endpoint from the same configuration as the Socket.IO variant, but puts the
        /// session id in the sid query parameter where that variant sends a Cookie header.
        /// </summary>
        public override void CreateSocket(TALDERENUser user)
        {
            User = user;

            string raw = TALDERENConfigurations.Instance.RequestStarter + TALDERENConfigurations.Instance.CurrentDomain;

            string scheme = raw.StartsWith("https://") ? "wss://" : raw.StartsWith("http://") ? "ws://" : "";
            string host = raw.Replace("https://", "").Replace("http://", "");

            string url = scheme + host + "/api/socket.io?sid=" + User.UserCookie.ConnectSID;


            // The logged address leaves out the sid query.
            Debug.Log("New Socket => " + scheme + host + "/api/socket.io");

            Socket = new NativeWebSocket.WebSocket(url.ToString());

            

           

            Debug.Log("Connection created!");

            // Listeners are attached before OnFirstConnect so that the OnOpen of its connect
            // raises OnConnected.
            RegisterEvents();
            RegisterSocketListeners();
            OnFirstConnect();
        }

        public override void Disconnect()
        {
            
        }

        public override bool IsConnected()
        {
            return false;
        }

        /// <summary>
        /// Uses the same offline and maintenance gates as the Socket.IO variant, connects if the
        /// state is not Open, then sends player_connection as an envelope; failures are logged and
        /// raised through OnError.
        /// </summary>
        public override async void OnFirstConnect()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Network Unavailable", "Your device appears to be offline. Please reconnect to the internet.");
                TALDERENUtils.PrintError("Connection failed. Make sure you’re connected to the internet!", LogIdentifier: "[TALDEREN SOCKET]");
                return;
            }

            if (TALDEREN.MaintenanceState is not TALDERENMonitoring.MaintenanceResponse.isOnline || await TALDERENMonitoring.isSDKInMaintenance(true) is not TALDERENMonitoring.MaintenanceResponse.isOnline)
                return;

            try
            {
                if (Socket.State != NativeWebSocket.WebSocketState.Open)
                {
                    if (socketRefreshCounter > 1)
                    {
                        TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Activity Report Offline", "Please contact TALDEREN Support team!");
                    }

                    // Connect is started but not awaited. The wait returns as soon as State leaves
                    // Connecting, whether it became Open or Closed, and the next check decides
                    // which. There is no timeout, so a connect that stays in Connecting keeps this
                    // method waiting.
                    _ = Socket.Connect();
                    await UniTask.WaitUntil(() => Socket.State != NativeWebSocket.WebSocketState.Connecting);
                }

                if (Socket.State != NativeWebSocket.WebSocketState.Open)
                {
                    TALDERENUtils.PrintWarning("Could not reconnect to User Socket, returning..", LogIdentifier: "[TALDEREN SOCKET]");
                    return;
                }

                var data = new
                {
                    appId = TALDERENConfigurations.Instance.AppID,
                    deviceUUID = SystemInfo.deviceUniqueIdentifier,
                    deviceName = SystemInfo.deviceName
                };

                // data is serialized here and again by SendEnvelopeAsync, which gives the nested
                // string payload.
                await SendEnvelopeAsync("player_connection", TALDERENJson.Serialize(data));
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"Socket reconnection failed: {e.Message}", LogIdentifier: "[TALDEREN SOCKET]");
                OnError?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// payload must already be serialized JSON; it is wrapped without parsing and the whole
        /// envelope goes out as one text message.
        /// </summary>
        private async UniTask SendEnvelopeAsync(string evento, string payload)
        {
            var envelope = new MessageEnvelope
            {
                evento = evento,
                payload = payload // payload precisa estar já serializado em JSON
            };

            string fullJson = TALDERENJson.Serialize(envelope);

            // Envia texto puro no formato JSON
            
            await Socket.SendText(fullJson);
        }

        public override void RegisterEvents()
        {
        }

        /// <summary>
        /// Incoming bytes are decoded as UTF-8 and handled inside the callback, with only the
        /// game_increase work queued. OnOpen is what raises the base OnConnected event for this
        /// transport.
        /// </summary>
        public override void RegisterSocketListeners()
        {
            Socket.OnMessage += bytes =>
            {
                string json = System.Text.Encoding.UTF8.GetString(bytes);
                HandleRawMessage(json);
            };

            Socket.OnOpen += () =>
            {
                Debug.Log("🟢 WebSocket abriu conexão!");
                OnConnected?.Invoke(this, EventArgs.Empty);
            };
        }


        /// <summary>
        /// Envelopes whose evento is anything other than game_increase are ignored.
        /// </summary>
        private void HandleRawMessage(string json)
        {
            MessageEnvelope env = TALDERENJson.Deserialize<MessageEnvelope>(json);

            Debug.Log("Json Message RAW =>" + env);

            if (env.evento == "game_increase")
            {
                // Roteamento para eventos específicos
                QUDOUI.Jobs.Enqueue(() => HandleGameIncrease(env.payload));
            }
        }

        public override async UniTask TryingToReconnectSocket()
        {
            await UniTask.CompletedTask;
        }

        public override void UnRegisterEvents()
        {
        }

        internal override void SwitchGameSession(Action<bool> onComplete)
        {
        }


        /// <summary>
        /// Reads the server payload as a string-keyed dictionary. Outside the editor it needs a
        /// non-null token, and the signature from TALDERENGame.EncryptToken over the token and
        /// current UTC time is stored back under "signature". In the editor any signature key the
        /// server sent is echoed, or null if there is none.
        /// </summary>
        private async UniTask CalculateWebSocketIncreaseAsync(string payloadJson){

            try
            {
                Debug.Log("What i receive => " + payloadJson);

                // agora sim, desserializa
                var response = TALDERENJson.Deserialize<Dictionary<string, object>>(payloadJson);

                Debug.Log("What i get => " + response);


                if (!Application.isEditor)
                {
                    // A missing or null token ends the report silently, but the finally block
                    // still zeroes the counters.
                    if (!response.TryGetValue("token", out var tokenValue) || tokenValue == null)
                        return;

                    byte[] signature = TALDERENGame.EncryptToken(TALDERENJson.Serialize(new
                    {
                        tokenContext = tokenValue.ToString(),
                        currentDate = DateTime.UtcNow.ToString("s")
                    }));

                    if (signature == null)
                    {
                        TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                        return;
                    }

                    response["signature"] = signature;
                }

                var payload = new
                {
                    signature = response.ContainsKey("signature") ? response["signature"] : null,
                    appId = TALDERENConfigurations.Instance.AppID,
                    deviceUUID = SystemInfo.deviceUniqueIdentifier,
                    deviceName = SystemInfo.deviceName,
                    sdkVersion = Application.version,
                    clientVersion = "0.9.8.1",
                    platform = TALDERENUtils.GetSimplePlatformName(Application.platform),
                    devicePlatform = new
                    {
                        acceleration = SystemInfo.supportsAccelerometer,
                        gyroscope = SystemInfo.supportsGyroscope,
                        vibration = SystemInfo.supportsVibration,
                        os = SystemInfo.operatingSystem,
                        processor = SystemInfo.processorType,
                        is64bits = Environment.Is64BitProcess
                    },
                    deviceActivityInformation = new
                    {
                        touchCount = User.TouchCount,
                        controllerInteractionCount = User.ControllerInteractionCount,
                        movement = (SimpleVector3)User._totalMovement,
                        gravity = (SimpleVector3)User._totalGravity,
                        gameState = TALDEREN.CurrentGameState,
                        timeScale = Time.timeScale,
                        appIsFocused = Application.isFocused
                    }
                };

                // The reply goes out as a new game_increase_response envelope, where the Socket.IO
                // variant uses an acknowledgement callback.
                var response_envelope = new MessageEnvelope()
                {
                    evento = "game_increase_response",
                    payload = TALDERENJson.Serialize(payload)
                };

               
                // Envia texto puro no formato JSON

                await Socket.SendText(TALDERENJson.Serialize(response_envelope));
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"Websocket activity report error: {e.Message}\n{e.StackTrace}", LogIdentifier: "[TALDEREN SOCKET]");

                return;
            }
            finally
            {
                // Runs on every exit, including early returns and failures, so each game_increase
                // clears the user's touch, controller and movement totals.
                User.TouchCount = 0;
                User.ControllerInteractionCount = 0;
                User._totalMovement = Vector3.zero;
                User._totalGravity = Vector3.zero;
            }
        }

        /// <summary>
        /// None of these handlers is attached to Socket in this class; the connect signal comes
        /// from the OnOpen listener.
        /// </summary>
        private void WebSocketOnOnError(object sender, string e) { }
        private void WebSocketOnOnReconnectFailed(object sender, Exception e) { }
        private void WebSocketOnOnDisconnected(object sender, string e) { }
        private void WebSocketOnOnReconnecting(object sender, int e) {  }
        private void WebSocketOnOnConnected(object sender, EventArgs e) { }

       

        /// <summary>
        /// Async void so that it fits QUDOUI.Jobs as a plain Action.
        /// </summary>
        private async void HandleGameIncrease(string payload)
        {
            
            await CalculateWebSocketIncreaseAsync(payload);
        }

    }
}
