/*
 * Keeps an editor developer's profile and game thumbnails in memory. Refresh checks the session
 * cookie, fetches the current user's profile and copies its fields, including the game list, onto
 * this object. UpdateGameImagesAsync walks that list and fills a name-keyed texture cache from the
 * raw image bytes. GetGameCachedImage reads the cache and starts a new fill pass when it finds a
 * null entry. Cookie storage is passed on to TALDERENDevCookieEncrypt.
 */
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Encryptation.Types;
using LANMERIA.VersionSystem;
using RestSharp;
using UnityEngine;

namespace LANMERIA.Users
{
    /// <summary>
    /// <para>Describes a TALDEREN developer user</para>
    /// 
    /// <para>
    /// This is an internal class that serves has a user in the context of the TALDEREN Editor
    /// </para>
    /// </summary>
    public class TALDERENDeveloper : TALDERENGenericUser
    {
        /// <summary>
        /// All the games available for that user
        /// </summary>
        internal GameData[] Games { get; private set; }

        /// <summary>
        /// Whether or not the user has been accepted by a TALDEREN moderator
        /// </summary>
        internal bool Accepted { get; private set; }
        
        /// <summary>
        /// Website and Description are copied from the profile response on each successful Refresh
        /// and stay null before the first one.
        /// </summary>
        internal string Website { get; private set; }
        
        internal string Description { get; private set; }

        /// <summary>
        /// Set when TALDERENDeveloper is updating game images
        /// </summary>
        internal bool UpdatingGameImages { get; private set; } 

        /// <summary>
        /// The cache dictionary is created here, so GetGameCachedImage and CachedGameImages never
        /// see a null map. The cookie is what LoggedIn and every request below rely on.
        /// </summary>
        internal TALDERENDeveloper(SessionCookie cookie)
        {
            this._cachedGameImages = new System.Collections.Generic.Dictionary<string, Texture2D>();
            this.UserCookie = cookie;
        }

        /// <summary>
        /// Ignores forceUpdate: every call sends the same profile request as Refresh.
        /// </summary>
        internal override async UniTask<bool> FullUpdate(bool forceUpdate = false)
        {
            return await Refresh();
        }

        /// <summary>
        /// Returns true only when the profile request succeeds. If the user is not logged in or the
        /// response fails, it logs and returns false and leaves the fields copied earlier as they
        /// were.
        /// </summary>
        internal override async UniTask<bool> Refresh()
        {
            // Validate login

            if (!LoggedIn)
            {
                TALDERENUtils.PrintError("User not logged in!", LogIdentifier: "[TALDEREN DEVELOPER]");

                return false;
            }

            // Request information about the current user
            RequestResponse<DeveloperUserRefresh> response = await TALDERENEditorRequester.Instance.CreateRequestAsync<DeveloperUserRefresh>(
                route: "profile/current_user",
                body: null,
                method: Method.GET,
                cookie: UserCookie
            );

            // Check for invalid response or success flag
            if (response.Success)
            {
                // Only profile, e-mail and game fields are copied; Balance, Stake and the other
                // values from the base class are not set here.
                DeveloperUserRefresh developer = response.Data;

                // Populate information
                this.Username = developer.Username;
                this.InternalDisplayName = developer.DisplayName;
                this.AccountName = developer.AccountName;
            
                this.Email = developer.Email;
                this.IsEmailVerified = developer.IsEmailVerified;
                this.IsTALDERENManaged = developer.IsTALDERENManaged;
                this.ImageID = developer.ImageID;

                // UpdateGameImagesAsync walks this array, so images for newly listed games are
                // fetched only by a pass started after this assignment.
                this.Games = developer.Games;

                this.Accepted = developer.Accepted;

                this.Website = developer.Website;
                this.Description = developer.Description;

                return true;
            }
            else
            {
                // Print error
                TALDERENUtils.PrintError("The server returned an invalid response while processing the developer profile information. Please report this issue to our support department.",
                    LogIdentifier: "[TALDEREN DEVELOPER]");
            }

            return false;
        }

