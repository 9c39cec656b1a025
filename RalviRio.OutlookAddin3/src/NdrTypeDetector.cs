// ReSharper disable StringLiteralTypo

internal static class NdrTypeDetector
{
    public static NdrType DetectNDRType(RalviRio.Common.Mime.Header header)
    {
        string exchangeNdrHeader = header["X-MS-Exchange-Message-Is-Ndr"];
        // A missing header means no NDR. Only a present but empty value counts as an Exchange NDR;
        // any other value is logged and treated as None.
        if (exchangeNdrHeader == null)
            return NdrType.None;

        if (exchangeNdrHeader != string.Empty)
        {
            DebugLog.Info("NDR header 'X-MS-Exchange-Message-Is-Ndr' has unknown value of '" + exchangeNdrHeader + "'.");
            return NdrType.None;
        }

        return NdrType.Exchange;
    }

    public enum NdrType
    {
        None,
        Exchange,
    }
}
