/*
 * Holds a TLS 1.3 CertificateRequest: a request context plus extensions. The constructor indexes
 * the extensions once in a HandshakeExtensionsOwner. After the disposal check, GetExtensions,
 * HasExtension and GetExtensionsTlsVectorLength delegate to that owner, so lookups and the
 * serialized size come from the same index. DoTriggerTransition dispatches the message to the
 * connection state's handler.
 */
using System.Collections.Generic;

using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
	internal class CertificateRequestMessage : HandshakeMessageBase, IHandshakeExtensionsOwner
	{
		public CertificateRequestMessage(
			HandshakeMessageHeader header, ArrayView<byte> requestContext, ArrayView<Extension> extensions)
			: base(header)
		{
			if (header != null && header.MessageType != HandshakeMessageType.CertificateRequest)
				throw new System.ArgumentException("header");

			_requestContext = requestContext;
			_extensions = extensions;
			// Lookups and the extensions size go through this owner, not through _extensions
			// directly.
			_handshakeExtensionsOwner = HandshakeExtensionsOwner.Create(extensions);
		}

		public CertificateRequestMessage(ArrayView<byte> requestContext, ArrayView<Extension> extensions)
			: this(null, requestContext, extensions)
		{
		}

		public ArrayView<byte> RequestContext
		{
			get
			{
				ThrowIfDisposed();

				return _requestContext;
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

		public bool IsPostHandshakeMessage()
		{
			ThrowIfDisposed();

			// An empty context marks a request made during the handshake, and any non-empty
			// context marks one made after it, so a single context byte already makes this true.
			return !_requestContext.IsEmpty;
		}

		public override string GetMessageName()
		{
			ThrowIfDisposed();

			return "CertificateRequest";
		}

		public override string ToString()
		{
			ThrowIfDisposed();

			return LoggingTools.WriteVerbose(this, new ObjectFormatter()).ToString();
		}

		protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(
			IHandshakeConnectionState connectionState)
		{
			return connectionState.HandleMessage(this);
		}

		protected override int GetTlsLength()
		{
			// One byte for the context length prefix, plus the context bytes, plus whatever the
			// owner reports for the extensions vector.
			return 1 + RequestContext.Count + GetExtensionsTlsVectorLength();
		}

		protected override HandshakeMessageType GetMessageType()
		{
			return HandshakeMessageType.CertificateRequest;
		}

		private readonly ArrayView<Extension> _extensions;
		private readonly ArrayView<byte> _requestContext;
		private readonly IHandshakeExtensionsOwner _handshakeExtensionsOwner;
	}
}
