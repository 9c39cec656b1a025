/*
 * Converts DSA keys between the CNG version-1 key blob and PrivateKeyInfo or PublicKeyInfo.
 * Reading checks the magic value, then takes the fixed 20-byte seed and Q fields and the P, G and
 * Y fields whose length comes from the blob's length field. Writing validates the parameters,
 * sizes the buffer exactly and emits the same fields in the same order.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.IO;

namespace Rebex.Security.Cryptography.Cng
{
	internal class BCryptDsaKeyV1Converter : IAsymmetricKeyConverter
	{
		public PrivateKeyInfo ConvertFromCngBlobToPrivateKeyInfo(byte[] keyBlob)
		{
			return new PrivateKeyInfo(getDsaParameters(keyBlob, true));
		}

		public byte[] ConvertFromPrivateKeyInfoToCngBlob(PrivateKeyInfo privateKeyInfo)
		{
			if (privateKeyInfo == null)
			{
				throw new ArgumentNullException("privateKeyInfo");
			}

			// Y is not needed here because the private blob fills its slot with zeros.
			var dsaParameters = privateKeyInfo.GetDSAParametersWithoutY();
			return blobFromDsaParameters(ref dsaParameters, true);
		}

		public PublicKeyInfo ConvertFromCngBlobToPublicKeyInfo(byte[] keyBlob)
		{
			return new PublicKeyInfo(getDsaParameters(keyBlob, false));
		}

		public byte[] ConvertFromPublicKeyInfoToCngBlob(PublicKeyInfo publicKeyInfo)
		{
			if (publicKeyInfo == null)
			{
				throw new ArgumentNullException("publicKeyInfo");
			}

			var dsaParameters = publicKeyInfo.GetDSAParameters();
			return blobFromDsaParameters(ref dsaParameters, false);
		}

		private byte[] blobFromDsaParameters(ref DSAParameters dsaParameters, bool isPrivateKey)
		{
			BCryptDsaKeyConverterHelper.CheckPublicKeyParameters(ref dsaParameters, isPrivateKey);
			if (isPrivateKey)
			{
				BCryptDsaKeyConverterHelper.CheckPrivateKeyParameters(ref dsaParameters);
			}	

			var bytesSizeOfP = dsaParameters.P.Length;
			// The Y slot is sized as P's length rather than measured, e.g. a 128-byte P in a
			// public blob adds 384 bytes after the header.
			var blobSize = Marshal.SizeOf(typeof(BCryptNative.BCRYPT_DSA_KEY_BLOB)) + 
				dsaParameters.P.Length + 
				dsaParameters.G.Length + 
				bytesSizeOfP;

			if (isPrivateKey)
			{
				// The extra 20 bytes hold X, so X is expected to be exactly 20 bytes long.
				blobSize += 20;
			}

			var blob = new byte[blobSize];
			var blobStream = new PacketStream(blob);

			int magicValue = isPrivateKey ? BCryptNative.BCRYPT_DSAPRIVATE_MAGIC : BCryptNative.BCRYPT_DSAPUBLIC_MAGIC;
			blobStream.WriteNativeInt32(magicValue);
			blobStream.WriteNativeInt32(dsaParameters.P.Length);

			// Without a usable counter and seed, the 4-byte counter and 20-byte seed slots are
			// filled with 0xff, 24 bytes in all. Otherwise the seed is written as given and must
			// be 20 bytes to keep the later fields aligned with the computed size.
			if (dsaParameters.Counter <= 0 || dsaParameters.Seed == null)
			{
				blobStream.WriteMultipleBytes(0xff, 24);
			}
			else
			{
				blobStream.WriteNativeInt32(dsaParameters.Counter);
				blobStream.WriteData(dsaParameters.Seed);
			}

			blobStream.WriteData(dsaParameters.Q);
			blobStream.WriteData(dsaParameters.P);
			blobStream.WriteData(dsaParameters.G);

			if (isPrivateKey)
			{
				// The private blob keeps a zero-filled Y slot as long as P, followed by X.
				blobStream.WriteZeros(bytesSizeOfP);
				blobStream.WriteData(dsaParameters.X);
				return blob;
			}

			blobStream.WriteData(dsaParameters.Y);
			return blob;
		}

		private DSAParameters getDsaParameters(byte[] keyBlob, bool isPrivateKey)
		{
			if (keyBlob == null)
			{
				throw new ArgumentNullException("keyBlob");
			}

			var dsaParameters = new DSAParameters();
			var blobStream = new PacketStream(keyBlob);
			
			BCryptDsaKeyConverterHelper.CheckMagicValue(blobStream, isPrivateKey);

			// This value is used as the byte count of each of P, G and Y.
			int bitLength = blobStream.ReadNativeInt32();
			int counter = blobStream.ReadNativeInt32();
			byte[] seed = blobStream.ReadData(20);
			byte[] q = blobStream.ReadData(20);
			byte[] p = blobStream.ReadData(bitLength);
			byte[] g = blobStream.ReadData(bitLength);
			byte[] y = blobStream.ReadData(bitLength);
			// A private blob still carries the Y slot, which is read and kept; in blobs this class
			// writes, that slot is zeros.
			byte[] x = isPrivateKey ? blobStream.ReadData(20) : null;

			dsaParameters.Counter = counter;
			dsaParameters.Seed = seed;
			dsaParameters.P = p;
			dsaParameters.Q = q;
			dsaParameters.G = g;
			dsaParameters.Y = y;

			if (isPrivateKey)
			{
				dsaParameters.X = x;
			}

			return dsaParameters;
		}
	}
}
