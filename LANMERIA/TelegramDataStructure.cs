using System;

namespace LANMERIA.Data
{
    /// <summary>
    /// The player data the Telegram game page passes in its URL fragment ("user={...}").
    /// </summary>
    [Serializable]
    internal class TelegramUser
    {
        public string id;
    }
}

namespace LANMERIA.Data.TelegramDataStructure
{
    /// <summary>
    /// Body posted to send a highscore on behalf of a Telegram player.
    /// </summary>
    [Serializable]
    internal class TelegramSendScore
    {
        public string telegramID;
        public int highscore;
        public string highscoreAlias;
        public string appId;
    }

    /// <summary>
    /// The {success, errorMessage, data} answer of the Telegram game service.
    /// </summary>
    [Serializable]
    internal class TelegramRequestResponse<T>
    {
        public bool success;
        public string errorMessage;
        public T data;
    }
}
