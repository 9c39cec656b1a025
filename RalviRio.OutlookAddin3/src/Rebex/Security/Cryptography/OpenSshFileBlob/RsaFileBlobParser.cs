/*
 * Converts RSA keys between OpenSSH blob fields and PrivateKeyInfo, reading and writing six big
 * integers in the order modulus, exponent, D, InverseQ, P, Q.
 */
using System.Security.Cryptography;
using Rebex.IO;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.OpenSshFileBlob
{
	internal class RsaFileBlobParser : IOpenSshFileBlobParser
	{
		public PrivateKeyInfo Parse(PacketStream ps, string name)
		{
			// DP and DQ are not in the field sequence, so they stay unset here.
			return new PrivateKeyInfo(new RSAParameters()
			{
				Modulus = ps.ReadBigInt(),
				Exponent = ps.ReadBigInt(),
				D = ps.ReadBigInt(),
				InverseQ = ps.ReadBigInt(),
				P = ps.ReadBigInt(),
				Q = ps.ReadBigInt()
			});
		}

		public OpenSshSerializedKey Serialize(PrivateKeyInfo pk)
		{
			RSAParameters rsaparams = pk.GetRSAParameters();
			var privateKeyPacks = new PacketStream();
			privateKeyPacks.WriteBigInt(rsaparams.Modulus);
			privateKeyPacks.WriteBigInt(rsaparams.Exponent);
			privateKeyPacks.WriteBigInt(rsaparams.D);
			privateKeyPacks.WriteBigInt(rsaparams.InverseQ);
			privateKeyPacks.WriteBigInt(rsaparams.P);
			privateKeyPacks.WriteBigInt(rsaparams.Q);
			// Unlike the DSA and Ed25519 serializers, this one builds no type-tagged stream; the
			// public blob comes straight from GetPublicKey().ToBytes().
			return new OpenSshSerializedKey(pk.GetPublicKey().ToBytes(),
				privateKeyPacks.ToArray());
		}
	}
}
