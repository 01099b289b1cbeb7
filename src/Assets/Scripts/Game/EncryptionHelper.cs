/*
 * Encrypts text with AES under a key derived from a passphrase and returns Base64 of the IV
 * followed by the ciphertext. Decrypt reverses this by reading the IV back from the front, so both
 * calls need the same passphrase.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts text with a passphrase (AES, a key derived from the passphrase, a random IV in front), as Base64.
/// </summary>
public static class EncryptionHelper
{
    private static readonly byte[] Salt = Encoding.UTF8.GetBytes("Wobo.GameState");

    private static Aes CreateAes(string pass)
    {
        var aes = Aes.Create();
        // PBKDF2 with SHA-256 and 10000 iterations yields 32 bytes, an AES-256 key, and the same
        // passphrase always yields the same key.
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(pass, Salt, 10000, HashAlgorithmName.SHA256, 32);
        return aes;
    }

    public static string Encrypt(string data, string pass)
    {
        using (var aes = CreateAes(pass))
        using (var output = new MemoryStream())
        {
            output.Write(aes.IV, 0, aes.IV.Length);
            using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                crypto.Write(bytes, 0, bytes.Length);
            }
            // Read only after the CryptoStream's using block has ended, because disposing it
            // writes the final padded block into output.
            return Convert.ToBase64String(output.ToArray());
        }
    }

    public static string Decrypt(string data, string pass)
    {
        var bytes = Convert.FromBase64String(data);
        using (var aes = CreateAes(pass))
        {
            // BlockSize is 128 bits, so the first 16 bytes of the decoded data are the IV and the
            // rest is ciphertext.
            var iv = new byte[aes.BlockSize / 8];
            Array.Copy(bytes, iv, iv.Length);
            aes.IV = iv;
            using (var input = new MemoryStream(bytes, iv.Length, bytes.Length - iv.Length))
            using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
            using (var reader = new StreamReader(crypto, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
