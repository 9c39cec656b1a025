/// <summary>
/// Immutable holder of a group id, message id and entity id, set once in the constructor and
/// exposed read-only; none of the values are checked.
/// </summary>
internal sealed class MessageEventItem : MailItemBase
{
    private int groupId;
    private long mid;
    private long entityId;

    public MessageEventItem(int groupId, long mid, long entityId)
    {
        this.groupId = groupId;
        this.mid = mid;
        this.entityId = entityId;
    }

    public int GroupId
    {
        get { return groupId; }
    }

    public long Mid
    {
        get { return mid; }
    }

    public long EntityId
    {
        get { return entityId; }
    }
}
