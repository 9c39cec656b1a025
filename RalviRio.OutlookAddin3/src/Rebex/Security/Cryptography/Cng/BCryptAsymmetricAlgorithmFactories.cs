/*
 * Maps CNG asymmetric algorithm names to functions that build the matching BCrypt algorithm
 * wrapper from a descriptor. Four public properties expose these builders. Each private create
 * method passes the descriptor unchanged to one wrapper constructor. All ECDH curves share one
 * builder and all ECDSA curves share another, so they differ only by the descriptor they receive.
 */
using System;
using System.Collections.Generic;

namespace Rebex.Security.Cryptography.Cng
{
	internal static class BCryptAsymmetricAlgorithmFactories
	{
		/// <summary>
		/// Keyed by full algorithm name. Each brainpool, NIST-curve and EcdhSecP256K1 ECDH name
		/// maps to the same builder, and each ECDSA name maps to another, so a new curve needs only
		/// a new entry, not a new method. A duplicate name in this initializer would make Add throw
		/// while the type initializes.
		/// </summary>
		private static Dictionary<string, Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase>> _algNameToFactoryFunc = new Dictionary<string, Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase>>()
		{
			{ BCryptAlgorithmName.Dsa.FullAlgorithmName, DsaFactory },
			{ BCryptAlgorithmName.ECDHBrainpoolP256R1.FullAlgorithmName, EcDhFactory },
			{ BCryptAlgorithmName.ECDHBrainpoolP384R1.FullAlgorithmName, EcDhFactory },
			{ BCryptAlgorithmName.ECDHBrainpoolP512R1.FullAlgorithmName, EcDhFactory },
			{ BCryptAlgorithmName.ECDSABrainpoolP256R1.FullAlgorithmName, EcDsaFactory },
			{ BCryptAlgorithmName.ECDSABrainpoolP384R1.FullAlgorithmName, EcDsaFactory },
			{ BCryptAlgorithmName.ECDSABrainpoolP512R1.FullAlgorithmName, EcDsaFactory },
			{ BCryptAlgorithmName.ECDiffieHellmanP256.FullAlgorithmName, EcDhFactory },
			{ BCryptAlgorithmName.ECDiffieHellmanP384.FullAlgorithmName, EcDhFactory },
			{ BCryptAlgorithmName.ECDiffieHellmanP521.FullAlgorithmName, EcDhFactory },
			{ BCryptAlgorithmName.ECDsaP256.FullAlgorithmName, EcDsaFactory },
			{ BCryptAlgorithmName.ECDsaP384.FullAlgorithmName, EcDsaFactory },
			{ BCryptAlgorithmName.ECDsaP521.FullAlgorithmName, EcDsaFactory },
			{ BCryptAlgorithmName.EcdhSecP256K1.FullAlgorithmName, EcDhFactory },
			{ BCryptAlgorithmName.Rsa.FullAlgorithmName, RsaFactory }
		};

		/// <summary>
		/// Builders are exposed as Func values so a table entry can be supplied without calling a
		/// constructor until a descriptor is known.
		/// </summary>
		public static Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase> RsaFactory
		{
			get
			{
				return createRsa;
			}
		}

		public static Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase> DsaFactory
		{
			get
			{
				return createDsa;
			}
		}

		public static Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase> EcDsaFactory
		{
			get
			{
				return createEcDsa;
			}
		}

		public static Func<BCryptAsymmetricAlgorithmDescriptor, BCryptAsymmetricAlgorithmBase> EcDhFactory
		{
			get
			{
				return createEcDh;
			}
		}

		private static BCryptAsymmetricAlgorithmBase createEcDh(BCryptAsymmetricAlgorithmDescriptor algDescriptor)
		{
			return new EcdhBCryptAlgorithm(algDescriptor);
		}

		private static BCryptAsymmetricAlgorithmBase createEcDsa(BCryptAsymmetricAlgorithmDescriptor algDescriptor)
		{
			return new EcdsaBCryptAlgorithm(algDescriptor);
		}

		private static BCryptAsymmetricAlgorithmBase createDsa(BCryptAsymmetricAlgorithmDescriptor algDescriptor)
		{
			return new DsaBCryptAlgorithm(algDescriptor);
		}

		private static BCryptAsymmetricAlgorithmBase createRsa(BCryptAsymmetricAlgorithmDescriptor algDescriptor)
		{
			return new RsaBCryptAlgorithm(algDescriptor);
		}
	}
}
