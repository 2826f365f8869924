using System.Security.Cryptography;
using System.Text;

namespace DalroDex.Core.Cryptography;

/// <summary>
/// AES-256 in CBC mode with zero padding, for the Hash of HashDTO. The key is the SHA-256 of the
/// key string, and the Base64 text holds a random IV followed by the cipher text. Decrypt leaves
/// the zero padding at the end of the text.
/// </summary>
public static class Aes
{
    public static string Encrypt(string plainText, string key)
    {
        using var aes = Create(key);
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV, PaddingMode.Zeros);
        return Convert.ToBase64String([.. aes.IV, .. cipher]);
    }

    public static string Decrypt(string cipherText, string key)
    {
        var data = Convert.FromBase64String(cipherText);
        using var aes = Create(key);
        var plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16), PaddingMode.Zeros);
        return Encoding.UTF8.GetString(plain);
    }

    private static System.Security.Cryptography.Aes Create(string key)
    {
        var aes = System.Security.Cryptography.Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return aes;
    }
}
