/*
 * Sends each debug log line unchanged to the process console.
 */
using System;

internal sealed class ConsoleDebugOutput : DebugOutputBase
{
    public override void WriteLine(string line)
    {
        System.Console.WriteLine(line);
    }
}
