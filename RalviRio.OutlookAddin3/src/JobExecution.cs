/*
 * Holds the run state of one scheduled job and writes it to, or reads it from, a binary stream.
 * Serialize and Deserialize use the same field order after the "JSTT1" signature, so a change to
 * one must be made to the other. NextStartDateTimeUtc and IsEnabled are not stored. After reading,
 * they are recomputed from the deserialized Job.
 */
using System;
using System.IO;
using System.ServiceProcess;

internal sealed class JobExecution : IEquatable<JobExecution>
{
	public ScheduledJob Job { get; set; }
	public long JobID => (Job == null) ? 0 : Job.ID;
	public int ProgressPercentage { get; set; }
	public DateTime? StartDateTimeUtc { get; set; }
	public DateTime? CompletedDateTimeUtc { get; set; }
	/// <summary>
	/// Null when the job is missing or its schedule is disabled, even if Job holds a next start
	/// time.
	/// </summary>
	public DateTime? NextStartDateTimeUtc => (Job == null || !IsEnabled) ? (DateTime?)null : Job.NextStartDateTimeUtc;
	public bool IsEnabled => (Job != null) && Job.JobSchedule.Enabled;
	public bool IsRunning { get; set; }
	public bool IsCancellationPending { get; set; }

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "JSTT1");
		Job.Serialize(writer);
		writer.Write(this.ProgressPercentage);

		// Each nullable time is written as a presence flag, followed by the value only when the
		// flag is true. Deserialize reads the flag first to know whether a value follows.
		writer.Write(this.StartDateTimeUtc.HasValue);
		if (this.StartDateTimeUtc.HasValue)
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.StartDateTimeUtc.Value);

		writer.Write(this.CompletedDateTimeUtc.HasValue);
		if (this.CompletedDateTimeUtc.HasValue)
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.CompletedDateTimeUtc.Value);

		writer.Write(this.IsRunning);
		writer.Write(this.IsCancellationPending);
	}

	public static JobExecution Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, "JSTT1");
		var result = new JobExecution();
		result.Job = ScheduledJob.Deserialize(reader);
		result.ProgressPercentage = reader.ReadInt32();

		if (reader.ReadBoolean())
			result.StartDateTimeUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);

		if (reader.ReadBoolean())
			result.CompletedDateTimeUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);

		result.IsRunning = reader.ReadBoolean();
		result.IsCancellationPending = reader.ReadBoolean();
		return result;
	}

	public bool Equals(JobExecution other)
	{
		if (other == null)
			return false;

		// Only the job's ID is compared, not the Job contents. For two runs of job 5 at 40 and 50
		// percent, the progress check below returns false.
		if (this.JobID != other.JobID)
			return false;

		if (this.ProgressPercentage != other.ProgressPercentage)
			return false;

		if (this.StartDateTimeUtc != other.StartDateTimeUtc)
			return false;

		if (this.CompletedDateTimeUtc != other.CompletedDateTimeUtc)
			return false;

		if (this.NextStartDateTimeUtc != other.NextStartDateTimeUtc)
			return false;

		if (this.IsEnabled != other.IsEnabled)
			return false;

		if (this.IsRunning != other.IsRunning)
			return false;

		if (this.IsCancellationPending != other.IsCancellationPending)
			return false;

		return true;
	}
}
