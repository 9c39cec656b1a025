/*
 * Static helpers for key material: random byte arrays, PBKDF2 key derivation, reading a thumbprint
 * from Base64-encoded certificate data, and exporting a certificate's private key as Base64 PKCS#8
 * text through Rebex.
 */
using RalviRio.Core;
using Rebex.Security;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal static class CryptoHelper
{
	/// <summary>
	/// Key size used by XtsStreamDefaultSettings, which builds a new XtsSettings object on every
	/// get, so a caller can change its copy without affecting others.
	/// </summary>
	public const int XtsStreamDefaultKeySize = 256;
	public static XtsSettings XtsStreamDefaultSettings {
		get {
			return new XtsSettings()
			{
				KeySize = XtsStreamDefaultKeySize
			};
		}
	}

	public static byte[] GetRandomBytes(int length)
	{
		var result = new byte[length];
		using (var generator = new RNGCryptoServiceProvider())
		{
			generator.GetBytes(result);
		}

		return result;
	}

	public static byte[] GetDerivedKey(byte[] key, byte[] salt, int keyLength)
	{
		if (salt == null)
		{
			throw new ArgumentNullException(nameof(salt));
		}

		if (salt.Length < 8)
		{
			throw new ArgumentOutOfRangeException(nameof(salt));
		}

		if (key == null)
		{
			throw new ArgumentNullException(nameof(key));
		}

		// The iteration count is fixed at 1000, so the same key, salt and length always give the
		// same bytes, and changing the count changes every derived key.
		var derivedKeyGenerator = new Rfc2898DeriveBytes(key, salt, 1000);
		return derivedKeyGenerator.GetBytes(keyLength);
	}

	public static string GetThumbprint(string certificateBase64, string password)
	{
		var cert = new X509Certificate2(Convert.FromBase64String(certificateBase64), password);
		return cert.Thumbprint;
	}

	public static string ExportPrivateKeyFromCertificate(X509Certificate2 certificate, string password = null)
	{
		using (var stream = new MSMemoryStream())
		{
			var rebexCertificate = (Rebex.Security.Certificates.Certificate)(X509Certificate)certificate;
			rebexCertificate.SavePrivateKey(stream, password, Rebex.Security.Cryptography.Pkcs.PrivateKeyFormat.Base64Pkcs8, true);
			// Rewind after writing, or the reader starts at the end and returns an empty string.
			stream.Seek(0, System.IO.SeekOrigin.Begin);

			using (var streamReader = new System.IO.StreamReader(stream))
			{
				return streamReader.ReadToEnd();
			}
		}
	}
}
