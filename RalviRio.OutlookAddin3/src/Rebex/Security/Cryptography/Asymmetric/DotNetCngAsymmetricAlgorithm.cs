/*
 * Wraps a CNG-backed elliptic-curve key behind the library's asymmetric algorithm abstraction:
 * ECDsaCng handles signing and ECDiffieHellmanCng handles key agreement. Instances come from
 * TryCreateFrom for existing objects, or from the static GenerateKey, CreateFromPrivateKey and
 * CreateFromPublicKey factories. Each constructor reads the CngKey and resolves its CNG algorithm
 * name into a display name, curve OID and byte key size. Signing goes straight to ECDsa without
 * padding, and key export converts between CNG blobs and PublicKeyInfo/PrivateKeyInfo through
 * ECCngHelper. ECDH agreement is delegated to a nested deriver, and anything not handled here
 * falls back to DotNetAsymmetricAlgorithm.
 */
namespace Rebex.Security.Cryptography.Asymmetric
{
	using Rebex;
	using Rebex.Security.Cryptography;
	using Rebex.Security.Cryptography.Cng;
	using Rebex.Security.Cryptography.Interfaces;
	using Rebex.Security.Cryptography.Pkcs;
    using System;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;

	internal class DotNetCngAsymmetricAlgorithm : DotNetAsymmetricAlgorithm, IKeyMaterialDeriverProvider
	{
		/// <summary>
		/// Only the two CNG types are recognised; any other AsymmetricAlgorithm, including non-CNG
		/// ECDsa or ECDH, yields null so the caller can try another wrapper. ownsAlgorithm is
		/// handed to the base unchanged.
		/// </summary>
		public static DotNetCngAsymmetricAlgorithm TryCreateFrom(AsymmetricAlgorithm asymmetric, bool ownsAlgorithm)
		{
			if (asymmetric is ECDsaCng)
				return new DotNetCngAsymmetricAlgorithm((ECDsaCng)asymmetric, ownsAlgorithm);


			if (asymmetric is ECDiffieHellmanCng)
				return new DotNetCngAsymmetricAlgorithm((ECDiffieHellmanCng)asymmetric, ownsAlgorithm);


			return null;
		}

		private readonly AsymmetricKeyAlgorithmId _algorithmId;

		private readonly string _name;

		private readonly CngKey _key;

		private readonly CngAlgorithm _algorithm;

		private readonly string _curve;

		/// <summary>
		/// Byte length per coordinate for this curve, needed to build ECC public blobs for peer
		/// keys in GetKeyMaterialDeriver.
		/// </summary>
		private readonly int _byteKeySize;

		private DotNetCngAsymmetricAlgorithm(ECDsaCng ecdsa, bool ownsAlgorithm) :
			base(ecdsa, ownsAlgorithm)
		{
			_algorithmId = AsymmetricKeyAlgorithmId.ECDsa;

			_key = ecdsa.Key;
			_algorithm = _key.Algorithm;

			// Construction fails with CryptographicException when the CNG algorithm name is not a
			// known elliptic algorithm, so a constructed instance always has name, curve and size
			// filled in.
			GetInfo(_algorithm.Algorithm, out _name, out _curve, out _byteKeySize);
		}

		private DotNetCngAsymmetricAlgorithm(ECDiffieHellmanCng ecdh, bool ownsAlgorithm) :
			base(ecdh, ownsAlgorithm)
		{
			_algorithmId = AsymmetricKeyAlgorithmId.ECDH;

			_key = ecdh.Key;
			_algorithm = _key.Algorithm;

			GetInfo(_algorithm.Algorithm, out _name, out _curve, out _byteKeySize);
		}

		/// <summary>
		/// Of the lookup's outputs only the display name, curve OID and byte key size are kept; the
		/// rest go into throwaway locals.
		/// </summary>
		private static void GetInfo(string name, out string algorithmName, out string curve, out int byteKeySize)
		{
			// curve-detection
			AsymmetricKeyAlgorithmId _;
			int __, ___;
			HashingAlgorithmId ____;

			if (!Algorithms.TryGetEllipticAlgorithmInfo(name, out algorithmName, out _, out curve, out __, out byteKeySize, out ___, out ____))
				throw new CryptographicException(
					"Unsupported CNG key algorithm: '" + name + "'.");
		}
		public override
		AsymmetricKeyAlgorithmId AlgorithmId
		{
			get { return _algorithmId; }
		}

