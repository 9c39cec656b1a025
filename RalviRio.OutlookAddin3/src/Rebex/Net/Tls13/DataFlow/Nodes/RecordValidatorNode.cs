using System;
using System.Threading.Tasks;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    internal static class RecordValidatorNode
    {
        /// <summary>
        /// Creates a new instance of <see cref="Func{T, TResult}"/>. This instance represents a part 
        /// of the receiving processing chain that is responsible for checking if a whole record 
        /// of TLS data has been received.
        /// </summary>
        /// <returns>
        /// The <see cref="Func{T, TResult}"/> instance.
        /// </returns>
        /// <param name="handshakeTaskFunc">A <see cref="Func{T, TResult}"/> returning a task 
        /// that is completed when a handshake process is completed.</param>
        public static Func<Tls13Result<DeserializeRecordResult>, DeserializeRecordResult, IDataFlowContext,
            Task<TransformFuncResultPair<DeserializeRecordResult, Tls13Result<DeserializeRecordResult>>>>
            CreateCheckFullRecordFunc(Func<Task> handshakeTaskFunc)
        {

            if (handshakeTaskFunc == null)
            {
                throw new ArgumentNullException(nameof(handshakeTaskFunc));
            }

            // The checks run in order: application data, then ChangeCipherSpec, then interleaving.
            // The first failure stops the chain and becomes the result. The first value is the
            // current result's value, kept as the state for the next call.
            return (currentEResult, previousResult, context) =>
                TransformFuncResultPair.MakeResult(
                    currentEResult.Value,

                    currentEResult.SelectMany(currentResult => propagationOfTheAppDataAllowed(handshakeTaskFunc, currentResult),
                        (currentResult, appDataAllowedResult) => new { currentResult, appDataAllowedResult })
                        .SelectMany(a => changeCipherSpecDataAllowed(handshakeTaskFunc, a.appDataAllowedResult), (a, changeCipherSpecResult) => new { a, changeCipherSpecResult })
                        .SelectMany(a => isNotHandshakeRecordInterleavedWithOtherProtocolRecord(a.changeCipherSpecResult, previousResult),
                            (a, handshakeNotInterleavedResult) => handshakeNotInterleavedResult)).AsTask();
        }

        /// <summary>
        /// ChangeCipherSpec is accepted only in plaintext and only while the handshake task is
        /// still running; a protected one, or one after the handshake, raises an unexpected-message
        /// alert.
        /// </summary>
        private static Tls13Result<DeserializeRecordResult> changeCipherSpecDataAllowed(Func<Task> handshakeTaskFunc,
            DeserializeRecordResult currentResult)
        {
            var tasks = handshakeTaskFunc();

            // IsProtectedRecord is read with .Value, so it is expected to be set for every record
            // that reaches this check.
            if (currentResult.ContentType == RecordProtocol.ContentType.ChangeCipherSpec && (currentResult.IsProtectedRecord.Value || tasks.IsCompleted))
                return Tls13Error.CreateUnexpectedMessageAlert(
                    "RecordValidatorNode/changeCipherSpecDataAllowed - ChangeCipherSpec record is not allowed.");
           
            return currentResult;
        }

        /// <summary>
        /// Creates a new instance of <see cref="Func{T, Task}"/> that returns 
        /// the source value as a task.
        /// This instance represents a part of the receiving processing chain
        /// that is responsible for partial TLS data (records fragments) processing.
        /// This part of the receiving processing chain is bypassed.
        /// </summary>
        /// <returns>The <see cref="Func{T, TResult}"/> instance.</returns>
        public static Func<Tls13Result<DeserializeRecordResult>, Task<Tls13Result<DeserializeRecordResult>>>
            CreateCheckRecordFragmentFunc()
        {
            return either => either.AsTask();
        }

        /// <summary>
        /// Determines whether the source result of the record deserialization step accepts 
        /// fragments of received data.
        /// </summary>
        /// <param name="result">The source result.</param>
        /// <param name="a">Contextual information.</param>
        /// <returns><c>True</c> if the source result of the record deserialization step accepts 
        /// fragments of received data.</returns>
        public static bool CanAcceptRecordFragment(Tls13Result<DeserializeRecordResult> result, IDataFlowContext a)
        {
            // An error never accepts more fragments; only empty or partial results keep gathering
            // data.
            return result.Match(error => false,
                recordResult => recordResult.Type == DeserializeResultType.Empty || recordResult.Type == DeserializeResultType.Fragment);
        }

        /// <summary>
        /// Determines whether the source result of the record deserialization step accepts 
        /// full TLS record.
        /// </summary>
        /// <param name="result">The source result.</param>
        /// <param name="a">Contextual information.</param>
        /// <returns><c>True</c> if the source result of the record deserialization step accepts 
        /// full TLS record.</returns>
        public static bool CanAcceptFullRecord(Tls13Result<DeserializeRecordResult> result, IDataFlowContext a)
        {
            // Errors are routed along the full-record path so the validator can pass them on.
            return result.Match(error => true,
                recordResult => recordResult.Type == DeserializeResultType.FullRecord);
        }

        private static Tls13Result<DeserializeRecordResult>
            isNotHandshakeRecordInterleavedWithOtherProtocolRecord(
                DeserializeRecordResult current,
                DeserializeRecordResult previous)
        {
            // Once a handshake message is known to span records, the next record must also be
            // handshake; anything else raises an unexpected-message alert.
            if (previous != null && previous.IsKnownFragmentedHandshakeRecord && current.ContentType != RecordProtocol.ContentType.Handshake)
            {
                return Tls13Error.CreateUnexpectedMessageAlert(
                    "RecordValidatorNode/isNotHandshakeRecordInterleavedWithOtherProtocolRecord - Handshake messages must not be interleaved with other record types.");
            }

            return current;
        }

        /// <summary>
        /// if app data messages are placed between handshake messages, it is fatal error, unless handshake is completed and 
        /// messages were send protected 
        /// </summary>
        private static Tls13Result<DeserializeRecordResult> propagationOfTheAppDataAllowed(Func<Task> handshakeTaskFunc,
            DeserializeRecordResult currentResult)
        {
            var tasks = handshakeTaskFunc();

            // Application data needs both a finished handshake and a protected record; missing
            // either one is fatal.
            if (currentResult.ContentType == RecordProtocol.ContentType.ApplicationData &&
                (!tasks.IsCompleted || !currentResult.IsProtectedRecord.Value))

                return Tls13Error.CreateUnexpectedMessageAlert(
                    "RecordValidatorNode/propagationOfTheAppDataAllowed  - Application data record is not allowed." +
                    "Reason: Handshake is not completed or/and application data are not protected.");

            return currentResult;
        }
    }

}
