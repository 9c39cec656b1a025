using System.IO;

/// <summary>
/// Abstract class to encode content and body parts
/// </summary>
internal abstract class TransferEncoding2
{
    /// <summary>
    /// Encode the stream as needed, this is implementation specific
    /// </summary>
    public abstract void Encode(Stream fromStream, Stream toStream);

    /// <summary>
    /// Decode the stream as needed, this is implementation specific
    /// </summary>
    public abstract void Decode(Stream fromStream, Stream toStream, bool strict);

    /// <summary>
    /// Decodes a whole byte array in memory. The result is a new array.
    /// </summary>
    public byte[] Decode(byte[] data, bool strict)
    {
        MemoryStream baSource = new MemoryStream(data);
        MemoryStream baTarget = new MemoryStream();
        Decode(baSource, baTarget, strict);
        return baTarget.ToArray();
    }

    /// <summary>
    /// Works out the length by running the full encoding into a stream that only counts bytes.
    /// Subclasses can override this with something cheaper.
    /// </summary>
    public virtual long GetEncodedLength(Stream fromStream)
    {
        using (LengthStream ls = new LengthStream())
        {
            Encode(fromStream, ls);
            return ls.Length;
        }
    }
}
