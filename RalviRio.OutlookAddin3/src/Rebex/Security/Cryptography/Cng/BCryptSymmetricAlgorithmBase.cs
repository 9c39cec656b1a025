/*
 * Base for CNG-backed symmetric ciphers that holds the key, IV and key size and turns them into
 * BCryptTransform objects through its algorithm descriptor. The descriptor supplies the legal
 * sizes, the block size, random key and IV bytes, and a fresh algorithm handle for each transform.
 * Key and IV are generated lazily on first read, so reading them, or calling
 * CreateEncryptor/CreateDecryptor without arguments, yields random values if none were set.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Symmetric;

namespace Rebex.Security.Cryptography.Cng
{
	internal abstract class BCryptSymmetricAlgorithmBase : ISymmetricAlgorithm
	{
		#region Fields

		private readonly BCryptSymmetricAlgorithmDescriptor _algDescriptor;
		private int _keySize;
		private byte[] _key;
		private byte[] _iv;

		#endregion

		#region Constructors

		internal BCryptSymmetricAlgorithmBase(BCryptAlgorithmName algName, CipherMode cipherMode)
		{
			if (algName == null)
				throw new ArgumentNullException("algName");
			// TryFindDescriptor returns null both for an unknown name/mode pair and when CNG is
			// unavailable, and either case ends in ArgumentException.
			_algDescriptor = BCryptSymmetricAlgorithmDescriptor.TryFindDescriptor(algName, cipherMode);
			if (_algDescriptor == null)
				throw new ArgumentException("algName");
			init();
		}

		internal BCryptSymmetricAlgorithmBase(BCryptSymmetricAlgorithmDescriptor bCryptSymmetricAlgorithmDescriptor)
		{
			if (bCryptSymmetricAlgorithmDescriptor == null)
				throw new ArgumentNullException("bCryptSymmetricAlgorithmDescriptor");
			_algDescriptor = bCryptSymmetricAlgorithmDescriptor;
			init();
		}

		#endregion

		#region Public methods

		public virtual KeySizes[] LegalBlockSizes
		{
			get { return _algDescriptor.LegalBlockSizes; }
		}

		public virtual BCryptSymmetricAlgorithmDescriptor AlgorithmDescriptor
		{
			get { return _algDescriptor; }
		}

		public virtual byte[] Key
		{
			get
			{
				ensureKey();
				return _key;
			}
			set
			{
				// An incoming key first validates and stores its bit length through KeySize, so an
				// illegal length throws before _key changes. Null clears the key and leaves
				// KeySize as it is, and the next read generates a new key.
				if (value != null)
					KeySize = BCryptHelpers.BytesToBits(value.Length);
				_key = value;
			}
		}

		public virtual int KeySize
		{
			get { return _keySize; }
			set
			{
				// Throws CryptographicException unless the size is one of the descriptor's legal
				// lengths; changing it does not discard a key that is already set.
				_algDescriptor.CheckKeySize(value);
				_keySize = value;
			}
		}

		public virtual byte[] IV
		{
			get
			{
				ensureIv();
				return _iv;
			}
			set
			{
				if (!IsValidIv(value))
					throw new ArgumentOutOfRangeException("value");
				_iv = value;
			}
		}

		public virtual KeySizes[] LegalKeySizes
		{
			get { return _algDescriptor.LegalKeySizes; }
		}

		public virtual ICryptoTransform CreateDecryptor()
		{
			return CreateDecryptor(Key, IV);
		}

		public virtual ICryptoTransform CreateDecryptor(byte[] key, byte[] iV)
		{
			return CreateTransform(TransformMode.Decrypt, key, iV);
		}

		public virtual ICryptoTransform CreateEncryptor()
		{
			return CreateEncryptor(Key, IV);
		}

		public virtual ICryptoTransform CreateEncryptor(byte[] key, byte[] iV)
		{
			return CreateTransform(TransformMode.Encrypt, key, iV);
		}

		public virtual void GenerateIV()
		{
			IV = _algDescriptor.GenerateIV();
		}

		public virtual void GenerateKey()
		{
			// KeySize is in bits and is converted to bytes for the random generator, so 256 bits
			// requests 32 bytes.
			Key = _algDescriptor.GenerateKey(BCryptHelpers.BitsToBytes(KeySize));
		}
		#endregion

		#region Protected & internal methods

		protected virtual bool IsValidIv(byte[] value)
		{
			// The IV must be exactly BlockSize bytes, one cipher block. Null is accepted and means
			// the next read generates an IV.
			return value == null || value.Length == _algDescriptor.BlockSize;
		}

		internal virtual ICryptoTransform CreateTransform(TransformMode transformMode, byte[] key, byte[] iv)
		{
			// Each transform gets its own algorithm handle with the chaining mode already set, and
			// the transform disposes that handle. The key's byte length is passed as the key size.
			return new BCryptTransform(new BCryptTransformParams(_algDescriptor.CreateAlgorithmHandle(), transformMode, key, key.Length, iv, _algDescriptor.BlockSize));
		}

		#endregion

		#region Private methods

		private void init()
		{
			// The descriptor keeps its legal lengths sorted ascending, so the default is the
			// smallest legal key size.
			_keySize = _algDescriptor.GetDefaultKeySize();
		}

		private void ensureKey()
		{
			if (_key == null)
				GenerateKey();
		}

		private void ensureIv()
		{
			if (_iv == null)
				GenerateIV();
		}

		#endregion
	}
}
