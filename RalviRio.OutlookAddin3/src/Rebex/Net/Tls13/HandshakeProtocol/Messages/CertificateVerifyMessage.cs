/*
 * Holds a TLS 1.3 CertificateVerify message: the signature scheme and the signature bytes. The
 * constructor validates its inputs before storing them. The remaining members size the message,
 * name it and dispatch it to the connection state.
 */
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
	internal class CertificateVerifyMessage : HandshakeMessageBase
	{
		public CertificateVerifyMessage(HandshakeMessageHeader header, SignatureScheme algorithm, ArrayView<byte> signature)
			: base(header)
		{
			if (header != null && header.MessageType != HandshakeMessageType.CertificateVerify)
				throw new System.ArgumentException("header");
			// Empty signatures are rejected before the scheme is checked, so a constructed message
			// never carries zero signature bytes.
			if (signature.IsEmpty)
				throw new System.ArgumentException("signature");

			Tls13EnumHelper.CheckDefined(algorithm);

			_algorithm = algorithm;
			_signature = signature;
		}

		public CertificateVerifyMessage(SignatureScheme algorithm, ArrayView<byte> signature)
			: this(null, algorithm, signature)
		{
		}

		public SignatureScheme Algorithm
		{
			get
			{
				ThrowIfDisposed();
				return _algorithm;
			}
		}

		public ArrayView<byte> Signature
		{
			get
			{
				ThrowIfDisposed();
				return _signature;
			}
		}

		public override string GetMessageName()
		{
			return "CertificateVerify";
		}

		public override string ToString()
		{
			return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
		}

		protected override int GetTlsLength()
		{
			// Two bytes of scheme code and a two-byte length prefix precede the signature bytes; a
			// 64-byte signature gives 2 + 2 + 64 = 68.
			return 2 + 2 + Signature.Count;
		}

		protected override HandshakeMessageType GetMessageType()
		{
			return HandshakeMessageType.CertificateVerify;
		}

		protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(
			IHandshakeConnectionState connectionState)
		{
			return connectionState.HandleMessage(this);
		}

		private readonly SignatureScheme _algorithm;
		private readonly ArrayView<byte> _signature;
	}
}
