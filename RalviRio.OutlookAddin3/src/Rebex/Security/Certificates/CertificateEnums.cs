using System;
using System.Runtime.InteropServices;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Certificate chain engine.
	/// </summary>
	[ComVisible(false)]
	public enum CertificateChainEngine
	{
		CurrentUser = 0,
		LocalMachine = 1,
		/// <summary>
		/// Auto is -1, outside the 0 and 1 used by the fixed engines.
		/// </summary>
		Auto = -1
	}

	/// <summary>
	/// Certificate find options.
	/// </summary>
	[Flags]
	[ComVisible(false)]
	public enum CertificateFindOptions : long
	{
		/// <summary>
		/// None is zero, so HasFlag(None) is always true; test with a mask instead.
		/// </summary>
		None = 0L,
		HasPrivateKey = 1L,
		IsTimeValid = 2L,
		ClientAuthentication = 4L,
		ServerAuthentication = 8L,
		IncludeSubordinateAuthorities = 16L
	}

	/// <summary>
	/// Certificate find type.
	/// </summary>
	[Flags]
	[ComVisible(false)]
	public enum CertificateFindType : long
	{
		SubjectKeyIdentifier = 0L
	}

	/// <summary>
	/// Certificate file format.
	/// </summary>
	[ComVisible(false)]
	public enum CertificateFormat
	{
		Der = 1,
		Base64Der = 2,
		Pfx = 3
	}

	/// <summary>
	/// Certificate store location.
	/// </summary>
	[ComVisible(false)]
	public enum CertificateStoreLocation
	{
		None = 0,
		/// <summary>
		/// Each location is n &lt;&lt; 16, e.g. LocalMachine 131072 = 2 &lt;&lt; 16. These are not
		/// single bits, so CurrentUser | LocalMachine gives 196608, which names no member.
		/// </summary>
		CurrentUser = 65536,
		LocalMachine = 131072,
		CurrentService = 262144,
		Services = 327680,
		Users = 393216,
		CurrentUserGroupPolicy = 458752,
		LocalMachineGroupPolicy = 524288,
		LocalMachineEnterprise = 589824
	}

	/// <summary>
	/// Certificate store name.
	/// </summary>
	[ComVisible(false)]
	public enum CertificateStoreName
	{
		/// <summary>
		/// None is zero, so a default value names no store.
		/// </summary>
		None = 0,
		AddressBook = 1,
		AuthRoot = 2,
		CertificateAuthority = 3,
		Disallowed = 4,
		My = 5,
		Root = 6,
		TrustedPeople = 7,
		TrustedPublisher = 8
	}

	/// <summary>
	/// Key algorithm.
	/// </summary>
	[ComVisible(false)]
	public enum KeyAlgorithm
	{
		/// <summary>
		/// Numbering differs from AsymmetricKeyAlgorithmId (ECDsa is 3 here and 5 there), so map
		/// between the two by name, not by cast.
		/// </summary>
		Unsupported = -1,
		RSA = 0,
		DSA = 1,
		ECDsa = 3,
		ED25519 = 4
	}

	/// <summary>
	/// Key set options.
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum KeySetOptions
	{
		/// <summary>
		/// Members are listed out of numeric order, and AlwaysCng and PreferCng are separate bits
		/// that can both be set.
		/// </summary>
		Exportable = 1,
		UserProtected = 2,
		MachineKeySet = 32,
		UserKeySet = 4096,
		PersistKeySet = 32768,
		AlwaysCng = 512,
		PreferCng = 256
	}

	/// <summary>
	/// Key usage flags.
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum KeyUses
	{
		/// <summary>
		/// Same layout as ReasonFlags: DigitalSignature (bit 0) is 0x80 and DecipherOnly (bit 8) is
		/// 0x8000.
		/// </summary>
		DigitalSignature = 128,
		NonRepudiation = 64,
		KeyEncipherment = 32,
		DataEncipherment = 16,
		KeyAgreement = 8,
		KeyCertSign = 4,
		CrlSign = 2,
		EncipherOnly = 1,
		DecipherOnly = 32768
	}

	internal enum RevocationMode
	{
		/// <summary>
		/// LeafCertificateOnly is zero, so a default value checks only the leaf.
		/// </summary>
		LeafCertificateOnly = 0,
		EntireChain = 1,
		ExcludeRootCertificate = 2
	}

	/// <summary>
	/// Signature hash algorithm.
	/// </summary>
	[ComVisible(false)]
	public enum SignatureHashAlgorithm
	{
		/// <summary>
		/// Value 3 is unused. SHA256 is 4 here but 3 in HashingAlgorithmId, so do not cast between
		/// them.
		/// </summary>
		Unsupported = -1,
		MD5 = 0,
		SHA1 = 1,
		MD5SHA1 = 2,
		SHA256 = 4,
		SHA384 = 5,
		SHA512 = 6,
		MD4 = 7,
		SHA224 = 8
	}
}
