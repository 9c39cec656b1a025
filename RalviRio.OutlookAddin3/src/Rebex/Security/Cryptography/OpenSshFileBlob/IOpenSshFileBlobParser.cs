/*
 * Parses a named key from a packet stream into private key info, and serializes private key info
 * back.
 */
using System.Diagnostics.CodeAnalysis;

namespace Rebex.Security.Cryptography.OpenSshFileBlob
{
	internal interface IOpenSshFileBlobParser
	{
		Pkcs.PrivateKeyInfo Parse(Rebex.IO.PacketStream ps, string name);
		OpenSshSerializedKey Serialize(Pkcs.PrivateKeyInfo pk);
	}
}
