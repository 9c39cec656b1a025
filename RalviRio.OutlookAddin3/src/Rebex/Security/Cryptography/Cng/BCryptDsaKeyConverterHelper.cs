/*
 * Shared checks for CNG DSA key blobs and DSA parameters. The magic check reads the first native
 * 32-bit value, moving the stream past it, and accepts both the original and the V2 magic for the
 * expected key kind. The parameter checks throw CryptographicException when fields needed to build
 * a blob are absent.
 */
using System.Security.Cryptography;
using Rebex.IO;

namespace Rebex.Security.Cryptography.Cng
{
	internal static class BCryptDsaKeyConverterHelper
	{
		public static void CheckMagicValue(PacketStream blobStream, bool isPrivateKey)
		{
			int magicValue = blobStream.ReadNativeInt32();

			if (isPrivateKey && magicValue != BCryptNative.BCRYPT_DSAPRIVATE_MAGIC && magicValue != BCryptNative.BCRYPT_DSAPRIVATE_MAGIC_V2)
			{
				throw new CryptographicException("Expected BCRYPT_DSAKEY_BLOB with private key."); 
			}
			if (!isPrivateKey && magicValue != BCryptNative.BCRYPT_DSAPUBLIC_MAGIC && magicValue != BCryptNative.BCRYPT_DSAPUBLIC_MAGIC_V2)
			{
				throw new CryptographicException("Expected BCRYPT_DSAKEY_BLOB with public key.");
			}
		}

		public static void CheckPrivateKeyParameters(ref DSAParameters dsaParameters)
		{
			if (dsaParameters.X == null)
			{
				throw new CryptographicException("Invalid dsa parameters.");
			}
		}

		public static void CheckPublicKeyParameters(ref DSAParameters dsaParameters, bool isPrivateKey)
		{
			// Y may be absent for a private key because the V1 blob writes zeros in its slot.
			if (dsaParameters.P == null || dsaParameters.Q == null || dsaParameters.G == null || (dsaParameters.Y == null && !isPrivateKey))
			{
				throw new CryptographicException("Invalid dsa parameters.");
			}
		}
	}
}
