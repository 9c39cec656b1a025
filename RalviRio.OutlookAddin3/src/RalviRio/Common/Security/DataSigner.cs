/*
 * Wraps one RSA provider that holds a key loaded from a file or an embedded resource, and uses it
 * to sign bytes, verify signatures, and export the public key with a SHA-256 fingerprint. The
 * exported key text is rebuilt from the provider's current public parameters, and the fingerprint
 * is hashed over that same text, so both follow whichever key was imported last. Until a key is
 * imported, the provider works with the key it was constructed with. Dispose clears and releases
 * the provider.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Rebex.Security.Cryptography.Pkcs;
using RalviRio.Core;

namespace RalviRio.Common.Security
{
	public sealed class DataSigner : IDisposable
	{
		/// <summary>
		/// The only key state; every method reads it or replaces its key, and Dispose clears it.
		/// </summary>
		private RSACryptoServiceProvider rsaProvider;

		public DataSigner()
		{
			this.rsaProvider = new RSACryptoServiceProvider();
		}

		/// <summary>
		/// Loads the RSA public key from a file
		/// </summary>
		/// <param name="path">Path to the key file</param>
		public void LoadPublicKeyFromFile(string path)
		{
			if (!File.Exists(path))
			{
				throw new FileNotFoundException(StringTable.Get(35219), path);
			}
			PublicKeyInfo publicKeyInfo = new PublicKeyInfo();
			publicKeyInfo.Load(path);
			// Replaces the provider's key with the file's public parameters, so later exports,
			// fingerprints and verification all use this key.
			rsaProvider.ImportParameters(publicKeyInfo.GetRSAParameters());
		}

		public void LoadPublicKeyFromResourceFile(string assemblyResourceName)
		{
			if (string.IsNullOrEmpty(assemblyResourceName))
			{
				throw new ArgumentException(StringTable.Get(35284), StringTable.Get(26072));
			}
			PublicKeyInfo publicKeyInfo = new PublicKeyInfo();
			using (Stream stream = ResourceHelper.OpenManifestStream(assemblyResourceName))
			{
				publicKeyInfo.Load(stream);
			}
			// The stream is closed before import, since the parameters are already parsed into
			// publicKeyInfo.
			rsaProvider.ImportParameters(publicKeyInfo.GetRSAParameters());
		}

		private string CalculatePublicKeyFingerprint(string publicKeyPEM)
		{
			if (publicKeyPEM == null)
			{
				throw new ArgumentNullException(StringTable.Get(26072));
			}
			using (SHA256 sHA = SHA256.Create())
			{
				// Each digest byte is formatted with the same string-table format, and the pieces
				// are joined with no separator.
				return string.Concat(sHA.ComputeHash(Encoding.UTF8.GetBytes(publicKeyPEM)).Select((byte x) => x.ToString(StringTable.Get(8936))).ToArray());
			}
		}

		private string GetPublicKeyPEMBase64()
		{
			PublicKeyInfo publicKeyInfo = new PublicKeyInfo(rsaProvider.ExportParameters(includePrivateParameters: false));
			using (MemoryStream memoryStream = new MemoryStream())
			{
				publicKeyInfo.Save(memoryStream);
				// Rewinds after Save so reading starts at the first written byte rather than at
				// the end.
				memoryStream.Seek(0L, SeekOrigin.Begin);
				return Encoding.UTF8.GetString(ResourceHelper.ReadToEnd(memoryStream));
			}
		}

		public string GetFingerprint()
		{
			return CalculatePublicKeyFingerprint(GetPublicKeyPEMBase64());
		}

		public void GetPublicKeyInfo(out string publicKeyPEMBase64, out string fingerprint)
		{
			publicKeyPEMBase64 = GetPublicKeyPEMBase64();
			// Hashes the exact text returned above, so the fingerprint always matches the exported
			// key.
			fingerprint = CalculatePublicKeyFingerprint(publicKeyPEMBase64);
		}

		public void SavePublicKeyInfo(string path, out string fingerprint)
		{
			string text;
			GetPublicKeyInfo(out text, out fingerprint);
			FileHelper.WriteAllBytes(path, Encoding.UTF8.GetBytes(text));
		}

		public byte[] SignData(byte[] data)
		{
			return rsaProvider.SignData(data, (object)StringTable.Get(35329));
		}

		public void SignData(byte[] data, string outputFile)
		{
			byte[] val = SignData(data);
			FileHelper.WriteAllBytes(outputFile, val);
		}

		public bool VerifySignedData(byte[] data, byte[] sig)
		{
			return rsaProvider.VerifyData(data, (object)StringTable.Get(35329), sig);
		}

		public bool VerifySignedData(string dataFilePath, string sigFilePath)
		{
			if (!File.Exists(dataFilePath))
			{
				throw new FileNotFoundException(StringTable.Get(35338), dataFilePath);
			}
			if (!File.Exists(sigFilePath))
			{
				throw new FileNotFoundException(StringTable.Get(35387), sigFilePath);
			}
			// Reads both files fully into memory before checking the signature against the current
			// key.
			return VerifySignedData(File.ReadAllBytes(dataFilePath), File.ReadAllBytes(sigFilePath));
		}

		public void Dispose()
		{
			rsaProvider.Clear();
			rsaProvider.Dispose();
		}
	}
}
