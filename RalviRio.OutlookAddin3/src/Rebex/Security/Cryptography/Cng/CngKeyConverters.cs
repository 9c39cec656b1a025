/*
 * Exposes one shared converter instance per key format: RSA, two versions of DSA, and a legacy RSA
 * public-key converter. Each instance is created once at type initialization, and each property
 * returns that same object on every call.
 */
namespace Rebex.Security.Cryptography.Cng
{
	internal static class CngKeyConverters
	{
		private static readonly IAsymmetricKeyConverter _rsaKeyConverter = new BCryptRsaKeyConverter();
		private static readonly IAsymmetricKeyConverter _dsaKeyV1Converter = new BCryptDsaKeyV1Converter();
		private static readonly IAsymmetricKeyConverter _dsaKeyV2Converter = new BCryptDsaKeyV2Converter();
		private static readonly IPublicKeyConverter _rsaLegacyConverter = new BCryptLegacyRsaKeyConverter();

		public static IAsymmetricKeyConverter RsaKeyConverter { get { return _rsaKeyConverter; } }
		public static IAsymmetricKeyConverter DsaKeyV1Converter { get { return _dsaKeyV1Converter; } }
		public static IAsymmetricKeyConverter DsaKeyV2Converter { get { return _dsaKeyV2Converter; } }
		public static IPublicKeyConverter RsaLegacyConverter { get { return _rsaLegacyConverter; } }
	}
}
