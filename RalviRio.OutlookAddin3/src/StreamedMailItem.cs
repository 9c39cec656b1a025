/*
 * Holds a named in-memory stream together with a group id and a message id, exposing the stream as
 * it was given; this class does not dispose it.
 */
using System;
using RalviRio.Core;

internal sealed class StreamedMailItem : MailItemBase
{
    private int groupId;
    private long mid;
    private string name;
    private MSMemoryStream memoryStream;

    public StreamedMailItem(int groupId, long mid, string name, MSMemoryStream memoryStream)
    {
        // A null name or stream throws ArgumentNullException; the ids are not checked.
        if (name == null)
        {
            throw new ArgumentNullException("name");
        }
        if (memoryStream == null)
        {
            throw new ArgumentNullException("memoryStream");
        }
        this.groupId = groupId;
        this.mid = mid;
        this.name = name;
        this.memoryStream = memoryStream;
    }

    public int GroupId
    {
        get { return groupId; }
    }

    public long Mid
    {
        get { return mid; }
    }

    public string Name
    {
        get { return name; }
    }

    public MSMemoryStream MemoryStream
    {
        get { return memoryStream; }
    }
}
