/*
 * Holds the recovery data for one archived message: its archive entry, UTC date, folder, message
 * ID, header hash and three booleans. Serialize writes a raw ASCII signature and then the entry.
 * It follows with the date as a variable-length 64-bit value and the three strings, then packs the
 * booleans into a single flag byte. Deserialize checks the signature byte by byte and reads the
 * fields back in that order, and a new record is then built through the constructor.
 */
using System;
using System.IO;
using System.Text;

internal sealed class RecoveryRecord
{
	/// <summary>
	/// Bit values are fixed by the stored format: a sent message whose hashes are reliable is
	/// stored as 0x1 | 0x4 = 0x05.
	/// </summary>
	[Flags]
	private enum RetentionRecordFlags : byte
	{
		None = 0x0,
		IsSent = 0x1,
		HeaderHashMapi = 0x2,
		MimeEntityHashesReliable = 0x4
	}

	/// <summary>
	/// The signature is written as raw bytes with no length prefix, so the reader must consume
	/// exactly this many bytes.
	/// </summary>
	private static readonly byte[] Signature = Encoding.ASCII.GetBytes("RalviRioRecoveryRecordv1:");

	private ArchiveEntry _mimeEntity;

	private DateTime _dateUtc;

	private string _folder;

	private string _messageID;

	private string _headerHash;

	private bool _headerHashMapi;

	private bool _isSent;

	private bool _mimeEntityHashesReliable;

	public ArchiveEntry MimeEntity => _mimeEntity;

	public DateTime DateUtc => _dateUtc;

	public string Folder => _folder;

	public string MessageID => _messageID;

	public string HeaderHash => _headerHash;

	public bool HeaderHashMapi => _headerHashMapi;

	public bool IsSent => _isSent;

	public bool MimeEntityHashesReliable => _mimeEntityHashesReliable;

	public RecoveryRecord(ArchiveEntry mimeEntity, DateTime dateUtc, string folder, string messageID, string headerHash, bool headerHashMapi, bool isSent, bool mimeEntityHashesReliable)
	{
		_mimeEntity = mimeEntity;
		_dateUtc = dateUtc;
		_folder = folder;
		_messageID = messageID;
		_headerHash = headerHash;
		_headerHashMapi = headerHashMapi;
		_isSent = isSent;
		_mimeEntityHashesReliable = mimeEntityHashesReliable;
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(Signature);
		_mimeEntity.Serialize(writer);
		// The date is first converted by DateTimeConverter.ToBinaryUtc, and FromBinaryUtc reverses
		// this when reading.
		BinaryStreamHelper.WriteVInt64(writer, DateTimeConverter.ToBinaryUtc(_dateUtc));
		BinaryStreamHelper.WriteString(writer, _folder);
		BinaryStreamHelper.WriteString(writer, _messageID);
		BinaryStreamHelper.WriteString(writer, _headerHash);
		// The three booleans share one byte, and the flags are set independently of each other.
		RetentionRecordFlags flags = RetentionRecordFlags.None;
		if (_isSent)
		{
			flags |= RetentionRecordFlags.IsSent;
		}
		if (_headerHashMapi)
		{
			flags |= RetentionRecordFlags.HeaderHashMapi;
		}
		if (_mimeEntityHashesReliable)
		{
			flags |= RetentionRecordFlags.MimeEntityHashesReliable;
		}
		writer.Write((byte)flags);
	}

	public static RecoveryRecord Deserialize(BinaryReader reader)
	{
		byte[] array = reader.ReadBytes(Signature.Length);
		// Each byte that was read is compared with the signature, and the first difference throws
		// an IOException.
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != Signature[i])
			{
				throw new IOException("Unexpected recovery record format.");
			}
		}
		ArchiveEntry mimeEntity = ArchiveEntry.Deserialize(reader);
		DateTime dateUtc = DateTimeConverter.FromBinaryUtc(BinaryStreamHelper.ReadVInt64(reader));
		string folder = BinaryStreamHelper.ReadString(reader);
		string messageID = BinaryStreamHelper.ReadString(reader);
		string headerHash = BinaryStreamHelper.ReadString(reader);
		byte b = reader.ReadByte();
		// Each boolean is recovered from its own bit of the same flag byte.
		bool headerHashMapi = EnumExtensions.IsSet((RetentionRecordFlags)b, RetentionRecordFlags.HeaderHashMapi);
		bool isSent = EnumExtensions.IsSet((RetentionRecordFlags)b, RetentionRecordFlags.IsSent);
		bool mimeEntityHashesReliable = EnumExtensions.IsSet((RetentionRecordFlags)b, RetentionRecordFlags.MimeEntityHashesReliable);
		return new RecoveryRecord(mimeEntity, dateUtc, folder, messageID, headerHash, headerHashMapi, isSent, mimeEntityHashesReliable);
	}
}
