using RalviRio.Common;
using RalviRio.Core;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Wraps RSACryptoServiceProvider to sign and verify with SHA-256, and to export the public key
/// with a SHA-256 hash of its text.
/// </summary>
internal sealed class RsaSigner2 : IDisposable
{
	/// <summary>
	/// Hash algorithm to be used for RSA signature.
	/// </summary>
	private const string SignatureHashAlgorithm = "SHA256";

	private RSACryptoServiceProvider rsa;
	public RsaSigner2()
	{
		// Creates a new key pair. Loading a public key replaces it with public-only parameters,
		// and after that Sign throws because no private key is present.
		rsa = new RSACryptoServiceProvider();
	}

	public void LoadPublicKeyFile(string filename)
	{
		if (!File.Exists(filename))
		{
			throw new FileNotFoundException("File containing public key could not be found.", filename);
		}

		var pubKey = new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo();
		pubKey.Load(filename);

		// Replaces whatever key the provider held before.
		rsa.ImportParameters(pubKey.GetRSAParameters());
	}

	public void LoadPublicKey(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			throw new ArgumentException("No public key information found.", "data");
		}

		var pubKeyInfo = new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo();
		using (var stream = StreamUtil.GetAsStream(data))
		{
			pubKeyInfo.Load(stream);
		}

		this.rsa.ImportParameters(pubKeyInfo.GetRSAParameters());
	}

	/// <summary>
	/// Creates SHA256 hash from given string.
	/// </summary>
	/// <param name="data">String to be hashed.</param>
	/// <returns>SHA256 hash as a hexadecimal string.</returns>
	private string GetHash(string data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (var hashAlg = SHA256.Create())
		{
			// Lower-case hex, two characters per byte, so a SHA-256 hash gives 64 characters.
			return string.Concat(hashAlg
				.ComputeHash(Encoding.UTF8.GetBytes(data))
				.Select(b => b.ToString("x2"))
				.ToArray());
		}
	}

	/// <summary>
	/// String representation of public key.
	/// </summary>
	private string GetPublicKeyAsString()
	{
		var pubKeyInfo = new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(rsa.ExportParameters(false));
		using (var stream = new MemoryStream())
		{
			pubKeyInfo.Save(stream);

			// Rewind after Save so the whole key text is read from the start.
			stream.Seek(0, SeekOrigin.Begin);
			return Encoding.UTF8.GetString(StreamUtil.ToByteArray(stream));
		}
	}

	/// <summary>
	/// Returns public key's SHA256 hash.
	/// </summary>
	public string GetPublicKeyHash()
	{
		return this.GetHash(this.GetPublicKeyAsString());
	}

	/// <summary>
	/// Exports RSA public key and its SHA256 hash.
	/// </summary>
	public void ExportPublicKey(out string publicKey, out string hash)
	{
		// Export public key
		publicKey = this.GetPublicKeyAsString();
		// Hashes the same UTF-8 text as GetPublicKeyHash, so both give the same value for the same
		// key.
		hash = this.GetHash(publicKey);
	}

	public void ExportPublicKeyToFile(string filename, out string hash)
	{
		ExportPublicKey(out var pubKey, out hash);
		FileHelper.WriteBytesToFile(filename, Encoding.UTF8.GetBytes(pubKey));
	}

	/// <summary>
	/// Sign the data with RSA key.
	/// </summary>
	public byte[] Sign(byte[] data)
	{
		return rsa.SignData(data, SignatureHashAlgorithm);
	}

	/// <summary>
	/// Sign the data with RSA key and saves signature to file.
	/// </summary>
	public void SignAndSaveSignature(byte[] data, string filename)
	{
		byte[] signature = Sign(data);

		FileHelper.WriteBytesToFile(filename, signature);
	}

	/// <summary>
	/// Verifies data with signature.
	/// </summary>
	/// <param name="data">Data to be verified.</param>
	/// <param name="signature">Expected signature.</param>
	/// <returns>True if signature is valid, otherwise false.</returns>
	public bool Verify(byte[] data, byte[] signature)
	{
		// Returns false on a mismatch instead of throwing.
		return rsa.VerifyData(data, SignatureHashAlgorithm, signature);
	}

	/// <summary>
	/// Verifies data with signature.
	/// </summary>
	/// <param name="dataFilename">File with stored data.</param>
	/// <param name="signatureFilename">File with stored signature.</param>
	/// <returns>True if signature is valid, otherwise false.</returns>
	public bool Verify(string dataFilename, string signatureFilename)
	{
		if (!File.Exists(dataFilename))
		{
			throw new FileNotFoundException("Data file to be verified not found.", dataFilename);
		}
		if (!File.Exists(signatureFilename))
		{
			throw new FileNotFoundException("Signature file not found", signatureFilename);
		}

		// Both files are read fully into memory.
		return Verify(File.ReadAllBytes(dataFilename), File.ReadAllBytes(signatureFilename));
	}

	#region IDisposable Members

	public void Dispose()
	{
		// Clear releases the key before the provider is disposed.
		rsa.Clear();
		rsa.Dispose();
	}

	#endregion
}
