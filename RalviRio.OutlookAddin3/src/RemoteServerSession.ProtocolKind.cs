internal sealed partial class RemoteServerSession
{
    /// <summary>
    /// Chosen by Initialize from the address prefix.
    /// </summary>
    private enum ProtocolKind
    {
        Tcp,
        Https
    }
}
