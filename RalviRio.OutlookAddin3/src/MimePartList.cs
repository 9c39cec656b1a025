/*
 * A plain List<MailAddressInfo> with only a default constructor.
 */
using System.Collections.Generic;

internal sealed class MimePartList : List<MailAddressInfo>
{
    public MimePartList()
        : base()
    {
    }
}
