using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RalviRio.Core;

// ReSharper disable once InconsistentNaming
internal sealed class TnefReader
{
    /// <summary>
    /// The first four bytes of the stream, read as a little-endian Int32, must equal this value or
    /// parsing is rejected.
    /// </summary>
    private const int TNEF_SIGNATURE = unchecked((int)0x223E9F78);

    // level types
    private const byte LVL_MESSAGE = 0x01;
    private const byte LVL_ATTACHMENT = 0x02;

    // Attribute types
    private const int AtpUnknown = 0xFFFF;
    private const int AtpTriples = 0x0000;
    private const int AtpString = 0x0001;
    private const int AtpText = 0x0002;
    private const int AtpDate = 0x0003;
    private const int AtpShort = 0x0004;
    private const int AtpLong = 0x0005;
    private const int AtpByte = 0x0006;
    private const int AtpWord = 0x0007;
    private const int AtpDword = 0x0008;
    private const int AtpMax = 0x0009;

    // Attribute Ids
    private const int AttNull = 0x00000000;
    private const int AttFrom = 0x00008000; // Address : Author of the message.
    private const int AttSubject = 0x00018004; // String8 : Subject of the message.
    private const int AttDateSent = 0x00038005; // Date : Date message was sent.
    private const int AttDateRecd = 0x00038006; // Date : Date message was received.
    private const int AttMessageStatus = 0x00068007; // Byte : Status of the message (see Messages Status.).
    private const int AttMessageClass = 0x00078008; // Word : Defines the message class (see Message Class.).
    private const int AttMessageID = 0x00018009; // String8 : Message identifier.
    private const int AttParentID = 0x0001800A; // String8 : Parent message identifier.
    private const int AttConversationID = 0x0001800B; // String8 : Conversation identifier.
    private const int AttBody = 0x0002800C; // String8 : Message body.
    private const int AttPriority = 0x0004800D; // Word : Indicates the priority level of the message (see Priority Level.).
    private const int AttAttachData = 0x0006800f; // Bytes: Attachment file data.
    private const int AttAttachTitle = 0x00018010; // String8 : Attachment file name.
    private const int AttAttachMetaFile = 0x00068011; // Bytes : The metafile image of the attachment.
    private const int AttAttachCreateDate = 0x00038012; // Date : Attachment creation date.
    private const int AttAttachModifyDate = 0x00038013; // Date : Attachment modification date.
    private const int AttDateModified = 0x00038020; // Date : Message Modify Date.
    private const int AttAttachTransportFilename = 0x00069001; // Bytes : The unmodified transport file name (without path) of the attachment.
    private const int AttAttachRenddata = 0x00069002; // Structure : Available rendering information.	
    private const int AttMAPIProps = 0x00069003; // Structure : Data supporting a MAPI property set.	
    private const int AttRecipTable = 0x00069004; // Structure : A MAPI table structure for message recipients.	
    private const int AttAttachment = 0x00069005; // Structure : Additional attachment details	
    private const int AttTnefVersion = 0x00089006; // Word : Version of the sending TNEF engine.	
    private const int AttOemCodepage = 0x00069007; // Structure : Code page information for non-Unicode strings.
    private const int AttOriginalMessageClass = 0x00070006; // Word : Original Object Type.	
    private const int AttOwner = 0x00060000; // Bytes : A meeting object that is sent to a delegate is stamped with this value. (0x60000).	
    private const int AttSentFor = 0x00060001; // Bytes : The intended recipient of a forwarded meeting request. (0x60001).	
    private const int AttDelegate = 0x00060002; // Bytes : For a forwarded meeting, this is the Entry ID that repesented the organizer's Delegate sender.
    private const int AttDateStart = 0x00030006; // Date : The display start date of the message.
    private const int AttDateEnd = 0x00030007; // Date : The display end date of the message.
    private const int AttAidOwner = 0x00050008; // Long : Starting at Tnef version 2.0, when the creator of the message has access to the Delegate's Schedule folder, this property is stamped on the outgoing message to indicate the identity of the owner of the Delegate’s Schedule folder.
    private const int AttRequestRes = 0x00040009;

    // type field
    private const int TypeUnspecified = 0x0000;
    private const int TypeNull = 0x0001;
    private const int TypeError = 0x000a;
    private const int TypeMulti = 0x1000;

    // scalar types
    private const int TypeInt16 = 0x0002;
    private const int TypeInt32 = 0x0003;
    private const int TypeFlt32 = 0x0004;
    private const int TypeFlt64 = 0x0005;
    private const int TypeCurrency = 0x0006;
    private const int TypeAppTime = 0x0007;
    private const int TypeSystime = 0x0040;
    private const int TypeCLSID = 0x0048;
    private const int TypeInt64 = 0x0014;
    private const int TypeBoolean = 0x0b;

