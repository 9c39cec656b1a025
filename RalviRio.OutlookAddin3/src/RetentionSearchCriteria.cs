/*
 * Holds the message filter of a retention policy: a text query with flags that choose which parts
 * of a message to search, sender and recipient filters, and either an include list or an exclude
 * list of archives. IsValid checks these fields against each other. The type writes a "SEARCH2"
 * binary form and builds a MessageSearchCriteria for searching. It also composes a summary text of
 * the archive selection for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalviRio.Common;
using RalviRio.Common.Types;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
internal sealed class RetentionSearchCriteria
{
	public static readonly string Signature = "SEARCH2";

	[JsonProperty("from")]
	public string From { get; set; }

	[JsonProperty("to")]
	public string To { get; set; }

	[JsonProperty("query")]
	public string Query { get; set; }

	[JsonProperty("queryAttachmentContents")]
	public bool QueryAttachmentContents { get; set; }

	[JsonProperty("queryAttachments")]
	public bool QueryAttachments { get; set; }

	[JsonProperty("queryMessageBody")]
	public bool QueryMessageBody { get; set; }

	[JsonProperty("querySubject")]
	public bool QuerySubject { get; set; }

	[JsonProperty("includedArchives", Required = Required.Default)]
	public string[] IncludedArchives { get; set; }

	[JsonProperty("excludedArchives", Required = Required.Default)]
	public string[] ExcludedArchives { get; set; }

	public bool IsValid()
	{
		// The bitwise | runs all three validations and merges their results, so any nonzero bit
		// rejects the criteria.
		if ((RetentionQueryValidator.ValidateQueryStringForRetentionPolicies(Query) | RetentionQueryValidator.ValidateQueryStringForRetentionPolicies(From) | RetentionQueryValidator.ValidateQueryStringForRetentionPolicies(To)) != 0)
		{
			return false;
		}
		// Scope flags set without a query are rejected.
		if (string.IsNullOrWhiteSpace(Query) && (QueryAttachmentContents || QueryAttachments || QueryMessageBody || QuerySubject))
		{
			return false;
		}
		bool hasIncluded = EnumerableExtensions.Anything(IncludedArchives);
		bool hasExcluded = EnumerableExtensions.Anything(ExcludedArchives);
		// An include list and an exclude list cannot both be non-empty.
		if (hasIncluded && hasExcluded)
		{
			return false;
		}
		if (!string.IsNullOrWhiteSpace(Query))
		{
			// With a query, at least one scope flag is required: Query "invoice" with all flags
			// false returns false. To, From and the archive lists are not considered here.
			return QueryAttachmentContents || QueryAttachments || QueryMessageBody || QuerySubject;
		}
		// Without a query, any one of To, From or an archive list is enough. When all are empty
		// the result is false, so empty criteria never pass.
		if (!string.IsNullOrWhiteSpace(To))
		{
			return true;
		}
		if (!string.IsNullOrWhiteSpace(From))
		{
			return true;
		}
		if (hasIncluded || hasExcluded)
		{
			return true;
		}
		return false;
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);
		BinaryWriteHelper.MSWriteString(writer, Query);
		BinaryWriteHelper.MSWriteString(writer, From);
		BinaryWriteHelper.MSWriteString(writer, To);
		writer.Write(QueryAttachmentContents);
		writer.Write(QueryAttachments);
		writer.Write(QueryMessageBody);
		writer.Write(QuerySubject);
		// A null array is written as marker 0 and is read back as null, while a non-null array is
		// written after marker 1.
		writer.Write((IncludedArchives != null) ? 1 : 0);
		if (IncludedArchives != null)
		{
			BinaryWriteHelper.MSWriteStringArray(writer, IncludedArchives);
		}
		writer.Write((ExcludedArchives != null) ? 1 : 0);
		if (ExcludedArchives != null)
		{
			BinaryWriteHelper.MSWriteStringArray(writer, ExcludedArchives);
		}
	}

	public static RetentionSearchCriteria Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, Signature);
		RetentionSearchCriteria criteria = new RetentionSearchCriteria
		{
			Query = BinaryReadHelper.MSReadString(reader),
			From = BinaryReadHelper.MSReadString(reader),
			To = BinaryReadHelper.MSReadString(reader),
			QueryAttachmentContents = reader.ReadBoolean(),
			QueryAttachments = reader.ReadBoolean(),
			QueryMessageBody = reader.ReadBoolean(),
			QuerySubject = reader.ReadBoolean()
		};
		// Markers are read in the same order as they are written: the included list first, then
		// the excluded list.
		if (reader.ReadInt32() == 1)
		{
			criteria.IncludedArchives = BinaryReadHelper.MSReadStringArray(reader);
		}
		if (reader.ReadInt32() == 1)
		{
			criteria.ExcludedArchives = BinaryReadHelper.MSReadStringArray(reader);
		}
		return criteria;
	}

	public MessageSearchCriteria ToMessageSearchCriteria()
	{
		// Only the query, sender, recipient and scope flags are copied over, and the archive lists
		// are not carried across.
		MessageSearchCriteria criteria = new MessageSearchCriteria
		{
			From = From,
			To = To,
			Query = Query,
			QueryAttachmentContents = QueryAttachmentContents,
			QueryAttachments = QueryAttachments,
			QueryMessageBody = QueryMessageBody,
			QuerySubject = QuerySubject
		};
		// Date ranges are evaluated in the local time zone of the machine running the code.
		criteria.EvaluateDateRange(TimeZoneInfo.Local);
		criteria.EvaluateArchiveDateRange(TimeZoneInfo.Local);
		return criteria;
	}

	public static string ComposeArchiveSelectionSummary(IEnumerable<string> includedArchives, IEnumerable<string> excludedArchives)
	{
		// Each sequence is enumerated to count it, and a null sequence counts as 0.
		int includedCount = ((includedArchives != null) ? includedArchives.Count() : 0);
		int excludedCount = ((excludedArchives != null) ? excludedArchives.Count() : 0);
		if (includedCount == 0 && excludedCount == 0)
		{
			return SR.RetentionPolicyAllArchivesSelected;
		}
		// An include list takes precedence over an exclude list. A single included archive returns
		// its name as given, and {"A","B"} gives the multiple-selected text with 2.
		if (includedCount > 0)
		{
			if (includedCount != 1)
			{
				return SR.RetentionPolicyMultipleArchivesSelected(includedCount);
			}
			return includedArchives.First();
		}
		if (excludedCount != 1)
		{
			return SR.RetentionPolicyMultipleArchivesExcluded(excludedCount);
		}
		// An exclude list of {"X"} gives the one-excluded text with "X", and larger lists give the
		// multiple-excluded text with their count.
		return SR.RetentionPolicyOneArchiveExcluded(excludedArchives.First());
	}
}
