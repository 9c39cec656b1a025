namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    internal enum KeyScheduleType
    {
        None,
        EarlyData,
        Handshake,
        Application,

        /// <summary>
        /// Its sole purpose is to create shared secrets when handshake messages hashed before receiving end of early data
        /// Its algorithm for shared secrets is same as for handshake.
        /// </summary>
        HandshakeLimited,
    }
}
