/*
 * Converts DSA keys between OpenSSH blob fields and PrivateKeyInfo. Parsing reads five big
 * integers in the order P, Q, G, Y, X. Serializing writes that same sequence as the private part.
 */
using System.Security.Cryptography;
using Rebex.IO;
using Rebex.Security.Cryptography.Ossl.AsymmetricMath;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.OpenSshFileBlob
{
	internal class DssFileBlobParser : IOpenSshFileBlobParser
	{
		public PrivateKeyInfo Parse(PacketStream ps, string name)
		{
			return new PrivateKeyInfo(new DSAParameters()
			{
				P = ps.ReadBigInt(),
				Q = ps.ReadBigInt(),
				G = ps.ReadBigInt(),
				Y = ps.ReadBigInt(),
				X = ps.ReadBigInt()
			});
		}

		public OpenSshSerializedKey Serialize(PrivateKeyInfo pk)
		{
			DSAParameters dsaparams = pk.GetDSAParameters();
			var privItems = new PacketStream();
			privItems.WriteBigInt(dsaparams.P);
			privItems.WriteBigInt(dsaparams.Q);
			privItems.WriteBigInt(dsaparams.G);
			privItems.WriteBigInt(dsaparams.Y);
			privItems.WriteBigInt(dsaparams.X);
			// The public blob leads with the key type string and leaves out X, so it carries only
			// public values.
			var pubItems = new PacketStream();
			pubItems.Write("ssh-dss");
			pubItems.WriteBigInt(dsaparams.P);
			pubItems.WriteBigInt(dsaparams.Q);
			pubItems.WriteBigInt(dsaparams.G);
			pubItems.WriteBigInt(dsaparams.Y);
			return new OpenSshSerializedKey(pubItems.ToArray(), privItems.ToArray());
		}
	}
}
