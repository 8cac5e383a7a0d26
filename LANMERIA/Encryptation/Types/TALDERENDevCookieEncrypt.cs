/*
 * Keeps a single developer session cookie in Unity PlayerPrefs, together with a remember flag.
 * SaveCookie encrypts the ConnectSID with QUDOAESEncrypt, marks it with a prefix and stores the
 * pair as serialized JSON. CheckForCookie reads the pair back and decrypts only values that carry
 * that prefix. HasSession and DeleteCookie work on the same PlayerPrefs key, where empty text
 * means no session.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LANMERIA.Serializers;
using UnityEngine;

namespace LANMERIA.Encryptation.Types
{
    internal static class TALDERENDevCookieEncrypt
    {
        private static readonly string UserCookieKey = "DEV_COOKIE_KEY16";
        private static readonly string TALDEREN_DEV_COOKIE_SAVE_LOCATION = "TALDEREN_DEV_SESSION_COOKIE";
        /// <summary>
        /// Marks an encrypted ConnectSID, which lets CheckForCookie tell it apart from a value
        /// stored as plain text.
        /// </summary>
        private static readonly string EncryptionPrefix = "ENCv1_";

        internal static void SaveCookie(bool rememberCookie, SessionCookie UserCookie)
        {
            try
            {
                if (string.IsNullOrEmpty(UserCookie.ConnectSID))
                {
                    TALDERENUtils.PrintError("Developer cookie found!", null, "[TALDEREN SECURITY]");
                    return;
                }

                try
                {
                    // EncryptKey returns empty text on its own failures, so the stored value can
                    // then be the prefix alone; CheckForCookie decrypts that to empty text and
                    // still reports Found.
                    UserCookie.ConnectSID = EncryptionPrefix + QUDOAESEncrypt.EncryptKey(UserCookie.ConnectSID, UserCookieKey);
                }
                catch
                {
                    return;
                }

                string cookieWithKey = TALDERENJson.Serialize(new Tuple<bool, SessionCookie>(rememberCookie, UserCookie));
                PlayerPrefs.SetString(TALDEREN_DEV_COOKIE_SAVE_LOCATION, cookieWithKey);
                PlayerPrefs.Save();
            }
            catch (Exception ex)
            {
                // Any failure in serializing or saving reaches the caller as a
                // CryptographicException that wraps the original.
                throw new CryptographicException("[TALDEREN SECURITY] | Dev Cookie save operation failed", ex);
            }
        }

        internal static CookieCheckResult CheckForCookie()
        {
            string cookieWithKey = PlayerPrefs.GetString(TALDEREN_DEV_COOKIE_SAVE_LOCATION, string.Empty);
            SessionCookie UserCookie = new SessionCookie();
            bool RememberCookie = false;

            // A missing key reads back as empty text, which gives Found false with an empty
            // cookie.
            if (!string.IsNullOrEmpty(cookieWithKey))
            {
                var csw = TALDERENJson.Deserialize<Tuple<bool, SessionCookie>>(cookieWithKey);
                RememberCookie = csw.Item1;
                UserCookie = csw.Item2;

                if (UserCookie.ConnectSID.StartsWith(EncryptionPrefix))
                {
                    string encData = UserCookie.ConnectSID.Substring(EncryptionPrefix.Length);
                    string cookie_ssid = "";
                    try
                    {
                         // DecryptKey throws here only for text that is not valid Base64; other
                         // decryption failures come back as empty text.
                         cookie_ssid = QUDOAESEncrypt.DecryptKey(encData, UserCookieKey);
                    }
                    catch
                    {
                        return new CookieCheckResult() { UserCookie = new SessionCookie(), RememberCookie = RememberCookie, Found = false };
                    }

                    UserCookie.ConnectSID = cookie_ssid;
                }

                return new CookieCheckResult() { UserCookie = UserCookie, RememberCookie = RememberCookie, Found = true };
            }

            return new CookieCheckResult() { UserCookie = new SessionCookie(), RememberCookie = RememberCookie, Found = false };
        }
        internal static bool HasSession()
        {
            // Checks only that the stored text is non-empty; it neither parses nor decrypts it.
            return !string.IsNullOrEmpty(PlayerPrefs.GetString(TALDEREN_DEV_COOKIE_SAVE_LOCATION, string.Empty));
        }

        internal static void DeleteCookie()
        {
            PlayerPrefs.SetString(TALDEREN_DEV_COOKIE_SAVE_LOCATION, string.Empty);
            PlayerPrefs.Save();
            return;
        }

        public class CookieCheckResult
        {
            public bool Found { get; set; }
            public SessionCookie UserCookie { get; set; }
            public bool RememberCookie { get; set; }
        }
    }
}
