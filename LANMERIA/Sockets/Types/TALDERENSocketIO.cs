/*
 * Keeps a user's Socket.IO connection to the configured domain and answers its server events.
 * CreateSocket builds the client with the user's session cookie, attaches lifecycle handlers and
 * event listeners, then starts OnFirstConnect, which announces the device with player_connection;
 * later connect and reconnect-attempt events run OnFirstConnect again through the job queue.
 * Incoming events are dropped while the user is paused and otherwise handed to QUDOUI.Jobs.
 * game_increase is answered through its acknowledgement callback with a signed activity report,
 * and the user's activity counters are zeroed once the reply is sent or fails. ConnectAsync is the
 * one route to Socket.ConnectAsync.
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
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading.Tasks;
using UnityEngine;
using static LANMERIA.Configurations.TALDERENConfigurations;
using LANMERIA.Serializers;
using Newtonsoft.Json;
using LANMERIA.Configurations;
using LANMERIA.Users;

namespace LANMERIA.Sockets.Types
{
    internal class TALDERENSocketIO : BaseSocket
    {
        /// <summary>
        /// Created by CreateSocket; Disconnect sets it to null when maintenance is active, and
        /// after that TryingToReconnectSocket skips connecting.
        /// </summary>
        internal SocketIO Socket { get; set; }
        internal TALDERENUser User { get; set; }
        /// <summary>
        /// Counts TryingToReconnectSocket tries in a row whose connect threw; it returns to 0
        /// whenever that method finishes normally, and OnFirstConnect shows a notice once it is
        /// above 1.
        /// </summary>
        private int socketRefreshCounter;
        /// <summary>
        /// The connect under way: SocketIOClient 3 disposes the websocket of a connect that a
        /// second ConnectAsync overlaps, so overlapping callers share the one connect.
        /// </summary>
        private Task _connecting;
        /// <summary>
        /// A finished previous connect, faulted or not, starts a fresh Socket.ConnectAsync; only a
        /// connect that is still running is reused.
        /// </summary>
        private Task ConnectAsync() => _connecting is { IsCompleted: false } ? _connecting : _connecting = Socket.ConnectAsync();
        public override bool IsConnected()
        {
            return Socket.Connected;
        }

        public override async UniTask ConnectSocket()
        {
            await ConnectAsync();
        }

        /// <summary>
        /// Gates the connect announcement: an offline device gets a notification, a maintenance
        /// state other than isOnline stops silently, and only a connected socket emits
        /// player_connection. It runs as async void, so callers such as CreateSocket go on before
        /// it finishes.
        /// </summary>
        public override async void OnFirstConnect()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Network Unavailable", "Your device appears to be offline. Please reconnect to the internet.");
                TALDERENUtils.PrintError("Connection failed. Make sure you’re connected to the internet!", LogIdentifier: "[TALDEREN SOCKET]");
                return;
            }

            // Short-circuits: the fresh isSDKInMaintenance(true) check runs only when the cached
            // TALDEREN.MaintenanceState is isOnline.
            if (TALDEREN.MaintenanceState is not TALDERENMonitoring.MaintenanceResponse.isOnline || await TALDERENMonitoring.isSDKInMaintenance(true) is not TALDERENMonitoring.MaintenanceResponse.isOnline)
                return;

            try
            {
                if (!Socket.Connected)
                {
                    // The counter is above 1 only after at least two TryingToReconnectSocket calls
                    // in a row whose connect threw, so this notice marks repeated failures.
                    if (socketRefreshCounter > 1)
                    {
                        TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Activity Report Offline", "Please contact TALDEREN Support team!");
                    }

                    // Joins any connect already running, so a reconnect-attempt event that arrives
                    // during a connect does not start a second one.
                    await ConnectAsync();
                }

                // Checked again after the connect so that player_connection is emitted only on an
                // open connection.
                if (!Socket.Connected)
                {
                    TALDERENUtils.PrintWarning("Could not reconnect to User Socket, returning..", LogIdentifier: "[TALDEREN SOCKET]");
                    return;
                }

                // Identifies this app and device to the server, on the first connect and again on
                // each later connect event.
                await Socket.EmitAsync("player_connection", new
                {
                    appId = TALDERENConfigurations.Instance.AppID,
                    deviceUUID = SystemInfo.deviceUniqueIdentifier,
                    deviceName = SystemInfo.deviceName
                });
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"Socket reconnection failed: {e.Message}", LogIdentifier: "[TALDEREN SOCKET]");
            }
        }

        /// <summary>
        /// Must run before the other members, since they use Socket and User. The Cookie header
        /// carries the user's session as a name=value pair built by System.Net.Cookie. Handlers are
        /// attached before OnFirstConnect so that the first OnConnected event reaches
        /// OnConnectOrReconnect.
        /// </summary>
        public override void CreateSocket(TALDERENUser user)
        {
            User = user;
            // RequestStarter and CurrentDomain are joined directly, so together they must form an
            // absolute URI or the Uri constructor throws.
            Uri uri = new Uri(TALDERENConfigurations.Instance.RequestStarter + TALDERENConfigurations.Instance.CurrentDomain);
            SocketIOOptions clientOptions = new SocketIOOptions { Path = "/api/socket.io", Reconnection = true,
                ExtraHeaders = new System.Collections.Generic.Dictionary<string, string> { { "Cookie", new Cookie(User.UserCookie.CookieFieldName, User.UserCookie.ConnectSID).ToString() } } };
            Socket = new SocketIO(uri, clientOptions);
            RegisterEvents();
            RegisterSocketListeners();
            OnFirstConnect();
        }

        public override async void Disconnect()
        {
            // Acts when the socket is connected, or when maintenance is active even if it is
            // already disconnected.
            if (Socket != null && (Socket.Connected || TALDEREN.MaintenanceState is not TALDERENMonitoring.MaintenanceResponse.isOnline))
            {
                var disconnectTask = Socket.DisconnectAsync();

                // Whichever of the disconnect and a 10 second delay finishes first ends the await,
                // so a disconnect that hangs holds this method for at most 10 seconds.
                var timeoutTask = Task.Delay(TimeSpan.FromSeconds(10));


                var completedTask = await Task.WhenAny(disconnectTask, timeoutTask);
                // Handlers are removed and the client dropped only during maintenance; otherwise
                // the same Socket keeps its handlers and can connect again.
                if (TALDEREN.MaintenanceState is not TALDERENMonitoring.MaintenanceResponse.isOnline)
                {
                    UnRegisterEvents(); // Limpa os eventos se necessário
                    
                    Socket = null;
                    return;
                }

            }
        }
        

        /// <summary>
        /// Only the connect and reconnect-attempt events do work; the disconnected, reconnect-error
        /// and error handlers have empty bodies.
        /// </summary>
        public override void RegisterEvents()
        {
            Socket.OnConnected += WebSocketOnOnConnected;
            Socket.OnDisconnected += WebSocketOnOnDisconnected;
            Socket.OnReconnectAttempt += WebSocketOnOnReconnecting;
            Socket.OnReconnectError += WebSocketOnOnReconnectFailed;
            Socket.OnError += WebSocketOnOnError;
        }

        /// <summary>
        /// Removes exactly the method groups that RegisterEvents adds; a handler added there needs
        /// a matching removal here, or it stays attached.
        /// </summary>
        public override void UnRegisterEvents()
        {
            Socket.OnConnected -= WebSocketOnOnConnected;
            Socket.OnDisconnected -= WebSocketOnOnDisconnected;
            Socket.OnReconnectAttempt -= WebSocketOnOnReconnecting;
            Socket.OnReconnectError -= WebSocketOnOnReconnectFailed;
            Socket.OnError -= WebSocketOnOnError;
        }

        /// <summary>
        /// Each listener checks User._appPaused when the event arrives, drops the event if it is
        /// set, and otherwise defers its work to QUDOUI.Jobs instead of running it inside the
        /// socket callback.
        /// </summary>
        public override void RegisterSocketListeners()
        {
            //App
            Socket.On("game_increase", (response) =>
            {
                if (User._appPaused) return;
                // The whole response is passed on because the reply goes back through its
                // acknowledgement callback in CalculateWebSocketIncreaseAsync.
                QUDOUI.Jobs.Enqueue(() => GameIncrease(response));
            });
            Socket.On("increase_feedback", (response) =>
            {
                if (User._appPaused) return;
                QUDOUI.Jobs.Enqueue(() =>
                {
                    // Reads the event's first value; an absent or null errorMessage becomes an
                    // empty string.
                    JToken feedback = JToken.Parse(response.GetValue().GetRawText());
                    User.OnActivityReport((bool)feedback["success"], (string)feedback["errorMessage"] ?? string.Empty);
                });
            });

            Socket.On("push_notification", (response) =>
            {
                if (User._appPaused) return;
                QUDOUI.Jobs.Enqueue(() =>
                {
                    JToken notificationToken = JToken.Parse(response.GetValue().GetRawText());
                    // The numeric type field is cast straight to NotificationType, so the server's
                    // numbers must match that enum.
                    TALDERENNotificationManager.AddNotification((NotificationType)(int)notificationToken["type"], (string)notificationToken["title"], (string)notificationToken["subtitle"], (float)notificationToken["duration"]);
                });
            });

            //Game session
            Socket.On("active_game_session_switch", (response) =>
            {
                if (User._appPaused) return;
                // Both session events read the text of the first value as a UserActiveGameSession.
                QUDOUI.Jobs.Enqueue(() => User.AskSessionSwitch(TALDERENJson.Deserialize<UserActiveGameSession>(response.GetValue().ToString())));
            });
            Socket.On("new_active_game_session", (response) =>
            {
                if (User._appPaused) return;
                QUDOUI.Jobs.Enqueue(() => User.SessionChanged(TALDERENJson.Deserialize<UserActiveGameSession>(response.GetValue().ToString())));
            });
        }


        /// <summary>
        /// Allows up to ten tries in a row whose connect throws. The counter rises before each try
        /// and returns to 0 whenever the method completes, including when the socket is already
        /// connected or is null. Example: ten throwing calls leave it at 10, and the eleventh call
        /// throws TooManySocketConnectTrysError without trying.
        /// </summary>
        public override async UniTask TryingToReconnectSocket()
        {
            if (Socket != null && !Socket.Connected)
            {
                if (socketRefreshCounter >= 10)
                {
                    throw new TooManySocketConnectTrysError(socketRefreshCounter);
                }

                socketRefreshCounter++;
                await ConnectAsync();
            }

            socketRefreshCounter = 0;

        }

        /// <summary>
        /// Reports on the job queue whether the emit task did not fault; when the socket is
        /// disconnected it returns without calling onComplete at all.
        /// </summary>
        internal override void SwitchGameSession(Action<bool> onComplete)
        {
            try
            {
                if (!Socket.Connected) return;

                // The emit is not awaited, so the catch blocks below only see exceptions thrown
                // while starting it; later failures arrive as a faulted task in ContinueWith.
                Socket.EmitAsync("change_active_game_session", User.UserTokenSource.Token).ContinueWith(task =>
                {
                    QUDOUI.Jobs.Enqueue(() => onComplete?.Invoke(!task.IsFaulted));
                });
            }
            catch (OperationCanceledException)
            {
                onComplete?.Invoke(false);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"Error when returning the change game session status: {e.Message}\n{e.StackTrace}", LogIdentifier: "[TALDEREN SOCKET]");
                onComplete?.Invoke(false);
            }

        }

        /// <summary>
        /// Shared by the connected and reconnect-attempt events; queuing OnFirstConnect moves the
        /// announcement out of the client's event callback.
        /// </summary>
        private void OnConnectOrReconnect()
        {
            QUDOUI.Jobs.Enqueue(OnFirstConnect);
        }

        /// <summary>
        /// Builds the acknowledgement for a game_increase event. Outside the editor, the server's
        /// token and the current UTC time in sortable 's' format are serialized and signed by
        /// TALDERENGame.EncryptToken. In the editor the signature stays empty and is sent as null.
        /// </summary>
        private async UniTask CalculateWebSocketIncreaseAsync(SocketIOResponse response)
        {
            try
            {

                byte[] signature = Array.Empty<byte>();
                
                if (!Application.isEditor)
                {
                    JToken tokenContext = JToken.Parse(response.GetValue().GetRawText());

                    // A missing token or a null signature returns before the counters are reset,
                    // so that activity is carried into the next report.
                    if (tokenContext["token"] == null)
                        return;

                    signature = TALDERENGame.EncryptToken(TALDERENJson.Serialize(new { tokenContext = (string)tokenContext["token"], currentDate = DateTime.UtcNow.ToString("s") }));

                    if (signature == null)
                    {
                        TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                        return;
                    }
                }

                // Replies through the event's acknowledgement callback with the signature, app and
                // device identity, platform capabilities and the activity totals gathered since
                // the last reset.
                await response.CallbackAsync(new
                {
                    signature = signature.Length == 0 ? null : signature,
                    appId = TALDERENConfigurations.Instance.AppID,
                    deviceUUID = SystemInfo.deviceUniqueIdentifier,
                    deviceName = SystemInfo.deviceName,
                    sdkVersion = Application.version,
                    clientVersion = "0.9.8.1", //TALDEREN Client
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

                });
            }
            catch (Exception e)
            {
                // Counters are zeroed after a failed send as well as after a successful one, so a
                // failed report's activity is discarded.
                TALDERENUtils.PrintError($"Websocket activity report error: {e.Message}\n{e.StackTrace}", LogIdentifier: "[TALDEREN SOCKET]");
                User.TouchCount = 0;
                User.ControllerInteractionCount = 0;
                User._totalMovement = Vector3.zero;
                User._totalGravity = Vector3.zero;
                return;
            }
            User.TouchCount = 0;
            User.ControllerInteractionCount = 0;
            User._totalMovement = Vector3.zero;
            User._totalGravity = Vector3.zero;
        }

        /// <summary>
        /// Async void wrapper that lets the report be queued as a plain Action on QUDOUI.Jobs; the
        /// report's own try block catches its failures.
        /// </summary>
        private async void GameIncrease(SocketIOResponse response)
        {
            await CalculateWebSocketIncreaseAsync(response);
        }


        private void WebSocketOnOnError(object sender, string e) { }
        private void WebSocketOnOnReconnectFailed(object sender, Exception e) { }
        private void WebSocketOnOnDisconnected(object sender, string e) {}
        private void WebSocketOnOnReconnecting(object sender, int e) { OnConnectOrReconnect(); }
        private void WebSocketOnOnConnected(object sender, EventArgs e) { OnConnectOrReconnect(); }

    }
}
