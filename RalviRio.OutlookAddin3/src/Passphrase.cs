/*
 * Two small value types, each written to and read from a binary stream behind its own signature: a
 * passphrase reference (optional kind plus ID) and a credential (ID plus passphrase).
 */
using RalviRio.Common.Security;

internal struct PassphraseReference
{
    private PassphraseKind? _Kind;
    private string _Id;

    public PassphraseReference(PassphraseKind? kind, string id)
    {
        _Kind = kind;
        _Id = id;
    }

    public PassphraseKind? Kind
    {
        get { return _Kind; }
        private set { _Kind = value; }
    }

    public string Id
    {
        get { return _Id; }
        private set { _Id = value; }
    }

    private const string Signature = "PPD1";

    public void Serialize(System.IO.BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, Signature);
        // A presence flag comes first, and the kind integer is always written, as 0 when absent,
        // so the record has a fixed layout.
        writer.Write(Kind.HasValue ? 1 : 0);
        writer.Write((int) Kind.GetValueOrDefault());
        writer.Write(Id);
    }

    public static PassphraseReference Deserialize(System.IO.BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, Signature);
        PassphraseKind? kind;
        if (reader.ReadInt32() == 0)
        {
            kind = null;
            // The placeholder kind integer is read and discarded so the stream stays lined up for
            // the ID that follows.
            reader.ReadInt32();
        }
        else
        {
            kind = (PassphraseKind) reader.ReadInt32();
        }
        return new PassphraseReference(kind, reader.ReadString());
    }
}

internal struct PassphraseCredential
{
    public PassphraseCredential(string id, string passphrase)
        : this()
    {
        Id = id;
        Passphrase = passphrase;
    }

    private string _Id;

    public string Id
    {
        get { return _Id; }
        private set { _Id = value; }
    }

    private string _Passphrase;

    public string Passphrase
    {
        get { return _Passphrase; }
        private set { _Passphrase = value; }
    }

    private const string Signature = "PP1";

    public void Serialize(System.IO.BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, Signature);
        writer.Write(Id);
        // BinaryWriter.Write(string) throws on null, so both Id and Passphrase must be set;
        // Deserialize reads them back in this order.
        writer.Write(Passphrase);
    }

    public static PassphraseCredential Deserialize(System.IO.BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, Signature);
        return new PassphraseCredential(reader.ReadString(), reader.ReadString());
    }
}
