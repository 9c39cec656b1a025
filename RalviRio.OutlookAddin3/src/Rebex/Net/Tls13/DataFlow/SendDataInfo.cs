/*
 * Holds the description of one outgoing send: raw bytes, record content type, an optional content
 * object and a first-flight flag. The shorter constructors chain to the four-argument one,
 * defaulting content to None and the flag to false.
 */
using System;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.DataFlow
{
    internal class SendDataInfo
    {
        /// <summary>
        /// The segment becomes the RawData view.
        /// </summary>
        public SendDataInfo(ArraySegment<byte> data, ContentType applicationData)
            : this(data, applicationData, Optional<object>.None)
        {
        }

        public SendDataInfo(ArrayView<byte> rawData, ContentType contentType, Optional<object> content)
            : this(rawData, contentType, content, false)
        {
        }

        public SendDataInfo(ArrayView<byte> rawData, ContentType contentType, Optional<object> content, bool isFirstFlight)
        {
            RawData = rawData;
            ContentType = contentType;
            // A null Optional is stored as None.
            Content = content ?? Optional.None<object>();
            IsFirstFlight = isFirstFlight;
        }


        public bool IsFirstFlight { get; private set; }
        public ArrayView<byte> RawData { get; private set; }
        public ContentType ContentType { get; private set; }
        public Optional<object> Content { get; private set; }
    }
}
