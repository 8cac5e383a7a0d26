namespace LANMERIA
{
    /// <summary>
    /// Handles input layout
    /// </summary>
    internal enum TALDERENLayout
    {
        MOBILE,
        IOS,
        DESKTOP,
        STEAM,
        TELEGRAM
    }

    /// <summary>
    /// Describes the state of the SDK
    /// currently being used
    /// </summary>
    public enum TALDERENState
    {
        IDLE,

        PASSWORD_RECOVERY,
        USERNAME_RECOVERY,

        SIGNING_IN,
        LOGGING_IN,
        GETTING_IMAGES,
        GETTING_BALANCE,
        GETTING_ALL_IMAGES,
        GETTING_ACHIEVEMENTS,
        GETTING_PRODUCTS,
        GETTING_HIGHSCORES,
        GETTING_PENDING_REWARD,
        GETTING_INCREASES_LIST,
        GETTING_TRANSACTIONS_LIST,
        /// <summary>
        /// This has the explicit value 39, one past GET_API, and GIVING_ACHIEVEMENT restarts numbering
        /// at 14. Entries after it keep counting from 14 up to GET_API at 38, so adding entries after
        /// GET_API would reach 39 and equal GETTING_LEADERBOARDS. Inserting or reordering entries here
        /// shifts every later value.
        /// </summary>
        GETTING_LEADERBOARDS = 39,
        /// <summary>
        /// GETTING_TRANSACTIONS_LIST just above is 13, so 14 keeps the sequence without a gap.
        /// </summary>
        GIVING_ACHIEVEMENT = 14,
        GIVING_HIGHSCORE,
        CHANGING_DETAILS,
        REFRESHING_USER,
        LOGGIN_OUT,
        SENDING_TALDEREN,
        PAYING_PRODUCT,
        INCREASING,
        GRABBING_NETWORK_REWARD,
        OTHER,
        CHANGE_GAME_SESSION,
        VALIDATE_ACCOUNT_NAME,
        VALIDATE_DISPLAY_NAME,
        REPORTING_BUG,
        CHECKING_BUG_REPORT_STATUS,
        CHECKING_USER_REPORTED_BUGS,
        CHECKING_GAME_INFO,
        POSTING_NEW_REVIEW,
        GETTING_USER_REVIEWS,
        VALIDATING_CAPTCHA,
        CREATING_ESR,
        DELETING_USER,
        GET_SDK_VERSION,
        GET_MAINTENANCE,
        GET_API
    }

    /// <summary>
    /// Describes the state of the SDK
    /// GameManager
    /// </summary>
    public enum GameState
    {
        IDLE,
        PLAYING,
        WallpaperDisplay,
        Development
    }

    /// <summary>
    /// Holds the session session data
    /// </summary>
    public struct SessionCookie
    {
        /// <summary>
        /// This holds the cookie name to send. ConnectSID holds its value.
        /// </summary>
        public string CookieFieldName;
        public string ConnectSID;
    }

    /// <summary>
    /// Holds the raw sprite data
    /// </summary>
    public struct TALDERENImageContainer
    {
        /// <summary>
        /// This pairs the loaded texture with the id it was fetched under.
        /// </summary>
        public UnityEngine.Texture2D ImageTexture;
        public string ImageID;
    }

    /// <summary>
    /// An entry of available TALDEREN api endpoints
    /// </summary>
    internal enum TALDERENBackend
    {
        PRODUCTION,
        QA,
        /// <summary>
        /// With CUSTOM, the base address comes from somewhere other than the fixed production and
        /// QA choices.
        /// </summary>
        CUSTOM
    }

    /// <summary>
    /// The account type
    /// </summary>
    internal enum TALDERENAccType
    {
        TALDEREN,
        TELOS,
    }

    /// <summary>
    /// Input type
    /// </summary>
    internal enum ClickType
    {
        MOUSE,
        TOUCH,
    }
    /// <summary>
    /// Click Phase
    /// </summary>
    internal enum ClickPhase
    {
        DOWN,
        UP,
    }
}
