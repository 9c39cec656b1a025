/*
 * Derives key material from a CNG key agreement between a private key handle and another party's
 * key handle. Each derivation first runs BCryptSecretAgreement to get a fresh secret handle, then
 * builds a list of BCrypt parameter buffers chosen by the requested function (HASH, HMAC or
 * TLS_PRF). It passes them to BCryptDeriveKey twice: first to learn the output length, then to
 * fill it. The secret handle is disposed at the end of every call, so calls are independent.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Cng;
using static Rebex.Security.Cryptography.Cng.BCryptNative;
using HashingAlgorithmId = Rebex.Security.Cryptography.HashingAlgorithmId;

namespace Rebex.Security.Cryptography.Cng
{
	[System.Security.SecuritySafeCritical]
	internal class BCryptKeyMaterialDeriver : KeyMaterialDeriver
	{
		/// <summary>
		/// Only this handle is disposed by Dispose; _privateKeyHandle is not disposed here.
		/// </summary>
		private readonly SafeKeyHandle _otherKeyHandle;
		private readonly SafeKeyHandle _privateKeyHandle;
		/// <summary>
		/// Overwritten on every derivation and disposed by that call's using block, so it holds no
		/// usable secret between calls.
		/// </summary>
		private SafeSecretHandle _secretAgreement;

		/// <summary>
		/// Neither handle is checked for null; a null handle surfaces only when a derivation or
		/// Dispose uses it.
		/// </summary>
		public BCryptKeyMaterialDeriver(SafeKeyHandle privateKeyHandle, SafeKeyHandle otherKeyHandle)
		{
			_privateKeyHandle = privateKeyHandle;
			_otherKeyHandle = otherKeyHandle;
		}

		[System.Security.SecuritySafeCritical]
		private void DisposeInner()
		{
			_otherKeyHandle.Dispose();
		}

		internal override void Dispose(bool disposing)
		{
			if (disposing)
				DisposeInner();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Computes a key material (a cryptographic keying) based on parameters provided when this instace was 
		/// created.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The key derivation process requires two parts - keying data provided to this method and other provided to constructor.
		/// </para>
		/// </remarks>
		/// <param name="parameters">Requested key material parameters.</param>
		/// <returns>Key material.</returns>
		public override byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
		{
			// The function name must match exactly and is case-sensitive; any other name, such as
			// "hmac", returns null instead of throwing.
			switch (parameters.KeyDerivationFunction)
			{
				case "HASH":
					return hashDeriveKey(parameters);
				case "HMAC":
					return hMacDeriveKey(parameters);
				case "TLS_PRF":
					return tlsDeriveKey(parameters);
				default:
					return null;
			}
		}

		private byte[] hMacDeriveKey(KeyDerivationParameters parameters)
		{
			using (SafeSecretHandle secretHandle = getSecretAgreement())
			{
				List<ManagedBCryptBuffer> buffers = new List<ManagedBCryptBuffer>();
				addKdfHashBuffer(parameters, buffers);
				addSecretPrependBuffer(parameters, buffers);
				addSecretAppendBuffer(parameters, buffers);

				// A null or empty HMAC key adds no buffer, so CNG derives without an HMAC key
				// parameter.
				if (parameters.HmacKey != null && parameters.HmacKey.Length > 0)
				{
					var keyBuffer = new ManagedBCryptBuffer(BufferType.KDF_HMAC_KEY, parameters.HmacKey);
					buffers.Add(keyBuffer);
				}

				return generateKey(buffers, secretHandle, BCRYPT_KDF_HMAC);
			}
		}

		private byte[] tlsDeriveKey(KeyDerivationParameters parameters)
		{
			if (parameters.Label == null || parameters.Label.Length == 0)
				throw new CryptographicException("Label required.");

			// The seed must be exactly 64 bytes; a 63- or 65-byte seed throws before any secret is
			// computed.
			if (parameters.Seed == null || parameters.Seed.Length != 64)
				throw new CryptographicException("Invalid seed.");

			using (SafeSecretHandle secretHandle = getSecretAgreement())
			{
				List<ManagedBCryptBuffer> buffers = new List<ManagedBCryptBuffer>();

				var labelBuffer = new ManagedBCryptBuffer(BufferType.KDF_TLS_PRF_LABEL, parameters.Label);
				var seedBuffer = new ManagedBCryptBuffer(BufferType.KDF_TLS_PRF_SEED, parameters.Seed);
				buffers.AddRange(new[] {labelBuffer, seedBuffer});

				// A version of 0 adds no protocol buffer, leaving the protocol choice to CNG.
				if (parameters.TlsProtocolVersion != 0)
				{
					var protocolBuffer = new ManagedBCryptBuffer(BufferType.KDF_TLS_PRF_PROTOCOL,
						parameters.TlsProtocolVersion);
					buffers.Add(protocolBuffer);
				}

				addKdfHashBuffer(parameters, buffers);

				return generateKey(buffers, secretHandle, BCRYPT_KDF_TLS_PRF);
			}
		}

		private static byte[] generateKey(List<ManagedBCryptBuffer> buffers, SafeSecretHandle secretHandle,
			string keyDerivationfunction)
		{
			using (ManagedBCryptBufferDesc bufferDesc = new ManagedBCryptBufferDesc(buffers))
			{
				var buffer = bufferDesc.ToNativeBufferDesc();
				uint len;
				// Passing a null output buffer makes BCryptDeriveKey report only the required
				// length in len; the second call fills a buffer of exactly that size.
				throwIfWin32Error(BCryptNative.BCryptDeriveKey(secretHandle, keyDerivationfunction, ref buffer,
					null, 0,
					out len, 0));
				var key = new byte[len];
				throwIfWin32Error(BCryptNative.BCryptDeriveKey(secretHandle, keyDerivationfunction, ref buffer, key,
					len,
					out len, 0));
				return key;
			}
		}

		private byte[] hashDeriveKey(KeyDerivationParameters parameters)
		{
			using (SafeSecretHandle secretHandle = getSecretAgreement())
			{
				List<ManagedBCryptBuffer> buffers = new List<ManagedBCryptBuffer>();
				addKdfHashBuffer(parameters, buffers);
				addSecretPrependBuffer(parameters, buffers);
				addSecretAppendBuffer(parameters, buffers);
				return generateKey(buffers, secretHandle, BCRYPT_KDF_HASH);
			}
		}

		private static void addSecretAppendBuffer(KeyDerivationParameters parameters, List<ManagedBCryptBuffer> buffers)
		{
			if (parameters.SecretAppend != null && parameters.SecretAppend.Length > 0)
			{
				var secretAppendBuffer = new ManagedBCryptBuffer(BufferType.KDF_SECRET_APPEND,
					parameters.SecretAppend);
				buffers.Add(secretAppendBuffer);
			}
		}

		private static void addSecretPrependBuffer(KeyDerivationParameters parameters, List<ManagedBCryptBuffer> buffers)
		{
			if (parameters.SecretPrepend != null && parameters.SecretPrepend.Length > 0)
			{
				var secretPrependBuffer = new ManagedBCryptBuffer(BufferType.KDF_SECRET_PREPEND,
					parameters.SecretPrepend);
				buffers.Add(secretPrependBuffer);
			}
		}

		/// <summary>
		/// The buffer carries the enum member's name as text, so the member name is the algorithm
		/// identifier CNG receives; None adds no buffer.
		/// </summary>
		private static void addKdfHashBuffer(KeyDerivationParameters parameters, List<ManagedBCryptBuffer> buffers)
		{
			if (parameters.HashAlgorithm != HashingAlgorithmId.None)
			{
				var hashAlgBuffer = new ManagedBCryptBuffer(BufferType.KDF_HASH_ALGORITHM,
					parameters.HashAlgorithm.ToString());
				buffers.Add(hashAlgBuffer);
			}
		}

		private static void throwIfWin32Error(uint result)
		{
			BCryptNative.ThrowIfNtStatusError(result);
		}

		/// <summary>
		/// Each call creates a new secret from the two key handles, and the caller is expected to
		/// dispose it.
		/// </summary>
		private SafeSecretHandle getSecretAgreement()
		{
			throwIfWin32Error(BCryptNative.BCryptSecretAgreement(_privateKeyHandle, _otherKeyHandle,
				out _secretAgreement, 0));

			return _secretAgreement;
		}
	}
}
