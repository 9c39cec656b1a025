/*
 * Token that lets a device skip MFA for a user, stored as UTF-8 JSON of its version, user ID and
 * UTC issue time. Validate parses such bytes and accepts them only if the version and user match
 * and the token is within the configured lifetime. The token must also not predate the user's
 * latest MFA initialization. Any parse or validation exception is logged and the token is treated
 * as invalid.
 */
using System;
using System.IO.Compression;
using System.Security.Authentication;
using System.Security.Principal;
using RalviRio.Common.Interfaces;
using RalviRio.Core;

internal sealed class TrustedDeviceToken
{
    public int Version { get; set; }
    public int UserId { get; set; }
    public System.DateTime IssuedAt { get; set; }

    public TrustedDeviceToken(int userId)
    {
        Version = MSConstants.TrustedDeviceTokenVersion;
        UserId = userId;
        IssuedAt = System.DateTime.UtcNow;
    }

    private bool ValidateInternal(int userId, System.DateTime? mfaInitializationTime)
    {
        if (Version != MSConstants.TrustedDeviceTokenVersion)
        {
            return false;
        }
        if (UserId != userId)
        {
            return false;
        }
        // When mfaInitializationTime is null, the lifted comparison is false, so this check is
        // skipped.
        if (IssuedAt < mfaInitializationTime)
        {
            // user performed an MFA initialization after this token was issued
            return false;
        }
        if (IssuedAt < System.DateTime.UtcNow.AddDays(-MSConstants.TrustedDeviceTokenLifetimeInDays))
        {
            // token expired
            return false;
        }
        return true;
    }

    public byte[] Serialize()
    {
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(this);
        return System.Text.Encoding.UTF8.GetBytes(json);
    }

    public static bool Validate(byte[] serializedTrustedDeviceTokenBytes, int userId, System.DateTime? mfaInitializationTime)
    {
        try
        {
            string s = System.Text.Encoding.UTF8.GetString(serializedTrustedDeviceTokenBytes);
            var t = Newtonsoft.Json.JsonConvert.DeserializeObject<TrustedDeviceToken>(s);
            return t.ValidateInternal(userId, mfaInitializationTime);
        }
        catch (Exception e)
        {
            DebugLog.Exception(e);
            return false;
        }
    }
}
