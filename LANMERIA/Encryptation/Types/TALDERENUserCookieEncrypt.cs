/*
 * Stores session cookies for several accounts in one PlayerPrefs entry: a JSON dictionary from
 * account name to a serialized SessionCookie whose ConnectSID is encrypted with QUDOAESEncrypt and
 * marked with a prefix. SaveUserCookie encrypts and inserts or replaces one entry, and
 * DecryptUserCookie reverses the encryption for a cookie that has been read back. LogoutUserCookie
 * removes an entry by name or, when no name is given, by decrypting and comparing each stored
 * cookie. Save and logout wrap any failure in a CryptographicException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LANMERIA.Serializers;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LANMERIA.Encryptation.Types
{
    internal static class TALDERENUserCookieEncrypt
    {
        /// <summary>
        /// Converted to ASCII bytes as the AES key, so its length must be a valid AES key size.
        /// </summary>
        private static readonly string UserCookieKey = "USR_COOKIE_KEY16";
        private static readonly string TALDEREN_COOKIE_SAVE_LOCATION = "TALDEREN_SESSION_USER_COOKIES";
        private static readonly string EncryptionPrefix = "ENCv1_";


        internal static Dictionary<string, string> RetrieveUserCookiePrefs()
        {
            // A missing entry reads as empty text, which deserializes to null.
            return TALDERENJson.Deserialize<Dictionary<string, string>>(PlayerPrefs.GetString(TALDEREN_COOKIE_SAVE_LOCATION, ""));
        }

        /// <summary>
        /// Returns the cookie unchanged when its ConnectSID is empty or lacks the prefix, so values
        /// stored as plain text pass through; otherwise the text after the prefix is decrypted in
        /// place.
        /// </summary>
        internal static SessionCookie DecryptUserCookie(SessionCookie usercookie)
        {
            try
            {
                if (string.IsNullOrEmpty(usercookie.ConnectSID))
                {
                    TALDERENUtils.PrintError("Empty ConnectSID found!", null, "[TALDEREN SECURITY]");
                    return usercookie;
                }
                if (usercookie.ConnectSID.StartsWith(EncryptionPrefix))
                {
                    try
                    {
                        string encryptedData = usercookie.ConnectSID.Substring(EncryptionPrefix.Length);
                        try
                        {
                            // Text that is not valid Base64 throws here and yields a new
                            // SessionCookie; other failures come back from DecryptKey as an empty
                            // ConnectSID.
                            string decryptedCookie = QUDOAESEncrypt.DecryptKey(encryptedData, UserCookieKey);
                            usercookie.ConnectSID = decryptedCookie;
                            return usercookie;
                        }
                        catch
                        {
                            return new SessionCookie();
                        }
                    }
                    catch (Exception ex)
                    {
                        TALDERENUtils.PrintError("Decryption failed! Error: " + ex.Message, null, "[TALDEREN SECURITY]");
                        Debug.LogException(ex);
                        return usercookie;
                    }
                }
                else
                {
                    return usercookie;
                }
            }
            catch (Exception ex)
            {
                TALDERENUtils.PrintError("Critical processing error: " + ex.Message, null, "[TALDEREN SECURITY]");
                Debug.LogException(ex);
                return usercookie;
            }
        }


        /// <summary>
        /// Rejects an empty ConnectSID before reading storage, so nothing is written for it. A
        /// stored entry that deserializes to null starts an empty dictionary.
        /// </summary>
        internal static void SaveUserCookie(string accountName, SessionCookie cookie)
        {
            try
            {
                if(string.IsNullOrEmpty(cookie.ConnectSID))
                {
                    TALDERENUtils.PrintError("Empty ConnectSID found!", null, "[TALDEREN SECURITY]");
                    return;
                } 
                
                Dictionary<string, string> cookies = TALDERENJson.Deserialize<Dictionary<string, string>>(PlayerPrefs.GetString(TALDEREN_COOKIE_SAVE_LOCATION, "")) ?? new Dictionary<string, string>();

                try
                {
                   
                    // A fresh random IV is used on every call, so saving the same ConnectSID twice
                    // produces different stored text.
                    cookie.ConnectSID = EncryptionPrefix + QUDOAESEncrypt.EncryptKey(cookie.ConnectSID, UserCookieKey);
                }
                catch
                {
                    return;
                }
                string cookieWithKey = TALDERENJson.Serialize(cookie);

                // Either branch leaves the account mapped to the new text, so a repeated account
                // name replaces the previous cookie instead of adding a second entry.
                if (!cookies.ContainsKey(accountName))
                {
                    cookies.Add(accountName, cookieWithKey);
                }
                else
                {
                    cookies.TryGetValue(accountName, out var Duplicate);
                    if(cookieWithKey != Duplicate)
                    {
                        cookies[accountName] = cookieWithKey;
                    }

                }


                // The whole dictionary is rewritten, so every other account's entry is kept as it
                // was read.
                PlayerPrefs.SetString(TALDEREN_COOKIE_SAVE_LOCATION, TALDERENJson.Serialize(cookies));
                PlayerPrefs.Save();
            }
            catch (Exception ex)
            {
                throw new CryptographicException("[TALDEREN SECURITY] | Cookie save operation failed", ex);
            }
        }
        internal static void ClearUserCookiesPrefs()
        {
            PlayerPrefs.SetString(TALDEREN_COOKIE_SAVE_LOCATION, null);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// With an account name, that entry is removed, and a name that is not stored leaves the
        /// dictionary as it was. The cookie's ConnectSID is then cleared and the remaining
        /// dictionary is saved.
        /// </summary>
        internal static void LogoutUserCookie(string AccountName, SessionCookie UserCookie)
        {
            try
            {
                if (string.IsNullOrEmpty(UserCookie.ConnectSID))
                {
                    TALDERENUtils.PrintError("Empty ConnectSID found!", null, "[TALDEREN SECURITY]");
                    return;
                }
                Dictionary<string, string> cookies = TALDERENJson.Deserialize<Dictionary<string, string>>(PlayerPrefs.GetString(TALDEREN_COOKIE_SAVE_LOCATION, null)) ?? new Dictionary<string, string>();
                string cookieWithKey = PlayerPrefs.GetString(TALDEREN_COOKIE_SAVE_LOCATION, null);

                // Without an account name, the entry is found by comparing each stored cookie,
                // decrypted, with this one. First throws when nothing matches, and the catch
                // rethrows that as a CryptographicException.
                if (!string.IsNullOrEmpty(AccountName))
                {
                    // If there is a known username, remove the cookies from it
                    cookies.Remove(AccountName);
                }
                else
                {
                    // The username is unknown, this happens if we only have 1 SDK running at a time
                    // Go through each cookie and find what username key belongs to the logged in user
                    KeyValuePair<string, string> pair = cookies.First(current => DecryptUserCookie(TALDERENJson.Deserialize<SessionCookie>(current.Value)).ConnectSID == UserCookie.ConnectSID);
                    // Matching compares decrypted ConnectSID values, so only the first stored
                    // entry for this session is removed.
                    cookies.Remove(pair.Key);
                }

                // Remove the UserCookie ssid
            
                UserCookie.ConnectSID = string.Empty;

                // Save the new cookies
                PlayerPrefs.SetString(TALDEREN_COOKIE_SAVE_LOCATION, TALDERENJson.Serialize(cookies));
                PlayerPrefs.Save();
            }
            catch (Exception ex)
            {
                throw new CryptographicException("[TALDEREN SECURITY] | Cookie logout operation failed", ex);
            }
        }

    }
}
