/*
 * Builds 32-character passwords from a fixed 94-character alphabet using a cryptographic random
 * generator, drawing a whole new password until PasswordPolicy.CheckPassword reports None for the
 * given user name.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using RalviRio.Common.Validations;


internal static class PasswordGenerator
{
    private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();
    private static readonly int passwordLength = 32;
    private static readonly char[] pwdCharArray =
        "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789`~!@#$%^&*()-_=+[]{}\\|;:'\",<.>/?".ToCharArray();

    public static string Generate(string userName)
    {
        // Fails at once if the fixed length is below the policy minimum.
        if (passwordLength < PasswordPolicy.MinimumLength)
        {
            throw new InvalidOperationException("Length of generated password shorter than MinimumLength.");
        }

        var stringBuilder = new StringBuilder(passwordLength);
        string value;
        do
        {
            stringBuilder.Clear();
            for (int i = 1; i <= passwordLength; i++)
            {
                int pwdIndex = NextIndex(pwdCharArray.Length);
                stringBuilder.Append(pwdCharArray[pwdIndex]);
            }
            value = stringBuilder.ToString();
        }
        while (PasswordPolicy.CheckPassword(value, userName) != PasswordPolicy.PasswordCheckResult.None);
        return value;
    }

    private static int NextIndex(int maxValue)
    {
        var buffer = new byte[4];
        // Rejection sampling keeps the modulo uniform: for 94 characters, uint.MaxValue % 94 is
        // 41, so limit is 4294967254 and the 42 values from there up are redrawn.
        uint limit = uint.MaxValue - (uint.MaxValue % (uint)maxValue);
        uint value;
        do
        {
            random.GetBytes(buffer);
            value = BitConverter.ToUInt32(buffer, 0);
        }
        while (value >= limit);
        return (int)(value % (uint)maxValue);
    }
}
