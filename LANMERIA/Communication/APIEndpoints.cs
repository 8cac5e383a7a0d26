/*
 * Collects backend request paths in nested static classes, one per area: authentication, EOS chain
 * actions, game data, gateway calls, profile, utility lookups and wallet assets, plus site and
 * Telegram addresses. Most values are relative paths without a leading slash; a few start with a
 * slash, and the site and Telegram entries are full URLs. The classes share no state, and every
 * member is an internal constant except the one computed support property.
 */
namespace LANMERIA.Communication
{
    /// <summary>
    /// Const strings are compiled into each caller, so editing a path takes effect only after the
    /// code using it is rebuilt; being internal, that code normally lives in this assembly.
    /// </summary>
    internal static class APIEndpoints
    {
        internal static class TALDEREN
        {
            internal const string TALDEREN_WEBSITE_URL = "https://talderen.io";
            internal static string TALDERENSupportURL => UnityEngine.Application.platform switch
            {
                (UnityEngine.RuntimePlatform.OSXEditor or UnityEngine.RuntimePlatform.OSXPlayer) => "mailto:talderen.support@fenvenix.io",
                _ => "mailto://talderen.support@fenvenix.io",
            };
        }
        internal static class Auth
        {
            /// <summary>
            /// Both recovery paths share auth/recover/ and differ only in the final segment naming
            /// what is recovered.
            /// </summary>
            internal const string REQUEST_USERNAMES_ENDPOINT = "auth/recover/forgotusername";
            internal const string FORGOT_PASSWD_ENDPOINT = "auth/recover/forgotpassword";
            /// <summary>
            /// Wallet sign-in uses the self-signed path, which extends the plain login path below
            /// by one segment.
            /// </summary>
            internal const string WALLET_LOGIN_ENDPOINT = "auth/login/selfsigned";
            internal const string CHANGE_PASSWD_ENDPOINT = "auth/changepassword";
            internal const string REGISTER_ENDPOINT = "auth/register";
            internal const string CAPTCHA_ENDPOINT = "auth/captcha";
            internal const string LOGOUT_ENDPOINT = "auth/logout";
            internal const string LOGIN_ENDPOINT = "auth/login";
            /// <summary>
            /// Unlike every other Auth path, this one begins with a slash, so it reaches the
            /// joining code in a different form.
            /// </summary>
            internal const string RESEN_EMAIL_ENDPOINT = "/auth/verification/resend";
        }
        internal static class EOS
        {
            internal const string GET_BLOCKCHAIN_INFO = "eos/chainInfoExtended";
            /// <summary>
            /// Both history paths share the eos/history/ prefix and differ only in the last
            /// segment.
            /// </summary>
            internal const string LAST_TRANSACTIONS_ENDPOINT = "eos/history/transactions";
            internal const string LAST_INCREASES_ENDPOINT = "eos/history/increases";
            internal const string GRAB_REWARD_ENDPOINT = "eos/grab";
            internal const string POST_CREATE_ESR = "eos/createESR";
            internal const string SEND_TALDEREN_ENDPOINT = "eos/send";
        }
        internal static class Game
        {
            internal const string GET_BUG_REPORT_CATEGORIES = "game/bugspotting/categories";
            internal const string REWARD_ACHIEVEMENT_ENDPOINT = "game/rewardachievement";
            internal const string GET_HIGHSCORE_ACHIEVEMENT_LIST = "game/highscore/list";
            internal const string POST_GET_BUG_REPORT_STATE = "game/bugspotting/state";
            internal const string POST_GET_LEADERBOARD = "game/highscore/leaderboard";
            internal const string SUBMIT_HIGHSCORE_ENDPOINT = "game/submithighscore";
            internal const string GET_ACHIEVEMENT_LIST = "game/achievement/list";
            internal const string POST_DELETE_GAME_REVIEW = "game/review/delete";
            internal const string POST_NEW_BUG_REPORT = "game/bugreports/report";
            internal const string GET_TOP_PLAYERS_LIST = "game/topplayers";
            internal const string GET_PRODUCT_LIST = "game/product/list";
            /// <summary>
            /// Version generation and confirmation share game/version/ and differ only in the last
            /// segment.
            /// </summary>
            internal const string GENERATE_NEW_VERSION = "game/version/generate";
            internal const string CONFIRM_NEW_VERSION = "game/version/confirm";
            internal const string POST_BUY_PRODUCT = "game/buyproduct";
            internal const string INCREASE_ENDPOINT = "game/increase";
            internal const string GET_GAME_BALANCE = "game/balance";
            internal const string POST_GAME_REVIEW = "game/review";
        }
        internal static class GateWay
        {
            internal const string LOGIN_GATEWAY = "gateway/login";
            internal const string AUTHENTICATE_GATEWAY = "gateway/authenticate";
            internal const string SEND_REQUEST_GATEWAY = "gateway/sendRequest";
            internal const string CHECK_USER_PLATFORM_GATEWAY = "gateway/checkPlatform";
            internal const string GET_RAW_BYTE_DATA_GATEWAY = "gateway/image";
        }
        internal static class Profile
        {
            internal const string GET_USER_PENDING_REWARD_ENDPOINT = "profile/pendingreward";
            internal const string GET_USER_ACHIEVEMENTS_ENDPOINT = "profile/achievements";
            internal const string POST_CHANGE_GAME_SESSION = "profile/changeGameSession";
            internal const string GET_USER_CURRENCY_BALANCE_ENDPOINT = "profile/balance";
            internal const string GET_USER_ACTIVITY_ENDPOINT = "profile/activitycount";
            internal const string GET_USER_HIGHSCORES_ENDPOINT = "profile/highscores";
            internal const string GET_CHECK_DISPLAY_NAME = "profile/checkDisplayName";
            internal const string GET_USER_PRODUCTS_ENDPOINT = "profile/products";
            internal const string CHANGE_USER_ACCOUNT_DETAILS = "profile/change";
            internal const string GET_USER_REPORTED_BUGS = "profile/bugreports";
            internal const string GET_USER_IMAGE_ENDPOINT = "profile/getimage";
            /// <summary>
            /// Despite the names, the user path is the current_user_lite variant while the
            /// developer path below is plain current_user.
            /// </summary>
            internal const string GET_USER_ENDPOINT = "profile/current_user_lite";
            internal const string GET_DEVELOPER_ENDPOINT = "profile/current_user";
            internal const string GET_USER_REVIEWS = "profile/gamereviews";
            internal const string GET_USER_QR_CODE = "profile/qr-code";
            /// <summary>
            /// Kept in Profile, but this path sits under accounts/ rather than profile/.
            /// </summary>
            internal const string DELETE_USER_ACCOUNT = "accounts/markfor_deletion";
            /// <summary>
            /// Starts with a slash, unlike the other Profile paths.
            /// </summary>
            internal const string GET_CHECK_EMAIL_CAN_BE_USED = "/profile/validateEmail";


        }
        internal static class Telegram
        {
            /// <summary>
            /// Both Telegram entries are full absolute URLs rather than relative paths; this one
            /// carries an adsource query parameter.
            /// </summary>
            internal const string TALDEREN_DASHBOARD_REGISTER = "https://games.talderen.io/?adsource=telegram";
            internal const string SEND_SCORE_TELEGRAM = "https://games.talderen.io/api/telegramgame/sendscore";
        }
        internal static class Utility
        {
            internal const string AVAILABLE_IMAGES_NUMBER_ENDPOINT = "api/avatars/getavailable";
            internal const string GET_TELOS_ACCOUNT_NAME_VALIDATION = "api/isvalidaccname";
            internal const string GET_IMAGE_BY_GAME_NAME_ENDPOINT = "api/images/getbygame";
            internal const string GET_IMAGE_BY_USER_ENDPOINT = "api/avatars/getbyuser";
            internal const string GET_RANDOM_TELOS_ACCOUNT_NAME = "api/randomaccname";
            internal const string GET_IMAGE_BY_ID_ENDPOINT = "api/avatars/getbyid";
            internal const string GET_USER_BALANCE_HISTORY = "api/history/balance";
            internal const string GET_SDK_VERSION = "api/currentSDKVersion";
            internal const string GET_GAME_EXISTS = "api/game/exists";
            internal const string GET_WHO_IS_USER = "api/whois/user";
            internal const string GET_GAME_INFO = "api/gameinfo";
            /// <summary>
            /// Sits outside the api/ prefix and, alone in this class, ends with a slash.
            /// </summary>
            internal const string GET_MAINTENANCE = "maintenance/";
            internal const string GET_API = "";
            /// <summary>
            /// Begins with a slash, unlike the other api/ paths in this class.
            /// </summary>
            internal const string GET_CHECK_USER_EXIST = "/api/gettype";

        }
        internal static class Wallet
        {
            /// <summary>
            /// The only wallet path lives under the profile/ prefix.
            /// </summary>
            internal const string GET_ASSET_WALLET_DATA = "profile/importedigas";
        }
    }
}
