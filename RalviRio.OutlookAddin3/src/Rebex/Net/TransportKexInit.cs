using System;
using System.Text;
using Rebex.Helpers;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// Represents SSH_MSG_KEXINIT (SSH Transport Layer Protocol).
	/// </summary>
	internal class TransportKexInit : Packet
	{
		// RFC 4253, 7.1. Algorithm Negotiation
		// Note: modifying algorithm lists causes the exchange hash calculated by the client
		//  and the server to differ.
		//
		// RFC 4253, 7.2. Output from Key Exchange
		// ... implementations MUST support key sizes up to 256 bits for the following
		// algorithms: aes256-ctr, aes256-cbc and rijndael-cb@lysator.liu.se.
		// ... In addition, if any other algorithm is defined, and it uses keys longer
		// than 256 bits, they MUST be supported.
		//
		// According to this, aes256-*, rijndael* and 3des-* are mandatory in the
		// current specification.

		private byte[] _cookie;
		/// <summary>
		/// Both language lists are always empty when this side builds the message. Parsed values
		/// are only kept, so that Write can emit them again.
		/// </summary>
		private string[] _languagesClientToServer; // rfc3066 language tags
		private string[] _languagesServerToClient; // rfc3066 language tags
		/// <summary>
		/// Taken from the peer. The building constructor leaves it false, so this side never
		/// announces a guessed packet.
		/// </summary>
		private bool _firstKexPacketFollows;

		internal string[] KexAlgorithms { get; private set; }

		internal string[] ServerHostKeyAlgorithms { get; private set; }

		internal string[] EncryptionAlgorithmsClientToServer { get; private set; }

		internal string[] EncryptionAlgorithmsServerToClient { get; private set; }

		internal string[] MacAlgorithmsClientToServer { get; private set; }

		internal string[] MacAlgorithmsServerToClient { get; private set; }

		internal string[] CompressionAlgorithmsClientToServer { get; private set; }

		internal string[] CompressionAlgorithmsServerToClient { get; private set; }

		/// <summary>
		/// Gets a value indicating whether first kex packet follows.
		/// </summary>
		public bool FirstKexPacketFollows
		{
			get { return _firstKexPacketFollows; }
		}

		/// <summary>
		/// Checks first algorithm match (see RFC4253 7.1).
		/// </summary>
		public bool WasCorrectGuess(TransportKexInit clientKex)
		{
			// An empty list on either side counts as a wrong guess, and it also keeps the [0]
			// indexing below from failing.
			if (KexAlgorithms.Length == 0 || clientKex.KexAlgorithms.Length == 0)
				return false;
			if (ServerHostKeyAlgorithms.Length == 0 || clientKex.ServerHostKeyAlgorithms.Length == 0)
				return false;

			// since server and client have the same set of supported algorithms,
			// firts server algorithm present in the client's list is in fact the first in both lists.
			if (KexAlgorithms[0] != clientKex.KexAlgorithms[0])
				return false;
			// Per RFC 4253 7.1, the guess is correct only if both the kex and host key first
			// entries agree. Otherwise the guessed packet must be ignored.
			if (ServerHostKeyAlgorithms[0] != clientKex.ServerHostKeyAlgorithms[0])
				return false;

			return true;
		}

		/// <summary>
		/// Gets algorithm preferred by the server.
		/// </summary>
		/// <param name="clientList">Client SSH_MSG_KEXINIT list.</param>
		/// <param name="serverList">Server SSH_MSG_KEXINIT list (actually any list for client).</param>
		/// <returns>Algorithm preferred by the server or null if none matched.</returns>
		private static string GetAlgorithm(string[] clientList, string[] serverList)
		{
			// The outer loop walks the client list, so the client's order decides. Client {a,b}
			// and server {b,a} gives a. Returns null if either list is empty or nothing is shared.
			for (int i = 0; i < clientList.Length; i++)
				for (int j = 0; j < serverList.Length; j++)
					if (clientList[i] == serverList[j])
						return serverList[j];
			return null;
		}

		/// <summary>
		/// Gets key exchange algorithm preferred by the server.
		/// </summary>
		public SshNegotiation GetNegotiation(TransportKexInit clientKex, out SshKeyExchangeAlgorithm kex, out string kexAlg, out SshHostKeyAlgorithm hostKey, out string hostKeyAlg)
		{
			// Either name may be null when the lists share nothing.
			kexAlg = GetAlgorithm(clientKex.KexAlgorithms, KexAlgorithms);
			hostKeyAlg = GetAlgorithm(clientKex.ServerHostKeyAlgorithms, ServerHostKeyAlgorithms);
			// Several RSA names map to the same key type and differ only in signature hash. A null
			// name maps to None, but an unrecognised non-null name throws instead of returning
			// null.
			if (hostKeyAlg == "ssh-rsa")
				hostKey = SshHostKeyAlgorithm.RSA;
			else if (hostKeyAlg == "rsa-sha2-256")
				hostKey = SshHostKeyAlgorithm.RSA;
			else if (hostKeyAlg == "ssh-rsa-sha256@ssh.com")
				hostKey = SshHostKeyAlgorithm.RSA;
			else if (hostKeyAlg == "rsa-sha2-512")
				hostKey = SshHostKeyAlgorithm.RSA;
			else if (hostKeyAlg == "ssh-dss")
				hostKey = SshHostKeyAlgorithm.DSS;
			else if (hostKeyAlg == "x509v3-sign-rsa")
				hostKey = SshHostKeyAlgorithm.Certificate;
			else if (hostKeyAlg == "x509v3-sign-dss")
				hostKey = SshHostKeyAlgorithm.Certificate;
			else if (hostKeyAlg == "x509v3-sign-rsa-sha256@ssh.com")
				hostKey = SshHostKeyAlgorithm.Certificate;
			else if (hostKeyAlg == null)
				hostKey = SshHostKeyAlgorithm.None;
			else if (hostKeyAlg == "ecdsa-sha2-nistp256")
				hostKey = SshHostKeyAlgorithm.ECDsaNistP256;
			else if (hostKeyAlg == "ecdsa-sha2-nistp384")
				hostKey = SshHostKeyAlgorithm.ECDsaNistP384;
			else if (hostKeyAlg == "ecdsa-sha2-nistp521")
				hostKey = SshHostKeyAlgorithm.ECDsaNistP521;
			else if (hostKeyAlg == "ssh-ed25519")
				hostKey = SshHostKeyAlgorithm.ED25519;
			else
				throw new NotSupportedException();

			// Each branch sets at most one kind of detail: an Oakley group number for fixed
			// groups, an OID and size for curves, or neither for group exchange. The final
			// dispatch depends on this.
			int kexOakleyGroup = 0;
			int kexEccId = 0;
			string kexEccOid = null;
			HashingAlgorithmId kexHashAlg;
			if (kexAlg == "diffie-hellman-group1-sha1")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanGroup1SHA1;
				kexHashAlg = HashingAlgorithmId.SHA1;
				kexOakleyGroup = 2; // MODP group 2 (1024 bits)
			}
			else if (kexAlg == "diffie-hellman-group14-sha1")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanGroup14SHA1;
				kexHashAlg = HashingAlgorithmId.SHA1;
				kexOakleyGroup = 14; // MODP group 14 (2048 bits)
			}
			else if (kexAlg == "diffie-hellman-group14-sha256")
			{
				// The SHA256 and SHA512 kex values are shared by several groups. Only
				// kexOakleyGroup tells which modulus is used.
				kex = SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA256;
				kexHashAlg = HashingAlgorithmId.SHA256;
				kexOakleyGroup = 14; // MODP group 14 (2048 bits)
			}
			else if (kexAlg == "diffie-hellman-group15-sha512")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA512;
				kexHashAlg = HashingAlgorithmId.SHA512;
				kexOakleyGroup = 15; // MODP group 15 (3072 bits)
			}
			else if (kexAlg == "diffie-hellman-group16-sha512")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA512;
				kexHashAlg = HashingAlgorithmId.SHA512;
				kexOakleyGroup = 16; // MODP group 16 (4096 bits)
			}
			else if (kexAlg == "diffie-hellman-group17-sha512")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA512;
				kexHashAlg = HashingAlgorithmId.SHA512;
				kexOakleyGroup = 17; // MODP group 17 (6144 bits)
			}
			else if (kexAlg == "diffie-hellman-group18-sha512")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA512;
				kexHashAlg = HashingAlgorithmId.SHA512;
				kexOakleyGroup = 18; // MODP group 18 (8192 bits)
			}
			else if (kexAlg == "diffie-hellman-group-exchange-sha1")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA1;
				kexHashAlg = HashingAlgorithmId.SHA1;
			}
			else if (kexAlg == "diffie-hellman-group-exchange-sha256")
			{
				kex = SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA256;
				kexHashAlg = HashingAlgorithmId.SHA256;
			}
			else if (kexAlg == "ecdh-sha2-nistp256")
			{
				kex = SshKeyExchangeAlgorithm.ECDiffieHellmanNistP256;
				kexHashAlg = HashingAlgorithmId.SHA256;
				// Standard OID of NIST P-256. kexEccId is the curve size in bits, so P-521 gives
				// 521, not 512.
				kexEccOid = "1.2.840.10045.3.1.7";
				kexEccId = 256;
			}
			else if (kexAlg == "ecdh-sha2-nistp384")
			{
				kex = SshKeyExchangeAlgorithm.ECDiffieHellmanNistP384;
				kexHashAlg = HashingAlgorithmId.SHA384;
				kexEccOid = "1.3.132.0.34";
				kexEccId = 384;
			}
			else if (kexAlg == "ecdh-sha2-nistp521")
			{
				kex = SshKeyExchangeAlgorithm.ECDiffieHellmanNistP521;
				kexHashAlg = HashingAlgorithmId.SHA512;
				kexEccOid = "1.3.132.0.35";
				kexEccId = 521;
			}
			else if (kexAlg == "curve25519-sha256@libssh.org")
			{
				kex = SshKeyExchangeAlgorithm.Curve25519;
				kexHashAlg = HashingAlgorithmId.SHA256;
				// Curve25519 has no OID here, so a name stands in the OID slot. That still makes
				// the dispatch below choose the elliptic-curve path.
				kexEccOid = "curve25519";
				kexEccId = 256;
			}
			else
			{
				// A null or unknown kex name ends here with None and a null result. The hostKey
				// out value is already set.
				kex = SshKeyExchangeAlgorithm.None;
				return null;
			}

			// sanity check
			if (hostKeyAlg == null || kexAlg == null)
				return null;

			// Order matters: the group number is tested first, and only a result with neither
			// group nor curve falls through to group exchange.
			if (kexOakleyGroup != 0)
				return new SshDiffieHellmanOakleyNegotiation(kexOakleyGroup, hostKeyAlg, kexHashAlg);
			else if (kexEccOid != null)
				return new SshEllipticCurveDiffieHellmanNegotiation(hostKeyAlg, kexEccOid, kexHashAlg, kexEccId);
			else
				return new SshDiffieHellmanGroupExchangeNegotiation(hostKeyAlg, kexHashAlg);
		}

		/// <summary>
		/// Gets encryption algorithm from client to server preferred by server.
		/// </summary>
		public SshSymmetricAlgorithm GetClientToServerEncryption(TransportKexInit clientKex)
		{
			// GetAlgorithm may pass null. The result is null whenever the constructed algorithm
			// has no CipherId.
			var alg = new SshSymmetricAlgorithm(GetAlgorithm(clientKex.EncryptionAlgorithmsClientToServer, this.EncryptionAlgorithmsClientToServer), true);
			if (alg.CipherId == null)
				return null;

			return alg;
		}

		/// <summary>
		/// Gets encryption algorithm from server to client preferred by server.
		/// </summary>
		public SshSymmetricAlgorithm GetServerToClientEncryption(TransportKexInit clientKex)
		{
			var alg = new SshSymmetricAlgorithm(GetAlgorithm(clientKex.EncryptionAlgorithmsServerToClient, this.EncryptionAlgorithmsServerToClient), false);
			if (alg.CipherId == null)
				return null;

			return alg;
		}

		/// <summary>
		/// Gets MAC algorithm from client to server preferred by server.
		/// </summary>
		public SshHashAlgorithm GetClientToServerMac(TransportKexInit clientKex)
		{
			// Null when nothing matches or the agreed name is not in GetKeyedHashAlgorithm's
			// switch.
			return GetKeyedHashAlgorithm(GetAlgorithm(clientKex.MacAlgorithmsClientToServer, this.MacAlgorithmsClientToServer));
		}

		/// <summary>
		/// Gets MAC algorithm from server to client preferred by server.
		/// </summary>
		public SshHashAlgorithm GetServerToClientMac(TransportKexInit clientKex)
		{
			return GetKeyedHashAlgorithm(GetAlgorithm(clientKex.MacAlgorithmsServerToClient, this.MacAlgorithmsServerToClient));
		}

		/// <summary>
		/// Gets compression algorithm from client to server preferred by server.
		/// </summary>
		public string GetClientToServerCompression(TransportKexInit clientKex)
		{
			return GetCompressionAlgorithm(GetAlgorithm(clientKex.CompressionAlgorithmsClientToServer, this.CompressionAlgorithmsClientToServer));
		}

		/// <summary>
		/// Gets compression algorithm from server to client preferred by server.
		/// </summary>
		public string GetServerToClientCompression(TransportKexInit clientKex)
		{
			return GetCompressionAlgorithm(GetAlgorithm(clientKex.CompressionAlgorithmsServerToClient, this.CompressionAlgorithmsServerToClient));
		}

		/// <summary>
		/// Returns the compression algorithm name if it is supported.
		/// </summary>
		private static string GetCompressionAlgorithm(string alg)
		{
			// Only the two zlib names are accepted. Any other name gives null, the same as no
			// match, so callers cannot tell "none" from no agreement.
			if (alg == null)
				return null;
			else if (alg == "zlib")
				return alg;
			else if (alg == "zlib@openssh.com")
				return alg;
			return null;
		}

		/// <summary>
		/// Converts SSH hash algorithm name to <see cref="SshHashAlgorithm"/>.
		/// </summary>
		/// <returns>SshHashAlgorithm for given hash algorithm name.</returns>
		private static SshHashAlgorithm GetKeyedHashAlgorithm(string alg)
		{
			switch (alg)
			{
				// The two numbers differ only for the -96 names, where the MAC is cut to 12 bytes
				// (96 / 8). The last argument is true only for the etm names.
				case "hmac-md5": return new SshHashAlgorithm(alg, HashingAlgorithmId.MD5, SshMacAlgorithm.MD5, 16, 16, false);
				case "hmac-md5-96": return new SshHashAlgorithm(alg, HashingAlgorithmId.MD5, SshMacAlgorithm.MD5, 16, 12, false);
				case "hmac-sha1": return new SshHashAlgorithm(alg, HashingAlgorithmId.SHA1, SshMacAlgorithm.SHA1, 20, 20, false);
				case "hmac-sha1-96": return new SshHashAlgorithm(alg, HashingAlgorithmId.SHA1, SshMacAlgorithm.SHA1, 20, 12, false);
				case "hmac-sha2-256": return new SshHashAlgorithm(alg, HashingAlgorithmId.SHA256, SshMacAlgorithm.SHA256, 32, 32, false);
				case "hmac-sha2-512": return new SshHashAlgorithm(alg, HashingAlgorithmId.SHA512, SshMacAlgorithm.SHA512, 64, 64, false);
				case "hmac-sha2-256-etm@openssh.com": return new SshHashAlgorithm(alg, HashingAlgorithmId.SHA256, SshMacAlgorithm.SHA256, 32, 32, true);
				case "hmac-sha2-512-etm@openssh.com": return new SshHashAlgorithm(alg, HashingAlgorithmId.SHA512, SshMacAlgorithm.SHA512, 64, 64, true);
				default: return null;
			}
		}

		/// <summary>
		/// Writes Packet contents to the stream.
		/// </summary>
		public override void Write(EnhancedMemoryStream output)
		{
			// Field order must stay the same as in the parsing constructor and RFC 4253 7.1. The
			// exchange hash covers these exact bytes.
			Write(output, (byte)PacketType.KexInit);
			Write(output, _cookie, true);
			Write(output, KexAlgorithms);
			Write(output, ServerHostKeyAlgorithms);
			Write(output, EncryptionAlgorithmsClientToServer);
			Write(output, EncryptionAlgorithmsServerToClient);
			Write(output, MacAlgorithmsClientToServer);
			Write(output, MacAlgorithmsServerToClient);
			Write(output, CompressionAlgorithmsClientToServer);
			Write(output, CompressionAlgorithmsServerToClient);
			Write(output, _languagesClientToServer);
			Write(output, _languagesServerToClient);
			Write(output, _firstKexPacketFollows);
			// Reserved field, always zero.
			Write(output, (UInt32)0);
		}

		/// <summary>
		/// Prepares SSH_MSG_KEXINIT for the SSH transport layer protocol with supported alogs.
		/// </summary>
		public TransportKexInit(SshParameters parameters, string welcome)
		{
			// A fresh random 16-byte cookie for each message built.
			_cookie = new byte[16];
			ArrayUtils.RandomFill(_cookie, 0, _cookie.Length);
			ServerHostKeyAlgorithms = parameters.GetEnabledHostKeyAlgorithms(true, SshHostKeyAlgorithm.Any, SshHostKeyAlgorithm.Any);
			KexAlgorithms = parameters.GetEnabledKeyExchangeAlgorithmsClient();
			// Both directions share one array instance, so changing one list changes the other.
			EncryptionAlgorithmsClientToServer = EncryptionAlgorithmsServerToClient = parameters.GetEnabledEncryptionAlgoritms(welcome);
			MacAlgorithmsClientToServer = MacAlgorithmsServerToClient = parameters.GetEnabledMacAlgorithms(welcome, true, false);
			CompressionAlgorithmsClientToServer = CompressionAlgorithmsServerToClient = parameters.GetEnabledCompressionAlgorithms();
			_languagesClientToServer = _languagesServerToClient = new string[] { };
		}

		/// <summary>
		/// Reads SSH_MSG_KEXINIT from the buffer.
		/// </summary>
		public TransportKexInit(byte[] buffer, int offset, int count, Encoding encoding)
		{
			PacketParser msg = new PacketParser(buffer, offset, count, encoding);
			byte type = msg.ReadByte();
			if (type != (byte)PacketType.KexInit)
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", type));
			// The cookie has a fixed 16-byte length, with no length prefix.
			_cookie = msg.ReadBytes(16);
			KexAlgorithms = msg.ReadNameList();
			ServerHostKeyAlgorithms = msg.ReadNameList();
			EncryptionAlgorithmsClientToServer = msg.ReadNameList();
			EncryptionAlgorithmsServerToClient = msg.ReadNameList();
			MacAlgorithmsClientToServer = msg.ReadNameList();
			MacAlgorithmsServerToClient = msg.ReadNameList();
			CompressionAlgorithmsClientToServer = msg.ReadNameList();
			CompressionAlgorithmsServerToClient = msg.ReadNameList();
			_languagesClientToServer = msg.ReadNameList();
			_languagesServerToClient = msg.ReadNameList();
			_firstKexPacketFollows = msg.ReadBoolean();
			// The reserved value is read and discarded so that the whole layout is consumed.
			msg.ReadUInt32(); //reserved
		}
	}
}
