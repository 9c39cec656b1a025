/*
 * A string map that can be signed and verified with RSA. The signature covers a canonical text of
 * every other entry and is stored under the "Signature" key. ToString and FromString give a "key:
 * value" line format, and a round trip through them keeps the signed content intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

// ReSharper disable once CheckNamespace
internal class SignedDictionary : Dictionary<string, string>, IComparer<string>
{
    public void Sign(string privateAndPublicKey)
    {
        // Replaces any earlier signature; any later Set or Remove invalidates it.
        this["Signature"] = RsaSigner.Sign(InternalGetData(), privateAndPublicKey);
    }

    public bool Verify(string publicKey)
    {
        string signatureBase64;
        if (!TryGetValue("Signature", out signatureBase64)) return false;
        if (string.IsNullOrEmpty(signatureBase64)) return false;

        try
        {
            return RsaSigner.Verify(InternalGetData(), signatureBase64, publicKey);
        }
        catch (Exception)
        {
            // Any exception raised while verifying is reported as a failed check.
            return false;
        }
    }

    private string InternalGetData()
    {
        System.Collections.Generic.List<string> keys = new List<string>(Keys);
        keys.Remove("Signature");
        // Ordinal sorting makes the canonical text independent of insertion order and culture.
        keys.Sort(this);

        StringBuilder sb = new StringBuilder();
        foreach (string key in keys)
        {
            // Values are trimmed and null becomes empty, so surrounding whitespace does not affect
            // the signature.
            sb.Append(key + ": " + (this[key] ?? string.Empty).Trim() + "\r\n");
        }
        return sb.ToString();
    }

    int IComparer<string>.Compare(string x, string y)
    {
        return String.Compare(x, y, StringComparison.Ordinal);
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // Uses dictionary order, not the sorted canonical form, so this text is not what gets
        // signed.
        foreach (string key in Keys)
        {
            sb.AppendLine(key + ": " + (this[key] ?? string.Empty).Trim());
        }
        return sb.ToString();
    }

    public void FromString(string str)
    {
        Clear();
        if (str == null) return;

        foreach (string line in str.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int index = line.IndexOf(':');
            if (index == -1) continue;
            // Splits at the first colon, so values may contain colons; lines without a colon are
            // skipped, and a later duplicate key overwrites an earlier one.
            this[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
        }
    }

    public string Get(string key, string defaultValue)
    {
        if (!ContainsKey(key)) return defaultValue;
        return this[key];
    }

    public void Set(string key, string value)
    {
        if (value == null)
        {
            Remove(key);
        }
        else
        {
            this[key] = value;
        }
    }
}
