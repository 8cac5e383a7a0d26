namespace LANMERIA {
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

    /// <summary>
    /// Contains captcha able related information.
    /// </summary>
    public class CaptchaAttempts {
        /// <summary>
        /// The maximum amount of attempts.
        /// </summary>
        [JsonProperty("maxAttempts")]
        public int MaxAttempts { get; internal set; }

        /// <summary>
        /// The current amount of attempts.
        /// </summary>
        [JsonProperty("currentAttempts")]
        public int CurrentAttempts { get; internal set; }
    }

    /// <summary>
    /// Contains captcha related information.
    /// </summary>
    public class CaptchaReturn : CaptchaAttempts {
        /// <summary>
        /// The encoded captcha picture.
        /// </summary>
        [JsonProperty("captcha")]
        public string Captcha { get; internal set; }

        /// <summary>
        /// The width of the captcha.
        /// </summary>
        [JsonProperty("width")]
        public int Width { get; internal set; }

        /// <summary>
        /// The height of the captcha.
        /// </summary>
        [JsonProperty("height")]
        public int Height { get; internal set; }

        /// <summary>
        /// The UTC time at creation.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; internal set; }

        /// <summary>
        /// The UTC time at expire.
        /// </summary>
        [JsonProperty("expires")]
        public DateTime Expires { get; internal set; }
    }

    /// <summary>
    /// Contains data about the leaderboard entry.
    /// </summary>
    public class LeaderboardEntry {
        /// <summary>
        /// Wallet name of the Player.
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; internal set; }

        /// <summary>
        /// Current display name of the Player.
        /// </summary>
        [JsonProperty("display_name")]
        public string DisplayName { get; internal set; }

        /// <summary>
        /// Total amount of score the player achieved.
        /// </summary>
        [JsonProperty("score")]
        public float Score { get; internal set; }
    }

    /// <summary>
    /// Data structure for Image details display
    /// </summary>
    public struct GameImageDetails {
        /// <summary>
        /// Unlike the other records here, it has no JsonProperty names and public setters, so code
        /// outside the assembly can fill it.
        /// </summary>
        public string GameName { get; set; }
        /// <summary>
        /// This is null in a default value, since a struct gets no field initializer.
        /// </summary>
        public string[] ImageIDs { get; set; }

    }

    /// <summary>
    /// Link and platfrom info for the game.
    /// </summary>
    public struct Marketplaces {
        /// <summary>
        /// The link to the product.
        /// </summary>
        [JsonProperty("url")]
        public string URL { get; internal set; }

        /// <summary>
        /// The target platform.
        /// </summary>
        [JsonProperty("platform")]
        public string Platform { get; internal set; }
    }
    /// <summary>
    /// Contains data of the rating and the timestamp.
    /// </summary>
    public class GameReview {
        /// <summary>
        /// Rating of the review.
        /// </summary>
        [JsonProperty("rating")]
        public float Rating { get; internal set; }

        /// <summary>
        /// Timestamp of the review.
        /// </summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; internal set; }
    }
	
    /// <summary>
    /// Contains information about a game.
    /// </summary>
    public class GameData {
		/// <summary>
		/// ID of the game.
		/// </summary>
        [JsonProperty("_id")]
        public string ID { get; internal set; }
		
		/// <summary>
		/// Name of the game.
		/// </summary>   
        [JsonProperty("name")]
        public string Name { get; internal set; }

		/// <summary>
		/// Display name of the game.
		/// </summary>  
        [JsonProperty("display_name")]
        public string DisplayName { get; internal set; }
		
		/// <summary>
		/// App ID of the game.
		/// </summary>  
        [JsonProperty("appID")]
        public string AppID { get; internal set; }
		
		/// <summary>
		/// Description text of the game.
		/// </summary>  
        [JsonProperty("description")]
        public string Description { get; internal set; }
		
		/// <summary>
		/// Website of the Game
		/// </summary>
		[JsonProperty("website")]
        public string Website { get; internal set; }
		
		/// <summary>
		/// Is game on marketplace?
		/// </summary>
        [JsonProperty("accepted")]
        public bool Accepted { get; internal set; }

        /// <summary>
        /// Is the game coming soon?
        /// </summary>
        [JsonProperty("comingSoon")]
        public bool ComingSoon { get; internal set; }

        /// <summary>
        /// What kind of state is the game in on the marketplace?
        /// </summary>
        [JsonProperty("gameState")]
        public string GameState { get; internal set; }
        
		/// <summary>
		/// Is the game managed by TALDEREN?
		/// </summary>
        [JsonProperty("talderenManaged")]
        public bool IsTALDERENManaged { get; internal set; }
		
		/// <summary>
		/// List of achievement in the game.
		/// </summary>
        [JsonProperty("achievements")]
        public AchievementList[] Achievements { get; internal set; }
		
		/// <summary>
		/// List of highscores in the game.
		/// </summary>
        [JsonProperty("highscores")]
        public HighscoreList[] Highscores { get; internal set; }
		
		/// <summary>
		/// List of products in the game.
		/// </summary>
        [JsonProperty("products")]
        public Product[] Products { get; internal set; }
		
		/// <summary>
		/// Accountname of the creator of the game.
		/// </summary>
        [JsonProperty("account_name")]
        public string AccountName { get; internal set; }

		/// <summary>
		/// Image URL of the game.
		/// </summary>
        [JsonProperty("imageID")]
        public string ImageID { get; internal set; }

        /// <summary>
        /// List of market places which host the game.
        /// </summary>
        [JsonProperty("marketplaces")]
        public Marketplaces[] MarketPlaces { get; internal set; }

        /// <summary>
        /// Is the games public?
        /// </summary>
        [JsonProperty("public")]
        public bool IsPublic { get; internal set; }

        /// <summary>
        /// The genre of the game.
        /// </summary>
        [JsonProperty("genres")]
        public GameGenre[] Genres { get; internal set; }

        /// <summary>
        /// The date of the estimated release.
        /// </summary>
        [JsonProperty("estimatedReleaseDate")]
        public string EstimatedReleaseDate { get; internal set; }

        /// <summary>
        /// Is the game being displayed on the start screen of the official talderen website.
        /// </summary>
        [JsonProperty("featured")]
        public bool IsFeatured { get; internal set; }
    }

    /// <summary>
    /// Contains game rated data.
    /// </summary>
    public class GameInfo {
		/// <summary>
		/// Unique name of the game.
		/// </summary>
        [JsonProperty("name")]
        public string Name { get; internal set; }

		/// <summary>
		/// Account Name of the game.
		/// </summary>
        [JsonProperty("account_name")]
        public string AccountName { get; internal set; }
		
		/// <summary>
		/// Display name of the game.
		/// </summary>
        [JsonProperty("display_name")]
        public string DisplayName { get; internal set; }

		/// <summary>
		/// Website of the Game
		/// </summary>
		[JsonProperty("website")]
        public string Website { get; internal set; }

		/// <summary>
		/// Description of the game.
		/// </summary>
		[JsonProperty("description")]
        public string Description { get; internal set; }

        /// <summary>
        /// The genre of the game.
        /// </summary>
        [JsonProperty("genres")]
        public GameGenre[] Genres { get; internal set; }

        /// <summary>
        /// What kind of state is the game in on the marketplace?
        /// </summary>
        [JsonProperty("gameState")]
        public string GameState { get; internal set; }

        /// <summary>
        /// The games rating.
        /// </summary>
        [JsonProperty("rating")]
        public float? Rating { get; internal set; }
		
		/// <summary>
		/// Count of reviews the game has.
		/// </summary>
        [JsonProperty("reviewNr")]
        public float ReviewNr { get; internal set; }
    }

    /// <summary>
    /// Contains data the genre of a game.
    /// </summary>
    public class GameGenre {
		/// <summary>
		/// Name of the genre.
		/// </summary>
        [JsonProperty("name")]
        public string Name { get; internal set; }
    }
	
    /// <summary>
    /// Contains data about the imported IGA of a user.
    /// </summary>
    public class ImportedIGA {
        /// <summary>
        /// If of the imported IGA.
        /// </summary>
        [JsonProperty("IGAs")]
        public List<int> ID { get; internal set; }
    }

    /// <summary>
    /// Contains data about the current active promotion.
    /// </summary>
    public struct Promotion {
		/// <summary>
		/// Is currently active?
		/// </summary>
		[JsonProperty("isActive")]
        public bool IsActive { get; internal set; }
		
		/// <summary>
		/// Percentage of the current promotion.
		/// </summary>
		[JsonProperty("percentage")]
        public float Percentage { get; internal set; }
    }

    /// <summary>
    /// Represents a transaction history.
    /// </summary>
    public struct TransactionHistory {
        /// <summary>
        /// UTC time when the transfer happened.
        /// </summary>
        public string BlockTime { get; internal set; }

        /// <summary>
        /// Account from which the transfer happened.
        /// </summary>
        public string From { get; internal set; }

        /// <summary>
        /// Account which recived the transfer.
        /// </summary>
        public string To { get; internal set; }

        /// <summary>
        /// Amount of REGEN which were transferred.
        /// </summary>
        public double Quantity { get; internal set;}

        /// <summary>
        /// The message of the transfer.
        /// </summary>
        public string Memo { get; internal set; }

        /// <summary>
        /// The link which is accessible to check the transfer.
        /// </summary>
        public string Link { get; internal set; }
    }
}
