/*
 * Holds the fields of a TLS 1.3 Certificate handshake message: the request context bytes and the
 * list of certificate entries. Either constructor stores both views. The getters reject use after
 * disposal. GetTlsLength sizes the body for serialization, and DoTriggerTransition hands the
 * message to the current connection state's handler.
 */
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
	internal class CertificateMessage : HandshakeMessageBase
	{
		public CertificateMessage(HandshakeMessageHeader header, ArrayView<byte> certificateRequestContext,
			ArrayView<CertificateEntry> certificateList)
			: base(header)
		{
			// The header-less overload passes null, which skips this check; a supplied header must
			// carry the Certificate type.
			if (header != null && header.MessageType != HandshakeMessageType.Certificate)
				throw new System.ArgumentException("header");

			_certificateRequestContext = certificateRequestContext;
			_certificateList = certificateList;
		}

		public CertificateMessage(ArrayView<byte> certificateRequestContext, ArrayView<CertificateEntry> certificateList)
			: this(null, certificateRequestContext, certificateList)
		{
		}

		public ArrayView<byte> CertificateRequestContext
		{
			get
			{
				ThrowIfDisposed();

				return _certificateRequestContext;
			}
		}

		public ArrayView<CertificateEntry> CertificateList
		{
			get
			{
				ThrowIfDisposed();

				return _certificateList;
			}
		}

		protected override int GetTlsLength()
		{
			// One byte prefixes the context length and three bytes the 24-bit list length; an
			// empty context gives 1 + 0 + 3 plus the list vector length.
			return 1 + CertificateRequestContext.Count +
			       3 + TlsExtensions.GetTlsVectorLength(CertificateList);
		}

		protected override HandshakeMessageType GetMessageType()
		{
			return HandshakeMessageType.Certificate;
		}

		public override string GetMessageName()
		{
			ThrowIfDisposed();

			return "Certificate";
		}

		protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(
			IHandshakeConnectionState connectionState)
		{
			return connectionState.HandleMessage(this);
		}

		public override string ToString()
		{
			return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
		}

		private readonly ArrayView<byte> _certificateRequestContext;
		private readonly ArrayView<CertificateEntry> _certificateList;
	}
}
