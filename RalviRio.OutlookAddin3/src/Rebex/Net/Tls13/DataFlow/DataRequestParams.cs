/*
 * Bundles everything a pending receive needs into one object: the caller's destination buffer, the
 * completion source that is resolved with an int, the cancellation token and the receive timeout.
 */
using Rebex.Tasks;
using Rebex.Utils;
using System;
using System.Threading;

namespace Rebex.Net.Tls13.DataFlow
{
    internal class DataRequestParams
    {
        public DataRequestParams(ArrayView<byte> userBuffer, PreventInliningTaskCompletionSource<int> tcs, CancellationToken cancellationToken, TimeSpan receiveTimeout)
        {
            UserBuffer = userBuffer;
            Tcs = tcs;
            CancellationToken = cancellationToken;
            ReceiveTimeout = receiveTimeout;
        }

        public ArrayView<byte> UserBuffer { get; private set; }
        /// <summary>
        /// The int result type suggests a count, but nothing here sets it; whoever completes this
        /// source decides what the value means.
        /// </summary>
        public PreventInliningTaskCompletionSource<int> Tcs { get; private set; }
        public CancellationToken CancellationToken { get; private set; }
        public TimeSpan ReceiveTimeout { get; private set; }
    }
}
