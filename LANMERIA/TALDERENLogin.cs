using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Encryptation.Types;
using LANMERIA.Exceptions;
using LANMERIA.Serializers;
using LANMERIA.Users;
using UnityEngine;

namespace LANMERIA
{
    /// <summary>
    /// Account entry points of the SDK: login, registration, recovery, saved sessions and avatar
    /// images. A login builds the TALDERENUser from the session cookie the backend set, saves that
    /// cookie under the account name and starts the user.
    /// </summary>
    internal static class TALDERENLogin
    {
        /// <summary>
        /// The values a user may change on the profile; empty fields are left unchanged.
        /// </summary>
        internal struct NewProfileEdit
        {
            public string NewEmail;
            public string ConfirmEmail;
            public string NewImageID;
            public string NewAccountName;
        }

        /// <summary>
        /// Key under which the browser gateway returns the session id of a login.
        /// </summary>
        private const string GATEWAY_SESSION_KEY = "connectsid";

        private static bool _restoringSession;

        /// <summary>
        /// True when a session cookie of some account was saved by an earlier login.
        /// </summary>
        internal static bool HasSavedSession => (TALDERENUserCookieEncrypt.RetrieveUserCookiePrefs()?.Count ?? 0) > 0;

        /// <summary>
        /// Logs in with a username (or email) and password. Throws with the server's message when
        /// the login is refused; returns null when the user could not be started.
        /// </summary>
        internal static async UniTask<TALDERENUser> LoginAsync(string username, string password)
        {
            TALDERENRequesterHandler.InitializeRequester();

            // Browser builds log in through the gateway, which returns the session id in the body.
            string endpoint = TALDEREN.IsWebGL || TALDEREN.IsTelegram
                ? APIEndpoints.GateWay.LOGIN_GATEWAY
                : APIEndpoints.Auth.LOGIN_ENDPOINT;
            var request = new
            {
                username,
                password
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<GenericUserRefresh>(endpoint,
                TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.LOGGING_IN, false);

            if (!response.Success)
                throw new TALDERENException(response.ErrorMessage);

            var sessionId = response.Cookies
                .FirstOrDefault(cookie => cookie.Key == DefaultRequester.SESSION_COOKIE_NAME || cookie.Key == GATEWAY_SESSION_KEY).Value;
            if (string.IsNullOrEmpty(sessionId))
                throw new TALDERENException("The server did not open a session for this login!");

            var cookie = new SessionCookie { CookieFieldName = DefaultRequester.SESSION_COOKIE_NAME, ConnectSID = sessionId };
            TALDERENUserCookieEncrypt.SaveUserCookie(response.Data?.AccountName ?? username, cookie);

            return await StartUserAsync(cookie);
        }

        /// <summary>
        /// Starts a user from the saved session cookie of the given account, or of the first saved
        /// account when none is given. A restore that is already running makes this call answer
        /// with TALDERENSessionAlreadyBeingRestoredException.
        /// </summary>
        internal static async void RestoreSession(Action<TALDERENUser, Exception> onSessionRestored, string accountName)
        {
            if (_restoringSession)
            {
                onSessionRestored?.Invoke(null, new TALDERENSessionAlreadyBeingRestoredException());
                return;
            }

            _restoringSession = true;
            try
            {
                TALDERENRequesterHandler.InitializeRequester();

                var savedCookies = TALDERENUserCookieEncrypt.RetrieveUserCookiePrefs() ?? new Dictionary<string, string>();
                var saved = savedCookies.FirstOrDefault(pair => accountName == null || pair.Key == accountName);
                if (saved.Value == null)
                    throw new TALDERENException("No saved session to restore!");

                var cookie = TALDERENUserCookieEncrypt.DecryptUserCookie(TALDERENJson.Deserialize<SessionCookie>(saved.Value));
                var user = await StartUserAsync(cookie);

                onSessionRestored?.Invoke(user, user == null ? new TALDERENException("The saved session could not be restored!") : null);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("Error when restoring the session: " + e.Message, null, TALDERENUtils.TALDERENLogIdentifier.TALDEREN_LOGIN);
                onSessionRestored?.Invoke(null, e);
            }
            finally
            {
                _restoringSession = false;
            }
        }

        /// <summary>
        /// Creates a new account. The callback gets an exception carrying the server's message
        /// when the registration is refused.
        /// </summary>
        internal static async void Register(string username, string password, string email, string accountName,
            string referral, bool isPlayer, bool acceptedTerms, bool acceptedAccountCommunications,
            bool acceptedNewsletters, Action<bool, Exception> onRegistered)
        {
            TALDERENRequesterHandler.InitializeRequester();

            var request = new
            {
                username = username.ToLower(),
                password,
                email = email.ToLower(),
                account_name = accountName?.ToLower(),
                referral,
                type = isPlayer ? "user" : "gamedev",
                acceptedTerms,
                acceptedAccountCommunications,
                acceptedNewsletters
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<GenericUserRefresh>(APIEndpoints.Auth.REGISTER_ENDPOINT,
                TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.SIGNING_IN, false);

            onRegistered?.Invoke(response.Success, response.Success ? null : new TALDERENException(response.ErrorMessage));
        }

        /// <summary>
        /// Asks the backend to mail a new password to the owner of the username.
        /// </summary>
        internal static async void RequestPasswdChange(string username, Action<bool, Exception> onRequested)
        {
            TALDERENRequesterHandler.InitializeRequester();

            var request = new
            {
                username = username.ToLower()
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(APIEndpoints.Auth.FORGOT_PASSWD_ENDPOINT,
                TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.PASSWORD_RECOVERY, false);

            onRequested?.Invoke(response.Success, response.Success ? null : new TALDERENException(response.ErrorMessage));
        }

        /// <summary>
        /// Asks the backend to mail the usernames registered with the email.
        /// </summary>
        internal static async void RequestUsernames(string email, Action<bool, Exception> onRequested)
        {
            TALDERENRequesterHandler.InitializeRequester();

            var request = new
            {
                email = email.ToLower()
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(APIEndpoints.Auth.REQUEST_USERNAMES_ENDPOINT,
                TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.USERNAME_RECOVERY, false);

            onRequested?.Invoke(response.Success, response.Success ? null : new TALDERENException(response.ErrorMessage));
        }

        /// <summary>
        /// Gets a free account name made from the username; the callback gets null on failure.
        /// </summary>
        internal static async void GetRandomizeAccountName(string username, Action<string> onAccountName)
        {
            TALDERENRequesterHandler.InitializeRequester();

            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(
                $"{APIEndpoints.Utility.GET_RANDOM_TELOS_ACCOUNT_NAME}?username={Uri.EscapeDataString(username ?? "")}", null,
                RestMethodType.GET, TALDERENState.VALIDATE_ACCOUNT_NAME, false);

            if (!response.Success)
                TALDERENUtils.PrintError("Error when getting a random account name: " + response.ErrorMessage, null, TALDERENUtils.TALDERENLogIdentifier.TALDEREN_LOGIN);

            onAccountName?.Invoke(response.Success ? response.Data : null);
        }

        internal static async void GetImageByID(string imageID, Action<Texture2D> onImage, CancellationTokenSource tokenSource = null)
        {
            onImage?.Invoke(await GetImageByIDAsync(imageID, tokenSource));
        }

        /// <summary>
        /// Loads an avatar image by its id, keeping it in TALDEREN.CachedImages. Returns null when
        /// the image cannot be had or the token was cancelled meanwhile.
        /// </summary>
        internal static async UniTask<Texture2D> GetImageByIDAsync(string imageID, CancellationTokenSource tokenSource = null)
        {
            if (string.IsNullOrEmpty(imageID))
                return null;

            if (TALDEREN.CachedImages == null)
                TALDEREN.CachedImages = new Dictionary<string, Texture2D>();

            if (TALDEREN.CachedImages.TryGetValue(imageID, out var cached) && cached)
                return cached;

            TALDERENRequesterHandler.InitializeRequester();

            // The image id goes as the parameter's key and the method as its value, as the browser
            // requester reads them.
            var parameters = new Dictionary<string, string> { { imageID, RestMethodType.GET.ToString() } };
            byte[] bytes = await TALDERENRequesterHandler.Instance.CreateSDKImageRequestAsync(
                APIEndpoints.Utility.GET_IMAGE_BY_ID_ENDPOINT, parameters, RestMethodType.GET);

            if (bytes == null || (tokenSource != null && tokenSource.IsCancellationRequested))
                return null;

            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(bytes))
                return null;

            TALDEREN.CachedImages[imageID] = texture;
            return texture;
        }

        /// <summary>
        /// Creates the user from its session cookie and starts it. UserStart announces a started
        /// user through OnAnyUserLoggedIn; without that announcement the start failed (and the user
        /// was logged out), so null is returned.
        /// </summary>
        private static async UniTask<TALDERENUser> StartUserAsync(SessionCookie cookie)
        {
            var user = new TALDERENUser(cookie);
            var started = false;

            void OnUserStarted(TALDERENUser startedUser)
            {
                if (startedUser == user)
                    started = true;
            }

            TALDERENUser.OnAnyUserLoggedIn += OnUserStarted;
            try
            {
                await user.UserStart();
            }
            finally
            {
                TALDERENUser.OnAnyUserLoggedIn -= OnUserStarted;
            }

            return started ? user : null;
        }
    }
}
