/*
 * Builds a node that reads raw bytes from a receive channel for a ReceiveDataRequest and returns
 * the filled slice. It also returns the unused rest of the buffer as state for the next call.
 * Reading loops until the wanted count arrives or the channel returns zero. A zero before any byte
 * arrives becomes a closed-channel error. After a read, MinRequiredBytes is reset to zero.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.Channels;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Net.Misc;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.DataFlow.Nodes {
	/// <summary>
	/// Class used as default node for receiving raw data from receiveChannel
	/// </summary>
	internal static class ReceiveRawDataNode {
		/// <summary>
		/// A default instance has IsValid false, and getBuffer treats that as having no reusable
		/// buffer.
		/// </summary>
		internal struct DataRequestReceiveBufferPair {
			public DataRequestReceiveBufferPair(ReceiveDataRequest dataRequest, ArrayView<byte> receiveBuffer) : this() {
				if(dataRequest == null)
					throw new ArgumentNullException(nameof(dataRequest));

				DataRequest = dataRequest;
				ReceiveBuffer = receiveBuffer;
				IsValid = true;
			} 

			public ReceiveDataRequest DataRequest { get; private set; }
			public ArrayView<byte> ReceiveBuffer { get; private set; }
			public bool IsValid { get; private set; }

			public bool IsForRequest(ReceiveDataRequest receiveDataRequest) {
				return Equals(DataRequest, receiveDataRequest);
			}

		}
		public static Func<ReceiveDataRequest, DataRequestReceiveBufferPair, IDataFlowContext,
				Task<TransformFuncResultPair<DataRequestReceiveBufferPair, Tls13Result<ArrayView<byte>>>>> ReceiveDataFunc(
			IReceiveChannel receiveChannel) {
			if(receiveChannel == null)
				throw new ArgumentNullException(nameof(receiveChannel));

			return async (request, lastRequestBufferPair, dataFlowContext) => {
				// With MinRequiredBytes unset this is 5; with 20000 it is capped to 16640.
				int toBeReceivedBytes = Math.Min(16640, request.GetMinRequiredBytesOrDefault(5));

				//request && buffer -> optimization - reuse of buffers if it's the same request.
				var buffer = getBuffer(request, lastRequestBufferPair, toBeReceivedBytes);

				int receivedBytes = 0;
				// The target view shrinks after each read, so partial reads append instead of
				// overwriting.
				var arrayToReceive = buffer.Slice(0, toBeReceivedBytes);
				while (toBeReceivedBytes > 0) {
					int currentReceivedBytes = await receiveChannel.ReceiveAsync(arrayToReceive, request.Timeout,
						request.CancellationToken).ConfigureAwait(false);

					receivedBytes += currentReceivedBytes;
					toBeReceivedBytes -= currentReceivedBytes;

					// A zero-byte read ends the loop; if some bytes already arrived, that partial
					// data is returned as success.
					if (currentReceivedBytes == 0) {
						if (receivedBytes == 0) {
							var error = new Tls13Error(Optional.None<Alert>(), (Exception)new Tls13ReceiveChannelClosedException(), true);
							return TransformFuncResultPair.MakeResult<
								Tls13Result<ArrayView<byte>>, DataRequestReceiveBufferPair>(default(DataRequestReceiveBufferPair), error.ToTls13Result<ArrayView<byte>>());
						}
						break;
					}

					arrayToReceive = arrayToReceive.Slice(currentReceivedBytes);
				}

				//request only once
				request.MinRequiredBytes = 0;
				var result = buffer.Slice(0, receivedBytes).ToTls13Result();
				// Hands back the space after the returned data, so the next call for the same
				// request does not overwrite it. For example, a rented 16640 array with 5 bytes
				// received leaves 16635 bytes.
				buffer = buffer.Slice(receivedBytes); //move forward
				return TransformFuncResultPair.MakeResult(new DataRequestReceiveBufferPair(request, buffer), result);
			};
		}
		

		private static ArrayView<byte> getBuffer(ReceiveDataRequest request, 
			DataRequestReceiveBufferPair lastRequestBufferPair, int toBeReceivedBytes) {

			// A buffer is reused only when the state is valid, belongs to the same request and
			// still holds enough bytes; otherwise a new 16640-byte array is rented.
			if (lastRequestBufferPair.IsValid && lastRequestBufferPair.IsForRequest(request) &&
			    lastRequestBufferPair.ReceiveBuffer.Count >= toBeReceivedBytes) {
				return lastRequestBufferPair.ReceiveBuffer;
			} else {
				return ArrayPool<byte>.Shared.Rent(16640);
			}
		}
	}
}
