using System.Security.Cryptography;
using Rebex.Helpers;
using Rebex.Security.Certificates;
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Local
// ReSharper disable UnusedVariable
// ReSharper disable MemberCanBePrivate.Local

namespace Rebex.Security.Cryptography.Cng {
	internal class BCryptRsaConverterHelper {

		/// <summary>
		/// Only checks that the values are present; an empty Exponent or Modulus array still
		/// passes.
		/// </summary>
		public static void CheckPublicKeyParameters(ref RSAParameters rsaParameters) {
			if (rsaParameters.Exponent == null ||
				rsaParameters.Modulus == null) {
				throw new CryptographicException("Invalid rsa parameters.");
			}
		}
	}
}
