/*
 * Drives a handshake: StartHandshakeAsync begins it with the given settings and HandshakeTask
 * exposes its task. It also provides the remote certificate, session tickets and cipher
 * information.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Utils;

namespace Rebex.Net.Tls13.DataFlow
{
    internal interface IHandshakeController : IRemoteCertificateProvider, IDisposable, IPskSessionTicketHolder, ITlsCipherInfoProvider, IDisposableAsync
    {
        Task HandshakeTask { get; }

        Task<HandshakeState> GetHandshakeStateAsync();
        Task StartHandshakeAsync(HandshakeSettings handshakeSettings);
    }
}
