/*
 * Holds a TLS 1.3 handshake message header: the message type, the 24-bit body length and,
 * optionally, the four header bytes as read or written. It also reports which message types must
 * end on a record boundary. ToString formats the type and length for logging.
 */
using System;

using Rebex.Net.Misc;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal class HandshakeMessageHeader
    {
        private ArrayView<byte> _rawData;

        public HandshakeMessageHeader(HandshakeMessageType messageType, UInt24 contentLength)
        {
            // The type is validated with CheckDefined before any property is set.
            Tls13EnumHelper.CheckDefined(messageType);

            MessageType = messageType;
            ContentLength = contentLength;
        }

        public HandshakeMessageType MessageType {
            get;
            private set;
        }

        public UInt24 ContentLength {
            get;
            private set;
        }

        public ArrayView<byte> RawData
        {
            get {
                return _rawData;
            }
            set {
                // An empty value clears the bytes; any other value must be exactly 4 bytes, one
                // type byte and three length bytes.
                if (!value.IsEmpty && (value.Count != 4))
                {
                    throw new ArgumentException("value");
                }

                _rawData = value;
            }
        }

        public bool RequiredAlignWithRecordBoundary
        {
            get {
                // TLS 1.3 requires these messages, which can precede a key change, to end exactly
                // at a record boundary. The other types may share or span records.
                switch (MessageType)
                {
                    case HandshakeMessageType.ClientHello:
                    case HandshakeMessageType.ServerHello:
                    case HandshakeMessageType.EndOfEarlyData:
                    case HandshakeMessageType.Finished:
                    case HandshakeMessageType.KeyUpdate:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public override string ToString()
        {
            ObjectFormatter formatter = new ObjectFormatter();

            formatter.StartElement("Handshake");
            formatter.WriteLine("msg_type", Tls13EnumHelper.ToString(this.MessageType));
            formatter.WriteLine("length", this.ContentLength);

            return formatter.FinishElement().ToString();
        }
    }
}