    // variable length types
    private const int TypeObject = 0x000d;
    private const int TypeString8 = 0x001e;
    private const int TypeUnicode = 0x001f;
    private const int TypeBinary = 0x0102;

    private readonly List<TnefAttachment> _attachments;
    /// <summary>
    /// String attributes are decoded with the system ANSI code page until an OEM code page
    /// attribute sets a different encoding. Attributes that come before it are decoded with the
    /// default.
    /// </summary>
    private Encoding _encoding = Encoding.Default;

    /// <summary>
    /// This is the attachment that is currently open. A new one starts at each rendering-data
    /// attribute, and title, data and sub-properties are applied to the most recent one.
    /// </summary>
    private TnefAttachment _attachment;

    public TnefReader(List<TnefAttachment> attachments)
    {
        _attachments = attachments;
    }

    #region public void Parse(Stream input)

    /// <summary>
    /// Parses the specified stream into the underlying Message object
    /// </summary>
    /// <param name="input">The input stream containing the TNEF blob</param>
    internal void Parse(Stream input)
    {
        // PeekChar below depends on this ASCII decoder. Any byte decodes to one character, so
        // peeking never fails on arbitrary binary data.
        BinaryReader reader = new BinaryReader(input, Encoding.ASCII);

        // verify signature
        if (TNEF_SIGNATURE != reader.ReadInt32())
        {
            throw new Exception("Invalid TNEF message.");
        }

        // This reads the legacy key that follows the signature and ignores it.
        reader.ReadInt16();

        // Parsing continues until the end of the stream. Each record is a level byte followed by
        // one attribute, and any other level byte aborts the whole parse.
        while (reader.PeekChar() >= 0)
        {
            // read level type
            int level = reader.ReadByte();
            switch ((byte)level)
            {
                case LVL_MESSAGE:
                    ParseMessage(reader);
                    break;
                case LVL_ATTACHMENT:
                    ParseAttachment(reader);
                    break;
                default:
                    throw new Exception("Invalid TNEF message part.");
            }
        }
    }

    #endregion

    #region private void ParseMessage(BinaryReader reader)

    // ReSharper disable once IdentifierTypo
    private void ParseMessage(BinaryReader reader)
    {
        int attributeId;
        object attributeValue;

        ParseAttribute(reader, out attributeId, out attributeValue);

        byte[] data = attributeValue as byte[];

        switch (attributeId)
        {
            // If the stream holds this attribute ID with a mismatched type, data is null here and
            // the call throws. The constructor's catch then logs it.
            case AttMAPIProps:

                // ReSharper disable once IdentifierTypo
                BinaryReader attReader = new BinaryReader(new MemoryStream(data, 0, data.Length, false, false));
                try
                {
                    ParseProperties(attReader, false);
                }
                finally
                {
                    attReader.Close();
                }
                break;

            case AttOemCodepage:

                // Code page.
                if (data.Length >= 4)
                {
                    int codepage = BitConverter.ToInt32(data, 0);
                    // This can throw for code pages the platform does not support, which aborts
                    // the parse.
                    _encoding = Encoding.GetEncoding(codepage);
                }
                break;
        }
    }

    #endregion

    #region private void ParseAttachment(BinaryReader reader)

    /// <summary>
    /// Parses a TNEF attachment level into the underlying Message
    /// instance.
    /// </summary>
    /// <param name="reader">The input stream</param>
    private void ParseAttachment(BinaryReader reader)
    {
        int attributeId;
        object attributeValue;

        ParseAttribute(reader, out attributeId, out attributeValue);
        byte[] data = attributeValue as byte[];

        switch (attributeId)
        {
            case AttAttachRenddata:
                // RenDataId
                _attachment = new TnefAttachment();
                // The attachment is added at creation, so later attributes fill in an object that
                // is already in the caller's list.
                _attachments.Add(_attachment);
                break;
            case AttAttachTitle:
                // File name
                _attachment.__shortName = ((string)attributeValue).Trim('\0');
                break;
            case AttAttachData:
                // Attachement content
                _attachment.__content = new MSMemoryStream(data);
                break;
            case AttAttachment:

                // Sub properties
                using (BinaryReader propertyReader = new BinaryReader(new MemoryStream(data, 0, data.Length, false, false)))
                {
                    ParseProperties(propertyReader, true);
                }
                break;
        }
    }

    #endregion

