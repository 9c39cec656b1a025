/*
 * Converts RSA keys between CNG BCRYPT_RSAKEY_BLOB bytes and PrivateKeyInfo/PublicKeyInfo objects,
 * with RSAParameters in the middle in both directions. Export writes a header of six native 32-bit
 * integers: magic, modulus bit length, and the exponent, modulus, P and Q sizes. It then writes
 * the exponent, the modulus and, for private keys, P and Q. Import reads the same header and the
 * fields in that order. For private keys it also reads DP, DQ, InverseQ and D, so it accepts only
 * the full private layout, while export writes only P and Q.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Rebex.IO;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Cng
{
	internal class BCryptRsaKeyConverter: IAsymmetricKeyConverter
	{
		/// <summary>
		/// Magic value written into the header when exporting a private key; import checks a
		/// separate BCryptNative constant instead.
		/// </summary>
		private const int BCRYPT_RSAPRIVATE_MAGIC = 0x32415352;

		public PrivateKeyInfo ConvertFromCngBlobToPrivateKeyInfo(byte[] keyBlob)
		{
			RSAParameters rsaParameters = getRsaParameters(keyBlob, true);
			return new PrivateKeyInfo(rsaParameters);
		}

		public byte[] ConvertFromPrivateKeyInfoToCngBlob(PrivateKeyInfo privateKeyInfo)
		{
			if (privateKeyInfo == null)
				throw new ArgumentNullException("privateKeyInfo");
			RSAParameters rsaParameters = privateKeyInfo.GetRSAParameters();
			return blobFromRsaParameters(ref rsaParameters, true);
		}

		public PublicKeyInfo ConvertFromCngBlobToPublicKeyInfo(byte[] keyBlob)
		{
			RSAParameters rsaParameters = getRsaParameters(keyBlob, false);
			return new PublicKeyInfo(rsaParameters);
		}

		public byte[] ConvertFromPublicKeyInfoToCngBlob(PublicKeyInfo publicKeyInfo)
		{
			if (publicKeyInfo == null)
				throw new ArgumentNullException("publicKeyInfo");
			RSAParameters rsaParameters = publicKeyInfo.GetRSAParameters();
			return blobFromRsaParameters(ref rsaParameters, false);
		}

		/// <summary>
		/// Both checks run before any length is read, because the size computation dereferences
		/// Exponent, Modulus and, for private keys, P and Q; a missing field raises
		/// CryptographicException instead.
		/// </summary>
		private byte[] blobFromRsaParameters(ref RSAParameters rsaParameters, bool isPrivateKey)
		{
			checkPublicKeyParameters(ref rsaParameters);
			if (isPrivateKey)
				checkRsaPrivateKeyParameters(ref rsaParameters);
			// Total size is the header struct size plus the field lengths. Example: a 3-byte
			// exponent, a 256-byte modulus and 128-byte P and Q give header + 515 bytes for a
			// private blob, or header + 259 for a public one.
			int totalSize = Marshal.SizeOf(typeof(BCryptNative.BCRYPT_RSAKEY_BLOB));
			totalSize += rsaParameters.Exponent.Length + rsaParameters.Modulus.Length;
			if (isPrivateKey)
				totalSize += rsaParameters.P.Length + rsaParameters.Q.Length;
			byte[] blob = new byte[totalSize];
			var blobStream = new PacketStream(blob);
			int magicValue = isPrivateKey ? BCRYPT_RSAPRIVATE_MAGIC : BCryptNative.BCRYPT_RSAPUBLIC_MAGIC;
			blobStream.WriteNativeInt32(magicValue);
			// Bit length is derived from the modulus byte count, so a 256-byte modulus is recorded
			// as 2048 bits, and any leading zero bytes in Modulus count too.
			int bitLength = rsaParameters.Modulus.Length * BCryptHelpers.BitsInByte;
			blobStream.WriteNativeInt32(bitLength);
			blobStream.WriteNativeInt32(rsaParameters.Exponent.Length);
			blobStream.WriteNativeInt32(rsaParameters.Modulus.Length);
			// Prime sizes are written as 0 for public blobs, which keeps the header the same shape
			// for both key kinds.
			blobStream.WriteNativeInt32(isPrivateKey ? rsaParameters.P.Length : 0);
			blobStream.WriteNativeInt32(isPrivateKey ? rsaParameters.Q.Length : 0);
			blobStream.WriteData(rsaParameters.Exponent);
			blobStream.WriteData(rsaParameters.Modulus);
			if (isPrivateKey)
			{
				blobStream.WriteData(rsaParameters.P);
				blobStream.WriteData(rsaParameters.Q);
			}
			return blob;
		}

		private static void checkPublicKeyParameters(ref RSAParameters rsaParameters)
		{
			if (rsaParameters.Exponent == null || rsaParameters.Modulus == null)
				throw new CryptographicException("Invalid rsa parameters.");
		}

		private static void checkRsaPrivateKeyParameters(ref RSAParameters rsaParameters)
		{
			if (rsaParameters.P == null || rsaParameters.Q == null)
				throw new CryptographicException("Invalid rsa parameters.");
		}

		/// <summary>
		/// Reads the header, then slices the fields strictly in blob order. Each ReadData advances
		/// the stream, so the reads cannot be reordered. A public import stops after the modulus
		/// and ignores any trailing bytes.
		/// </summary>
		private RSAParameters getRsaParameters(byte[] keyBlob, bool isPrivateKey)
		{
			if (keyBlob == null)
				throw new ArgumentNullException("keyBlob");
			RSAParameters rsaParameters = new RSAParameters();
			var blobStream = new PacketStream(keyBlob);
			checkMagicValue(blobStream, isPrivateKey);
			// The bit-length field is skipped; all sizes come from the byte-count fields that
			// follow.
			blobStream.ReadNativeInt32(); 
			int publicExpSize = (int)blobStream.ReadNativeInt32();
			int modulusSize = (int)blobStream.ReadNativeInt32();
			// These two counts are the sizes of P and Q. DP and InverseQ reuse the first, DQ
			// reuses the second, and D reuses the modulus size, matching the full private layout.
			int doubleModulusSize = (int)blobStream.ReadNativeInt32();
			int xModulusSize = (int)blobStream.ReadNativeInt32();
			rsaParameters.Exponent = blobStream.ReadData(publicExpSize);
			rsaParameters.Modulus = blobStream.ReadData(modulusSize);
			if (!isPrivateKey)
				return rsaParameters;
			rsaParameters.P = blobStream.ReadData(doubleModulusSize);
			rsaParameters.Q = blobStream.ReadData(xModulusSize);
			rsaParameters.DP = blobStream.ReadData(doubleModulusSize);
			rsaParameters.DQ = blobStream.ReadData(xModulusSize);
			rsaParameters.InverseQ = blobStream.ReadData(doubleModulusSize);
			rsaParameters.D = blobStream.ReadData(modulusSize);
			return rsaParameters;
		}

		/// <summary>
		/// Consumes the first header integer and throws CryptographicException if it does not match
		/// the magic expected for the requested key kind, so a public blob cannot be read as
		/// private or the other way round.
		/// </summary>
		private void checkMagicValue(PacketStream blobStream, bool isPrivateKey)
		{
			int magicValue = (int)blobStream.ReadNativeInt32();
			if (isPrivateKey && magicValue != BCryptNative.BCRYPT_RSAFULLPRIVATE_MAGIC)
				throw new CryptographicException("Expected (full) BCRYPT_RSAKEY_BLOB with private key.");
			if (!isPrivateKey && magicValue != BCryptNative.BCRYPT_RSAPUBLIC_MAGIC)
				throw new CryptographicException("Expected BCRYPT_RSAKEY_BLOB with public key.");
		}
	}
}
