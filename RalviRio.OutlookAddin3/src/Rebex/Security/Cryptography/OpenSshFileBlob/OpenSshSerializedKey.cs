/*
 * Pairs the two byte arrays a blob serializer produces: the public-key blob and the private field
 * sequence.
 */
using Rebex.IO;

namespace Rebex.Security.Cryptography.OpenSshFileBlob
{
    internal struct OpenSshSerializedKey
    {
		public byte[] PublicKey;
		public byte[] PrivateKey;

		public OpenSshSerializedKey(byte[] publicKey, byte[] privateKey)
		{
			this.PublicKey = publicKey;
			this.PrivateKey = privateKey;
		}
	}
}
