/*
 * Describes one user with names, SMTP addresses and a change state. Instances sort by user name
 * and are stored as a signed binary record, whose Serialize and Deserialize share one field order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

sealed class UserInfo2 : IComparable<UserInfo2>
{
    private string _userName;
    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    private string _distinguishedName;
    public string DistinguishedName
    {
        get { return _distinguishedName; }
        set { _distinguishedName = value; }
    }

    private string _fullName;
    public string FullName
    {
        get { return _fullName; }
        set { _fullName = value; }
    }

    private string[] _smtpAddresses;
    public string[] SmtpAddresses
    {
        get { return _smtpAddresses; }
        set { _smtpAddresses = value; }
    }

    private ChangeKind _state;
    public ChangeKind State
    {
        get { return _state; }
        set { _state = value; }
    }

    /// <summary>
    /// Orders by UserName only, ignoring case with invariant culture; a null UserName sorts before
    /// any non-null name.
    /// </summary>
    public int CompareTo(UserInfo2 other)
    {
        return string.Compare(this.UserName, other.UserName, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Yields the user name alone, or "name - full name" when FullName is non-null; an empty
    /// FullName still adds the separator.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(this.UserName);
        if (this.FullName != null)
        {
            sb.Append(" - " + this.FullName);
        }
        return sb.ToString();
    }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "DUSI1");
        BinaryWriteHelper.MSWriteString(writer, this.UserName);
        BinaryWriteHelper.MSWriteString(writer, this.DistinguishedName);
        BinaryWriteHelper.MSWriteString(writer, this.FullName);
        // A presence flag comes before the addresses, so null and an empty array each read back as
        // they were written.
        if (this.SmtpAddresses != null)
        {
            writer.Write(true);
            writer.Write(this.SmtpAddresses.Length);
            for (int i = 0; i < this.SmtpAddresses.Length; ++i)
            {
                BinaryWriteHelper.MSWriteString(writer, this.SmtpAddresses[i]);
            }
        }
        else
        {
            writer.Write(false);
        }
        // Stored as its int value, and Deserialize casts it back, so ChangeKind member numbers
        // must stay fixed for streams already written.
        writer.Write((int)this.State);
    }

    public static UserInfo2 Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "DUSI1");

        var newInstance = new UserInfo2();
        newInstance.UserName = BinaryReadHelper.MSReadString(reader);
        newInstance.DistinguishedName = BinaryReadHelper.MSReadString(reader);
        newInstance.FullName = BinaryReadHelper.MSReadString(reader);
        if (reader.ReadBoolean())
        {
            // The length is read from the stream right after the flag, and the array is allocated
            // before any address is read.
            newInstance.SmtpAddresses = new string[reader.ReadInt32()];
            for (int i = 0; i < newInstance.SmtpAddresses.Length; ++i)
            {
                newInstance.SmtpAddresses[i] = BinaryReadHelper.MSReadString(reader);
            }
        }
        newInstance.State = (ChangeKind)reader.ReadInt32();
        return newInstance;
    }
}
