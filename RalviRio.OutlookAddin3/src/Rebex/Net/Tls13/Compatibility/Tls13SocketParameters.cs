/*
 * Holds the four objects a Tls13Socket is built from, checked for null once at construction and
 * read-only afterwards.
 */
using System;
using Rebex.Net.Channels;
using Rebex.Net.Tls13.DataFlow;

namespace Rebex.Net.Tls13.Compatibility
{
    internal class Tls13SocketParameters
    {
        /// <summary>
        /// Each argument must be non-null, oldTlsSocket included. The first null argument throws an
        /// ArgumentNullException naming that argument.
        /// </summary>
        public Tls13SocketParameters(IChannel lowerLayerChannel, ISocket socket, TlsSocket oldTlsSocket, ITlsDataFlowEntryNodesFactory entryNodesFactory)
        {
            if (lowerLayerChannel == null)
            {
                throw new ArgumentNullException("lowerLayerChannel");
            }

            if (socket == null)
            {
                throw new ArgumentNullException("socket");
            }

            if (oldTlsSocket == null)
            {
                throw new ArgumentNullException("oldTlsSocket");
            }

            if (entryNodesFactory == null)
            {
                throw new ArgumentNullException("entryNodesFactory");
            }

            LowerLayerChannel = lowerLayerChannel;
            Socket = socket;
            OldTlsSocket = oldTlsSocket;
            EntryNodesFactory = entryNodesFactory;
        }

        public IChannel LowerLayerChannel { get; private set; }
        public ISocket Socket { get; private set; }
        public TlsSocket OldTlsSocket { get; private set; }

        public ITlsDataFlowEntryNodesFactory EntryNodesFactory { get; private set; }
    }
}
