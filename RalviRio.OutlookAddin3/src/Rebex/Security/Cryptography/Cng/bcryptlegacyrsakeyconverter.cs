using System;
using Rebex.IO;
using Rebex.Security.Cryptography.Asymmetric;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// The converter used to convert a legacy RSA <see cref="T:System.Security.Cryptography.CngKey"/> to <see cref="T:System.Security.Cryptography.RSA"/> parameters and back.
	/// </summary>
	internal class BCryptLegacyRsaKeyConverter : IPublicKeyConverter
	{
		/// <summary>
		/// Converts CngKey key blob to <see cref="T:Rebex.Security.Cryptography.Pkcs.PublicKeyInfo"/>.
		/// </summary>
		/// <param name="keyBlob">The key blob.</param>
		/// <returns>This conversion is not supported.</returns>
		public Rebex.Security.Cryptography.Pkcs.PublicKeyInfo ConvertFromCngBlobToPublicKeyInfo(byte[] keyBlob)
		{
			throw new NotSupportedException("Conversion from a legacy RSA key blob is not supported.");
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

			var parameters = publicKeyInfo.GetRSAParameters();
			return blobFromRsaParameters(ref parameters);
		}

		/// <summary>
		/// Writes a CryptoAPI PUBLICKEYBLOB: the blob header, the RSA public key header, then the
		/// little-endian modulus.
		/// </summary>
		private byte[] blobFromRsaParameters(ref System.Security.Cryptography.RSAParameters rsaParameters)
		{

			BCryptRsaConverterHelper.CheckPublicKeyParameters(ref rsaParameters);

			var binaryWriter = new PacketStream(new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(CryptoApi.RSAPUBKEY)) + rsaParameters.Modulus.Length]);
			// blob header, see http://msdn.microsoft.com/en-us/library/microsoft.windows.azure.activedirectory.wcf.internal.rsabcrypthelper.aspx
			binaryWriter.Write((byte)6); // bType = PUBLICKEYBLOB
			binaryWriter.Write((byte)2); // bVersion = 2 (CUR_BLOB_VERSION)
			binaryWriter.Write((short)0); // wReserved = 0
			binaryWriter.WriteNativeInt32(0xA400); // aiKeyAlg = CALG_RSA_KEYX
			binaryWriter.WriteNativeInt32(0x31415352); // magic = 0x31415352 (RSA1, public key)
			// Bit length is the modulus length times 8. A 256-byte modulus gives 2048.
			int bitlen = rsaParameters.Modulus.Length*8;
			binaryWriter.WriteNativeInt32(bitlen);

			var exponent = new byte[4]; // Windows expects exponent to be 4 bytes long, prepending zeros to exponent if needed
			// The big-endian exponent is right-aligned in 4 bytes and then reversed. Exponent 01
			// 00 01 becomes 01 00 01 00. An exponent longer than 4 bytes makes Array.Copy throw.
			Array.Copy(rsaParameters.Exponent, 0, exponent, exponent.Length - rsaParameters.Exponent.Length, rsaParameters.Exponent.Length);
			Array.Reverse(exponent, 0, exponent.Length); // exponent[] is little endian

			binaryWriter.WriteData(exponent);

			// The modulus is cloned before being reversed, so the caller's RSAParameters keep
			// big-endian order.
			var modulus = ByteArrayHelper.Clone(rsaParameters.Modulus, 0, rsaParameters.Modulus.Length);
			Array.Reverse(modulus, 0, modulus.Length); // modulus[] is little endian
			binaryWriter.WriteData(modulus);

			return binaryWriter.ToArray();
		}
	}
}
