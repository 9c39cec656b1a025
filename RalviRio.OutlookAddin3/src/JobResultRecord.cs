/*
 * Carries one job run's ids, names, status and times, and round-trips them through a binary layout
 * tagged "JOBR1". Serialize and Deserialize must handle the fields in the same order. That order
 * differs from the property order: IsRunning comes last, after both timestamps.
 */
using System;
using System.IO;
using RalviRio.Common;
using RalviRio.Common.WorkerFramework;

internal sealed class JobResultRecord
{
    public long JobResultID { get; set; }

    public long JobID { get; set; }

    /// <summary>
    /// Name of the job.
    /// </summary>
    public string JobName { get; set; }

    public string JobAction { get; set; }

    public string JobUsername { get; set; }

    public string MachineName { get; set; }

    public bool IsRunning { get; set; }

    public WorkerResultStatus Result { get; set; }

    public DateTime StartDateTime { get; set; }

    /// <summary>
    /// <c>null</c> if this job is still running.
    /// </summary>
    public DateTime? CompleteDateTime { get; set; }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "JOBR1");
        writer.Write(JobResultID);
        writer.Write(JobID);
        BinaryWriteHelper.MSWriteString(writer, JobName);
        BinaryWriteHelper.MSWriteString(writer, JobAction);
        BinaryWriteHelper.MSWriteString(writer, JobUsername);
        BinaryWriteHelper.MSWriteString(writer, MachineName);
        writer.Write((int)Result);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, StartDateTime);
        // A missing completion time has no binary form of its own, so null is written as
        // DateTime.MinValue.
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, CompleteDateTime ?? DateTime.MinValue);
        writer.Write(IsRunning);
    }

    public static JobResultRecord Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "JOBR1");

        var retval = new JobResultRecord();
        retval.JobResultID = reader.ReadInt64();
        retval.JobID = reader.ReadInt64();
        retval.JobName = BinaryReadHelper.MSReadString(reader);
        retval.JobAction = BinaryReadHelper.MSReadString(reader);
        retval.JobUsername = BinaryReadHelper.MSReadString(reader);
        retval.MachineName = BinaryReadHelper.MSReadString(reader);
        // Result is stored as its Int32 value and cast back without a range check.
        retval.Result = (WorkerResultStatus)reader.ReadInt32();
        retval.StartDateTime = BinaryReadHelper.MSReadDateTimeUtc(reader);
        DateTime completeDateTime = BinaryReadHelper.MSReadDateTimeUtc(reader);

        // Reverses the encoding, turning DateTime.MinValue back into null; a CompleteDateTime that
        // was itself set to MinValue also reads back as null.
        if (completeDateTime != DateTime.MinValue)
        {
            retval.CompleteDateTime = completeDateTime;
        }

        retval.IsRunning = reader.ReadBoolean();

        return retval;
    }
}
