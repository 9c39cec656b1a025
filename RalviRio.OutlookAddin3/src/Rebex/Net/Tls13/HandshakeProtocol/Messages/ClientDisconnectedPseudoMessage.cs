/*
 * Lets a connection state react to a disconnect through the same HandleMessage dispatch it uses
 * for real messages. The message reports itself as a pseudo message with a TLS length of zero.
 */
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
	/// <summary>
	/// Not intended for use in TLS, used for handling closed connection.
	/// </summary>
	internal class ClientDisconnectedPseudoMessage : HandshakeMessageBase
	{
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

			return "ClientDisconnected";
		}

		protected override Tls13Result<HandshakeTransitionResult> DoTriggerTransition(
			IHandshakeConnectionState connectionState)
		{
			return connectionState.HandleMessage(this);
		}

		protected override int GetTlsLength()
		{
			return 0;
		}

		protected override HandshakeMessageType GetMessageType()
		{
			return HandshakeMessageType.ClientDisconnectedPseudoMessage;
		}
	}
}
