/*
 * Builds a data-flow transform that passes successful TLS results through unchanged and handles
 * each error that is still unprocessed and can be marked as propagated. Handling means logging it,
 * serializing an alert for the peer, starting the send without waiting for it, and then passing
 * the error to the propagate callback. Failures of the send reach the same guarded callback from a
 * continuation. Every path returns the original input with a Unit state, so the flow downstream
 * sees the same result either way.
 */
#region Imports

using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.AlertProtocol.Processors;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

#endregion

namespace Rebex.Net.Tls13.DataFlow.Nodes {
	/// <summary>
	/// Class used as default node for tls errors
	/// </summary>
	internal static class ProcessTls13ErrorNode {
		public static Func<Tls13Result<TRight>, Unit, IDataFlowContext, Task<TransformFuncResultPair<Unit, Tls13Result<TRight>>>> ProcessErrorFunc<TRight>(ITlsDataFlowChannel mainChannel,
			Func<Tls13Error, IDataFlowContext, Task> propagateErrorFunc, AlertSerializer alertSerializer, ILog log) {
			if (mainChannel == null)
				throw new ArgumentNullException(nameof(mainChannel));
			if (alertSerializer == null)
				throw new ArgumentNullException(nameof(alertSerializer));
			if(log == null)
				throw new ArgumentNullException(nameof(log));

			// A null callback becomes one that returns a completed task, so later calls need no
			// null checks.
			var finalPropagateErrorFunc = propagateErrorFunc ?? ((error, context) => TaskTools.CompletedTask);
			var exceptionSafePropagateErrorFunc = finalPropagateErrorFunc.ToTaskExceptionGuardFunc();
			return async (input, _, context) => {
				try {
					if (input.HasValue)
						return TransformFuncResultPair.MakeResult(Unit.Default, input);

					var tls13Error = input.Error;

					// Errors that are already processed, or whose MarkAsPropagated call returns
					// false, pass straight through without being logged or sent again.
					if (!tls13Error.HasUnprocessedError() || !tls13Error.MarkAsPropagated())
						return TransformFuncResultPair.MakeResult(Unit.Default, input);

					//log, send alert, propagate error upwards.
					logError(log, tls13Error);

					var alert = tls13Error.PrepareAlertForRemoteSide();
					// A close-notify error sets the stop flag on the send info; logError also
					// skips logging for it.
					bool stopSendNow = tls13Error.IsCloseNotifyAlert();

					var data = serializeAlert(alert, alertSerializer);
					// Not awaited, so propagation below does not wait for the alert to be written.
					initSendAlert(data, alert, mainChannel, stopSendNow, exceptionSafePropagateErrorFunc);

					await exceptionSafePropagateErrorFunc(tls13Error, context).ConfigureAwait(false);
				} catch (Exception e) {
					Tls13Tools.DebugWrite(e);
					await exceptionSafePropagateErrorFunc(e, context).ConfigureAwait(false);
				}

				return TransformFuncResultPair.MakeResult(Unit.Default, input);
			};
		}

		/// <summary>
		/// Writes nothing unless Error logging is enabled. It writes the message if it is
		/// non-empty, then either the exception or, when there is none, the alert.
		/// </summary>
		private static void logError(ILog log, Tls13Error tls13Error) {
			if (!log.IsLogEnabled(LogLevel.Error) || tls13Error.IsCloseNotifyAlert()) {
				return;
			}

			if (!string.IsNullOrEmpty(tls13Error.Message)) {
				log.WriteFormat(LogLevel.Error, "TLS", "An error occurred: {0}", tls13Error.Message);
			}

			if (tls13Error.Exception.IsSome) {
				log.WriteFormat(LogLevel.Error, "TLS", "An error occurred: {0}", tls13Error.Exception.UnsafeGetValue());
			} else if (tls13Error.Alert.IsSome) {
				log.WriteFormat(LogLevel.Error, "TLS", "An error occurred: {0}.", tls13Error.Alert.UnsafeGetValue());
			}
		}

		private static void initSendAlert(ArrayView<byte> data, Alert alert, ITlsDataFlowChannel mainChannel,
			bool stopSendNow, Func<Tls13Error, IDataFlowContext, Task> errorFunc) {
			mainChannel.SendAsync(SendDataInfo.CreateForAlertMessage(data, alert, Optional<KeyScheduleResultBase>.None, Optional<KeyScheduleResultBase>.None, stopSendNow))
				.SafeContinueWith(async previousTask => {
					if (!previousTask.IsFaulted)
						return;

					try {
						Tls13Tools.DebugWrite(previousTask.Exception);
						// The continuation runs outside the node's context, so an empty context is
						// passed, and any failure of the callback itself is swallowed.
						await errorFunc(previousTask.Exception, EmptyDataFlowContext.Instance).ConfigureAwait(false);
					} catch {
						//ingore 
					}
				});
		}

		/// <summary>
		/// Serializes the alert into a fresh packet stream and returns its bytes.
		/// </summary>
		private static ArrayView<byte> serializeAlert(Alert alert, AlertSerializer alertSerializer) {
			var packetStream = new IO.PacketStream();
			alertSerializer.Serialize(alert, packetStream);
			return packetStream.ToArray();
		}
	}
}