		public override
		string Name
		{
			get { return _name; }
		}

		public override
		bool IsSupported(SignVerifyParameters signVerifyParameters)
		{
			// ECDsa signs the hash directly, so only the None padding scheme is reported as
			// supported; ECDH instances defer to the base.
			if (_asymmetric is ECDsa)
				return signVerifyParameters.PaddingScheme == SignVerifyPaddingScheme.None;

			return base.IsSupported(signVerifyParameters);
		}

		public override
		byte[] SignHash(byte[] hash, SignVerifyParameters signVerifyParameters)
		{
			var ecdsa = _asymmetric as ECDsa;
			if (ecdsa != null)
			{
				// A padding request is rejected rather than silently ignored, matching
				// IsSupported.
				if (signVerifyParameters.PaddingScheme != SignVerifyPaddingScheme.None)
					throw new CryptographicException("Padding scheme is not supported for this algorithm.");

				return ecdsa.SignHash(hash);
			}

			return base.SignHash(hash, signVerifyParameters);
		}

		public override
		bool VerifyHash(byte[] hash, byte[] signature, SignVerifyParameters signVerifyParameters)
		{
			var ecdsa = _asymmetric as ECDsa;
			if (ecdsa != null)
			{
				if (signVerifyParameters.PaddingScheme != SignVerifyPaddingScheme.None)
					throw new CryptographicException("Padding scheme is not supported for this algorithm.");

				return ecdsa.VerifyHash(hash, signature);
			}

			return base.VerifyHash(hash, signature, signVerifyParameters);
		}

		/// <summary>
		/// Owns both the ECDiffieHellmanCng built over the local key and the imported peer public
		/// key; Dispose releases both, so a deriver must not outlive its use.
		/// </summary>
		class DotNetCngKeyMaterialDeriver : KeyMaterialDeriver
		{
			private readonly ECDiffieHellmanCng _dh;

			private readonly CngKey _otherPublicKey;

			public DotNetCngKeyMaterialDeriver(ECDiffieHellmanCng dh, CngKey otherPublicKey)
			{
				if (dh == null)
					throw new ArgumentNullException("dh");

				if (otherPublicKey == null)
					throw new ArgumentNullException("otherPublicKey");

				_dh = dh;
				_otherPublicKey = otherPublicKey;
			}

			public override
			byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
			{
				if (parameters == null)
					throw new ArgumentNullException("parameters");

				// A zero hash algorithm id clears the hash; otherwise the enum member's name is
				// passed as the CNG algorithm name.
				_dh.HashAlgorithm = parameters.HashAlgorithm != 0
					? new CngAlgorithm(parameters.HashAlgorithm.ToString())
					: null;

				_dh.HmacKey = parameters.HmacKey;

				// Only "HASH" and "HMAC" are mapped. Anything else throws NotSupportedException,
				// after the hash algorithm and HMAC key have already been written to _dh.
				switch (parameters.KeyDerivationFunction)
				{
					case "HASH":
						_dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hash;
						break;

					case "HMAC":
						_dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hmac;
						break;

					default:
						throw new NotSupportedException("Key derivation function not supported.");
				}

				// These are assigned on every call, so values from an earlier derivation on the
				// same object never carry over.
				_dh.Label = parameters.Label;
				_dh.SecretAppend = parameters.SecretAppend;
				_dh.SecretPrepend = parameters.SecretPrepend;

				return _dh.DeriveKeyMaterial(_otherPublicKey);
			}

			internal override
			void Dispose(bool disposing)
			{
				base.Dispose(disposing);

				if (disposing)
				{
					_dh.Dispose();
					_otherPublicKey.Dispose();
				}
			}
		}

