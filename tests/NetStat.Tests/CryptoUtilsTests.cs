/*
 * Checks both password paths of CryptoUtils. PBKDF2 hashes accept only the exact password.
 * Windows-account encryption round-trips device passwords, turns null into empty text and refuses
 * text it did not produce.
 */
using NetStat.Helpers;
using System;
using Xunit;

namespace NetStat.Tests
{
    public class CryptoUtilsTests
    {
        [Fact]
        public void StoredHashAcceptsOnlyItsOwnPassword()
        {
            string stored = CryptoUtils.CreatePBKDF2Hash("system");

            Assert.True(CryptoUtils.validatePassword("system", stored));
            Assert.False(CryptoUtils.validatePassword("System", stored));
            // Each hash draws a fresh salt, so hashing the same password twice gives different
            // stored text.
            Assert.NotEqual(stored, CryptoUtils.CreatePBKDF2Hash("system"));
        }

        [Theory]
        [InlineData("camPass1")]
        [InlineData("")]
        public void DevicePasswordRoundTrips(string password)
        {
            string encrypted = CryptoUtils.EncryptWithWindowsAcc(password);

            Assert.NotEqual(password, encrypted);
            Assert.Equal(password, CryptoUtils.DecryptWithWindowsAcc(encrypted));
        }

        [Fact]
        public void NullDevicePasswordIsSavedAsEmpty()
        {
            Assert.Equal("", CryptoUtils.DecryptWithWindowsAcc(CryptoUtils.EncryptWithWindowsAcc(null)));
        }

        [Theory]
        [InlineData("plain text")]
        [InlineData("AAAAAAAAAAAAAAAA")]
        public void DecryptingForeignTextThrows(string stored)
        {
            // ThrowsAny is used because bad base64 and failed unprotection raise different
            // exception types.
            Assert.ThrowsAny<Exception>(() => CryptoUtils.DecryptWithWindowsAcc(stored));
        }
    }
}