        /// <summary>
        /// Updates the saved game image
        /// </summary>
        /// <returns></returns>
        internal async Task UpdateGameImagesAsync()
        {
            // Before the first successful Refresh there is no game list, so nothing is fetched and
            // the flag is left as it was.
            if (Games == null)
                return;

            UpdatingGameImages = true;

            foreach (GameData game in Games)
            {
                // Fetches only when the name has no entry or its texture is null, so a pass after
                // a complete one sends no requests. A null name is keyed as the empty string, so
                // all unnamed games share one entry.
                if (!_cachedGameImages.ContainsKey(game.Name ?? "") ||
                    !(_cachedGameImages[game.Name ?? ""] != null))
                {  
                    // Request the game data
                    byte[] response = await TALDERENEditorRequester.Instance.CreateRawRequestAsync(
                        route: $"api/images/getbygame?gamename={game.Name}",
                        body: null,
                        method: Method.GET,
                        cookie: this.UserCookie
                    );

                    // Check for null
                    if (response != null)
                    {
                        try 
                        {
                            // The 256 by 256 size is only a starting size, because LoadImage
                            // resizes the texture to the decoded image.
                            Texture2D tex = new Texture2D(256,256);
                            tex.LoadImage(response);

                            if (_cachedGameImages.ContainsKey(game.Name ?? ""))
                            {
                                _cachedGameImages[game.Name ?? ""] = tex;
                            }
                            else
                            {
                                _cachedGameImages.Add(game.Name ?? "", tex);
                            }
                        }
                        catch (System.Exception e) 
                        {
                            TALDERENUtils.PrintError(
                                $"There was an issue when decoding the image for game ({game.Name ?? "empty"})\n{e.Message}\n{e.StackTrace}", 
                                LogIdentifier: "[TALDEREN DEVELOPER]"
                            );
                        }
                    }
                    else
                    {
                        TALDERENUtils.PrintError("The server returned an invalid response while processing the image for the game. Please report this issue to our support department.",
                            LogIdentifier: "[TALDEREN DEVELOPER]");
                    }
                }
            }

            UpdatingGameImages = false;
        }

        internal void SaveCookie(bool rememberCookie)
        {
            TALDERENDevCookieEncrypt.SaveCookie(rememberCookie, this.UserCookie);
        }

        internal static TALDERENDevCookieEncrypt.CookieCheckResult CheckForCookie()
        {
            return TALDERENDevCookieEncrypt.CheckForCookie();
        }

        internal static bool HasSession()
        {
            return TALDERENDevCookieEncrypt.HasSession();
        }

        internal static void DeleteCookie()
        {
            TALDERENDevCookieEncrypt.DeleteCookie();
        }

        /// <summary>
        /// Returns the cached texture, or null when the name is unknown or its texture is null.
        /// When the texture is null, the entry is removed and a fill pass is started without being
        /// awaited, unless one is already running. This call still returns null, and the texture
        /// can appear on a later call.
        /// </summary>
        internal Texture2D GetGameCachedImage(string gameName)
        {
            if (_cachedGameImages.ContainsKey(gameName ?? ""))
            {
                Texture2D tex = _cachedGameImages[gameName ?? ""];
                if(tex == null) {
                    _cachedGameImages.Remove(gameName ?? "");

                    if(!UpdatingGameImages){
                        this.UpdateGameImagesAsync();
                    }
                    
                    return null;
                }
                return tex;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// CachedGameImages returns this same dictionary, not a copy, so changes made through it
        /// show up here.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Texture2D> _cachedGameImages;
        internal System.Collections.Generic.Dictionary<string, Texture2D> CachedGameImages 
        {
            get {
                return _cachedGameImages;
            }
        }

    }

}
