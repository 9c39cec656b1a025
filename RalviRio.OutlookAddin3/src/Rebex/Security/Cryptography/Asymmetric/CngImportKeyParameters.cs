/*
 * Holds the settings for importing a key: a container name, a key store and whether an RSA key
 * also goes to legacy storage, and turns the last two into a bit mask of import flags.
 */
using System;

namespace Rebex.Security.Cryptography.Asymmetric
{
	internal class CngImportKeyParameters
	{
		/// <summary>
		/// Without a name, a new GUID string is used, so each such instance gets its own container.
		/// </summary>
		public CngImportKeyParameters() : this(Guid.NewGuid().ToString()) { }

		public CngImportKeyParameters(string containerName) : this(containerName, false, CngStoreType.User) { }

		public CngImportKeyParameters(string containerName, CngStoreType keyStore) : this(containerName, false, keyStore) { }

		public CngImportKeyParameters(string containerName, bool alsoAddRsaToLegacyStorage, CngStoreType keyStore)
		{
			ContainerName = containerName;
			AddRsaKeyToLegacyStorage = alsoAddRsaToLegacyStorage;
			KeyStore = keyStore;
		}

		public string ContainerName { get; private set; }

		public bool AddRsaKeyToLegacyStorage { get; private set; }

		public CngStoreType KeyStore { get; set; }

		public bool UsingMachineStore => KeyStore == CngStoreType.Machine;

		public uint GetImportFlags()
		{
			// Each option adds its own bit; with neither, the result is zero.
			uint flags = 0;
			flags = AddRsaKeyToLegacyStorage ? flags | 0x200 : flags;
			flags = KeyStore == CngStoreType.Machine ? flags | 0x20 : flags;
			return flags;
		}
	}
}