		/// <summary>
		/// Converts the peer's raw public key into a CNG ECC public blob sized by this key's curve.
		/// It imports the blob on the same provider as the local key and pairs it with a fresh
		/// ECDiffieHellmanCng over _key. ECDsa instances throw CryptographicException.
		/// </summary>
		public virtual
		KeyMaterialDeriver GetKeyMaterialDeriver(PublicKeyInfo otherPublicKey)
		{
			var ecdh = _asymmetric as ECDiffieHellmanCng;
			if (ecdh != null)
			{
				byte[] blob = ECCngHelper.ConvertRawPublicKeyToPublicKeyBlob(otherPublicKey.ToBytes(),
					BCryptAsymmetricAlgorithmTag.DiffieHellmanTag, _byteKeySize);

				var otherEccKey = CngKey.Import(blob, CngKeyBlobFormat.EccPublicBlob, _key.Provider);

				return new DotNetCngKeyMaterialDeriver(new ECDiffieHellmanCng(_key), otherEccKey);
			}

			throw new CryptographicException("Not supported for this key algorithm.");
		}


		public override
		PublicKeyInfo GetPublicKey()
		{
			// handle only ECDsaCng or ECCDiffieHellmanCng
			CngKey key = null;

			// When neither CNG type matches, key stays null and the base implementation is used.
			var ecdsa = _asymmetric as ECDsaCng;
			if (ecdsa != null)
				key = ecdsa.Key;

			var ecdh = _asymmetric as ECDiffieHellmanCng;
			if (ecdh != null)
				key = ecdh.Key;


			if (key != null)
			{
				// The exported CNG blob is reduced to the raw public point. The PublicKeyInfo
				// carries a fixed key-algorithm OID with this instance's curve OID as its
				// parameter.
				byte[] key64 = ECCngHelper.ConvertPublicKeyBlobToRawPublicKey(key.Export(CngKeyBlobFormat.EccPublicBlob));
				return new PublicKeyInfo(AlgorithmIdentifier.CreateKeyAlgorithm((ObjectIdentifier)"1.2.840.10045.2.1", (ObjectIdentifier)_curve), key64);
			}

			return base.GetPublicKey();
		}

		public override
		PrivateKeyInfo GetPrivateKey(bool silent)
		{
			// handle only ECDsaCng or ECCDiffieHellmanCng
			CngKey key = _key;
			if (key != null)
			{
				// The export policy is checked before exporting; keys made by GenerateKey allow
				// plaintext export.
				if ((key.ExportPolicy & CngExportPolicies.AllowPlaintextExport) == 0)
					throw new CryptographicException("Private key is not exportable.");

				var key64 = key.Export(CngKeyBlobFormat.Pkcs8PrivateBlob);
				var pk = new PrivateKeyInfo();
				// The PKCS#8 blob from CNG is loaded as-is, then marked for ECDsa or ECDH to match
				// this instance.
				pk.Load(key64, null);
				pk.SetUsage(_algorithmId);
				return pk;
			}

			return base.GetPrivateKey(silent);
		}

		public override
		CspParameters GetProviderInfo()
		{
			// handle only ECDsaCng or ECCDiffieHellmanCng
			CngKey key = _key;
			if (key != null)
			{
				// An unnamed key has no container to describe, so no provider info is returned.
				if (key.KeyName == null)
					return null;

				// Maps CNG key storage onto CspParameters: the key name becomes the container, the
				// CNG provider name is copied, and machine keys get the machine-store flag.
				return new CspParameters
					   {
						   KeyContainerName = key.KeyName,
						   ProviderName = key.Provider.Provider,
						   ProviderType = 0,
						   KeyNumber = -1,
						   Flags =
							   key.IsMachineKey ? CspProviderFlags.UseMachineKeyStore : CspProviderFlags.NoFlags
					   };
			}

			return base.GetProviderInfo();
		}
		/// <summary>
		/// The curve OID selects a CNG curve suffix, and the algorithm selects the prefix. For
		/// example, ECDsa on "1.2.840.10045.3.1.7" creates "ECDSA_P256". An unknown curve returns
		/// null, while a known curve with an algorithm other than ECDsa or ECDH throws. The
		/// returned wrapper owns the new CNG object.
		/// </summary>
		public static DotNetCngAsymmetricAlgorithm GenerateKey(
			AsymmetricKeyAlgorithmId algorithmId,
			string curve
		)
		{
			string bCryptName;
			switch (curve)
			{
				case "1.2.840.10045.3.1.7":
					bCryptName = "P256";
					break;

				case "1.3.132.0.34":
					bCryptName = "P384";
					break;

				case "1.3.132.0.35":
					bCryptName = "P521";
					break;

				default:
					// not supported
					return null;
			}

			switch (algorithmId)
			{
				case AsymmetricKeyAlgorithmId.ECDsa:
					return new DotNetCngAsymmetricAlgorithm(
						new ECDsaCng(GenerateKey("ECDSA_" + bCryptName)),
						true);

				case AsymmetricKeyAlgorithmId.ECDH:
					return new DotNetCngAsymmetricAlgorithm(
						new ECDiffieHellmanCng(GenerateKey("ECDH_" + bCryptName)),
						true);

				default:
					throw new CryptographicException("Unsupported key algorithm.");
			}
		}

