/*
 * Carries a worker's status text, written after its kind byte as a single string.
 * DeserializeInternal reads the string back once the kind byte has been consumed.
 */
using System.IO;
using RalviRio.Common;

internal sealed class StatusMessage : WorkerMessage
{
    private string _statusText;

    public StatusMessage(string statusText)
    {
        _statusText = statusText;
    }

    public string StatusText
    {
        get { return _statusText; }
    }

    public override void Serialize(BinaryWriter writer)
    {
        writer.Write((byte)ConsoleMessageKind.SetStatusText);
        BinaryWriteHelper.MSWriteString(writer, _statusText);
    }

    internal static StatusMessage DeserializeInternal(BinaryReader reader)
    {
        return new StatusMessage(BinaryReadHelper.MSReadString(reader));
    }

    public override string ToString()
    {
        // A null status still prints, as "[Status] (none)".
        if (_statusText is not null)
        {
            return "[Status] " + _statusText;
        }
        else
        {
            return "[Status] (none)";
        }
    }
}
