/*
 * Carries a SOCKS server's settings: a required client listening endpoint, optional factories,
 * error callback and credential validator, a log writer stored in a holder, and a 60-second
 * default timeout.
 */
using System;
using System.Net;
namespace Rebex.Net.Socks
{
    internal class SocksServerOptions
    {
        public SocksServerOptions(IPEndPoint clientListeningEndPoint)
        {
            // Rejecting null here keeps ClientListeningEndPoint non-null, since its setter is
            // private.
            if (clientListeningEndPoint == null)
            {
                throw new ArgumentNullException("clientListeningEndPoint");
            }
            this.ClientListeningEndPoint = clientListeningEndPoint;
            // LogWriter reads and writes through this holder, so the holder must exist before that
            // property is used.
            this.LogWriterHolder = new LogWriterHolder(typeof(SocksServer), null, null);
            this.Timeout = TimeSpan.FromSeconds(60.0);
        }
        public bool BindEnabled { get; set; }
        public IPEndPoint ClientListeningEndPoint { get; private set; }
        public SocksConnectionFactory ConnectionFactory { get; set; }
        public SocksBindConnectionFactory BindConnectionFactory { get; set; }
        public SocksProcessErrorCallback ProcessErrorCallback { get; set; }
        public ILogWriter LogWriter
        {
            get
            {
                return this.LogWriterHolder.UserLogWriter;
            }
            set
            {
                this.LogWriterHolder.UserLogWriter = value;
            }
        }
        internal LogWriterHolder LogWriterHolder { get; private set; }
        public UserNamePasswordValidator UserNamePasswordValidator { get; set; }
        public TimeSpan Timeout { get; set; }
    }
}
