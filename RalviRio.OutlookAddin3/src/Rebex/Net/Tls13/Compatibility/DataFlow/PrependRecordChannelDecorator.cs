/*
 * Wraps a channel so that a block of bytes held in advance reaches readers before anything from
 * the real channel. Sends either pass through or are swallowed, depending on a one-shot switch,
 * and disposal and shutdown go straight to the wrapped channel.
 */
using System;
using System.Threading.Tasks;
using Rebex.AsyncHelpers;
using Rebex.Net.Channels;
using Rebex.Tasks;
using Rebex.Utils;

namespace Rebex.Net.Tls13.Compatibility.DataFlow
{
    internal class PrependRecordChannelDecorator : IChannel
    {
        private readonly IChannel _realChannel;
        /// <summary>
        /// Bytes still owed to readers; ReceiveAsync narrows this view after each read until it is
        /// empty.
        /// </summary>
        [ReadOnlyField]
        private ArrayView<byte> _prependData;
        private readonly OnOffSwitch _allowSend;

        public PrependRecordChannelDecorator(IChannel realChannel, ArrayView<byte> prependData)
        {
            if (realChannel == null)
            {
                throw new ArgumentNullException(nameof(realChannel));
            }

            _realChannel = realChannel;
            _prependData = prependData;
            _allowSend = new OnOffSwitch();
        }

        public void Dispose()
        {
            _realChannel.Dispose();
        }

        public Task DisposeAsync()
        {
            return _realChannel.DisposeAsync();
        }

        public Task<int> ReceiveAsync(ArraySegment<byte> data)
        {
            if (data.Count == 0)
            {
                return TaskTools.CompletedTaskIntZero;
            }

            if (_prependData.IsEmpty)
            {
                return _realChannel.ReceiveAsync(data);
            }

            // at least one byte left
            int count = Math.Min(_prependData.Count, data.Count);
            // A read is served only from the prepended bytes and is never mixed with real channel
            // data. With 10 bytes left and a 4-byte buffer, successive calls return 4, 4 and 2,
            // and only the fourth call reaches the real channel.
            _prependData.Slice(0, count).CopyTo(data);
            _prependData = _prependData.Slice(count);
            return TaskTools.FromResult(count);
        }

        public Task<int> SendAsync(ArraySegment<byte> data)
        {
            // Data goes to the real channel only when On() returns false. Otherwise nothing is
            // written, but the full length is reported, so the caller treats the send as complete.
            if (!_allowSend.On()) // action occurs the first and only time
            {
                return _realChannel.SendAsync(data);
            }

            // do not send any data
            return TaskTools.FromResult(data.Count);
        }

        public Task ShutdownAsync()
        {
            return _realChannel.ShutdownAsync();
        }
    }
}
