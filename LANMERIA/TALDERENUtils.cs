/*
 * Static helpers for a Unity game SDK. They cover account and e-mail checks sent as REST requests,
 * and user-facing notifications and alert, payment and grab windows handed to QUDOUI and
 * TALDERENNotificationManager. They also load the base64-encoded build settings, create persistent
 * UI and helper objects, fill pooled lists and wire their controller navigation, and provide
 * logging, SHA-256 hashing and static reflection calls. Most request helpers come in pairs: a
 * UniTask method returns the RequestResponse, and an async void wrapper awaits it and passes the
 * result to a callback, sometimes through QUDOUI.Jobs. Every log line goes through PrintError,
 * Print or PrintWarning, tagged with a TALDERENLogIdentifier constant.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto.Digests;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;
using LANMERIA.UnityObjects;
using LANMERIA.UnityObjects.TALDERENObjects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace LANMERIA
{
    internal static class TALDERENUtils
    {
        #region Sub Classes

        /// <summary>
        /// Tags passed as the LogIdentifier argument of the print helpers, so each log line carries
        /// the area it came from between the "TALDEREN SDK" prefix and the message.
        /// </summary>
        internal static class TALDERENLogIdentifier
        {
            internal const string TALDEREN_KEY_BUILD = "[TALDEREN KEY BUILD]";
            internal const string TALDEREN_BUILD = "[TALDEREN BUILD]";
            internal const string TALDEREN_REQUEST = "[TALDEREN REQUEST]";
            internal const string TALDEREN_IGA_REQUEST = "[TALDEREN IGA REQUEST]";
            internal const string TALDEREN_SOCKET = "[TALDEREN SOCKET]";
            internal const string TALDEREN_UNITY_EDITOR = "[TALDEREN EDITOR]";
            internal const string TALDEREN_USER = "[TALDEREN USER]";
            internal const string TALDEREN_TRANSACTION = "[TALDEREN TRANSACTION]";
            internal const string TALDEREN_REWARD = "[TALDEREN REWARD]";
            internal const string TALDEREN_DEVELOPER = "[TALDEREN DEVELOPER]";
            internal const string TALDEREN_UI = "[TALDEREN UI]";
            internal const string TALDEREN_BUG_REPORT = "[TALDEREN BUG REPORT]";
            internal const string TALDEREN_WALLET_WOMBAT = "[TALDEREN WALLET WOMBAT]";
            internal const string TALDEREN_WALLET = "[TALDEREN WALLET]";
            internal const string TALDEREN_WALLET_ANCHOR = "[TALDEREN WALLET ANCHOR]";
            internal const string TALDEREN_HTTP = "[TALDEREN HTTP]";
            internal const string TALDEREN_WEBGL = "[TALDEREN WEBGL]";
            internal const string TALDEREN_WEBGL_REQUEST = "[TALDEREN WEBGL REQUEST]";
            internal const string TALDEREN_LOGIN = "[TALDEREN LOGIN]";
            internal const string TALDEREN_WEB_SOCKET = "[TALDEREN WEB LOGIN]";
            internal const string TALDEREN_ASSET_WALLET = "[TALDEREN ASSET WALLET]";
            internal const string TALDEREN_JSON = "[TALDEREN JSON]";
            internal const string TALDEREN_IGA = "[TALDEREN IGA]";
            internal const string TALDEREN_IPFS = "[TALDEREN IPFS]";
            internal const string TALDEREN_GAME = "[TALDEREN GAME]";
            internal const string TALDEREN_UTILS = "[TALDEREN UTILS]";
            internal const string TALDEREN_SECURITY = "[TALDEREN SECURITY]";
            internal const string TALDEREN_TELEGRAM = "[TALDEREN TELEGRAM]";
            internal const string TALDEREN_MAINTENANCE = "[TALDEREN MAINTENANCE]";
        }

        #endregion Sub Classes

        #region Constants

        /// <summary>
        /// Resources name of the TextAsset read by RecoverTALDERENSettings; Resources paths carry
        /// no file extension.
        /// </summary>
        private const string SDK_BUILD_SETTINGS = "LANMERIABuildSettings";

        /// <summary>
        /// Resources paths of the UI prefabs; CreateUI picks one from the current layout and, for
        /// mobile layouts, the theme.
        /// </summary>
        private const string SDK_DESKTOP_UI = "LANMERIA/UI/TALDEREN_UI_DESKTOP";
        private const string SDK_MOBILE_UI = "LANMERIA/UI/TALDEREN_UI_MOBILE";

        private const string SDK_DESKTOP_UI_STEAM = "LANMERIA/UI/TALDEREN_UI_DESKTOP_STEAM";

        private const string SDK_MOBILE_UI_DARK = "LANMERIA/UI/TALDEREN_UI_MOBILE_Dark";
        private const string SDK_WEBGL_UI = "LANMERIA/UI/TALDEREN_UI_WEBGL";
        private const string SDK_WEBGL_UI_DARK = "LANMERIA/UI/TALDEREN_UI_WEBGL_Dark";
        /// <summary>
        /// Graph manager prefabs; CreateGraphManager takes the first when QUDOUI.IsDesktopUI is
        /// true and the mobile one otherwise.
        /// </summary>
        private const string SDK_GRAPH_MANAGER = "LANMERIA/UI/TALDERENGraphManagerRendererCanvas";
        private const string SDK_GRAPH_MANAGER_MOBILE = "LANMERIA/UI/TALDERENGraphManagerRendererCanvas_MOBILE";

        /// <summary>
        /// Prefix joined directly to a sprite name in GetSpriteFromResource, so the trailing slash
        /// is required.
        /// </summary>
        private const string SDK_SPRITE_LOCATION = "LANMERIA/Sprites/";

        private const bool USE_NATIVE_PROMPTS = false;

        #endregion Constants

        /// <summary>
        /// Returns false in only one case: a non-debug build, on a platform where Unity offers the
        /// genuine check, whose Application.genuine reports a modified app. Debug builds and
        /// platforms without the check always count as genuine.
        /// </summary>
        internal static bool IsGenuine
        {
            get
            {
                if (Debug.isDebugBuild)
                    return true;

                if (Application.genuineCheckAvailable)
                {
                    if (Application.genuine)
                        return true;
                }
                else
                {
                    return true;
                }
                return false;
            }
        }

        #region Emulator Check

        private static bool isEmulator;
        private static bool isCachedEmulator;

        #endregion Emulator Check

        #region Login Validation

        internal static bool IsEmailValid(string emailString)
        {
            try
            {
                new MailAddress(emailString);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A null user is ignored. A null ActiveGameSession throws inside the try and is only
        /// logged, so no window opens.
        /// </summary>
        internal static void AskForSessionSwitch(TALDERENUser user)
        {
            if (user == null) return;

            try
            {
                var message = "";
                // When the active session runs on this same device, only the game is named;
                // otherwise the other device's name is added to the prompt.
                if (user.ActiveGameSession.DeviceID == SystemInfo.deviceUniqueIdentifier)
                {
                    message =
                        $"It seems you've been using TALDEREN to play <b>{user.ActiveGameSession.GameName}</b> \nDo you want to switch to this game?";
                }
                else
                {
                    message = $"It seems you've been using TALDEREN to play <b>{user.ActiveGameSession.GameName}</b> " +
                              $"on <b>{user.ActiveGameSession.DeviceName}</b>\nDo you want to switch?";
                }

                QUDOUI.OpenTALDERENAlertWindow(
                    (shouldSwitch, closeAction) =>
                    {
                        // The socket switch runs asynchronously, and its callback only adds a
                        // warning on failure; success shows nothing here.
                        if (shouldSwitch)
                        {
                            user.Socket.SwitchGameSession(success =>
                            {
                                if (!success)
                                {
                                    TALDERENNotificationManager.AddNotification(NotificationType.WARNING_1,
                                        "Unable to switch sessions",
                                        "There was an issue when attempting to switch sessions");
                                }
                            });
                        }

                        // Both flags are set right after the choice, before the socket reports
                        // back. Choosing Switch gives CanSwitchSession false and
                        // CurrentlyReporting true, and Continue gives the reverse. closeAction
                        // must be called for the alert window to close.
                        user.CanSwitchSession = !shouldSwitch;
                        user.CurrentlyReporting = shouldSwitch;
                        closeAction();
                    },
                    "Another session active",
                    message,
                    "Switch",
                    "Continue");
            }
            catch (Exception exception)
            {
                PrintError($"Couldn't ask for session switch!\n{exception.Message}\n{exception.StackTrace}");
            }
        }

        /// <summary>
        /// Builds a block explorer link for the given transaction id on a fixed test network, with
        /// the id placed straight into the path.
        /// </summary>
        internal static string GetTransactionsURL(string transactionAddress) =>
            $"https://eosauthority.com/transaction/{transactionAddress}?network=telostest";

        /// <summary>
        /// Callback form of GetUserImageIDAsync. The callback is invoked right after the await, not
        /// through QUDOUI.Jobs, and receives null when the request failed.
        /// </summary>
        internal static async void GetUserImageID(string username, Action<string> onComplete)
        {
            var imageID = await GetUserImageIDAsync(username);
            onComplete?.Invoke(imageID);
        }

        /// <summary>
        /// GET request with the username in the query string. A failed response is logged and gives
        /// null; otherwise the string Data is returned as is.
        /// </summary>
        internal static async UniTask<string> GetUserImageIDAsync(string username)
        {
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(
                $"api/avatars/getbyuser?user={username}&imageID=true", null, RestMethodType.GET, TALDERENState.OTHER, true);
            if (!response.Success)
            {
                PrintError($"Error when checking the user image id! \n{response.ErrorMessage}");
                return null;
            }
            return response.Data;
        }

        /// <summary>
        /// Only the Success flag of the response decides the result, and the body is ignored. A
        /// thrown exception also gives false, so a network failure reads the same as an unknown
        /// user.
        /// </summary>
        internal static async UniTask<bool> CheckUserExists(string username)
        {
            try
            {
                var request = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(
                    $"/api/gettype?username={username}",
                    null, RestMethodType.GET,
                    TALDERENState.OTHER, true);
                return request.Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The result is the Data field of the bool response. Any exception is logged under the
        /// UTILS tag and gives false.
        /// </summary>
        internal static async UniTask<bool> CheckIfEmailCanBeUsed(string username)
        {
            try
            {
                var request = await TALDERENRequesterHandler.Instance.CreateRequestAsync<bool>(
                    $"/profile/validateEmail?email={username}&type={username}",
                    null, RestMethodType.GET,
                    TALDERENState.OTHER, true);
                return request.Data;
            }
            catch (Exception e)
            {
                PrintError("Error trying to check if email exists | Error : " + e, null, TALDERENLogIdentifier.TALDEREN_UTILS);
                return false;
            }
        }

        /// <summary>
        /// Shared request for ValidateAccountName. The state passed is VALIDATE_ACCOUNT_NAME.
        /// </summary>
        private static async UniTask<RequestResponse<bool>> ValidateAccountNameAsync(string accountName) =>
            await TALDERENRequesterHandler.Instance.CreateRequestAsync<bool>($"api/isvalidaccname?accname={accountName}",
                null, RestMethodType.GET,
                TALDERENState.VALIDATE_ACCOUNT_NAME, false);

        /// <summary>
        /// A failed request is logged and reported as false, so the callback cannot tell a rejected
        /// name from a request error. The callback runs directly after the await.
        /// </summary>
        internal static async void ValidateAccountName(string accountName, Action<bool> onValidation)
        {
            var response = await ValidateAccountNameAsync(accountName);
            if (!response.Success)
            {
                PrintError(
                    $"Error when checking for the account name validation! \n{response.ErrorMessage}");
                onValidation?.Invoke(false);
                return;
            }
            onValidation?.Invoke(response.Data);
        }

        /// <summary>
        /// Uses the same VALIDATE_ACCOUNT_NAME state as the account-name check, with type=user
        /// fixed in the query.
        /// </summary>
        internal static async UniTask<RequestResponse<bool>> ValidateDisplayNameAsync(string displayName) =>
            await TALDERENRequesterHandler.Instance.CreateRequestAsync<bool>(
                $"profile/checkDisplayName?display_name={displayName}&type=user", null, RestMethodType.GET,
                TALDERENState.VALIDATE_ACCOUNT_NAME, false);

        /// <summary>
        /// Unlike ValidateAccountName, the response is handled inside a job queued on QUDOUI.Jobs.
        /// The error log and the callback therefore run when that queue is drained, not right after
        /// the await.
        /// </summary>
        internal static async void ValidateDisplayName(string displayName, Action<bool> onValidation)
        {
            var response = await ValidateDisplayNameAsync(displayName);
            QUDOUI.Jobs.Enqueue(() =>
            {
                if (!response.Success)
                {
                    PrintError(
                        $"Error when checking for the account display name validation! \n{response.ErrorMessage}");
                    onValidation?.Invoke(false);
                    return;
                }
                onValidation?.Invoke(response.Data);
            });
        }

        #endregion Login Validation

        /// <summary>
        /// UsePercentage is a 0–100 value turned into a fraction. Below 0.3 nothing is shown.
        /// Otherwise the base tier (WARNING_1) is prepared and then raised by the checks below.
        /// Example: UsePercentage 65 gives 0.65, which fails the 1.0 and 0.9 checks and passes 0.6,
        /// so WARNING_2 with the "40% left" text and an orange accent is shown.
        /// </summary>
        internal static void WarnUserBalanceLimit(TALDERENUser user)
        {
            var percentage = user.UsePercentage / 100f;
            if (percentage >= 0.3)
            {
                var notificationType = NotificationType.WARNING_1;
                var message = "70% TALDEREN Balance limit left";
                var message1 =
                    "Pick a wallet and take control of your TALDEREN tokens. <color=#2be58b>KNOW MORE</color>";
                // Background, main text and secondary text colours follow the light or dark theme.
                // color1 is the accent, yellow for the base tier.
                Color32 backgroundColor = QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT
                    ? new Color32(255, 255, 255, 255)
                    : new Color32(40, 39, 37, 255);
                Color32 color1 = new Color32(252, 217, 2, 255);
                Color32 textColor = QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT
                    ? new Color32(40, 39, 37, 255)
                    : new Color32(250, 250, 250, 255);
                Color32 maxNotifTextColor = QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT
                    ? new Color32(101, 101, 101, 255)
                    : new Color32(237, 237, 237, 255);

                // The checks run from the highest threshold down because the ranges overlap.
                // Testing 0.6 first would catch 0.95 as well.
                if (percentage >= 1.0)
                {
                    // The frozen tier replaces the themed background with red whatever the theme.
                    // The accent and secondary text become near-white, while the main text colour
                    // stays themed.
                    notificationType = NotificationType.WARNING_4;
                    message = "Account Frozen";
                    message1 =
                        "Your TALDEREN account is frozen. Take control of your account, so that you continue using TALDEREN. <color=#2be58b>KNOW MORE</color>";
                    backgroundColor = new Color32(244, 67, 54, 255);
                    color1 = new Color32(250, 250, 250, 255);
                    maxNotifTextColor = color1;
                }
                else if (percentage >= 0.9f)
                {
                    notificationType = NotificationType.WARNING_3;
                    message = "10% TALDEREN balance limit left";
                    message1 =
                        "Soon you will have your TALDEREN account frozen. Take control of your account now, to continue using TALDEREN. <color=#2be58b>KNOW MORE</color>";
                    color1 = new Color32(244, 67, 54, 255);
                }
                else if (percentage >= 0.6)
                {
                    notificationType = NotificationType.WARNING_2;
                    message = "40% TALDEREN Balance limit left";
                    message1 =
                        "Taking control of your own account is easy and fast with TALDEREN's step-by-step tutorial. <color=#2be58b>KNOW MORE</color>";
                    color1 = new Color32(254, 155, 7, 255);
                }

                // Duration 5. The click action opens BalanceLimitReachedWindow, whose permission
                // callback opens the games site whatever value it receives, since the argument is
                // discarded.
                TALDERENNotificationManager.AddNotification(notificationType, message, message1, 5, null,
                    () => QUDOUI.BalanceLimitReachedWindow.SetPermissionCallback(_ =>
                        OpenURL("https://games.talderen.io/")).Open(), backgroundColor, color1, textColor, maxNotifTextColor);
            }
        }

        /// <summary>
        /// Each property of the returned JSON object is one game: the property name becomes
        /// GameName and the string items of its value become ImageIDs. For example, {"A":["1","2"]}
        /// gives one entry A with ["1","2"]. A failed request gives an empty list, not null.
        /// </summary>
        internal static async UniTask<List<GameImageDetails>> GetImagesAvailable()
        {
            var request =
                await TALDERENRequesterHandler.Instance.CreateRequestAsync<JObject>("api/avatars/getavailable", null,
                    RestMethodType.GET, TALDERENState.GETTING_IMAGES, false);
            var details = new List<GameImageDetails>();
            if (request.Success)
            {
                foreach (var game in request.Data)
                {
                    details.Add(new GameImageDetails
                    {
                        GameName = game.Key, ImageIDs = game.Value?.Values<string>().ToArray()
                    });
                }
            }

            return details;
        }

        public static async UniTask<RequestResponse<WhoIsUserReturn>> TALDERENWhoIsUserAsync(string username,
            string accountName) =>
            await TALDERENRequesterHandler.Instance.CreateRequestAsync<WhoIsUserReturn>(
                $"api/whois/user?username={username}&account_name={accountName}", null, RestMethodType.GET,
                TALDERENState.REFRESHING_USER, true);

        /// <summary>
        /// Queues the callback on QUDOUI.Jobs with the user data on success and null on failure.
        /// The error itself is not logged here.
        /// </summary>
        internal static async void TALDERENWhoIsUser(string username, string accountName,
            Action<WhoIsUserReturn> onUserReturned)
        {
            var response = await TALDERENWhoIsUserAsync(username, accountName);
            QUDOUI.Jobs.Enqueue(() => onUserReturned?.Invoke(response.Success ? response.Data : null));
        }

        internal static void OpenTALDERENLoginWindow(Action<TALDERENUser> onLogin) => QUDOUI.OpenTALDERENLoginWindow(onLogin);

        /// <summary>
        /// Reads the settings in stages: a Resources TextAsset, then base64 decoding, then UTF-8
        /// text, then TALDERENJson deserialisation. A failure at any stage is logged with the stage
        /// named and returns null. Only a missing asset falls back to
        /// FallbackRecoverTALDERENSettings, and that fallback works only in the editor.
        /// </summary>
        internal static LANMERIASettings RecoverTALDERENSettings()
        {
            try
            {
                var settingsAsset = Resources.Load<TextAsset>(SDK_BUILD_SETTINGS);
                // Unity's object truth test is false for both null and destroyed assets.
                if (!settingsAsset)
                {
                    PrintError("No TALDEREN Settings detected!", null, TALDERENLogIdentifier.TALDEREN_UNITY_EDITOR);
                    return FallbackRecoverTALDERENSettings();
                }

                if (!string.IsNullOrEmpty(settingsAsset.text))
                {
                    byte[] bytes = null;
                    try
                    {
                        bytes = Convert.FromBase64String(settingsAsset.text);
                    }
                    catch (Exception exception)
                    {
                        PrintError(
                            $"Error when reading the bytes from the talderen settings. \n{exception.Message}\n{exception.StackTrace}",
                            null, TALDERENLogIdentifier.TALDEREN_UNITY_EDITOR);
                        return null;
                    }

                    var bytesString = "";
                    try
                    {
                        bytesString = Encoding.UTF8.GetString(bytes);
                    }
                    catch (Exception exception)
                    {
                        PrintError($"Error when trying to parse the string. \n{exception.Message}\n{exception.StackTrace}",
                            null, TALDERENLogIdentifier.TALDEREN_UNITY_EDITOR);
                        return null;
                    }

                    LANMERIASettings settings = null;
                    try
                    {
                        settings = TALDERENJson.Deserialize<LANMERIASettings>(bytesString);
                    }
                    catch (Exception exception)
                    {
                        PrintError(
                            $"Error when trying to deserialize to LANMERIASettings. \n{exception.Message}\n{exception.StackTrace}",
                            null, TALDERENLogIdentifier.TALDEREN_UNITY_EDITOR);
                        return null;
                    }

                    return settings;
                }

                // An empty asset logs here, leaves the try block and then logs the critical error
                // below too, so it produces two errors, returns null and never tries the fallback.
                PrintError("TALDEREN settings empty!", null, TALDERENLogIdentifier.TALDEREN_UNITY_EDITOR);
            }
            catch (Exception exception)
            {
                PrintError($"CRITICAL ERROR! Couldn't read TALDEREN settings. \n{exception.StackTrace}", null,
                    TALDERENLogIdentifier.TALDEREN_UNITY_EDITOR);
                return null;
            }

            PrintError("CRITICAL ERROR! Couldn't read TALDEREN settings.", null, TALDERENLogIdentifier.TALDEREN_UNITY_EDITOR);
            return null;
        }

        /// <summary>
        /// Editor-only second route that reads the serialized asset file straight from disk under
        /// Assets. Outside the editor it returns null at once.
        /// </summary>
        internal static LANMERIASettings FallbackRecoverTALDERENSettings()
        {
            if (!Application.isEditor) return null;
            try
            {
                var settingsPath = Application.dataPath + "/LANMERIASettings/Resources/LANMERIABuildSettings.asset";
                if (!File.Exists(settingsPath))
                {
                    PrintError(
                        "No TALDEREN settings were detected! Did you saved them properly? Please configure a game on TALDEREN tab !!!!",
                        null,
                        TALDERENLogIdentifier.TALDEREN_UTILS);
                    return null;
                }
                var settings = File.ReadAllText(settingsPath, Encoding.Default);
                // Everything after the first "m_Script: " marker is taken as the base64 payload.
                // If the marker is absent, IndexOf gives -1 and Substring throws; the catch logs
                // that and returns null. Convert.FromBase64String skips whitespace, so a trailing
                // newline does not break decoding.
                var bytesStr = settings.Substring(settings.IndexOf("m_Script: ", StringComparison.Ordinal))
                    .Replace("m_Script: ", string.Empty);
                if (!string.IsNullOrEmpty(bytesStr))
                {
                    var unparsedSettings = Encoding.UTF8.GetString(Convert.FromBase64String(bytesStr));
                    return TALDERENJson.Deserialize<LANMERIASettings>(unparsedSettings);
                }
            }
            catch (Exception exception)
            {
                PrintError($"CRITICAL ERROR! Couldn't read TALDEREN settings. \n{exception.StackTrace}", null,
                    TALDERENLogIdentifier.TALDEREN_UTILS);
                return null;
            }

            return null;
        }

        /// <summary>
        /// stringValue must not be null, because the first Replace runs outside the try. Commas
        /// become dots, then every occurrence of the configured token name is removed, then the
        /// text is parsed with the invariant culture. With TokenName "ABC", "12,5 ABC" becomes
        /// "12.5 " and parses to 12.5, since surrounding whitespace is allowed. Any parse error is
        /// logged and gives 0.
        /// </summary>
        internal static double ParseStringValue(string stringValue)
        {
            stringValue = stringValue.Replace(",", ".");
            try
            {
                return double.Parse(stringValue.Replace(TALDERENConfigurations.Instance.TokenName, ""),
                    CultureInfo.InvariantCulture);
            }
            catch (Exception exception)
            {
                PrintError(
                    $"There was a problem when parsing a string value!\n{exception.Message}\n{exception.StackTrace}",
                    null,
                    TALDERENLogIdentifier.TALDEREN_UTILS);
                return 0;
            }
        }

        /// <summary>
        /// Values from 10,000 up are divided by 1,000 and shown with at most two decimals and a K
        /// suffix, for example 15,250 gives "15.25K". Smaller values, negatives included, keep up
        /// to four decimals with the invariant culture, for example 1234.56789 gives "1234.5679".
        /// </summary>
        internal static string FormatValue(double value)
        {
            if (value >= 10_000)
                return $"{(value / 1_000.0).ToString("0.##", CultureInfo.InvariantCulture)}K";
            if (value >= 100_000)
                return $"{FormatValue(value / 1000.0)}K";
            if (value >= 100_000_000)
                return $"{FormatValue(value / 1000_000.0)}M";
            return $"{value.ToString("0.####", CultureInfo.InvariantCulture)}";
        }

        /// <summary>
        /// Thin wrapper that reorders the arguments for QUDOUI, which takes the callback first. The
        /// callback gets the user's choice and an action that closes the window, as
        /// AskForSessionSwitch uses it.
        /// </summary>
        internal static void CreateAlertWindow(string title, string message, string positiveMessage,
            string negativeMessage,
            Action<bool, Action> requestResult)
        {
            QUDOUI.OpenTALDERENAlertWindow(requestResult, title, message, positiveMessage, negativeMessage);
        }

        /// <summary>
        /// Forwards everything to QUDOUI, where the price is placed after the two balances.
        /// Expiration time and expiry callback pass through unchanged.
        /// </summary>
        internal static void RequestProductPayment(TALDERENUser user, string price, string balance,
            string savingsBalance, string productName,
            Sprite productSprite, Action<TransactionAuthorizationDetails, Action> requestResult,
            float expirationTime = 0, Action onExpired = null)
        {
            QUDOUI.RequestProductPaymentPermission(user, requestResult, balance, savingsBalance, price, productName,
                productSprite, expirationTime, onExpired);
        }

        /// <summary>
        /// Same forwarding as RequestProductPayment, with a recipient and quantity instead of a
        /// product.
        /// </summary>
        internal static void RequestPayment(TALDERENUser user, string balance, string savingsBalance, string quantity,
            string to,
            Action<TransactionAuthorizationDetails, Action> requestResult, float expirationTime = 0,
            Action onExpired = null)
        {
            QUDOUI.RequestTALDERENPaymentPermission(user, requestResult, balance, savingsBalance, quantity, to,
                expirationTime, onExpired);
        }

        /// <summary>
        /// A null quantity is passed on as an empty string.
        /// </summary>
        internal static void RequestNetworkRewardGrab(TALDERENUser user, string balance, string savingsBalance,
            string quantity, Action<TransactionAuthorizationDetails, Action> requestResult)
        {
            QUDOUI.OpenGrabRequestWindow(user, requestResult, balance, savingsBalance, quantity ?? "");
        }

        /// <summary>
        /// A duration of -1 and a null sprite are forwarded unchanged, so their handling is left to
        /// TALDERENNotificationManager.
        /// </summary>
        internal static void Notify(NotificationType type, string title, string message, float duration = -1,
            Sprite sprite = null)
        {
            TALDERENNotificationManager.AddNotification(type, title, message, duration, sprite);
        }

        /// <summary>
        /// Shown with duration 3 to invite a login or sign-up.
        /// </summary>
        internal static void NotifyTALDERENPresence() =>
            TALDERENNotificationManager.AddNotification(NotificationType.NORMAL,
                $"Get rewarded for playing!",
                $"To begin, log in or register for a TALDEREN account", 3);

        /// <summary>
        /// Uses the user's ProfileImage as the notification sprite, with duration 2.
        /// </summary>
        internal static void CreateUserNotification(TALDERENUser user) =>
            TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Logged In",
                $"Welcome <b>{user.DisplayName}</b> !", 2f, user.ProfileImage);

        /// <summary>
        /// The STEAM layout shows no payment notification at all. Otherwise success names the
        /// quantity and recipient with the SPENT type, and a decline shows otherReason when given
        /// or a generic text when it is null or empty.
        /// </summary>
        internal static void NotifyPayment(bool isSuccessful, string quantity, string to, string otherReason = "")
        {
            if (TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.STEAM) return;
            if (isSuccessful)
            {
                TALDERENNotificationManager.AddNotification(NotificationType.SPENT, "Payment done",
                    $"You paid {quantity} TALDEREN to {to}", 3);
            }
            else
            {
                if (string.IsNullOrEmpty(otherReason))
                {
                    TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Declined",
                        $"Your payment was declined");
                }
                else
                {
                    TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Declined",
                        $"{otherReason}");
                }
            }
        }

        /// <summary>
        /// Editor and player variants of one OS map to the same name. Any platform not listed gives
        /// "unsupported".
        /// </summary>
        internal static string GetSimplePlatformName(RuntimePlatform platform)
        {
            return platform switch
            {
                RuntimePlatform.OSXEditor or RuntimePlatform.OSXPlayer => "MacOS",
                RuntimePlatform.WindowsPlayer or RuntimePlatform.WindowsEditor => "Windows",
                RuntimePlatform.IPhonePlayer => "iOS",
                RuntimePlatform.Android => "Android",
                RuntimePlatform.LinuxPlayer or RuntimePlatform.LinuxEditor => "Linux",
                RuntimePlatform.WebGLPlayer => "Web",
                _ => "unsupported"
            };
        }

        /// <summary>
        /// Keeps a pool of instances of mainObject under contentArea in step with the data. A
        /// maxAmount of 0 means no cap; otherwise at most maxAmount items are shown. Instances are
        /// only ever added, never destroyed, and extra ones are hidden. Example: 5 objects,
        /// maxAmount 3 and a pool of 1 create 2 clones, and items 0–2 are filled and shown. A later
        /// call with 1 object hides items 1 and 2. A null list hides the whole pool.
        /// </summary>
        internal static void FillWithObjects<T>(IReadOnlyList<T> objects, IList<QUDOUIRewardDescriptionObject> alreadyCreatedObjects,
            Component mainObject, Transform contentArea, int maxAmount, Action<QUDOUIRewardDescriptionObject, T> customFillAction)
        {
            if (objects == null)
            {
                foreach (var obj in alreadyCreatedObjects)
                {
                    obj.gameObject.SetActive(false);
                }
            }
            else
            {
                int objectCount;
                if (maxAmount == 0)
                    objectCount = objects.Count;
                else objectCount = objects.Count <= maxAmount
                    ? objects.Count
                    : maxAmount;

                // Negative when the pool is already larger than needed, in which case the loop
                // does not run.
                var amountToCreate = objectCount - alreadyCreatedObjects.Count;
                for (var i = 0; i < amountToCreate; i++)
                {
                    var createdObject = Object.Instantiate(mainObject.gameObject, contentArea);
                    // The clone's component is added even if it is null, so mainObject must carry
                    // a QUDOUIRewardDescriptionObject.
                    alreadyCreatedObjects.Add(createdObject.GetComponent<QUDOUIRewardDescriptionObject>());
                }

                // Visible items get their navigation links, then the fill callback, then
                // activation. The links are counted against the whole pool, hidden items included.
                for (int i = 0; i < alreadyCreatedObjects.Count; i++)
                {
                    var alreadyCreatedObject = alreadyCreatedObjects[i];
                    if (i < objectCount)
                    {
                        var obj = objects[i];
                        CalculateScrollNavigation(alreadyCreatedObjects, i, alreadyCreatedObject, contentArea);
                        customFillAction?.Invoke(alreadyCreatedObject, obj);
                        alreadyCreatedObject.gameObject.SetActive(true);
                    }
                    else
                    {
                        alreadyCreatedObject.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Same pooling as the overload above, but for any TALDERENDisplayElement.
        /// </summary>
        internal static void FillWithObjects<T, T2>(IReadOnlyList<T2> objects, IList<T> alreadyCreatedObjects,
            Component mainObject, Transform contentArea, int maxAmount, Action<T, T2> customFillAction)
            where T : TALDERENDisplayElement
        {
            // Same pooling as the overload above, with two differences in order. Navigation is
            // computed for every pooled item, hidden or not, and each visible item is activated
            // before its fill callback runs.
            if (objects == null)
            {
                foreach (var obj in alreadyCreatedObjects)
                {
                    obj.gameObject.SetActive(false);
                }
            }
            else
            {
                int objectCount;
                if (maxAmount == 0)
                    objectCount = objects.Count;
                else objectCount = objects.Count <= maxAmount
                    ? objects.Count
                    : maxAmount;

                var amountToCreate = objectCount - alreadyCreatedObjects.Count;
                for (var i = 0; i < amountToCreate; i++)
                {
                    var createdObject = Object.Instantiate(mainObject.gameObject, contentArea);
                    alreadyCreatedObjects.Add(createdObject.GetComponent<T>());
                }

                for (int i = 0; i < alreadyCreatedObjects.Count; i++)
                {
                    var alreadyCreatedObject = alreadyCreatedObjects[i];
                    CalculateScrollNavigation(alreadyCreatedObjects, i, alreadyCreatedObject, contentArea);
                    if (i < objectCount)
                    {
                        alreadyCreatedObject.gameObject.SetActive(true);
                        customFillAction?.Invoke(alreadyCreatedObject, objects[i]);
                    }
                    else
                    {
                        alreadyCreatedObject.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets up controller and keyboard navigation for one item of a row-major grid that is
        /// ColumnCount wide. Items without a Selectable are skipped. Navigation is a struct, so a
        /// copy is edited and written back at the end. contentArea must have a grandparent. If that
        /// grandparent holds a ScrollRect and the item has a TALDERENScrollElementFocus, the
        /// focuser is given that ScrollRect.
        /// </summary>
        private static void CalculateScrollNavigation<T>(IList<T> createdObjects, int index, T listObj,
            Transform contentArea) where T : TALDERENDisplayElement
        {
            if (!listObj.Selectable) return;

            var parentHasScroll = contentArea.parent.parent.TryGetComponent(out ScrollRect scrollRect);
            var scrollFocuser = listObj.TryGetComponent(out TALDERENScrollElementFocus focuser);

            var hasScrollNavigationComponent = contentArea.TryGetComponent(out TALDERENScrollNavigation scrollNavigation);

            var selectableNav = listObj.Selectable.navigation;

            if (scrollFocuser && parentHasScroll)
            {
                focuser.ScrollRect = scrollRect;
            }

            // Horizontal links within a row. The first column links right, the last column links
            // left, and a middle column links both ways. Example with ColumnCount 3 and index 4: 4
            // % 3 is 1, so right goes to 5 if it exists and left goes to 3. With ColumnCount 1
            // every index falls into the first case, so right points to the next item.
            if (index % listObj.ColumnCount == 0 && index + 1 < createdObjects.Count)
            {
                selectableNav.selectOnRight = createdObjects.ElementAt(index + 1)?.Selectable;
            }
            else if (index % listObj.ColumnCount == listObj.ColumnCount - 1 && index > 0)
            {
                selectableNav.selectOnLeft = createdObjects.ElementAt(index - 1)?.Selectable;
            }
            else if (index > 0)
            {
                if (index + 1 < createdObjects.Count)
                {
                    selectableNav.selectOnRight = createdObjects.ElementAt(index + 1)?.Selectable;
                }

                if (index - 1 > 0)
                {
                    selectableNav.selectOnLeft = createdObjects.ElementAt(index - 1)?.Selectable;
                }
            }

            // Vertical links step by ColumnCount. With ColumnCount 3, index 4 links up to 1 and
            // down to 7 when the pool holds more than 7 items.
            if (index - listObj.ColumnCount >= 0)
            {
                selectableNav.selectOnUp = createdObjects.ElementAt(index - listObj.ColumnCount)?.Selectable;
            }

            if (index + listObj.ColumnCount < createdObjects.Count)
            {
                selectableNav.selectOnDown = createdObjects.ElementAt(index + listObj.ColumnCount)?.Selectable;
            }

            // Items on an outer edge of the grid hand focus to whatever the TALDERENScrollNavigation
            // on contentArea points to. These assignments run after the in-grid links and override
            // them.
            if (hasScrollNavigationComponent)
            {
                // The first row is every index below ColumnCount, and these items take their up
                // link from the scroll navigation.
                if (index <= listObj.ColumnCount - 1)
                {
                    selectableNav.selectOnUp = scrollNavigation.Navigation.selectOnUp;
                }

                var horizontalIndex = index % listObj.ColumnCount;
                if (horizontalIndex == 0)
                {
                    selectableNav.selectOnLeft = scrollNavigation.Navigation.selectOnLeft;
                }

                if (horizontalIndex == listObj.ColumnCount - 1)
                {
                    selectableNav.selectOnRight = scrollNavigation.Navigation.selectOnRight;
                }

                // The last row is taken as the final ColumnCount indices of the pool. With 7 items
                // and 3 columns, indices 4, 5 and 6 take their down link from the scroll
                // navigation.
                if (index >= createdObjects.Count - listObj.ColumnCount)
                {
                    selectableNav.selectOnDown = scrollNavigation.Navigation.selectOnDown;
                }
            }

            // An item with an active ClickButton works as a two-column row: right leads to the
            // button and the button's left leads back. The buttons link up and down to the
            // neighbouring items' buttons. These assignments run last and override the earlier
            // right and left links. With scroll navigation present, the button's right and the
            // item's left lead out to the surrounding navigation targets.
            if (listObj.ClickButton && listObj.ClickButton.gameObject.activeSelf)
            {
                selectableNav.selectOnRight = listObj.ClickButton;
                var exNav = listObj.ClickButton.navigation;
                exNav.selectOnLeft = listObj.Selectable;
                if (index == 0 & hasScrollNavigationComponent)
                    exNav.selectOnUp = scrollNavigation.Navigation.selectOnUp;
                if (index > 0)
                    exNav.selectOnUp = createdObjects.ElementAt(index - 1)?.ClickButton;
                if (index + 1 < createdObjects.Count)
                    exNav.selectOnDown = createdObjects.ElementAt(index + 1)?.ClickButton;
                if (index == createdObjects.Count - 1 & hasScrollNavigationComponent)
                    exNav.selectOnDown = scrollNavigation.Navigation.selectOnDown;
                if (hasScrollNavigationComponent)
                {
                    exNav.selectOnRight = scrollNavigation.Navigation.selectOnRight;
                    selectableNav.selectOnLeft = scrollNavigation.Navigation.selectOnLeft;
                }

                listObj.ClickButton.navigation = exNav;
            }
            else if (hasScrollNavigationComponent && listObj.ColumnCount == 1)
            {
                selectableNav.selectOnRight = scrollNavigation.Navigation.selectOnRight;
                selectableNav.selectOnLeft = scrollNavigation.Navigation.selectOnLeft;
            }

            listObj.Selectable.navigation = selectableNav;
        }

        internal static void OpenURL(string url) => Application.OpenURL(url);

        /// <summary>
        /// Resources.Load returns null when no sprite exists at "LANMERIA/Sprites/" plus the name.
        /// </summary>
        internal static Sprite GetSpriteFromResource(string spriteName) =>
            Resources.Load<Sprite>(SDK_SPRITE_LOCATION + spriteName);

        /// <summary>
        /// All helpers share one root object found by the name "TALDERENHelper", so any scene object
        /// with that name is reused as the holder. Marking the root DontDestroyOnLoad keeps every
        /// child helper across scene loads.
        /// </summary>
        internal static TALDERENHelper CreateUnityHelper(string helperName)
        {
            // GameObject.Find only sees active objects, so an inactive holder with this name is
            // not found and a new one is created.
            var existingHolder = GameObject.Find("TALDERENHelper");
            if (!existingHolder)
            {
                existingHolder = new GameObject("TALDERENHelper");
            }

            // Every call creates a new child even if a helper with the same name already exists
            // under the holder.
            var helper = new GameObject(helperName).AddComponent<TALDERENHelper>();
            helper.transform.SetParent(existingHolder.transform);
            Object.DontDestroyOnLoad(existingHolder);
            return helper;
        }

        /// <summary>
        /// Prefabs are registered before the UI prefab loads. MOBILE and IOS layouts choose the
        /// light or dark mobile prefab by theme, DESKTOP and STEAM ignore the theme, and any other
        /// layout leaves the path null and logs an error. The chosen theme is stored in
        /// QUDOUI.CurrentUITheme only after the prefab has been instantiated.
        /// </summary>
        internal static QUDOUI CreateUI(QUDOUI.UITheme theme = QUDOUI.UITheme.LIGHT)
        {
            TALDERENPrefabs.Register();
            string path = null;
            switch (TALDERENConfigurations.Instance.CurrentLayout)
            {
                case TALDERENLayout.MOBILE:
                case TALDERENLayout.IOS:
                    path = theme == QUDOUI.UITheme.LIGHT ? SDK_MOBILE_UI : SDK_MOBILE_UI_DARK;
                    break;

                case TALDERENLayout.DESKTOP:
                    path = SDK_DESKTOP_UI;
                    break;
                case TALDERENLayout.STEAM:
                    path = SDK_DESKTOP_UI_STEAM;
                    break;
            }

            if (string.IsNullOrEmpty(path))
            {
                PrintError($"Error loading TALDEREN SDK, with layout: {TALDERENConfigurations.Instance.CurrentLayout}", null,
                    TALDERENLogIdentifier.TALDEREN_UTILS);
            }

            var uiPrefab = Resources.Load<GameObject>(path);
            if (uiPrefab == null)
            {
                PrintError("Error when loading the TALDEREN SDK UI", null, TALDERENLogIdentifier.TALDEREN_UTILS);
            }

            var instanceObj = Object.Instantiate(uiPrefab);
            Object.DontDestroyOnLoad(instanceObj);

            var instance = instanceObj.GetComponent<QUDOUI>();

            QUDOUI.CurrentUITheme = theme;

            return instance;
        }

        /// <summary>
        /// Creates an empty persistent object with no components; callers add whatever they need.
        /// </summary>
        internal static GameObject CreateTALDERENListener()
        {
            var helperObj = new GameObject("TALDERENListener");
            Object.DontDestroyOnLoad(helperObj);
            return helperObj;
        }

        /// <summary>
        /// The component is searched for on the instance and its children, so it may sit below the
        /// prefab root.
        /// </summary>
        internal static TALDERENGraphManager CreateGraphManager()
        {
            var graphManagerPrefab = Resources.Load<GameObject>(
                QUDOUI.IsDesktopUI ? SDK_GRAPH_MANAGER : SDK_GRAPH_MANAGER_MOBILE);
            if (graphManagerPrefab == null)
            {
                PrintError("Error when loading the TALDEREN Graph Manager", null, TALDERENLogIdentifier.TALDEREN_UTILS);
            }

            var instanceObj = Object.Instantiate(graphManagerPrefab);
            Object.DontDestroyOnLoad(instanceObj);

            return instanceObj.GetComponentInChildren<TALDERENGraphManager>();
        }

        /// <summary>
        /// Every log line takes the form "TALDEREN SDK | identifier | message". A destroyed context
        /// object tests false in Unity, so such messages are logged without context.
        /// </summary>
        internal static void PrintError(string message, Object context = null, string LogIdentifier = "")
        {
            if (context)
                Debug.LogError($"TALDEREN SDK | {LogIdentifier} | {message}", context);
            else
                Debug.LogError($"TALDEREN SDK | {LogIdentifier} | {message}");
        }

        /// <summary>
        /// Same format and context rule as PrintError, written with Debug.Log.
        /// </summary>
        internal static void Print(string message, Object context = null, string LogIdentifier = "")
        {
            if (context)
                Debug.Log($"TALDEREN SDK | {LogIdentifier} | {message}", context);
            else
                Debug.Log($"TALDEREN SDK | {LogIdentifier} | {message}");
        }

        /// <summary>
        /// Same format and context rule as PrintError, written with Debug.LogWarning.
        /// </summary>
        internal static void PrintWarning(string message, Object context = null, string LogIdentifier = "")
        {
            if (context)
                Debug.LogWarning($"TALDEREN SDK | {LogIdentifier} | {message}", context);
            else
                Debug.LogWarning($"TALDEREN SDK | {LogIdentifier} | {message}");
        }

        /// <summary>
        /// Two lowercase hex digits per byte, so {0x0A, 0xFF} gives "0aff" and an empty sequence
        /// gives an empty string.
        /// </summary>
        internal static string ByteArrayToString(IEnumerable<byte> data)
            => string.Concat(data.Select(x => x.ToString("x2")));

        /// <summary>
        /// Computes SHA-256 with BouncyCastle, giving 32 bytes, returned as the array typed as
        /// IEnumerable. Passing it to ByteArrayToString gives a 64-character hex string. rawData
        /// must not be null.
        /// </summary>
        internal static IEnumerable<byte> ComputeHash(byte[] rawData)
        {
            var algorithm = new Sha256Digest();
            var result = new byte[algorithm.GetDigestSize()];
            algorithm.BlockUpdate(rawData, 0, rawData.Length);
            algorithm.DoFinal(result, 0);
            return result;
        }

        /// <summary>
        /// Picks the first loaded assembly whose full name contains assemblyName, in GetAssemblies
        /// order, so a partial name can match another assembly. The type is looked up as
        /// assemblyName plus "." plus className, so the namespace is expected to equal that name.
        /// Only static methods work, since Invoke gets a null target. For example, "Foo" and "Bar"
        /// look up the type "Foo.Bar".
        /// </summary>
        internal static T ReflectionCall<T>(string assemblyName, string className, string methodName,
            BindingFlags bindingFlags, params object[] parameters)
        {
            var assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), x => x.FullName.Contains(assemblyName));
            if (assembly == null)
            {
                PrintError($"Assembly {assemblyName} not found!");
                return default;
            }

            var type = assembly.GetType(assemblyName + "." + className);
            if (type != null)
            {
                var allMethods = Array.FindAll(type.GetMethods(bindingFlags), x => x.Name == methodName);
                if (allMethods.Length == 0)
                {
                    PrintError($"Method {methodName} wasn't found!");
                    return default;
                }

                foreach (var methodInfo in allMethods)
                {
                    // Overloads are matched by parameter count only, with a null params array
                    // counted as zero. The first match is invoked and its result cast to T, which
                    // throws on a mismatch. Default is returned when nothing matches.
                    if (methodInfo.GetParameters().Length == (parameters?.Length ?? 0))
                    {
                        return (T) methodInfo.Invoke(null, parameters);
                    }
                }
            }
            else
            {
                PrintError($"Class {className} not found!");
            }

            return default;
        }

        /// <summary>
        /// Uses the same assembly, type and parameter-count lookup as ReflectionCall. This version
        /// does not stop at the first match: every overload of methodName whose parameter count
        /// matches is invoked, in the order GetMethods returns them.
        /// </summary>
        internal static void ReflectionCallVoid(string assemblyName, string className, string methodName,
            BindingFlags bindingFlags,
            params object[] parameters)
        {
            var assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), x => x.FullName.Contains(assemblyName));
            if (assembly == null)
            {
                PrintError($"Assembly {assemblyName} not found!");
                return;
            }

            var type = assembly.GetType(assemblyName + "." + className);
            if (type != null)
            {
                var allMethods = Array.FindAll(type.GetMethods(bindingFlags), x => x.Name == methodName);
                if (allMethods.Length == 0)
                {
                    PrintError($"Method {methodName} wasn't found!");
                    return;
                }

                foreach (var methodInfo in allMethods)
                {
                    if (methodInfo.GetParameters().Length == (parameters?.Length ?? 0))
                    {
                        methodInfo.Invoke(null, parameters);
                    }
                }
            }
            else
            {
                PrintError($"Class {className} not found!");
            }
        }
    }
}
