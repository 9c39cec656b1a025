namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
    /// <summary>
    /// Client values run from 1 to 9 and server values from 10 to 19; transitions are checked by
    /// IHandshakeStateMachineDescriptor.
    /// </summary>
    internal enum HandshakeState
    {
        /// <summary>
        /// State could not be determined, something went wrong
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Just started, no message has been sent or received over network so far.
        /// </summary>
        ClientStart = 1,

        /// <summary>
        /// ClientHello message has been sent; waiting for ServerHello
        /// </summary>
        ClientWaitForServerHello = 2,

        /// <summary>
        /// ServerHello message has been received; waiting for EncryptedExtensions for the changed key
        /// </summary>
        ClientWaitForEncryptedExtensions = 3,

        /// <summary>
        /// EncryptedExtensions have been received; waiting for Finished with new secrets
        /// </summary>
        ClientWaitForFinished = 4,

        /// <summary>
        /// In this state, the certificate is optional. It could receive:
        /// - CertificateRequest followed by Certificate
        /// - requirement for certificate must be determined by received message because record header does not contain handshake type (it is hidden);
        /// - if the other side decided not to send CertificateRequest, the certificate is still present before possible client's Certificate.
        /// </summary>
        ClientWaitForCertificateRequestOrCertificate = 5,

        /// <summary>
        /// CertificateRequest received, sent Certificate; waiting for CertificateVerify
        /// </summary>
        ClientWaitForCertificate = 6,

        /// <summary>
        /// Certificate received, waiting for CertificateVerify
        /// </summary>
        ClientWaitForCertificateVerify = 7,

        /// <summary>
        /// Finished received; Alert could be sent to terminate the connection.
        /// main state of connected client
        /// </summary>
        ClientConnected = 8,

        /// <summary>
        /// Alert has been sent
        /// </summary>
        ClientDisconnected = 9,

        /// <summary>
        /// Just started, no message received
        /// </summary>
        ServerStart = 10,

        /// <summary>
        /// Message ClientHello received
        /// </summary>
        ServerReceivedClientHello = 11,

        /// <summary>
        /// ClientHello is accepted and the parameters are chosen, before any reply is sent.
        /// </summary>
        ServerNegotiated = 12,

        /// <summary>
        /// Early data was accepted; handshake messages wait until EndOfEarlyData arrives.
        /// </summary>
        ServerWaitForEndOfEarlyData = 13,

        /// <summary>
        /// Can send EncryptedExtensions / Certificate / CertificateRequest / CertificateVerify / Finished message which is called first flight 
        /// </summary>
        ServerWaitFlight2 = 14,

        /// <summary>
        /// EncryptedExtensions and Finished messages sent; waits for Finished
        /// </summary>
        ServerWaitForFinished = 15,

        /// <summary>
        /// Sent CertificateRequest, waiting for Certificate
        /// </summary>
        ServerWaitForCertificate = 16,

        /// <summary>
        /// Waiting for CertificateVerify
        /// </summary>
        ServerWaitForCertificateVerify = 17,

        /// <summary>
        /// Handshake completed; application data may flow.
        /// </summary>
        ServerConnected = 18,

        /// <summary>
        /// The connection is closed after an alert.
        /// </summary>
        ServerDisconnected = 19
    }
}
