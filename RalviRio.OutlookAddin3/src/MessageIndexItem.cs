/// <summary>
/// Immutable holder of a group id, message id and index; the index is taken as an int but stored
/// and exposed as a long.
/// </summary>
internal sealed class MessageIndexItem : MailItemBase
{
    private int groupId;
    private long mid;
    private long index;

    public MessageIndexItem(int groupId, long mid, int index)
    {
        this.groupId = groupId;
        this.mid = mid;
        this.index = index;
    }

    public int GroupId
    {
        get { return groupId; }
    }

    public long Mid
    {
        get { return mid; }
    }

    public long Index
    {
        get { return index; }
    }
}
