/*
 * A list of MessageSummary entries that also carries three unique-id values, with a binary form.
 * Serialize writes the "MLIM1" signature, the validity, the next id, the length-prefixed id list,
 * and then a count followed by each entry's Gid, Mid, UTC date and size. Deserialize reads the
 * fields in exactly that order, so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class MessageIndex : List<MessageSummary>
{
	private int _uniqueIdValidity;
	private int _nextUniqueId;
	private int[] _uniqueIdList;

	public MessageIndex()
	{
	}

	public MessageIndex(int capacity)
		: base(capacity)
	{
	}

	public int UniqueIdValidity
	{
		get
		{
			return _uniqueIdValidity;
		}
		set
		{
			_uniqueIdValidity = value;
		}
	}

	public int NextUniqueId
	{
		get
		{
			return _nextUniqueId;
		}
		set
		{
			_nextUniqueId = value;
		}
	}

	public int[] UniqueIdList
	{
		get
		{
			return _uniqueIdList;
		}
		set
		{
			_uniqueIdList = value;
		}
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "MLIM1");
		writer.Write(_uniqueIdValidity);
		writer.Write(_nextUniqueId);
		// _uniqueIdList must be set before calling this method. The length prefix is what lets
		// Deserialize size its array.
		writer.Write(_uniqueIdList.Length);
		for (int i = 0; i < _uniqueIdList.Length; i++)
		{
			writer.Write(_uniqueIdList[i]);
		}
		int count = Count;
		writer.Write(count);
		for (int j = 0; j < count; j++)
		{
			MessageSummary messageSummary = this[j];
			writer.Write(messageSummary.Gid);
			writer.Write(messageSummary.Mid);
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, messageSummary.InternalDate);
			writer.Write(messageSummary.EstimatedSize);
		}
	}

	public static MessageIndex Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, "MLIM1");
		int uniqueIdValidity = reader.ReadInt32();
		int nextUniqueId = reader.ReadInt32();
		int[] array = new int[reader.ReadInt32()];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = reader.ReadInt32();
		}
		int num = reader.ReadInt32();
		// The stored count is used as the initial capacity, so the list does not grow while the
		// entries are added.
		MessageIndex messageIndex = new MessageIndex(num);
		messageIndex._uniqueIdValidity = uniqueIdValidity;
		messageIndex._nextUniqueId = nextUniqueId;
		messageIndex._uniqueIdList = array;
		for (int j = 0; j < num; j++)
		{
			int gid = reader.ReadInt32();
			long mid = reader.ReadInt64();
			DateTime internalDate = BinaryReadHelper.MSReadDateTimeUtc(reader);
			long estimatedSize = reader.ReadInt64();
			messageIndex.Add(new MessageSummary(gid, mid, internalDate, estimatedSize));
		}
		return messageIndex;
	}
}
