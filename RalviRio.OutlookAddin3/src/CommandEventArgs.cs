/*
 * Event data carrying a single command string, exposed read-only through Command.
 */
using System;

internal sealed class CommandEventArgs : EventArgs
{
    public CommandEventArgs(string command)
    {
        this.command = command;
    }
	public string Command { get { return this.command; } }
    private string command;
}
