/// <summary>
/// Exposes one shared array of three method names for logging to leave out.
/// </summary>
internal static class LoggingExclusions
{
    public static readonly string[] UnloggedMethods = { "TerminalCreate", "TerminalReadMessages", "TerminalClose" };
}