    // ReSharper disable once SuggestBaseTypeForParameter
    #region private void ParseAttribute(BinaryReader reader, out int id, out object value)

    private void ParseAttribute(BinaryReader reader, out int id, out object value)
    {
        // get id and length
        id = reader.ReadInt32();
        // The length is checked against the remaining bytes before allocating. This keeps a
        // corrupt length from reading past the end or allocating huge buffers.
        int length = reader.ReadInt32();
        RequireAvailable(reader, length);

        byte[] data = reader.ReadBytes(length);

        // This skips the 16-bit checksum that follows each attribute's data. It is not verified.
        reader.ReadInt16();

        // filter unknown properties
        switch (id)
        {
            case AttNull:
            case AttFrom:
            case AttSubject:
            case AttDateSent:
            case AttDateRecd:
            case AttMessageStatus:
            case AttMessageClass:
            case AttMessageID:
            case AttParentID:
            case AttConversationID:
            case AttBody:
            case AttPriority:
            case AttAttachData:
            case AttAttachTitle:
            case AttAttachMetaFile:
            case AttAttachCreateDate:
            case AttAttachModifyDate:
            case AttDateModified:
            case AttAttachTransportFilename:
            case AttAttachRenddata:
            case AttMAPIProps:
            case AttRecipTable:
            case AttAttachment:
            case AttTnefVersion:
            case AttOemCodepage:
            case AttOriginalMessageClass:
            case AttOwner:
            case AttSentFor:
            case AttDelegate:
            case AttDateStart:
            case AttDateEnd:
            case AttAidOwner:
                break;

            case AttRequestRes:
                break;

            default:
                // unknown property, discard
                id = AttNull;
                value = null;
                return;
        }

        // The upper 16 bits of the ID give the attribute's data type. For example, 0x00018010 >>
        // 16 = 1, which is a string.
        int props = id >> 16;
        switch (props)
        {
            case AtpByte:
            case AtpWord:
            case AtpDword:
                value = data;
                break;

            case AtpString:
                value = _encoding.GetString(data, 0, data.Length).TrimEnd('\0');
                break;

            case AtpDate:
                value = null;
                break;

            default:
                value = null;
                break;
        }
    }

    #endregion

    #region private void ParseProperties(BinaryReader reader, bool attachment)

    /// <summary>
    /// Parses the properties of the reader's current stream (e.g. the MAPI block
    /// typically in TNEF files) into the current Message instance.
    /// </summary>
    /// <param name="reader">The reader with the input stream</param>
    /// <param name="attachment">A value indicating whether the properties belong to an attachment</param>
    // ReSharper disable once SuggestBaseTypeForParameter
    private void ParseProperties(BinaryReader reader, bool attachment)
    {
        // read properties count
        int count = reader.ReadInt32();

        for (int position = 0; position < count; ++position)
        {
            // read key
            int type = reader.ReadInt16();
            // The key is read as unsigned, so IDs of 0x8000 and above are recognized as named
            // properties and not as negative numbers.
            int key = (ushort)reader.ReadInt16();

            // read named property
            if (key > 0x7FFF)
            {
                // The named-property header, made of a GUID, a kind, and an ID or name, is read
                // only to advance the stream. The name is decoded and discarded.
                Guid guid = new Guid(reader.ReadBytes(16));
                int identifierType = reader.ReadInt32();
                if (0x0 == identifierType)
                {
                    reader.ReadInt32();
                }
                else if (0x1 == identifierType)
                {
                    int nameSize = reader.ReadInt32();
                    RequireAvailable(reader, nameSize);
                    byte[] data = reader.ReadBytes(nameSize);
                    // The name is padded to a 4-byte boundary. For example, a 10-byte name is
                    // followed by 2 pad bytes.
                    while ((nameSize & 3) != 0)
                    {
                        reader.ReadByte();
                        ++nameSize;
                    }

                    Encoding.Unicode.GetString(data, 0, data.Length);
                }
                else
                {
                    throw new Exception("Unknown TNEF type.");
                }
            }

            // get multi-value flag and clear it
            bool multi = (type & TypeMulti) == TypeMulti;
            // The multi-value flag is removed from type before the switch, so cases match the base
            // type only.
            type &= ~TypeMulti;

            object propertyValue;
            switch (type)
            {
                case TypeBoolean:
                    if (multi)
                    {
                        throw new Exception("Invalid TNEF multi value.");
                    }

                    propertyValue = ReadPropertyContent(reader, type, multi, true);
                    break;
                case TypeInt16:
                case TypeInt32:
                case TypeFlt32:
                case TypeFlt64:
                case TypeCurrency:
                case TypeAppTime:
                case TypeSystime:
                case TypeCLSID:
                case TypeInt64:
                    propertyValue = ReadPropertyContent(reader, type, multi, true);
                    break;
                case TypeObject:
                    if (multi)
                    {
                        throw new Exception("Invalid TNEF multi value.");
                    }

                    propertyValue = ReadPropertyContent(reader, type, multi, false);
                    break;
                case TypeString8:
                case TypeUnicode:
                case TypeBinary:
                    propertyValue = ReadPropertyContent(reader, type, multi, false);
                    break;
                default:
                    throw new Exception("Unknown TNEF type.");
            }

            // 0x3707 is treated as the long file name of an attachment. The cast assumes the
            // property was a string type, and anything else throws.
            if (attachment && key == 0x3707 && _attachment != null)
            {
                _attachment.__longName = ((string)propertyValue).Trim('\0');
            }
        }
    }

