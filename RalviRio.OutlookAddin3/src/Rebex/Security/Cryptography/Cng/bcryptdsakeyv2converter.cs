using System;
using Rebex.IO;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// The converter used to convert a <see cref="T:System.Security.Cryptography.CngKey"/> to <see cref="T:System.Security.Cryptography.DSA"/> parameters and back.
	/// </summary>
	internal class BCryptDsaKeyV2Converter : IAsymmetricKeyConverter, IPrivateKeyConverter, IPublicKeyConverter
	{
		/// <summary>
		/// The magic values identify the V2 DSA blob layout; one marks a public blob and the other
		/// a private blob, so each converter writes and checks the one that matches isPrivateKey.
		/// </summary>
		private const int BCRYPT_DSA_PUBLIC_MAGIC_V2 = 0x32425044;
		private const int BCRYPT_DSA_PRIVATE_MAGIC_V2 = 0x32565044;

		/// <summary>
		/// Converts CngKey key blob to <see cref="T:Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo"/>.
		/// </summary>
		/// <param name="keyBlob">The key blob.</param>
		/// <returns>Valid <see cref="T:Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo"/> instance, or <see langword="null" /> if it cannot be created.</returns>
		public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ConvertFromCngBlobToPrivateKeyInfo(byte[] keyBlob)
		{
			// The magic check in getDsaParameters rejects a blob whose magic does not say private.
			var parameters = getDsaParameters(keyBlob, true);
			return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(parameters);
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

			// Y is not taken from privateKeyInfo, because the private blob reserves pSize zero
			// bytes where Y would be.
			var parameters = privateKeyInfo.GetDSAParametersWithoutY();
			return blobFromDsaParameters(ref parameters, true);
		}

		/// <summary>
		/// Converts CngKey key blob to <see cref="T:Rebex.Security.Cryptography.Pkcs.PublicKeyInfo"/>.
		/// </summary>
		/// <param name="keyBlob">The key blob.</param>
		/// <returns>Valid <see cref="T:Rebex.Security.Cryptography.Pkcs.PublicKeyInfo"/> instance, or <see langword="null" /> if it cannot be created.</returns>
		public Rebex.Security.Cryptography.Pkcs.PublicKeyInfo ConvertFromCngBlobToPublicKeyInfo(byte[] keyBlob)
		{
			var parameters = getDsaParameters(keyBlob, false);
			return new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(parameters);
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

			var parameters = publicKeyInfo.GetDSAParameters();
			return blobFromDsaParameters(ref parameters, false);
		}

		/// <summary>
		/// Builds a V2 DSA key blob: a fixed header, then the seed, Q, P and G, then either Y
		/// (public) or pSize zero bytes followed by X (private). The field order must match the
		/// size sum below, or the stream overruns or leaves unused bytes.
		/// </summary>
		private byte[] blobFromDsaParameters(ref System.Security.Cryptography.DSAParameters dsaParameters, bool isPrivateKey)
		{
			// Validation runs before any length is read, so P, Q, G and, for private keys, X can
			// be dereferenced below.
			BCryptDsaKeyConverterHelper.CheckPublicKeyParameters(ref dsaParameters, isPrivateKey);
			if (isPrivateKey)
				BCryptDsaKeyConverterHelper.CheckPrivateKeyParameters(ref dsaParameters);

			// qSize chooses the hash algorithm in the header, so Q must be 20, 32 or 64 bytes; any
			// other length throws ArgumentOutOfRangeException.
			int qSize = dsaParameters.Q.Length;
			int pSize = dsaParameters.P.Length;

			// Example with no seed, a 32-byte Q and 256-byte P, G and Y: the header structure plus
			// 32 + 32 + 256 + 256 + 256 bytes.
			int blobSize = (
				System.Runtime.InteropServices.Marshal.SizeOf(typeof(BCryptNative.BCRYPT_DSA_KEY_BLOB_V2)) // struct
					+ ((dsaParameters.Seed != null && dsaParameters.Counter > 0) ? dsaParameters.Seed.Length : qSize) // seed
					+ qSize // Q
					+ dsaParameters.P.Length // P
					+ dsaParameters.G.Length // G
					+ pSize // Y, or zero padding for private keys
					);

			// A private blob is longer than a public one by exactly X.Length, because the Y slot
			// is still counted above and is filled with zeros.
			if (isPrivateKey)
				blobSize += dsaParameters.X.Length; // X

			var retVal = new byte[blobSize];
			var stream = new PacketStream(retVal);

			// The magic, the P length, the hash algorithm and the FIPS variant must be written in
			// this order to match the native header structure.
			int magic = isPrivateKey ? BCRYPT_DSA_PRIVATE_MAGIC_V2 : BCRYPT_DSA_PUBLIC_MAGIC_V2;
			stream.WriteNativeInt32(magic);
			stream.WriteNativeInt32(pSize);

			BCryptNative.HASHALGORITHM_ENUM algorithm = BCryptHelpers.HashSizeToHashAlgorithmEnum(qSize);
			stream.WriteNativeInt32((int)algorithm);
			var standardVariant = (int)BCryptNative.DSAFIPSVERSION_ENUM.DSA_FIPS186_3; // standard variant
			stream.WriteNativeInt32(standardVariant);

			// The seed is used only when it is present and Counter is positive. This is the same
			// condition that sized the seed region above.
			if (dsaParameters.Counter > 0 && dsaParameters.Seed != null)
			{
				stream.WriteNativeInt32(dsaParameters.Seed.Length);
				stream.WriteNativeInt32(qSize);
				stream.Write(dsaParameters.Counter);
				stream.WriteData(dsaParameters.Seed);
			}
			else
			{
				// With no usable seed, the seed length is set to qSize and qSize + 4 bytes of 0xFF
				// fill the counter and seed. For a 20-byte Q that is 24 bytes.
				stream.WriteNativeInt32(qSize);
				stream.WriteNativeInt32(qSize);
				stream.WriteMultipleBytes(byte.MaxValue, (qSize + sizeof(int)));
			}

			stream.WriteData(dsaParameters.Q);
			stream.WriteData(dsaParameters.P);
			stream.WriteData(dsaParameters.G);

			// In a private blob, P-length zero bytes stand in for Y before X.
			if (isPrivateKey)
			{
				stream.WriteZeros(pSize);
				stream.WriteData(dsaParameters.X);
			}
			else
				stream.WriteData(dsaParameters.Y);

			return retVal;
		}

		/// <summary>
		/// Reads the header fields and key components back in blob order. It throws
		/// ArgumentNullException for a null blob and fails in CheckMagicValue when the magic does
		/// not match isPrivateKey.
		/// </summary>
		private static System.Security.Cryptography.DSAParameters getDsaParameters(byte[] keyBlob, bool isPrivateKey)
		{
			if (keyBlob == null)
				throw new ArgumentNullException("keyBlob");

			var retVal = new System.Security.Cryptography.DSAParameters();

			var s = new PacketStream(keyBlob);

			BCryptDsaKeyConverterHelper.CheckMagicValue(s, isPrivateKey);
			int pLength = s.ReadNativeInt32();

			s.ReadNativeInt32(); // hash algorithm
			s.ReadNativeInt32(); // standard variant

			int qLength = s.ReadNativeInt32();
			int counterOrSeedLenght = s.ReadNativeInt32();

			int count = s.ReadInt32();
			byte[] seed = s.ReadData(qLength);
			byte[] q = s.ReadData(counterOrSeedLenght);
			byte[] p = s.ReadData(pLength);
			byte[] g = s.ReadData(pLength);
			byte[] y = s.ReadData(pLength);
			byte[] x = isPrivateKey ? s.ReadData(counterOrSeedLenght) : null;

			retVal.Counter = count;
			retVal.Seed = seed;
			retVal.P = p;
			retVal.Q = q;
			retVal.G = g;
			retVal.Y = y;

			if (isPrivateKey)
				retVal.X = x;

			return retVal;
		}
	}
}
