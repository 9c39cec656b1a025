/*
 * Distinct numeric tags for asymmetric algorithm kinds; None is zero, so a default-initialized
 * value matches no tag.
 */
namespace Rebex.Security.Cryptography.Cng
{
	internal enum BCryptAsymmetricAlgorithmTag
	{
		None = 0,
		DsaTag = 1162040064,
		DiffieHellmanTag = 1162038016,
		GenericPublicDSATag = 1162036304,
		GenericPrivateDSATag = 1162036310,
		GenericPublicECDHTag = 1162038096,
		GenericPrivateECDHTag = 1162038102,
		GenericDsaTag = 1162036224,
		GenericECDHTag = 4539211
	}
}
