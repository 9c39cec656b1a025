/*
 * Converts ECDSA keys between OpenSSH blob fields and PrivateKeyInfo. Parsing takes the curve from
 * the name argument, not from the blob. Serializing writes the curve name, public point and
 * private scalar, plus a public blob led by the SSH algorithm name.
 */
using Rebex.IO;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.OpenSshFileBlob
{
	internal class EcdsaFileBlobParser : IOpenSshFileBlobParser
	{
		public PrivateKeyInfo Parse(PacketStream ps, string name)
		{
			// The curve name stored in the blob is read only to move past it.
			ps.ReadString();
			byte[] publicKey = ps.ReadBlock();
			byte[] privateKey = ps.ReadBlock();
			string curveoid = Algorithms.GetCurveOid(name);

			return new PrivateKeyInfo(
				new ECPrivateKey(privateKey, publicKey, (ObjectIdentifier)curveoid),
				AsymmetricKeyAlgorithmId.ECDsa);
		}

		public OpenSshSerializedKey Serialize(PrivateKeyInfo pk)
		{
			byte[] forPub = pk.GetPublicKey().ToBytes();

			var privItems = new PacketStream();

			string name = Algorithms.GetCurveName(pk.KeyAlgorithm);
			privItems.Write(name);
			privItems.WriteBlock(forPub); // same as public key

			byte[] pi = pk.GetRawPrivateKey();
			var pk2 = new ECPrivateKey();
			// The raw private key is ASN.1 data, and decoding it into an ECPrivateKey yields the
			// scalar written next.
			Asn1.Asn1Decoder.Decode(pk2, pi);
			privItems.WriteBigInt(pk2.PrivateKey.Value);

			var pubItems = new PacketStream();
			pubItems.Write(pk.SshAlgorithmName);
			pubItems.Write(name);
			pubItems.WriteBlock(forPub);
			return new OpenSshSerializedKey(pubItems.ToArray(), privItems.ToArray());
		}
	}
}
