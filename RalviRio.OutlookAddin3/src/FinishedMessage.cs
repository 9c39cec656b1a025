/*
 * Marks the end of a worker's message stream: it has no payload, so one shared instance is written
 * as its kind byte alone.
 */
using System.IO;

internal sealed class FinishedMessage : WorkerMessage
{
    public static readonly FinishedMessage Instance = new FinishedMessage();

    private FinishedMessage()
    {
    }

    public override void Serialize(BinaryWriter writer)
    {
        writer.Write((byte)ConsoleMessageKind.Finished);
    }

    public override string ToString()
    {
        return null;
    }
}
