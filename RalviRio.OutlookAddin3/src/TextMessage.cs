/*
 * Carries one line of worker output, written as the WriteLine kind byte followed by the text;
 * ToString returns the text unchanged.
 */
using System.IO;
using RalviRio.Common;

internal sealed class TextMessage : WorkerMessage
{
    private string _text;

    public TextMessage(string text)
    {
        _text = text;
    }

    public string Text
    {
        get { return _text; }
    }

    public override void Serialize(BinaryWriter writer)
    {
        writer.Write((byte)ConsoleMessageKind.WriteLine);
        BinaryWriteHelper.MSWriteString(writer, _text);
    }

    /// <summary>
    /// Reads only the text, since WorkerMessage.Deserialize has already consumed the kind byte.
    /// </summary>
    internal static TextMessage DeserializeInternal(BinaryReader reader)
    {
        return new TextMessage(BinaryReadHelper.MSReadString(reader));
    }

    public override string ToString()
    {
        return _text;
    }
}
