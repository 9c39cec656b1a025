/*
 * Captures a worker's status at one moment as a binary record: its version, state, an optional
 * report, texts, counters, and start and completion times. Serialize writes the "SWST2" signature
 * and then each field in a fixed order, and Deserialize reads them back in exactly that order, so
 * the two methods must change together. Each nullable time and the optional Report is preceded by
 * a boolean flag. An absent value therefore takes one byte and is left null on read.
 */
using System;
using System.IO;

internal sealed class JobStatusSnapshot
{
	public long StatusVersion { get; set; }
	public WorkerState StatusType { get; set; }
	public DateTime? ScheduledExecutionTimeUtc { get; set; }
	public WorkerReport Report { get; set; }

	public string Title { get; set; }
	public string StatusText { get; set; }
	public int ProgressPercentage { get; set; }
	public int ItemsArchived { get; set; }
	public int ItemsProcessed { get; set; }
	public string LogOutput { get; set; }
	public DateTime? StartTime { get; set; }
	public DateTime? CompleteTime { get; set; }

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "SWST2");

		writer.Write(this.StatusVersion);
		// The enum is stored as its int value. Deserialize casts the int back without checking
		// that it names a defined WorkerState.
		writer.Write((int)this.StatusType);

		if (this.ScheduledExecutionTimeUtc != null)
		{
			writer.Write(true);
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.ScheduledExecutionTimeUtc.Value);
		}
		else
		{
			writer.Write(false);
		}

		// When present, Report writes its own nested data at this point, so the strings below
		// follow it in the stream.
		if (this.Report != null)
		{
			writer.Write(true);
			this.Report.Serialize(writer);
		}
		else
		{
			writer.Write(false);
		}

		BinaryWriteHelper.MSWriteString(writer, this.Title);
		BinaryWriteHelper.MSWriteString(writer, this.StatusText);
		writer.Write(this.ProgressPercentage);
		writer.Write(this.ItemsArchived);
		writer.Write(this.ItemsProcessed);
		BinaryWriteHelper.MSWriteString(writer, this.LogOutput);

		if (this.StartTime != null)
		{
			writer.Write(true);
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.StartTime.Value);
		}
		else
		{
			writer.Write(false);
		}
	
		if (this.CompleteTime != null)
		{
			writer.Write(true);
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.CompleteTime.Value);
		}
		else
		{
			writer.Write(false);
		}
	}

	public static JobStatusSnapshot Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, "SWST2");

		var result = new JobStatusSnapshot();
		// Read as Int64 to match the long written for StatusVersion. Reading a narrower type would
		// shift every later field.
		result.StatusVersion = reader.ReadInt64();
		result.StatusType = (WorkerState)reader.ReadInt32();

		if (reader.ReadBoolean())
			result.ScheduledExecutionTimeUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);

		if (reader.ReadBoolean())
			result.Report = WorkerReport.Deserialize(reader);

		result.Title = BinaryReadHelper.MSReadString(reader);
		result.StatusText = BinaryReadHelper.MSReadString(reader);
		result.ProgressPercentage = reader.ReadInt32();
		result.ItemsArchived = reader.ReadInt32();
		result.ItemsProcessed = reader.ReadInt32();
		result.LogOutput = BinaryReadHelper.MSReadString(reader);

		if (reader.ReadBoolean())
			result.StartTime = BinaryReadHelper.MSReadDateTimeUtc(reader);

		if (reader.ReadBoolean())
			result.CompleteTime = BinaryReadHelper.MSReadDateTimeUtc(reader);

		return result;
	}
}
