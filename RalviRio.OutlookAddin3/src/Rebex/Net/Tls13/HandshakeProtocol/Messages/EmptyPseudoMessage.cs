/*
 * Reports that the deserializer needs more data before a full message can be read, with the count
 * of bytes still missing. The parameterless constructor and the shared Default instance both use
 * zero.
 */
using System;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
	/// <summary>
	/// Not intended for use in TLS, used for request to deserialize more data.
	/// </summary>
	internal class EmptyPseudoMessage : HandshakeMessageBase
	{
		public static EmptyPseudoMessage Default = new EmptyPseudoMessage();

		private readonly int _requiredBytesForFullMessage;

		public EmptyPseudoMessage()
			: this(0)
		{
		}

		public EmptyPseudoMessage(int requiredBytesForFullMessage)
		{
			// Negative counts are rejected; zero is allowed.
			if (requiredBytesForFullMessage < 0)
				throw new ArgumentOutOfRangeException("requiredBytesForFullMessage");

			_requiredBytesForFullMessage = requiredBytesForFullMessage;
		}

		public int RequiredBytesForFullMessage
		{
			get { ThrowIfDisposed(); return _requiredBytesForFullMessage; }
		}

		public override bool IsPseudoMessage
		{
			get
			{
				ThrowIfDisposed();
				return true;
			}
		}

		public override string GetMessageName()
		{
			ThrowIfDisposed();

			return "EmptyPseudoMessage";
		}

		protected override int GetTlsLength()
		{
			// The missing byte count is reported as the TLS length.
			return RequiredBytesForFullMessage;
		}

		protected override HandshakeMessageType GetMessageType()
		{
			return HandshakeMessageType.EmptyPseudoMessage;
		}

		protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(
			IHandshakeConnectionState connectionState)
		{
			// Always throws, so this message must be handled before it reaches any connection
			// state.
			throw new InvalidOperationException();
		}
	}
}
