using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace NetStat.Helpers
{
    /// <summary>
    /// Account passwords are stored as salted PBKDF2 hashes in the form "iterations:salt:hash"
    /// (both in base64). Device passwords must be read back, so they are encrypted for the current
    /// Windows account instead.
    /// </summary>
    class CryptoUtils
    {
        private const int SaltBytes = 24;
        private const int HashBytes = 24;
        private const int Iterations = 10000;

        public static string CreatePBKDF2Hash(string password)
        {
            byte[] salt = new byte[SaltBytes];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(salt);
            }

            byte[] hash = PBKDF2(password, salt, Iterations, HashBytes);
            return Iterations + ":" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Hashes the password with the salt and iteration count of the stored hash and compares
        /// the two.
        /// </summary>
        public static bool validatePassword(string password, string correctHash)
        {
            string[] parts = correctHash.Split(':');
            byte[] salt = Convert.FromBase64String(parts[1]);
            byte[] hash = Convert.FromBase64String(parts[2]);
            return PBKDF2(password, salt, int.Parse(parts[0]), hash.Length).SequenceEqual(hash);
        }

        /// <summary>
        /// Null is encrypted as the empty text, so a device without a password can still be saved.
        /// </summary>
        public static string EncryptWithWindowsAcc(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? "");
            return Convert.ToBase64String(ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Throws when the text is not the output of EncryptWithWindowsAcc for this account.
        /// </summary>
        public static string DecryptWithWindowsAcc(string encrypted)
        {
            byte[] data = Convert.FromBase64String(encrypted);
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
        }

        private static byte[] PBKDF2(string password, byte[] salt, int iterations, int outputBytes)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
            {
                return pbkdf2.GetBytes(outputBytes);
            }
        }
    }
}
