/*
 * Keeps one persistent component that identifies the player through a Telegram user record and
 * sends requests to a game server on their behalf. Awake keeps the first instance, builds the user
 * record (outside WebGL it takes the id from the inspector field) and destroys any later copy.
 * SendHighscore turns a score into JSON and passes it to CreateTelegramRequest, which posts it,
 * drives the loading UI and reports the outcome through a callback once HandleResponse has parsed
 * the reply. OpenDashboard builds a browser link from the same user id, and GetGameInfo fetches
 * game details through the shared requester.
 */
using System;
using System.Text;
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Data.TelegramDataStructure;
using LANMERIA.Serializers;
using LANMERIA.Users;
using LANMERIA.UnityObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace LANMERIA
{
    public class TALDERENTelegram : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake to run and kept across scene loads. Every later instance destroys
        /// itself.
        /// </summary>
        private static TALDERENTelegram _instance;
        private TALDERENTelegramUser user;
        public EventHandler OnFinishLogin;
        [Header("Development ONLY!!")]
        public string TelegramID;
        [Header("UI")]
        [SerializeField] private TALDERENTelegramUI uiManager;

        private GameInfo gameinfo;

        /// <summary>
        /// Logs a message when accessed before any Awake has run, but still returns null, so
        /// callers must check the result.
        /// </summary>
        public static TALDERENTelegram Instance 
            {
                get
                {
                    if (_instance == null)
                    {
                        TALDERENUtils.Print("TALDERENWebGL instance is not initialized. Ensure it exists in the scene.", null, "[TALDEREN TELEGRAM]");
                    }

                    return _instance;
                }
            }
    

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(this.gameObject);
                // In WebGL the constructor alone sets up the user. In other builds the id is then
                // overwritten with TelegramID.
                if (Application.platform != RuntimePlatform.WebGLPlayer)
                {
                    if (string.IsNullOrEmpty(TelegramID))
                    {
                        TALDERENUtils.PrintError("It's not possible to test the Telegram SDK without a hardcoded ID. Please configure it accordingly.", null, "[TALDEREN TELEGRAM]");
                        // Returns with user still null, so OpenDashboard reports an error for the
                        // rest of the session.
                        return;
                    }

                    user = new TALDERENTelegramUser(OnFinishLogin);

                    // The record is created if the constructor left it empty, so the id assignment
                    // below has an object to write to.
                    if (user.TelegramUser == null)
                        user.TelegramUser = new TelegramUser();

                    user.TelegramUser.id = TelegramID;
                    return;
                }

                user = new TALDERENTelegramUser(OnFinishLogin);
            }
            else
            {
                // A second copy, such as one from a reloaded scene, removes itself so the first
                // instance stays the only one.
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it. Any exception is caught
        /// below, logged, and the loading overlay is forced off.
        /// </summary>
        public async void SendHighscore(int highscoreValue, string highscoreAlias, EventHandler<bool> OnHighscoreSended = null)
        {
            try {

                var tegramData = user.TelegramUser;

                // With no user record the method returns quietly, and the callback is never
                // invoked.
                if (tegramData == null)
                    return;

                TelegramSendScore sendScore = new TelegramSendScore()
                {
                    telegramID = tegramData.id,
                    highscore = highscoreValue,
                    highscoreAlias = highscoreAlias,
                    appId = TALDERENConfigurations.Instance.AppID
                };

                string body = TALDERENJson.Serialize(sendScore);

                // The reply body is parsed as a TelegramRequestResponse of string. Only its
                // success flag reaches the callback.
                await CreateTelegramRequest<string>("https://games.example/api/telegramgame/sendscore", RestMethodType.POST, body, OnHighscoreSended);
            }
            catch (Exception e) {
                TALDERENUtils.PrintError($"Error while sending Highscore! Error: {e.Message}", null, "[TALDEREN TELEGRAM]");
                uiManager.ForceToDisableLoading();
            }
        }

        public void OpenDashboard()
        {
            if (user == null || user.TelegramUser == null)
            {
                TALDERENUtils.PrintError("TelegramUser is null, not in WebGL or another error may have occurred! Check previous logs!", null, "[TALDEREN TELEGRAM]");
                return;
            }

            // The link carries the user id and the app name as query parameters, and the dashboard
            // opens in the browser.
            Application.OpenURL($"https://games.example/?adsource=telegram&telegramid={user.TelegramUser.id}&gameName={TALDERENConfigurations.Instance.AppName}");
        }

        /// <summary>
        /// The game info from a successful reply; null after a logged error.
        /// </summary>
        internal static async UniTask<GameInfo> GetGameInfo() {

            try
            {
                var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<GameInfo>($"api/gameinfo?gamename={TALDERENConfigurations.Instance.AppName}", null, RestMethodType.GET, TALDERENState.CHECKING_GAME_INFO, true);
                if (response.Success)
                {
                    return response.Data;
                }
                TALDERENUtils.PrintError($"Error when getting game info! Error from server: {response.ErrorMessage}", null, "[TALDEREN GAME]");
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"Internal error. Error: {e.Message}", null, "[TALDEREN GAME]");
            }
            return null;
        }

        /// <summary>
        /// Only POST is supported. Any other method type logs an error and clears the loading UI
        /// without sending anything.
        /// </summary>
        private async UniTask CreateTelegramRequest<T>(string RequestPath, RestMethodType Type, String body, EventHandler<bool> OnRequestSucess = null)
        {
            switch (Type)
            {
                case RestMethodType.POST:
                    // Loading is shown before the send, and each exit path below clears it again.
                    uiManager.SetLoading(true);

                    using (UnityWebRequest request = new UnityWebRequest(RequestPath, Type.ToString()))
                    {
                        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
                        request.downloadHandler = new DownloadHandlerBuffer();
                        request.SetRequestHeader("Content-Type", "application/json");
                        // When UniTask awaits a failed network or HTTP request, it throws
                        // UnityWebRequestException. The exception is swallowed so that
                        // HandleResponse can read request.result and request.error instead.
                        try
                        {
                            await request.SendWebRequest();
                        }
                        catch (UnityWebRequestException)
                        {
                        }
                        HandleResponse<T>(request, out var response);

                        // On failure the callback gets false, the loading overlay is forced off,
                        // and the return skips the success path.
                        if (!response.success) {
                            OnRequestSucess?.Invoke(this, false);
                            uiManager.ForceToDisableLoading();
                            return;
                        }

                        OnRequestSucess?.Invoke(this, true);
                        uiManager.SetLoading(false);
                    }
                    break;
                default:
                    TALDERENUtils.PrintError("INTERNAL ERROR -> GET Methods not implemented !!!", null, "[TALDEREN TELEGRAM]");
                    uiManager.ForceToDisableLoading();
                    break;
            }
        }

        /// <summary>
        /// The response starts as a new object so the failure branch has somewhere to write the
        /// error. On a successful request, the parsed server JSON replaces that object, and success
        /// is then forced to true whatever the server sent.
        /// </summary>
        private static void HandleResponse<T>(UnityWebRequest request, out TelegramRequestResponse<T> response)
        {
            response = new TelegramRequestResponse<T>();

            if (request.result == UnityWebRequest.Result.Success)
            {
                try
                {
                    response = TALDERENJson.Deserialize<TelegramRequestResponse<T>>(request.downloadHandler.text);
                    response.success = true;
                }
                catch (Exception e)
                {
                    // A reply that fails to parse counts as a failure, even if the HTTP request
                    // itself succeeded.
                    response.success = false;
                    response.errorMessage = "Deserialization failed: " + e.Message;
                }
            }
            else
            {
                response.success = false;
                response.errorMessage = request.error;
            }
        }
    }
}
