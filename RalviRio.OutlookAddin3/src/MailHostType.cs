/*
 * Works as an enumeration of mail connection types. Each static instance registers itself during
 * construction in an ordered list and in a protocol-keyed map. Values keeps declaration order, and
 * the explicit string cast looks a type up by protocol.
 */
using System.Collections.Generic;

/// <summary>
/// Indicates the type of a connection.
/// </summary>
internal sealed class MailHostType
{
    /// <summary>
    /// These collections must stay declared above the instances, because static initializers run in
    /// textual order and the constructor adds to them.
    /// </summary>
    private static List<MailHostType> _values = new List<MailHostType>();
    private static Dictionary<string, MailHostType> _protocolToValue = new Dictionary<string, MailHostType>();

    /// <summary>
    /// Its protocol and display name are null, so it is absent from the protocol map and ToString
    /// returns null.
    /// </summary>
    public static readonly MailHostType Default =
        new MailHostType(null, null, -1, true);

    public static readonly MailHostType ExchangeHttp =
        new MailHostType("Microsoft Exchange (HTTP)", "HTTP", 80, false);

    public static readonly MailHostType ExchangeHttps =
        new MailHostType("Microsoft Exchange (HTTPS)", "HTTPS", 443, true);

    public static readonly MailHostType Imap =
        new MailHostType("IMAP", "IMAP", 143, false);

    public static readonly MailHostType ImapTls =
        new MailHostType("IMAP-TLS", "IMAP-TLS", 143, true);

    public static readonly MailHostType ImapSsl =
        new MailHostType("IMAP-SSL", "IMAP-SSL", 993, true);

    public static readonly MailHostType Pop3 =
        new MailHostType("POP3", "POP3", 110, false);

    public static readonly MailHostType Pop3Tls =
        new MailHostType("POP3-TLS", "POP3-TLS", 110, true);

    public static readonly MailHostType Pop3Ssl =
        new MailHostType("POP3-SSL", "POP3-SSL", 995, true);

    public static IReadOnlyList<MailHostType> Values => _values.AsReadOnly();

    public string Protocol { get; private set; }

    public int DefaultPort { get; private set; }

    public object DisplayName { get; private set; }

    public bool IsSslEncrypted { get; private set; }

    private MailHostType(string dispayName, string protocol, int defaultPort, bool isSslEncrypted)
    {
        _values.Add(this);

        if (protocol != null)
        {
            // Keys use the default case-sensitive comparer, and a repeated protocol would replace
            // the earlier entry.
            _protocolToValue[protocol] = this;
        }

        DisplayName = dispayName ?? protocol;
        Protocol = protocol;
        DefaultPort = defaultPort;
        IsSslEncrypted = isSslEncrypted;
    }

    public static explicit operator MailHostType(string protocol)
    {
        // An unknown or differently cased protocol throws KeyNotFoundException, and a null one
        // throws ArgumentNullException.
        return _protocolToValue[protocol];
    }

    public override string ToString()
    {
        return Protocol;
    }
}
