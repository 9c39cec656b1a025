/*
 * Represents one send operation in the TLS 1.3 data flow. The base class receives the send info's
 * raw data. An optional key schedule supplies the encryptor and write record counter, with a fresh
 * counter as fallback. A system buffer can be attached through WithSystemBuffer and is released
 * when the pool toggle allows. Queued on a channel, the request dispatches itself as a send
 * message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;
using ContentType = Rebex.Net.Tls13.RecordProtocol.ContentType;

namespace Rebex.Net.Tls13.DataFlow
{
    internal class SendDataRequest : DataRequest, IChannelDataSendMessage
    {
        #region Private fields

        private readonly Optional<KeyScheduleResultBase> _keySchedule;

        #endregion
        
        public SendDataRequest(SendDataInfo sendDataInfo, int connectionId, int requestId, Optional<KeyScheduleResultBase> keySchedule, [NotNull] PreventInliningTaskCompletionSource<int> tcs, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts, int timeoutInMs)
            : base(DataRequestType.Send, sendDataInfo.RawData, tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeoutInMs)
        {
            if (sendDataInfo == null)
            {
                throw new ArgumentNullException(nameof(sendDataInfo));
            }

            SendDataInfo = sendDataInfo;
            // A null Optional becomes None so the Select below and DestroyOldSecrets can use it.
            _keySchedule = keySchedule ?? Optional<KeyScheduleResultBase>.None;
            // Join flattens the nested Optional from Select; with no schedule the encryptor is
            // None.
            Encryptor = _keySchedule.Select(schedule => schedule.Encryptor).Join();
            
            // Without a key schedule a fresh RecordCounter is used.
            RecordCounter = keySchedule.Match(result => result.RecordCounter, () => new RecordCounter());
        }
        
        public ContentType ContentType => SendDataInfo.ContentType;

        public Optional<object> Content => SendDataInfo.Content;

        public Optional<IAeadEncryptor> Encryptor { get; private set; }

        public IWriteRecordCounter RecordCounter { get; private set; }

        /// <summary>
        /// A system buffer to which the user buffer's data were copied
        /// </summary>
        public ArrayView<byte> SystemBuffer { get; private set; }

        public SendDataInfo SendDataInfo { get; private set; }

        public virtual void DestroyOldSecrets()
        {
            // Disposes the key schedule when present and does nothing when it is None.
            _keySchedule.Match(schedule => { schedule.Dispose(); }, () => { });
        }

        public virtual SendDataRequest WithSystemBuffer(ArrayView<byte> buffer)
        {
            // Returns this same instance so the call can be chained.
            SystemBuffer = buffer;
            return this;
        }

        protected override void DoReleaseSystemBuffers()
        {
            // With the toggle off the buffer is neither released nor cleared.
            if (!Tls13FeatureToggles.ReleaseResourcesToPool)
                return;
            SystemBuffer.Release();
            DisownSystemBuffers();
        }

        protected override void DoDisownSystemBuffers()
        {
            // Clears only the reference, without releasing the buffer.
            SystemBuffer = ArrayView<byte>.Empty;
        }

        #region Implementation of IChannelMessage & IChannelDataSendMessage

        Task IChannelMessage.ProcessMessage(ITlsDataFlowChannel tlsDataFlowChannel)
        {
            // The cast selects the HandleMessageAsync overload for send messages.
            return tlsDataFlowChannel.HandleMessageAsync((IChannelDataSendMessage)this);
        }

        SendDataRequest IChannelDataSendMessage.Request => this;

        /// <summary>
        /// Counts the whole UserBuffer as sent.
        /// </summary>
        int IChannelDataSendMessage.BytesSent => UserBuffer.Count;

        #endregion
    }
}
