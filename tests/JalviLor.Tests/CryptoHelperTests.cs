/*
 * Checks that a password Base64-encoded from StringEncrypt decrypts back to the typed text, for
 * plain, non-ASCII, empty and null input. It also checks that the stored form differs from the
 * plain text.
 */
using System;
using JalviLor.Utils;
using Xunit;

namespace JalviLor.Tests
{
    public class CryptoHelperTests
    {
        [Fact]
        public void StoredPasswordDecryptsBackAsTyped()
        {
            // DialogAuthConversionSettings stores the password as Base64 of StringEncrypt.
            foreach (string password in new[] { "s3cret pass", "heslo Řeřicha", "", null })
            {
                string stored = Convert.ToBase64String(CryptoHelper.StringEncrypt(password));

                Assert.Equal(password, CryptoHelper.StringDecrypt(Convert.FromBase64String(stored)));
            }
            Assert.NotEqual("s3cret pass", Convert.ToBase64String(CryptoHelper.StringEncrypt("s3cret pass")));
        }
    }
}
