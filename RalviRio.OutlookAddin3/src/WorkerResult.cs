/*
 * Records one worker run: who ran it, which profile, the type, outcome, times, machine and
 * archived item count. It round-trips this through a binary layout tagged "TASK3". Serialize and
 * Deserialize must handle the fields in the same order with the same helpers, because the machine
 * name uses a different string writer from the other strings. ProfileNameForDisplay turns the
 * profile fields into a label.
 */
using System;
using System.IO;
using RalviRio.Common;
using RalviRio.Common.Types;
using RalviRio.Common.WorkerFramework;

internal sealed class WorkerResult
{
    private long _workerResultID;
    private string _userName;
    private long? _profileID;
    private string _profileName;
    private string _tempName;
    private char _type;
    private WorkerResultStatus _result;
    private DateTime _startTime;
    private DateTime _completeTime;
    private string _machineName;
    private int _itemsArchived;

    public long WorkerResultID
    {
        get { return _workerResultID; }
        set { _workerResultID = value; }
    }

    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    public long? ProfileID
    {
        get { return _profileID; }
        set { _profileID = value; }
    }

    public string ProfileName
    {
        get { return _profileName; }
        set { _profileName = value; }
    }

    public string ProfileNameForDisplay
    {
        get
        {
            // A profile id with no name gives a WorkerResultsDeleted* label. With no id, the label
            // is the temporary name if set, otherwise a WorkerResultsTemporary* label. Type 'E'
            // picks the Export label and any other type the Archive label; for example, ProfileID
            // 5, ProfileName null and Type 'E' give WorkerResultsDeletedExportProfile.
            if (ProfileID is not null)
            {
                if (ProfileName is not null)
                {
                    return ProfileName;
                }

                return Type == 'E' ? WorkerResultSR.WorkerResultsDeletedExportProfile : WorkerResultSR.WorkerResultsDeletedArchiveProfile;
            }
            else
            {
                if (TempName is not null)
                {
                    return TempName;
                }

                return Type == 'E' ? WorkerResultSR.WorkerResultsTemporaryExportProfile : WorkerResultSR.WorkerResultsTemporaryArchiveProfile;
            }
        }
    }

    public string TempName
    {
        get { return _tempName; }
        set { _tempName = value; }
    }

    public char Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public WorkerResultStatus Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public DateTime StartTime
    {
        get { return _startTime; }
        set { _startTime = value; }
    }

    public DateTime CompleteTime
    {
        get { return _completeTime; }
        set { _completeTime = value; }
    }

    public string MachineName
    {
        get { return _machineName; }
        set { _machineName = value; }
    }

    public int ItemsArchived
    {
        get { return _itemsArchived; }
        set { _itemsArchived = value; }
    }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "TASK3");
        writer.Write(_workerResultID);
        BinaryWriteHelper.MSWriteString(writer, _userName);

        // The optional profile id is a presence flag followed, only when set, by the Int64 value.
        if (_profileID is not null)
        {
            writer.Write(true);
            writer.Write(_profileID.Value);
        }
        else
        {
            writer.Write(false);
        }

        BinaryWriteHelper.MSWriteString(writer, _profileName);
        BinaryWriteHelper.MSWriteString(writer, _tempName);
        // BinaryWriter encodes the char with its own encoding, so the reader needs a matching
        // encoding for ReadChar to return the same char.
        writer.Write(_type);
        writer.Write((int)_result);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, _startTime);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, _completeTime);
        // The machine name uses BinaryStreamHelper instead of the MS helpers, so Deserialize must
        // read it the same way.
        BinaryStreamHelper.WriteString(writer, _machineName);
        writer.Write(_itemsArchived);
    }

    public static WorkerResult Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "TASK3");

        var retval = new WorkerResult();
        retval._workerResultID = reader.ReadInt64();
        retval._userName = BinaryReadHelper.MSReadString(reader);

        // Without the flag, _profileID stays null.
        if (reader.ReadBoolean())
        {
            retval._profileID = reader.ReadInt64();
        }

        retval._profileName = BinaryReadHelper.MSReadString(reader);
        retval._tempName = BinaryReadHelper.MSReadString(reader);
        retval._type = reader.ReadChar();
        retval._result = (WorkerResultStatus)reader.ReadInt32();
        retval._startTime = BinaryReadHelper.MSReadDateTimeUtc(reader);
        retval._completeTime = BinaryReadHelper.MSReadDateTimeUtc(reader);
        retval._machineName = BinaryStreamHelper.ReadString(reader);
        retval._itemsArchived = reader.ReadInt32();

        return retval;
    }
}