    #endregion

    #region private object ReadPropertyContent(BinaryReader reader, int type, bool multi, bool scalar)

    /// <summary>
    /// Reads a specified size in bytes out of the input stream.
    /// </summary>
    /// <param name="reader">The input stream</param>
    /// <param name="type">The type of the attribute content</param>
    /// <param name="multi">A value indicating if the content has multiple values</param>
    /// <param name="scalar">A value indicating if the content is scalar (e.g. has no length prefix)</param>
    /// <returns>The content of the binary stream</returns>
    // ReSharper disable InconsistentNaming
    private object ReadPropertyContent(BinaryReader reader, int type, bool multi, bool scalar)
    {
        int count;
        if (multi == false && scalar)
            count = 1;
        else
            count = reader.ReadInt32();

        // For a single scalar this checks only 1 byte. The real check happens per value in the
        // reads themselves, which throw at the end of the stream.
        RequireAvailable(reader, count);

        object[] objects = new object[count];
        int totalSize = 0;

        for (int position = 0; position < count; ++position)
        {
            object value;
            byte[] bytes = null;

            switch (type)
            {
                case TypeBoolean:
                    value = (reader.ReadInt16() != 0);
                    totalSize += 2;
                    break;
                case TypeInt16:
                    value = reader.ReadInt16();
                    totalSize += 2;
                    break;
                case TypeInt32:
                    value = reader.ReadInt32();
                    totalSize += 4;
                    break;
                case TypeFlt32:
                    value = reader.ReadSingle();
                    totalSize += 4;
                    break;
                case TypeFlt64:
                    value = reader.ReadDouble();
                    totalSize += 8;
                    break;
                case TypeCurrency:
                    value = reader.ReadInt64();
                    totalSize += 8;
                    break;
                case TypeAppTime:
                    throw new Exception("OLE date not supported.");
                case TypeSystime:
                    value = reader.ReadInt64();
                    totalSize += 8;
                    break;
                case TypeCLSID:
                    value = new Guid(reader.ReadBytes(16));
                    totalSize += 16;
                    break;
                case TypeInt64:
                    value = reader.ReadInt64();
                    totalSize += 8;
                    break;
                case TypeObject:
                case TypeString8:
                case TypeUnicode:
                case TypeBinary:
                    int size = reader.ReadInt32();
                    RequireAvailable(reader, size);
                    bytes = reader.ReadBytes(size);
                    // Each variable-length value is padded to a 4-byte boundary on its own, and the
                    // padded byte count is added to totalSize.
                    while ((size & 3) != 0)
                    {
                        reader.ReadByte();
                        ++size;
                    }
                    totalSize += size;
                    value = bytes;
                    break;
                default:
                    throw new Exception("Unknown TNEF type.");
            }

            switch (type)
            {
                case TypeString8:
                    value = _encoding.GetString(bytes, 0, bytes.Length);
                    break;
                case TypeUnicode:
                    value = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                    break;
                case TypeObject:
                case TypeBinary:
                    value = bytes;
                    break;
            }

            objects[position] = value;
        }

        // skip padding
        for (; (totalSize & 3) != 0; ++totalSize)
        {
            reader.ReadByte();
        }

        // return value
        return multi == false ? objects[0] : objects;
    }
    // ReSharper restore InconsistentNaming

    private static void RequireAvailable(BinaryReader reader, long size)
    {
        Stream stream = reader.BaseStream;
        // This is checked only for seekable streams. A negative size is always rejected.
        if (size < 0 || (stream.CanSeek && size > stream.Length - stream.Position))
            throw new Exception("Invalid TNEF length.");
    }

    #endregion
}
