/*
 * Carries one receive operation through the TLS 1.3 data flow. The constructor takes the decryptor
 * and read record counter from an optional key schedule, falling back to a fresh counter. Record
 * deserialization results are then appended as records are parsed. Properties derived from the
 * last result expose the received application data and its content type. Queued on a channel, the
 * request dispatches itself as a data-received message. Releasing system buffers, when the pool
 * toggle is on, frees the raw record arrays except those of known fragmented handshake records,
 * then clears the result list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;
using ContentType = Rebex.Net.Tls13.RecordProtocol.ContentType;

namespace Rebex.Net.Tls13.DataFlow
{
    /// <summary>
    /// Represents the result of a received data processing.
    /// </summary>
    internal class ReceiveDataRequest : DataRequest, IChannelDataReceivedMessage
    {
        /// <summary>
        /// Kept in the order added; the last entry alone decides Data and the interface
        /// ContentType.
        /// </summary>
        private readonly List<DeserializeRecordResult> _recordDeserializerResults;
        /// <summary>
        /// Set to this same instance in the constructor through the implicit conversion to
        /// Optional, and returned by the interface's ReceiveDataRequest property.
        /// </summary>
        private readonly Optional<ReceiveDataRequest> _receiveDataRequest;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiveDataRequest"/> class.
        /// </summary>
        /// <param name="requestBuffer">Contains the DataRequest data buffer.</param>
        /// <param name="connectionId">Contains the connection identifier for the DataRequest.</param>
        /// <param name="requestId">Contains the request identifier for the DataRequest.</param>
        /// <param name="dataKeySchedule">Contains the key schedule used for data.</param>
        /// <param name="tcs">Contains the <see cref="PreventInliningTaskCompletionSource{T}"/> task completion source.</param>
        /// <param name="cancellationToken"> Contains a <see cref="CancellationToken"/> to be monitored during the operation.</param>
        /// <param name="dataFlowCts">Contains a <see cref="CancellationTokenSource"/> used by the data flow internally.</param>
        /// <param name="timeOutInMs">Contains a timeout of the request in milliseconds.</param>
        public ReceiveDataRequest(
            ArrayView<byte> requestBuffer,
            int connectionId,
            int requestId,
            Optional<KeyScheduleResultBase> dataKeySchedule,
            [NotNull] PreventInliningTaskCompletionSource<int> tcs,
            CancellationToken cancellationToken,
            CancellationTokenSource dataFlowCts,
            int timeOutInMs)
            : base(DataRequestType.Receive, requestBuffer, tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeOutInMs)
        {
            // A null Optional is turned into None so the Select and Match calls below do not
            // dereference null.
            dataKeySchedule = dataKeySchedule ?? Optional<KeyScheduleResultBase>.None;
            // Select yields a nested Optional and Join flattens it; with no key schedule the
            // decryptor is None.
            Decryptor = dataKeySchedule.Select(result => result.Decryptor).Join();
            // Without a key schedule a fresh RecordCounter is used instead of the schedule's
            // counter.
            ReadRecordCounter = dataKeySchedule.Match(result => result.RecordCounter, () => new RecordCounter());
            _recordDeserializerResults = new List<DeserializeRecordResult>();

            // No minimum yet, so GetMinRequiredBytesOrDefault returns its argument until a caller
            // sets one.
            MinRequiredBytes = null;

            _receiveDataRequest = this;
        }

        /// <summary>
        /// Gets the AEAD decryptor.
        /// </summary>
        public Optional<IAeadDecryptor> Decryptor { get; private set; }

        public int? MinRequiredBytes { get; set; }

        /// <summary>
        /// Gets the record counter.
        /// </summary>
        public IReadRecordCounter ReadRecordCounter { get; private set; }

        /// <summary>
        /// Gets the response data buffer.
        /// </summary>
        public ArrayView<byte> Data
        {
            get
            {
                // Null when no record has been added, which makes Data empty.
                DeserializeRecordResult lastRecord = _recordDeserializerResults.LastOrDefault();
                // Non-empty only when the last record is complete application data; for results
                // [Handshake, ApplicationData] this is the second record's content, while a
                // trailing fragment or handshake record gives Empty.
                return lastRecord != null && lastRecord.ContentType == ContentType.ApplicationData &&
                       lastRecord.Type != DeserializeResultType.Fragment
                    ? lastRecord.RecordContent
                    : ArrayView<byte>.Empty;
            }
        }

        /// <summary>
        /// A list of deserializer results.
        /// </summary>
        public IEnumerable<DeserializeRecordResult> DeserializeRecordResults => _recordDeserializerResults;

        /// <summary>
        /// Gets the deserialize record results count.
        /// </summary>
        public int DeserializeRecordResultsCount => _recordDeserializerResults.Count;

        /// <summary>
        /// An empty list gives false, so "only fragments" needs at least one result.
        /// </summary>
        public bool HasOnlyRecordFragments =>
            _recordDeserializerResults.Count > 0 &&
            _recordDeserializerResults.All(result => result.Type == DeserializeResultType.Fragment);

        /// <summary>
        /// True if any result carries bytes, as a fragment start or a raw record; an empty list
        /// gives false.
        /// </summary>
        public bool WasDataReceived =>
            _recordDeserializerResults.Any(result => result.FragmentStart.Count > 0 || result.RawRecord.Count > 0);

        public void AddDeserializeRecordResult(DeserializeRecordResult deserializerResult)
        {
            _recordDeserializerResults.Add(deserializerResult);
        }
        
        /// <summary>
        /// A lifted comparison with null is false, so null, zero or negative all give the default;
        /// MinRequiredBytes 5 gives 5, null with a default of 100 gives 100.
        /// </summary>
        public int GetMinRequiredBytesOrDefault(int defaultReceiveBytesCount)
        {
            return MinRequiredBytes > 0 ? MinRequiredBytes.Value : defaultReceiveBytesCount;
        }

        /// <summary>
        /// Drops the references to the results without releasing their buffers.
        /// </summary>
        protected override void DoDisownSystemBuffers()
        {
            _recordDeserializerResults.Clear();
        }

        protected override void DoReleaseSystemBuffers()
        {
            // With the toggle off this returns before the try, so nothing is released and the
            // results list stays intact.
            if (!Tls13FeatureToggles.ReleaseResourcesToPool)
                return;
            try
            {
                int resultsCount = DeserializeRecordResultsCount;
                // With no results or only fragments nothing is released, but the finally block
                // still clears the list.
                if (HasOnlyRecordFragments || resultsCount == 0)
                    return;
                DeserializeRecordResult firstResult = DeserializeRecordResults.First();
                if (resultsCount == 1)
                {
                    // A lone known fragmented handshake record keeps its buffer.
                    if (firstResult.IsKnownFragmentedHandshakeRecord)
                        return;
                    firstResult.RawRecord.Release();
                }
                else
                {
                    DeserializeRecordResult lastResult = DeserializeRecordResults.Last();
                    if (!lastResult.IsKnownFragmentedHandshakeRecord)
                    {
                        // The last record is not a pending handshake fragment, so every raw record
                        // buffer is released.
                        DeserializeRecordResults.Select(result => result.RawRecord).Release();
                    }
                    else
                    {
                        // Distinct arrays held by known fragmented handshake records must not go
                        // back to the pool.
                        IEnumerable<byte[]> knownFragments =
                            DeserializeRecordResults.Where(result => result.IsKnownFragmentedHandshakeRecord)
                                .SelectMany(result => result.RawRecord.EnumerateUniqueArrays());

                        // Except removes those arrays and also yields each remaining array once,
                        // so an array shared by two records is returned to the pool a single time.
                        DeserializeRecordResults.SelectMany(result => result.RawRecord.EnumerateUniqueArrays())
                            .Except(knownFragments).Run(ArrayPool<byte>.Shared.Return);
                    }
                }
            }
            finally
            {
                // Runs on the early returns inside the try and on exceptions, so the list is
                // cleared after any release.
                DisownSystemBuffers();
            }
        }

        #region IChannelDataReceivedMessage implementation

        Task IChannelMessage.ProcessMessage(ITlsDataFlowChannel tlsDataFlowChannel)
        {
            // The cast selects the HandleMessageAsync overload for data-received messages.
            return tlsDataFlowChannel.HandleMessageAsync((IChannelDataReceivedMessage)this);
        }

        DataRequest IChannelDataReceivedMessage.Request => this;

        ContentType IChannelDataReceivedMessage.ContentType
        {
            get
            {
                DeserializeRecordResult result = _recordDeserializerResults.LastOrDefault();
                // Reports Unknown when no record has been added.
                return result?.ContentType ?? ContentType.Unknown;
            }
        }

        Optional<ReceiveDataRequest> IChannelDataReceivedMessage.ReceiveDataRequest => _receiveDataRequest;

        bool IChannelDataReceivedMessage.IsFragment
        {
            get
            {
                return HasOnlyRecordFragments;
            }
        }

        #endregion
    }
}
