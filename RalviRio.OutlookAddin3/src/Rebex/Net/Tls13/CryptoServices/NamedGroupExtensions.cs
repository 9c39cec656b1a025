/*
 * Translates TLS named groups into key algorithm descriptions and filters group lists. A static
 * table maps each elliptic curve group to ECDH with a curve name, and each ffdhe group to
 * Diffie-Hellman with a key size in bits. Key pair generation reads this table to choose between
 * generating a curve key and loading Diffie-Hellman parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal static class NamedGroupExtensions
	{
		private static readonly Dictionary<NamedGroup, AsymmetricKeyAlgorithmInfo> _namedGroupToAsymmetricKeyAlgorithmIdMap;

		static NamedGroupExtensions()
		{
			// x25519 is entered under the curve name curve25519. The ffdhe sizes follow the group
			// names, e.g. ffdhe3072 gives KeySize(3072).
			_namedGroupToAsymmetricKeyAlgorithmIdMap = new Dictionary<NamedGroup, AsymmetricKeyAlgorithmInfo>
			{
				{NamedGroup.secp256r1, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.ECDH, new EllipticCurve("secp256r1"))},
				{NamedGroup.secp384r1, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.ECDH, new EllipticCurve("secp384r1"))},
				{NamedGroup.secp521r1, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.ECDH, new EllipticCurve("secp521r1"))},
				{NamedGroup.x25519, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.ECDH, new EllipticCurve("curve25519"))},
				{NamedGroup.ffdhe2048, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.DiffieHellman, new KeySize(2048))},
				{NamedGroup.ffdhe3072, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.DiffieHellman, new KeySize(3072))},
				{NamedGroup.ffdhe4096, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.DiffieHellman, new KeySize(4096))},
				{NamedGroup.ffdhe6144, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.DiffieHellman, new KeySize(6144))},
				{NamedGroup.ffdhe8192, new AsymmetricKeyAlgorithmInfo(AsymmetricKeyAlgorithmId.DiffieHellman, new KeySize(8192))}
			};
		}

		public static AsymmetricKeyAlgorithmInfo ToAsymmetricKeyAlgorithmInfo(this NamedGroup namedGroup)
		{
			AsymmetricKeyAlgorithmInfo asymmetricKeyAlgorithmInfo;
			// Groups missing from the table raise NotSupportedException carrying the group's long
			// name.
			if (_namedGroupToAsymmetricKeyAlgorithmIdMap.TryGetValue(namedGroup, out asymmetricKeyAlgorithmInfo))
			{
				return _namedGroupToAsymmetricKeyAlgorithmIdMap[namedGroup];
			}

			throw new NotSupportedException(StringUtil.Format("Named group is not supported ('{0}').", Tls13EnumHelper.ToLongString(namedGroup)));
        }

		public static IEnumerable<NamedGroup> RemoveFfDhNamedGroups(this IEnumerable<NamedGroup> namedGroups)
        {
            if (namedGroups == null)
            {
                throw new ArgumentNullException("namedGroups");
            }

            // Keeps each group whose value shares no set bit with NamedGroup.ffdhe2048. Where is
            // evaluated lazily, so the source is only read when the result is enumerated.
            return namedGroups.Where(group => (group & NamedGroup.ffdhe2048) == 0);
		}
    }
}
