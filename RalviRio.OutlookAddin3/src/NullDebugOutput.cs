/// <summary>
/// Debug sink whose WriteLine discards every line it receives.
/// </summary>
internal sealed class NullDebugOutput : DebugOutputBase
{
    public override void WriteLine(string line)
    {
    }
}
