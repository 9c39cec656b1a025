/*
 * Turns strings into Base64 ciphertext and back. CryptAES and DecryptAES pass the UTF-8 bytes of
 * text and key to CryptoProvider.DpapiProtector, so CryptAES output decrypts with DecryptAES under
 * the same key. The two legacy methods only decrypt: they derive a 32-byte key from the key string
 * with PasswordDeriveBytes and a salt read from the start of the ciphertext, then read the rest
 * through LegacyDecryptStream.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

#pragma warning disable CS0612
internal static class StringCipher
{
    public static string CryptAES(string str, string key)
    {
        // The key is checked before str, so with both invalid the key error is raised.
        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentException("The key must not be empty.", "key"); ;
        }

        if (str == null)
        {
            throw new ArgumentNullException("str");
        }

        byte[] clearBytes = Encoding.UTF8.GetBytes(str);
        var aesKey = Encoding.UTF8.GetBytes(key);

        return Convert.ToBase64String(CryptoProvider.DpapiProtector.EncryptAES(aesKey, clearBytes));
    }

    public static string DecryptAES(string str, string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentException("The key must not be empty.", "key");
        }

        if (str == null)
        {
            throw new ArgumentNullException("str");
        }

        // Input that is not valid Base64 throws a FormatException here.
        byte[] cipherBytes = Convert.FromBase64String(str);
        var aesKey = Encoding.UTF8.GetBytes(key);

        return Encoding.UTF8.GetString(CryptoProvider.DpapiProtector.DecryptAES(aesKey, cipherBytes));
    }

    public static string LegacyDecrypt(string str, string key)
    {
        // Null or empty input returns null instead of throwing.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        // Layout: bytes 0 to 15 are the salt, 16 to 31 the IV, and the ciphertext starts at 32;
        // input shorter than 32 bytes throws during the copies.
        byte[] cipherBytes = Convert.FromBase64String(str);

        // Get the salt
        byte[] salt = new byte[16];
        Array.Copy(cipherBytes, salt, 16);

        // Create the password, and generate the Key and IV
        PasswordDeriveBytes pdb = new PasswordDeriveBytes(key, salt);

        byte[] aesKey = pdb.GetBytes(32);
        byte[] aesIV = new byte[16];
        Array.Copy(cipherBytes, 16, aesIV, 0, 16);

        using (MemoryStream memoryStream = new MemoryStream(cipherBytes, 32, cipherBytes.Length - 32))
        using (LegacyDecryptStream cryptoStream = new LegacyDecryptStream(memoryStream, aesKey, aesIV, CryptoStreamMode.Read, null))
        using (StreamReader streamReader = new StreamReader(cryptoStream, System.Text.Encoding.Unicode))
        {
            // The plaintext is decoded as UTF-16 (Encoding.Unicode), unlike the UTF-8 used by
            // LegacyDecryptShort.
            return streamReader.ReadToEnd();
        }
    }

    /// <summary>
    /// Layout: byte 0 is a one-byte salt, byte 1 is repeated to fill the 16-byte IV, and the
    /// ciphertext starts at byte 2; input starting 0x05 0x07 gives salt {0x05} and an IV of sixteen
    /// 0x07 bytes.
    /// </summary>
    public static string LegacyDecryptShort(string str, string key)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        byte[] cipherBytes = Convert.FromBase64String(str);

        // Get the salt
        byte[] salt = new byte[1];
        salt[0] = cipherBytes[0];
        
        // Create the password, and generate the Key and IV
        PasswordDeriveBytes pdb = new PasswordDeriveBytes(key, salt);
        
        byte[] aesKey = pdb.GetBytes(32);
        byte[] aesIV = new byte[16];
        for (int i = 0; i < aesIV.Length; i++)
        {
            aesIV[i] = cipherBytes[1];
        }

        using (MemoryStream memoryStream = new MemoryStream(cipherBytes, 2, cipherBytes.Length - 2))
        using (LegacyDecryptStream cryptoStream = new LegacyDecryptStream(memoryStream, aesKey, aesIV, CryptoStreamMode.Read, null))
        using (StreamReader streamReader = new StreamReader(cryptoStream, System.Text.Encoding.UTF8))
        {
            return streamReader.ReadToEnd();
        }
    }
}
#pragma warning restore CS0612
