/*
 * Encrypts text with AES under a key taken from the ASCII bytes of a password, and reverses it.
 * EncryptKey puts a fresh random IV in front of the ciphertext and Base64-encodes the whole.
 * DecryptKey splits the first 16 bytes back off as the IV, so only output from EncryptKey with the
 * same password round-trips. Both report internal failures by printing a message and returning
 * empty text rather than throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LANMERIA.Encryptation
{
    internal static class QUDOAESEncrypt
    {
        internal static string DecryptKey(string encryptedData, string password)
        {
            // This runs outside the try, so text that is not valid Base64 throws FormatException
            // to the caller, while empty text gives an empty array.
            byte[] cipherData = Convert.FromBase64String(encryptedData);

            // Extract IV from cipherData
            byte[] iv = cipherData.Take(16).ToArray();
            // Example: a 5-byte plaintext pads to one 16-byte block, so the decoded data is 32
            // bytes, split here into 16 and 16.
            byte[] cipherDataWithoutIV = cipherData.Skip(16).ToArray();

            try
            {
                using (var aesAlg = Aes.Create())
                {
                    // The ASCII byte count must be a valid AES key size of 16, 24 or 32; otherwise
                    // this throws and the catch returns empty text.
                    aesAlg.Key = Encoding.ASCII.GetBytes(password);
                    aesAlg.IV = iv;

                    var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                    return DecryptStringFromBytes(cipherDataWithoutIV, decryptor);
                }
            }
            catch (Exception )
            {
                TALDERENUtils.Print($"Failed to decrypt the cookie.", null, "[TALDEREN SECURITY]");
                return "";
            }
        }
        internal static string EncryptKey(string plainText, string password)
        {
            try
            {
                byte[] encrypted;

                using (var aesAlg = Aes.Create())
                {
                    aesAlg.Key = Encoding.ASCII.GetBytes(password);

                    // Generate a random IV (Initialization Vector)
                    aesAlg.GenerateIV();

                    var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                    encrypted = EncryptStringToBytes(plainText, encryptor);
                    encrypted = aesAlg.IV.Concat(encrypted).ToArray();
                }

                return Convert.ToBase64String(encrypted);
            }
            catch (Exception )
            {
                TALDERENUtils.Print($"Failed to encrypt the cookie.", null, "[TALDEREN SECURITY]");
                return "";
            }
        }

        private static byte[] EncryptStringToBytes(string plainText, ICryptoTransform cryptoTransform)
        {
            using (var msEncrypt = new MemoryStream())
            {
                using (var csEncrypt = new CryptoStream(msEncrypt, cryptoTransform, CryptoStreamMode.Write))
                {
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    // This is reached after the writer is disposed, which flushes the final padded
                    // block through the crypto stream; MemoryStream.ToArray still works once the
                    // stream is closed.
                    return msEncrypt.ToArray();
                }
            }
        }

        private static string DecryptStringFromBytes(byte[] cipherText, ICryptoTransform cryptoTransform)
        {
            using (var msDecrypt = new MemoryStream(cipherText))
            {
                using (var csDecrypt = new CryptoStream(msDecrypt, cryptoTransform, CryptoStreamMode.Read))
                {
                    using (var srDecrypt = new StreamReader(csDecrypt))
                    {
                        return srDecrypt.ReadToEnd();
                    }
                }
            }
        }
    }
}
