/*
 * Converts Ed25519 keys between OpenSSH blob fields and PrivateKeyInfo. Parsing checks the length
 * of each field. Serializing places the public key both in the private part and after an
 * "ssh-ed25519" tag in the public blob.
 */
using System;
using Rebex.IO;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.OpenSshFileBlob
{
	internal class Ed25519FileBlobParser : IOpenSshFileBlobParser
	{
		public PrivateKeyInfo Parse(PacketStream ps, string name)
		{
			// The first block, the public key, must be 32 bytes and is then discarded; only the
			// 64-byte second block is kept as key data.
			if (ps.ReadBlock().Length != 32)
				throw new ArgumentException();
			byte[] second = ps.ReadBlock();
			if (second.Length != 64)
				throw new ArgumentException();
			return new PrivateKeyInfo(
				new AlgorithmIdentifier((ObjectIdentifier)"1.3.101.112"),
				second, AsymmetricKeyAlgorithmId.EdDsa);
		}

		public OpenSshSerializedKey Serialize(PrivateKeyInfo pk)
		{
			byte[] publicKeyBytes = pk.GetPublicKey().ToBytes();
			var privItems = new PacketStream();
			privItems.WriteBlock(publicKeyBytes);
			privItems.WriteBlock(pk.GetRawPrivateKey());
			var pubItems = new PacketStream();
			pubItems.Write("ssh-ed25519");
			pubItems.WriteBlock(publicKeyBytes);
			return new OpenSshSerializedKey(pubItems.ToArray(), privItems.ToArray());
		}
	}
}
