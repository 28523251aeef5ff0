/*
 * Turns a string into Base64 ciphertext and back, using Rijndael in CBC mode with a key derived
 * from a passphrase. Both methods derive the key and IV the same way, so a value round-trips only
 * when Decrypt gets the same passphrase that Encrypt used.
 */
namespace ZenroTra
{
    #region USing Directives

    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Runtime.CompilerServices;

    #endregion USing Directives

    public static class StringCipher
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encrypt(string plainText, string passPhrase)
        {
            // These bytes are passed to CreateEncryptor as the IV. With the default 128-bit block
            // size the IV must be 16 bytes, and Decrypt must build the same bytes.
            byte[] saltStringBytes = Encoding.UTF8.GetBytes("IV_PLACEHOLDER16");

            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            // With a null salt, PasswordDeriveBytes yields the same 32-byte (256-bit) key for the
            // same passphrase, which is what lets Decrypt rebuild it.
            var key = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = key.GetBytes(256 / 8);
            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, saltStringBytes);
            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // FlushFinalBlock writes the padded last block, so reading memoryStream before
                    // this call would miss it. Example: 5 plaintext bytes become one 16-byte
                    // cipher block, which is 24 Base64 characters.
                    cryptoStream.FlushFinalBlock();

                    byte[] cipherTextBytes = memoryStream.ToArray();
                    memoryStream.Close();
                    cryptoStream.Close();

                    return Convert.ToBase64String(cipherTextBytes);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] saltStringBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            var key = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = key.GetBytes(256 / 8);
            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, saltStringBytes);
            using (var memoryStream = new MemoryStream(cipherTextBytes))
            {
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    // Padding only adds bytes, so the decrypted text is never longer than the
                    // ciphertext and a buffer of that length is enough; decryptedByteCount trims
                    // the unused tail.
                    var plainTextBytes = new byte[cipherTextBytes.Length];
                    int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                    memoryStream.Close();
                    cryptoStream.Close();
                    return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                }
            }
        }
    }
} // Namespace
