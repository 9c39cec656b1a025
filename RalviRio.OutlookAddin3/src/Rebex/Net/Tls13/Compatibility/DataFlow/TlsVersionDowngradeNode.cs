/*
 * Builds data-flow transform functions that watch handshake messages, received or about to be
 * sent, for a server hello that asks to fall back to an older TLS version. Both functions pass
 * messages to processHandshakeMessage, which records the first client hello and first server hello
 * in the shared DowngradeState. When that server hello calls for a downgrade, the flow result
 * becomes a Tls13Error carrying the server's legacy version, the raw client hello and the bytes of
 * the last received record. Otherwise the input passes through unchanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Negotiation;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.Compatibility.DataFlow
{
	internal static class TlsVersionDowngradeNode
	{
		public static Func<Tls13Result<HandshakeMessageBase>, Unit, IDataFlowContext, Task<TransformFuncResultPair<Unit, Tls13Result<HandshakeMessageBase>>>> TlsDowngradeRequiredReceive(DowngradeState state)
		{
			if (state == null) throw new ArgumentNullException(nameof(state));
			// The input message is returned untouched unless processing flags a downgrade; the
			// Unit state argument is ignored.
			return async (eitherMessage, _, context) => await processHandshakeMessage(eitherMessage.Value, state).ConfigureAwait(false) == false
				? TransformFuncResultPair.MakeResult<Tls13Result<HandshakeMessageBase>, Unit>(Unit.Default, eitherMessage)
				: makeTls13DowngradeRequiredError<HandshakeMessageBase>(state, context);
		}
		public static Func<Tls13Result<HandshakeTransitionResult>, Unit, IDataFlowContext, Task<TransformFuncResultPair<Unit, Tls13Result<HandshakeTransitionResult>>>> TlsDowngradeRequiredSend(DowngradeState state)
		{
			if (state == null) throw new ArgumentNullException(nameof(state));
			return async (tls13Result, _, context) =>
			{
				foreach (var handshakeMessageKeySchedule in tls13Result.Value.ToBeSendMessages)
				{
					var handshake = handshakeMessageKeySchedule.HandshakeMessage;
					// Pseudo messages are skipped, and the first message that flags a downgrade
					// ends the loop and replaces the whole transition result with the error.
					if(handshake.IsPseudoMessage) continue;
					if(await processHandshakeMessage(handshake, state).ConfigureAwait(false)) return makeTls13DowngradeRequiredError<HandshakeTransitionResult>(state, context);
				}
				return TransformFuncResultPair.MakeResult<Tls13Result<HandshakeTransitionResult>, Unit>(Unit.Default, tls13Result);
			};
		}

		private static Task<bool> processHandshakeMessage(HandshakeMessageBase handshakeMessage, DowngradeState state)
		{
			if (handshakeMessage.Header.MessageType == HandshakeMessageType.ClientHello)
			{
				// Only the first client hello is kept; later ones leave the state unchanged.
				if (state.ClientHello.IsNone) state.ClientHello = handshakeMessage as ClientHelloMessage;
				return TaskTools.CompletedTaskBoolFalse;
			}

			// Once a server hello is recorded, later messages are not checked again, so at most
			// one downgrade decision is made per state.
			if (state.ServerHello.IsSome || handshakeMessage.Header.MessageType != HandshakeMessageType.ServerHello) return TaskTools.CompletedTaskBoolFalse;
			var serverHello = handshakeMessage as ServerHelloMessage;
			state.ServerHello = serverHello;
			return serverHello.ShouldDowngradeToOldTlsVersion()
				? TaskTools.CompletedTaskBoolTrue
				: TaskTools.CompletedTaskBoolFalse;
		}

		private static TransformFuncResultPair<Unit, Tls13Result<TR>> makeTls13DowngradeRequiredError<TR>(DowngradeState state, IDataFlowContext context)
		{
			// The current request must be a receive request with at least one deserialized record;
			// that last record is merged back with its fragment start to rebuild the raw bytes
			// handed to the exception.
			var receiveRequest = context.Request as ReceiveDataRequest;
			var lastRecordDeserializeResult = receiveRequest.DeserializeRecordResults.Last();
			var protocolRecord = lastRecordDeserializeResult.RawRecord.Merge(lastRecordDeserializeResult.FragmentStart);
			var handshakeBytes = protocolRecord.ToArray();
			var serverHello = state.ServerHello.UnsafeGetValue();
			var clientHelloRawData = state.ClientHello.UnsafeGetValue().RawData;
			Tls13Result<TR> tls13DowngradeResult = new Tls13Error(Optional<Alert>.None, (Exception) new Tls13DowngradeRequiredException(serverHello.LegacyVersion, clientHelloRawData, handshakeBytes), true).ToTls13Result<TR>();
			// The server hello is disposed only after its legacy version has been read into the
			// exception.
			serverHello.Dispose();
			return TransformFuncResultPair.MakeResult<Tls13Result<TR>, Unit>(Unit.Default, tls13DowngradeResult);
		}
	}
}
