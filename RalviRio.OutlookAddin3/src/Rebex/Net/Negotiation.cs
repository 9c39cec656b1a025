/*
 * Runs the SSH key-exchange step: the client makes a key pair (classic Diffie-Hellman over a fixed
 * Oakley group, or elliptic-curve Diffie-Hellman on a named curve), sends its public value and
 * reads the server's reply, which holds the host key, the server's public value and a signature.
 * Each subclass builds a key-material deriver from the shared secret, writes the version strings,
 * KEXINIT payloads, host key and both public values as length-prefixed blocks, and hashes them
 * into H. The base Validate then checks the host key and the server's signature over H. The
 * deriver, H and the server key go back to the caller through out parameters.
 */
using System;
using System.Diagnostics;
using System.IO;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	internal abstract class SshNegotiation
	{
		private readonly string _hostKeyAlgorithm;

		public SshNegotiation(string hostKeyAlgorithm)
		{
			_hostKeyAlgorithm = hostKeyAlgorithm;
		}

		/// <summary>
		/// Writes a 4-byte big-endian length followed by the data, so a 3-byte array becomes 00 00
		/// 00 03 plus its bytes; BitConverter gives host byte order, so the length is reversed on
		/// little-endian machines.
		/// </summary>
		protected static void WriteBlock(Stream stream, byte[] data)
		{
			// length
			var length = BitConverter.GetBytes(data.Length);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(length, 0, length.Length);

			// bytes
			stream.Write(length, 0, length.Length);
			stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Same big-endian 4-byte encoding as the length prefix in WriteBlock, with no payload
		/// after it.
		/// </summary>
		protected static void WriteInt32(Stream stream, int value)
		{
			// value
			var length = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(length, 0, length.Length);
			stream.Write(length, 0, length.Length);
		}

		/// <summary>
		/// A host key algorithm mismatch throws at once, but a bad signature is returned instead of
		/// thrown, so a caller can hash again with another encoding of the secret and call this
		/// again.
		/// </summary>
		protected SshException Validate(byte[] K_S, byte[] H, byte[] signature, out SshPublicKey serverKey)
		{
			// verify server identity
			var algoFromKeyBlob = SshPublicKey.GetKeyAlgorithm(_hostKeyAlgorithm);
			// For certificate algorithms, K_S is parsed as a certificate and the key is taken from
			// it, with no algorithm-match check.
			if (algoFromKeyBlob == SshHostKeyAlgorithm.Certificate)
			{
				var cert = new Certificate(K_S);
				serverKey = new SshPublicKey(cert);
			}
			else
			{
				serverKey = new SshPublicKey(K_S);
				if (serverKey.KeyAlgorithm != algoFromKeyBlob)
				{
					throw new SshException(SshDisconnectReason.KeyExchangeFailed, "Host key algorithm mismatch.");
				}
			}

			// verify server signature
			if (!serverKey.VerifySignature(H, signature, _hostKeyAlgorithm))
				return new SshException(SshDisconnectReason.KeyExchangeFailed, "Server signature is not valid.");

			return null;
		}

		/// <summary>
		/// Makes a big-endian value read as a positive mpint: when the top bit is set, a zero byte
		/// is put in front, so {0x9A, 0x01} becomes {0x00, 0x9A, 0x01}, while {0x7F, 0x01} comes
		/// back as the same array.
		/// </summary>
		internal static byte[] Format(byte[] F)
		{
			if (F[0] < 0x80)
				return F;

			byte[] bytes = new byte[F.Length + 1];
			F.CopyTo(bytes, 1);
			return bytes;
		}

		public abstract void Negotiate(SshSession session, byte[] V_C, byte[] V_S, byte[] I_C, byte[] I_S,
			out SshKeyMaterialDeriver deriver, out byte[] H, out SshPublicKey serverKey);
	}

	/// <summary>
	/// The group number selects fixed Oakley prime parameters, and the hash algorithm is handed to
	/// the key-material deriver.
	/// </summary>
	internal class SshDiffieHellmanOakleyNegotiation : SshNegotiation
	{
		private readonly int _group;
		private readonly HashingAlgorithmId _hashAlgId;

		public SshDiffieHellmanOakleyNegotiation(int group, string hostKeyAlgorithm, HashingAlgorithmId hashAlgId)
			: base(hostKeyAlgorithm)
		{
			_group = group;
			_hashAlgId = hashAlgId;
		}

		public override void Negotiate(SshSession session, byte[] V_C, byte[] V_S, byte[] I_C, byte[] I_S,
			out SshKeyMaterialDeriver deriver, out byte[] H, out SshPublicKey serverKey)
		{
			byte[] K_S;
			byte[] F;
			byte[] signature;
			byte[] eValue;

			session.Log(LogLevel.Debug, "Negotiating key.");

			using (var asymmetricAlgorithm = new AsymmetricKeyAlgorithm())
			{
				var parameters = AsymmetricKeyAlgorithm.GetOakleyGroupParameters(_group);
				asymmetricAlgorithm.ImportKey(parameters);

				// The prime size is checked against the session minimum before any packet is sent,
				// so an undersized group ends the exchange early.
				int minKeySize = session.Parameters.MinimumDiffieHellmanKeySize;
				int keySize = asymmetricAlgorithm.KeySize;
				session.Log(LogLevel.Debug, "Using {0}-bit Diffie-Hellman prime (minimum allowed size is {1} bits).", keySize, minKeySize);
				if (keySize < minKeySize)
					throw new SshException(SshDisconnectReason.KeyExchangeFailed, "Diffie-Hellman prime is smaller than the minimum allowed size.");

				// e is sent in mpint form, and these same bytes are hashed into H later, so both
				// sides hash the same encoding.
				eValue = Format(asymmetricAlgorithm.GetRawPublicKey());
				var kexInit = new TransportKexDhInit(eValue);
				session.SendPacket(kexInit, true);
				var buffer = session.ReceivePacket(SshLayer.Transport);
				var kexReply = new TransportKexDhReply(buffer, 0, buffer.Length, EncodingTools.ASCII);
				signature = kexReply.GetRawSignature();
				K_S = kexReply.GetKey();
				F = kexReply.GetF();
				var rawSharedSecret = Format(asymmetricAlgorithm.GetSharedSecret(F));
				deriver = new SshKeyMaterialDeriverRaw(_hashAlgId, rawSharedSecret);
			}

			session.Log(LogLevel.Debug, "Validating signature.");

			// The block order V_C, V_S, I_C, I_S, K_S, e, f must match the server's, because any
			// change alters H and makes the signature check fail; F is hashed exactly as received.
			var dataStream = new MemoryStream();
			WriteBlock(dataStream, V_C);
			WriteBlock(dataStream, V_S);
			WriteBlock(dataStream, I_C);
			WriteBlock(dataStream, I_S);
			WriteBlock(dataStream, K_S);
			WriteBlock(dataStream, eValue);
			WriteBlock(dataStream, F);

			H = deriver.GetHash(dataStream.ToArray(), null);

			var err = Validate(K_S, H, signature, out serverKey);
			if (err != null)
				throw err;
		}
	}

	/// <summary>
	/// _keySize is used only to size the shared-secret encoding when the proxy deriver is used.
	/// </summary>
	internal class SshEllipticCurveDiffieHellmanNegotiation : SshNegotiation
	{
		private readonly string _curve;
		private readonly HashingAlgorithmId _hashAlgorithm;
		private readonly int _keySize;

		public SshEllipticCurveDiffieHellmanNegotiation(string hostKeyAlgorithm, string curve, HashingAlgorithmId hashAlgorithm, int keySize)
			: base(hostKeyAlgorithm)
		{
			_curve = curve;
			_hashAlgorithm = hashAlgorithm;
			_keySize = keySize;
		}

		public override void Negotiate(SshSession session, byte[] V_C, byte[] V_S, byte[] I_C, byte[] I_S,
			out SshKeyMaterialDeriver deriver, out byte[] H, out SshPublicKey serverKey)
		{
			session.Log(LogLevel.Debug, "Negotiating key.");

			var key = new AsymmetricKeyAlgorithm();
			key.GenerateKey(AsymmetricKeyAlgorithmId.ECDH, _curve, 0);
			byte[] eValue = key.GetRawPublicKey();
			var kexInit = new TransportKexEcdhInit(eValue);
			session.SendPacket(kexInit, true);
			var buffer = session.ReceivePacket(SshLayer.Transport);
			var kexReply = new TransportKexEcdhReply(buffer, 0, buffer.Length, EncodingTools.ASCII);
			var K_S = kexReply.GetKey();
			byte[] qValue = kexReply.GetPublicKey();
			byte[] signature = kexReply.GetRawSignature();

			// When no raw secret is returned, the key object itself becomes the deriver's source
			// and passes to the proxy, so it is not disposed here; otherwise the secret is
			// normalized to a positive integer and the key is disposed.
			var rawSharedSecret = key.TryGetSharedSecret(qValue);
			if (rawSharedSecret == null)
			{
				var microsoftKeyDeriver = key.GetKeyMaterialDeriver(qValue);
				deriver = new SshKeyMaterialDeriverProxy(microsoftKeyDeriver, key, _hashAlgorithm);
				key = null; // ownership was transferred
			}
			else
			{
				var normalizedSecret = ByteArrayHelper.NormalizePositiveBigInt(rawSharedSecret);
				deriver = new SshKeyMaterialDeriverRaw(_hashAlgorithm, normalizedSecret);
				key.Dispose();
			}

			session.Log(LogLevel.Debug, "Validating signature.");

			var dataStream = new MemoryStream();
			WriteBlock(dataStream, V_C);
			WriteBlock(dataStream, V_S);
			WriteBlock(dataStream, I_C);
			WriteBlock(dataStream, I_S);
			WriteBlock(dataStream, K_S);
			WriteBlock(dataStream, eValue);
			WriteBlock(dataStream, qValue);

			var microsoftDeriver = deriver as SshKeyMaterialDeriverProxy;
			if (microsoftDeriver != null)
			{
				session.Log(LogLevel.Debug, "Using MS CNG key material deriver.");
				// [MS-SSH 3.2.5.2 (Exchange Hash Information)]:
				// The shared secret is calculated as specified in section 3.1.5.2.
				// This encoding is especially important for some standards-based implementations of the SSH (see [RFC4419] section 6).
				// Notably, the CLX implementation for the NIST P curves trims the leading zero bytes of the shared secret K.
				// For this reason, any computation of Q_C or Q_S prior to the exchange hash MUST be performed by using this method of
				// encoding of the shared secret.
				// The encoding is interpreted as an unsigned big-endian integer.
				int mpintLength = (_keySize + 7)/8;
				// Two encodings of the secret are tried in turn, chosen by SetLength's second
				// argument; if the first produces a valid signature the method returns, otherwise
				// the second is set and the common path below hashes again.
				microsoftDeriver.SetLength(mpintLength, -1);
				H = deriver.GetHash(dataStream.ToArray(), null);
				if (Validate(K_S, H, signature, out serverKey) == null)
					return;
				microsoftDeriver.SetLength(mpintLength, 0);
			}
			// For the raw deriver this is the only attempt; for the proxy it is the second.
			H = deriver.GetHash(dataStream.ToArray(), null);
			var err = Validate(K_S, H, signature, out serverKey);
			if (err != null)
			{
				// When the proxy was used, the error is tagged with a Cause so callers can tell
				// the failure may come from the deriver.
				if (microsoftDeriver != null)
				{
					session.Log(LogLevel.Info, "Signature validation failed, possibly due to unsuitable key material deriver.");
					err.Cause = "MicrosoftKeyDeriver";
				}
				throw err;
			}
		}
	}
}
