/*
 * Reports a worker's progress as an optional percentage. After its kind byte it writes a presence
 * flag and, when the percentage is set, an Int32.
 */
using System.IO;
using RalviRio.Common;

internal sealed class ProgressMessage : WorkerMessage
{
    private int? _progressPercentage;

    public ProgressMessage(int? progressPercentage)
    {
        _progressPercentage = progressPercentage;
    }

    public int? ProgressPercentage
    {
        get { return _progressPercentage; }
    }

    public override void Serialize(BinaryWriter writer)
    {
        writer.Write((byte)ConsoleMessageKind.SetPercentProgress);
        if (_progressPercentage is not null)
        {
            writer.Write(true);
            writer.Write(_progressPercentage.Value);
        }
        else
        {
            writer.Write(false);
        }
    }

    internal static ProgressMessage DeserializeInternal(BinaryReader reader)
    {
        // WorkerMessage.Deserialize has already read the kind byte, so only the flag and the
        // optional value remain.
        if (reader.ReadBoolean())
        {
            return new ProgressMessage(reader.ReadInt32());
        }
        else
        {
            return new ProgressMessage(null);
        }
    }

    public override string ToString()
    {
        // Shows "42%" for 42, or "?%" when the percentage is unknown.
        if (_progressPercentage is not null)
        {
            return _progressPercentage.ToString() + "%";
        }
        else
        {
            return "?%";
        }
    }
}
