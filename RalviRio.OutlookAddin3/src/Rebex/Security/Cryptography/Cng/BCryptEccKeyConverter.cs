using System;
using Rebex.Security.Cryptography.Asymmetric;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// The converter used to convert a <see cref="T:System.Security.Cryptography.CngKey"/> to <see cref="T:System.Security.Cryptography.ECDsa"/> parameters and back.
	/// </summary>
	internal class BCryptEccKeyConverter : IAsymmetricKeyConverter, IPrivateKeyConverter, IPublicKeyConverter
	{
		/// <summary>
		/// Both fields are set only in the constructor and are never null. They fix the curve name
		/// and coordinate size for every conversion done by this instance.
		/// </summary>
		private readonly BCryptAsymetricAlgorithmComplexName _complexName;
		private readonly BCryptAsymmetricAlgorithmKeySize _keySize;

		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptEccKeyConverter"/> class.
		/// </summary>
		/// <param name="complexName">Complex name of the algorithm.</param>
		/// <param name="keySize">Key size of the algorithm.</param>
		public BCryptEccKeyConverter(BCryptAsymetricAlgorithmComplexName complexName, BCryptAsymmetricAlgorithmKeySize keySize)
		{
			if (complexName == null)
				throw new ArgumentNullException("complexName");

			if (keySize == null)
				throw new ArgumentNullException("keySize");

			_keySize = keySize;
			_complexName = complexName;
		}

		/// <summary>
		/// Converts CngKey key blob to <see cref="T:Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo"/>.
		/// </summary>
		/// <param name="keyBlob">The key blob.</param>
		/// <returns>Valid <see cref="T:Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo"/> instance, or <see langword="null" /> if it cannot be created.</returns>
		public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ConvertFromCngBlobToPrivateKeyInfo(byte[] keyBlob)
		{
			if (keyBlob == null)
				throw new ArgumentNullException("keyBlob");
			
			// The native blob is converted first, so the ECDSA/ECDH check below runs only on data
			// that parsed.
			var standardKeyBlob = ECCngHelper.ConvertPrivateKeyBlobToStandardPrivateKey(keyBlob);
			var alg = _complexName.AsymmetricKeyAlgorithmId;
			var algorithmIdentifier = Algorithms.GetEllipticKeyAlgorithmIdentifier(_complexName.Name);

			// Only ECDSA and ECDH keys can be wrapped as elliptic private keys here. Any other
			// algorithm id throws even though the blob was already parsed.
			if (alg != AsymmetricKeyAlgorithmId.ECDsa && alg != AsymmetricKeyAlgorithmId.ECDH)
				throw new System.Security.Cryptography.CryptographicException("Unexpected key type.");

			// The curve name is applied to the standard key before it is wrapped in
			// PrivateKeyInfo.
			standardKeyBlob = ECPrivateKey.Fix(standardKeyBlob, _complexName.Name);

			return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(algorithmIdentifier, standardKeyBlob, alg);
		}

		/// <summary>
		/// Converts <see cref="T:Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo"/> to CngKey key blob.
		/// </summary>
		/// <param name="privateKeyInfo">The private key info.</param>
		/// <returns>CngKey blob.</returns>
		public byte[] ConvertFromPrivateKeyInfoToCngBlob(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
		{
			if (privateKeyInfo == null)
				throw new ArgumentNullException("privateKeyInfo");

			// The algorithm tag is mapped to its private-key form, and the key size in bytes sets
			// the coordinate length of the blob.
			var algTag = ECCngHelper.ToPrivateKeyTag(_complexName.AlgorithmTag);

			return ECCngHelper.ConvertStandardPrivateKeyToPrivateKeyBlob(privateKeyInfo.GetRawPrivateKey(), algTag, _keySize.SizeInBytes);
		}

		/// <summary>
		/// Converts CngKey key blob to <see cref="T:Rebex.Security.Cryptography.Pkcs.PublicKeyInfo"/>.
		/// </summary>
		/// <param name="keyBlob">The key blob.</param>
		/// <returns>Valid <see cref="T:Rebex.Security.Cryptography.Pkcs.PublicKeyInfo"/> instance, or <see langword="null" /> if it cannot be created.</returns>
		public Rebex.Security.Cryptography.Pkcs.PublicKeyInfo ConvertFromCngBlobToPublicKeyInfo(byte[] keyBlob)
		{
			if (keyBlob == null)
				throw new ArgumentNullException("keyBlob");

			var rawPublicKey = ECCngHelper.ConvertPublicKeyBlobToRawPublicKey(keyBlob);

			return new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(Algorithms.GetEllipticKeyAlgorithmIdentifier(_complexName.Name), rawPublicKey);
		}

		/// <summary>
		/// Converts <see cref="T:Rebex.Security.Cryptography.Pkcs.PublicKeyInfo"/> to CngKey key blob.
		/// </summary>
		/// <param name="publicKeyInfo">The public key info.</param>
		/// <returns>CngKey blob.</returns>
		public byte[] ConvertFromPublicKeyInfoToCngBlob(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
		{
			if (publicKeyInfo == null)
				throw new ArgumentNullException("publicKeyInfo");

			// The public-key form of the tag is used here; a private tag would make the blob
			// inconsistent with its content.
			var algTag = ECCngHelper.ToPublicKeyTag(_complexName.AlgorithmTag);
			return ECCngHelper.ConvertRawPublicKeyToPublicKeyBlob(publicKeyInfo.ToBytes(), algTag, _keySize.SizeInBytes);
		}
	}
}
