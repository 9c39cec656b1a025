/*
 * Acts as the TLS 1.3 channel at the center of the data flow. Received records, send requests and
 * queued functions each arrive as a message type with its own HandleMessageAsync overload. A send
 * can encrypt with one key schedule and switch to another afterwards, and ChangeSecrets replaces
 * the active secrets.
 */
using Rebex.IO;
using Rebex.Net;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Security.Certificates;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;
using System;
using System.Threading.Tasks;
using Rebex.Net.Channels;
using Rebex.Net.DataFlow;

namespace Rebex.Net.Tls13.DataFlow
{
    internal interface ITlsDataFlowChannel : IChannel, ISendChannel, IChannelLifecycle, IDisposable, IDisposableAsync, IReceiveChannel, ITlsReceiveChannel
    {
        Task HandleMessageAsync(IChannelDataReceivedMessage receivedMessage);
        Task HandleMessageAsync(IChannelDataSendMessage sendMessage);
        Task HandleMessageAsync(IRunFuncMessage message);
        Task<int> SendAsync(SendDataInfo sendDataInfo, Optional<KeyScheduleResultBase> dataKeySchedule, Optional<KeyScheduleResultBase> newKeyScheduleAfterSend);
        Task<int> SendAsync(SendDataInfo sendDataInfo, Optional<KeyScheduleResultBase> dataKeySchedule, Optional<KeyScheduleResultBase> newKeyScheduleAfterSend, bool stopSend);
        Task<IDataFlowContext> CreateDataFlowContextForHandshakeAsync();
        
        /// <summary>
        /// Entry node that accepts message results into the data flow.
        /// </summary>
        IDataFlowInputNode<Tls13Result<IChannelMessage>> DataFlowNode { get; }
        
        Task ChangeSecrets(Optional<KeyScheduleResultBase> newSecrets);
    }
}
