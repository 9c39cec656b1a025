using System.Security.Cryptography;
using System;

internal static class SecretStringGenerator
{
    /// <summary>
    /// Returns 10 characters from the base-64 alphabet with '/' and '+' mapped to '0' and '1'. This
    /// makes those digits twice as likely and gives a little under 60 bits of entropy. Example: 9
    /// bytes give 12 characters with no padding, and the first 10 are kept.
    /// </summary>
    public static string GenerateSecretString()
    {
        // Generate 9 random bytes, which convert to 12 base-64 characters, which will be cropped to 10
        var entropyData = new byte[9];
        using (var random = RandomNumberGenerator.Create())
            random.GetBytes(entropyData);

        // 10 random characters with '/' and '+' replaced
        return Convert.ToBase64String(entropyData).Substring(0, 10).Replace('/', '0').Replace('+', '1');
    }
}
