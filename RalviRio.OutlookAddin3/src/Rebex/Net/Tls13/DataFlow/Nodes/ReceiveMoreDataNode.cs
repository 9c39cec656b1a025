using System;
using System.Threading.Tasks;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.Utils;
using Rebex.Net.Misc;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.DataFlow.Nodes {
	/// <summary>
	/// Node that raw controls receive node from DataFlowMain receiveChannel. 
	/// It can work in 2 modes:
	/// 1. full record mode - node takes request from request queue and does not tell receiveChannel to receive another data 
	/// if DeserializeResult has MissingBytesForFullRecord == 0, but if MissingBytesForFullRecord is bigger than 0 then it recalculates new request
	/// according to this value. for this value is also has higher priority than minRequiredBytes from request. If request has minRequiredByte bigger than 0 then
	/// we request that much otherwise request 5 bytes. If new request is created then timeout of new request is timeout of original request - elapsed time for processing
	/// message.
	/// 2. handshake mode - node takes request from queue if request has no bytes required or message is neither fragment nor EmptyPseudoMessage.
	/// if message is fragment or EmptyPseudoMessage then it is ignored and handshake message is checked. If handshake message has more bytes 
	/// to receive then originally, then new request is created according to contentLength and original timeout is recalculated.
	/// </summary>

	internal class ReceiveMoreDataNode {
		public static Func<DeserializeRecordResult, Unit, IDataFlowContext,
			Task<TransformFuncResultPair<Unit, Tls13Result<ReceiveDataRequest>>>> InitReceiveMoreDataFunc() {
			// Asks for at least the bytes still missing for a full record, keeping any larger
			// minimum the request already had.
			return (result, _, context) => {
				var request = context.Request as ReceiveDataRequest;
				request.MinRequiredBytes = Math.Max(request.GetMinRequiredBytesOrDefault(0), result.MissingBytesForFullRecord);
				return enqueueRequest(request);
			};
		}

		public static Func<HandshakeMessageBase, Unit, IDataFlowContext,
			Task<TransformFuncResultPair<Unit, Tls13Result<ReceiveDataRequest>>>> InitReceiveMoreDataForHandshakeFunc() {
			return (message, _, context) => {
				var request = context.Request as ReceiveDataRequest;
				UInt24 contentLength = message.Header.ContentLength;

				// Replaces the request minimum with the handshake message's declared content
				// length.
				request.MinRequiredBytes = (int)contentLength;
				return enqueueRequest(request);
			};
		}

		public static bool CanAcceptDeserializeResultFunc(Tls13Result<DeserializeRecordResult> result, IDataFlowContext dataFlowContext) {
			// Only records that are fragments or empty ask for more data; an error is never
			// accepted here.
			return result.Match(error => false, recordResult => recordResult.Type == DeserializeResultType.Fragment || recordResult.Type == DeserializeResultType.Empty);
		}

		public static bool CanAcceptHandshakeMessageFunc(Tls13Result<HandshakeMessageBase> tls13Result, IDataFlowContext dataFlowContext) {
			// Only the empty pseudo message, meaning an incomplete handshake message, triggers
			// another read.
			return tls13Result.HasValue && isEmptyHandshakeMessage(tls13Result.Value);
		}

		private static Task<TransformFuncResultPair<Unit, Tls13Result<ReceiveDataRequest>>> enqueueRequest(ReceiveDataRequest receiveDataRequest) {
			var result = receiveDataRequest.ToTls13Result();
			return TransformFuncResultPair.MakeResult(Unit.Default, result).AsTask();
		}

		private static bool isEmptyHandshakeMessage(HandshakeMessageBase message) {
			return message.Header.MessageType == HandshakeMessageType.EmptyPseudoMessage;
		}
	}
}
