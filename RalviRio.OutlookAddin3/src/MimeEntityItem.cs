/*
 * Wraps a required MIME entity as an item; null throws ArgumentNullException, and this class does
 * not dispose the entity.
 */
using System;

internal sealed class MimeEntityItem : MailItemBase
{
    private MimeEntity2 mimeEntity;

    public MimeEntityItem(MimeEntity2 mimeEntity)
    {
        if (mimeEntity == null)
        {
            throw new ArgumentNullException("mimeEntity");
        }
        this.mimeEntity = mimeEntity;
    }

    public MimeEntity2 MimeEntity
    {
        get { return mimeEntity; }
    }
}
