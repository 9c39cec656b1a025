/*
 * Holds a TLS 1.3 ClientHello and two later rewrites of it. A message can be built with a
 * truncated pre-shared-key extension. IsTruncated reflects that state, TruncatedRawData can be
 * recorded only while it holds, and WithFullPskExtension swaps in the complete extension and ends
 * it. WithSynteticTranscriptHash makes TranscriptRawData return a message_hash record built from a
 * digest of the raw bytes. Extension lookups and the size go through a HandshakeExtensionsOwner
 * that is rebuilt whenever the extensions change.
 */
using System.Collections.Generic;

using Rebex.Net.Misc;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
	internal class ClientHelloMessage : HandshakeMessageBase, IHandshakeExtensionsOwner
	{
		public ClientHelloMessage(HandshakeMessageHeader header, ProtocolVersion legacyVersion, ArrayView<byte> random,
			ArrayView<byte> legacySessionId, ArrayView<ushort> cipherSuite, ArrayView<byte> legacyCompressionMethods,
			ArrayView<Extension> extensions)
			: this(
				header, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions,
				Optional<PresharedKeyExtension>.None)
		{
		}

		public ClientHelloMessage(
			HandshakeMessageHeader header, ProtocolVersion legacyVersion, ArrayView<byte> random,
			ArrayView<byte> legacySessionId, ArrayView<ushort> cipherSuite,
			ArrayView<byte> legacyCompressionMethods, ArrayView<Extension> extensions,
			Optional<PresharedKeyExtension> truncatedPresharedKeyExtension)
			: base(header)
		{
			// Every overload reaches these checks; the header-less ones pass null and skip only
			// the type check. Random, cipher suites and extensions must be non-empty, and the
			// legacy version must be TLS 1.2, the fixed value a TLS 1.3 ClientHello carries there.
			if (header != null && header.MessageType != HandshakeMessageType.ClientHello)
				throw new System.ArgumentException("header");
			if (random.IsEmpty)
				throw new System.ArgumentException("random");
			if (cipherSuite.IsEmpty)
				throw new System.ArgumentException("cipherSuite");
			if (extensions.IsEmpty)
				throw new System.ArgumentException("extensions");
			if (legacyVersion != ProtocolVersion.Tls12)
				throw new System.ArgumentException("legacyVersion");

			_random = random;
			_legacyVersion = legacyVersion;
			_legacySessionId = legacySessionId;
			_cipherSuite = cipherSuite;
			_legacyCompressionMethods = legacyCompressionMethods;
			_extensions = extensions;
			// A null Optional becomes None, so IsTruncated can test IsSome without a null check.
			_truncatedPresharedKeyExtension = truncatedPresharedKeyExtension ?? Optional<PresharedKeyExtension>.None;
			_synteticTranscriptRawData = ArrayView<byte>.Empty;
			_truncatedRawData = ArrayView<byte>.Empty;
			_hasCompletePresharedKeyExtension = false;
			_handshakeExtensionsOwner = HandshakeExtensionsOwner.Create(_extensions);
		}

		public ClientHelloMessage(
			ProtocolVersion legacyVersion, ArrayView<byte> random, ArrayView<byte> legacySessionId, ArrayView<ushort> cipherSuite,
			ArrayView<byte> legacyCompressionMethods, ArrayView<Extension> extensions)
			: this(
				null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions,
				Optional<PresharedKeyExtension>.None)
		{
		}

		public ClientHelloMessage(
			ProtocolVersion legacyVersion, ArrayView<byte> random, ArrayView<byte> legacySessionId, ArrayView<ushort> cipherSuite,
			ArrayView<byte> legacyCompressionMethods, ArrayView<Extension> extensions,
			Optional<PresharedKeyExtension> truncatedPresharedKeyExtension)
			: this(
				null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions,
				truncatedPresharedKeyExtension)
		{
		}

		public ProtocolVersion LegacyVersion
		{
			get
			{
				ThrowIfDisposed();
				return _legacyVersion;
			}
		}

		public ArrayView<byte> Random
		{
			get
			{
				ThrowIfDisposed();
				return _random;
			}
		}

		public ArrayView<byte> LegacySessionId
		{
			get
			{
				ThrowIfDisposed();
				return _legacySessionId;
			}
		}

		public ArrayView<ushort> CipherSuite
		{
			get
			{
				ThrowIfDisposed();
				return _cipherSuite;
			}
		}

		public ArrayView<byte> LegacyCompressionMethods
		{
			get
			{
				ThrowIfDisposed();
				return _legacyCompressionMethods;
			}
		}

		public ArrayView<Extension> Extensions
		{
			get
			{
				ThrowIfDisposed();
				return _extensions;
			}
		}

		public IEnumerable<Extension> GetExtensions(ExtensionType extensionType)
		{
			ThrowIfDisposed();

			return _handshakeExtensionsOwner.GetExtensions(extensionType);
		}

		public int GetExtensionsTlsVectorLength()
		{
			ThrowIfDisposed();

			return _handshakeExtensionsOwner.GetExtensionsTlsVectorLength();
		}

		public bool HasExtension(ExtensionType extensionType)
		{
			ThrowIfDisposed();

			return _handshakeExtensionsOwner.HasExtension(extensionType);
		}

		public override ArrayView<byte> TranscriptRawData
		{
			get
			{
				ThrowIfDisposed();

				// Once a synthetic transcript record has been built it takes precedence; until
				// then the base class's transcript bytes are returned.
				if (!_synteticTranscriptRawData.IsEmpty)
				{
					return _synteticTranscriptRawData;
				}
				else
				{
					return base.TranscriptRawData;
				}
			}
		}

		public ArrayView<byte> TruncatedRawData
		{
			get
			{
				ThrowIfDisposed();

				return _truncatedRawData;
			}

			set
			{
				ThrowIfDisposed();

				// Only a truncated message accepts truncated bytes; once WithFullPskExtension
				// clears that state this setter throws, so it must be set first.
				if (!IsTruncated)
				{
					throw new System.InvalidOperationException("ClientHello is not truncated message.");
				}

				_truncatedRawData = value;
			}
		}

		public bool IsTruncated
		{
			get
			{
				ThrowIfDisposed();

				return _truncatedPresharedKeyExtension.IsSome;
			}
		}

		public Optional<PresharedKeyExtension> TruncatedPresharedKeyExtension
		{
			get
			{
				ThrowIfDisposed();

				return _truncatedPresharedKeyExtension;
			}
		}

		public bool HasCompletePresharedKeyExtension
		{
			get
			{
				ThrowIfDisposed();

				return _hasCompletePresharedKeyExtension;
			}
		}

		public virtual ClientHelloMessage WithSynteticTranscriptHash(HashingAlgorithm hashingAlgorithm)
		{
			ThrowIfDisposed();

			if (hashingAlgorithm == null)
				throw new System.ArgumentNullException("hashingAlgorithm");

			// Builds a message_hash handshake record: the type byte, a 24-bit length equal to the
			// digest size, then the digest of RawData; a 32-byte hash gives 1 + 3 + 32 = 36 bytes.
			var stream = new IO.PacketStream();
			stream.Write((byte)HandshakeMessageType.MessageHash);

			int hashSize = HashingAlgorithm.GetHashByteSize(hashingAlgorithm.Algorithm).Value;
			stream.WriteUint24((UInt24)hashSize);

			byte[] digest = hashingAlgorithm.ComputeHash(RawData.AsArray());
			stream.WriteArrayView(digest);

			// The instance mutates itself and returns this, so TranscriptRawData yields this
			// record from now on.
			_synteticTranscriptRawData = stream.ToArray();
			return this;
		}

		public virtual ClientHelloMessage WithFullPskExtension(
			PresharedKeyExtension fullPresharedKeyExtension)
		{
			ThrowIfDisposed();

			// The message must still be truncated and the argument must not be, so a complete
			// extension replaces a truncated one only once.
			if (!IsTruncated)
			{
				throw new System.InvalidOperationException("ClientHello is not truncated message.");
			}
			else if (fullPresharedKeyExtension.IsTruncated)
			{
				throw new System.ArgumentException("fullPresharedKeyExtension");
			}

			// Assumes the pre-shared-key extension sits in the last slot, as TLS 1.3 requires in a
			// ClientHello. The owner is rebuilt so GetExtensions, HasExtension and the size see
			// the replacement.
			_extensions[_extensions.Count - 1] = fullPresharedKeyExtension;
			_handshakeExtensionsOwner = HandshakeExtensionsOwner.Create(_extensions);

			// Clearing the truncated extension turns IsTruncated false, and the flag records that
			// the swap happened.
			_truncatedPresharedKeyExtension = Optional<PresharedKeyExtension>.None;
			_hasCompletePresharedKeyExtension = true;

			return this;
		}

		public override string GetMessageName()
		{
			ThrowIfDisposed();

			return "ClientHello";
		}

		public override string ToString()
		{
			ThrowIfDisposed();

			return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
		}

		protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(
			IHandshakeConnectionState connectionState)
		{
			return
connectionState.HandleMessage(this);
		}

		protected override int GetTlsLength()
		{
			// Two bytes of version, a fixed 32 bytes of random, and a one-byte session-ID prefix
			// plus its bytes. Then a two-byte suites prefix plus two bytes per suite, a one-byte
			// compression prefix plus its bytes, and two bytes plus the extensions vector length.
			// With no session ID, three suites and one compression method this is 47 plus the
			// extensions length.
			return 2 + 32 + 1 + LegacySessionId.Count +
			       2 + CipherSuite.Count * 2 +
			       1 + LegacyCompressionMethods.Count +
			       2 + GetExtensionsTlsVectorLength();
		}

		protected override HandshakeMessageType GetMessageType()
		{
			return HandshakeMessageType.ClientHello;
		}

		/// <summary>
		/// Not readonly because WithFullPskExtension writes into it; the same holds for the owner
		/// and the truncation fields below.
		/// </summary>
		private ArrayView<Extension> _extensions;
		private readonly ArrayView<byte> _legacyCompressionMethods;
		private readonly ArrayView<byte> _legacySessionId;
		private readonly ProtocolVersion _legacyVersion;
		private readonly ArrayView<byte> _random;
		private readonly ArrayView<ushort> _cipherSuite;

		private ArrayView<byte> _synteticTranscriptRawData;
		private ArrayView<byte> _truncatedRawData;
		private Optional<PresharedKeyExtension> _truncatedPresharedKeyExtension;
		private bool _hasCompletePresharedKeyExtension;

		private IHandshakeExtensionsOwner _handshakeExtensionsOwner;
	}
}
