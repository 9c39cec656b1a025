/*
 * Base of the worker console messages. Each subclass writes a leading kind byte, and Deserialize
 * reads that byte and passes the rest of the stream to the matching subclass.
 */
using System.IO;
using RalviRio.Common;

internal abstract class WorkerMessage
{
    public abstract void Serialize(BinaryWriter writer);

    public static WorkerMessage Deserialize(BinaryReader reader)
    {
        switch ((ConsoleMessageKind)reader.ReadByte())
        {
            case ConsoleMessageKind.WriteLine: return TextMessage.DeserializeInternal(reader);
            case ConsoleMessageKind.SetPercentProgress: return ProgressMessage.DeserializeInternal(reader);
            case ConsoleMessageKind.SetStatusText: return StatusMessage.DeserializeInternal(reader);
            case ConsoleMessageKind.Finished: return FinishedMessage.Instance;
            // An unrecognised kind byte throws InvalidDataException.
            default: throw new InvalidDataException();
        }
    }
}