		/// <summary>
		/// A null key name makes CngKey.Create produce an ephemeral key. Plaintext export is
		/// enabled so GetPrivateKey can later export it.
		/// </summary>
		private static CngKey GenerateKey(string algorithm)
		{
			var creationParameters = new CngKeyCreationParameters
			{
				// allow private key export
				ExportPolicy = CngExportPolicies.AllowExport | CngExportPolicies.AllowPlaintextExport,
			};

			return CngKey.Create(new CngAlgorithm(algorithm), null, creationParameters);
		}
		/// <summary>
		/// The key is re-encoded as raw PKCS#8 and imported through CNG; algorithm ids other than
		/// ECDsa and ECDH return null.
		/// </summary>
		public static DotNetCngAsymmetricAlgorithm CreateFromPrivateKey(AsymmetricKeyAlgorithmId algorithmId, PrivateKeyInfo privateKey)
		{
			switch (algorithmId)
			{
				case AsymmetricKeyAlgorithmId.ECDsa:
					return new DotNetCngAsymmetricAlgorithm(
						new ECDsaCng(ImportPrivateKey(privateKey, BCryptAsymmetricAlgorithmTag.DsaTag)),
						true);

				case AsymmetricKeyAlgorithmId.ECDH:
					return new DotNetCngAsymmetricAlgorithm(
						new ECDiffieHellmanCng(ImportPrivateKey(privateKey, BCryptAsymmetricAlgorithmTag.DiffieHellmanTag)),
						true);
			}

			return null;
		}

		/// <summary>
		/// byteKeySize must match the key's curve, because it sizes the ECC public blob; algorithm
		/// ids other than ECDsa and ECDH return null.
		/// </summary>
		public static DotNetCngAsymmetricAlgorithm CreateFromPublicKey(AsymmetricKeyAlgorithmId algorithmId, int byteKeySize, PublicKeyInfo publicKey)
		{
			switch (algorithmId)
			{
				case AsymmetricKeyAlgorithmId.ECDsa:
					return new DotNetCngAsymmetricAlgorithm(
						new ECDsaCng(ImportPublicKey(publicKey, BCryptAsymmetricAlgorithmTag.DsaTag, byteKeySize)),
						true);

				case AsymmetricKeyAlgorithmId.ECDH:
					return new DotNetCngAsymmetricAlgorithm(
						new ECDiffieHellmanCng(ImportPublicKey(publicKey, BCryptAsymmetricAlgorithmTag.DiffieHellmanTag, byteKeySize)),
						true);
			}

			return null;
		}

		private static CngKey ImportPrivateKey(PrivateKeyInfo privateKey, BCryptAsymmetricAlgorithmTag tag)
		{
			byte[] blob;
			// Saves the key without a password so CNG can read the plain PKCS#8 blob.
			using (var stream = new MemoryStream())
			{
				privateKey.Save(stream, null, PrivateKeyFormat.RawPkcs8);
				blob = stream.ToArray();
			}

			return CngKey.Import(blob, CngKeyBlobFormat.Pkcs8PrivateBlob);
		}

		private static CngKey ImportPublicKey(PublicKeyInfo publicKey, BCryptAsymmetricAlgorithmTag tag, int byteKeySize)
		{
			var raw = publicKey.ToBytes();
			// The tag marks the blob for signing or key agreement; byteKeySize fixes its
			// coordinate length.
			var bonus = ECCngHelper.ConvertRawPublicKeyToPublicKeyBlob(raw, tag, byteKeySize);

			return CngKey.Import(bonus, CngKeyBlobFormat.EccPublicBlob);
		}
	}
}
