/*
 * One-byte record content types for change cipher spec, alert, handshake and application data.
 */
namespace Rebex.Net.Tls13.RecordProtocol
{
    internal enum ContentType : byte
    {
        Unknown = 0,
        ChangeCipherSpec = 20,
        Alert = 21,
        Handshake = 22,
        ApplicationData = 23
    }
}
