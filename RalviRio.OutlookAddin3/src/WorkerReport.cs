/*
 * Turns a worker's report tree into concrete objects that can be serialized, and writes or reads
 * that tree in two formats. The copying constructor walks the source recursively and converts
 * messages, failed folders and child reports into ReportMessage, FolderError and WorkerReport.
 * Serialize and Deserialize go through BinarySerializer, while StorageSerialize and
 * StorageDeserialize produce a standalone byte array: one version byte followed by gzip-compressed
 * BSON. The two formats differ, so each pair must be used together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

using RalviRio.Core;
using RalviRio.Common.WorkerFramework;

[JsonObject( MemberSerialization.OptIn )]
internal sealed class WorkerReport : IReport {
	public WorkerReport() {
	}

	/// <summary>
	/// Each list is created only when the source yields at least one entry, so empty sections stay
	/// null, and the getters below treat null as empty. Child reports are copied recursively, so
	/// the whole tree is copied.
	/// </summary>
	public WorkerReport( IReport source ) {
		if ( source == null )
			throw new ArgumentNullException( "source" );

		this.ProfileName = source.ProfileName;
		this.ResultType = source.ResultType;
		this.ResultMessage = source.ResultMessage;

		foreach ( MessageItemBase message in source.GetMessages() ) {
			if ( this.Messages == null )
				this.Messages = new List<ReportMessage>();
			this.Messages.Add( new ReportMessage( message ) );
		}

		foreach ( FolderResultBase folderWithErrors in source.GetFoldersWithErrors() ) {
			if ( this.FoldersWithErrors == null )
				this.FoldersWithErrors = new List<FolderError>();
			this.FoldersWithErrors.Add( new FolderError( folderWithErrors ) );
		}

		foreach ( IReport childReport in source.GetChildReports() ) {
			if ( this.ChildReports == null )
				this.ChildReports = new List<WorkerReport>();
			this.ChildReports.Add( new WorkerReport( childReport ) );
		}
	}

	public void Serialize( BinaryWriter writer ) {
		// Deserialize must pass the same name string to read the data back.
		BinarySerializer.BinarySerialize( writer, "JsonWorkerReport", this );
	}

	public static WorkerReport Deserialize( BinaryReader reader ) {
		return BinarySerializer.BinaryDeserialize< WorkerReport >( reader, "JsonWorkerReport" );
	}

	/// <summary>
	/// The output is a version byte of 0 followed by gzip-compressed BSON, and StorageDeserialize
	/// checks that byte first.
	/// </summary>
	public byte[] StorageSerialize() {
		using ( MSMemoryStream memoryStream = new MSMemoryStream() ) {
			memoryStream.WriteByte( 0 );

			// leaveOpen is true, so disposing the gzip stream flushes its final block and still
			// leaves memoryStream open for ToArray. Reading the bytes before this block ends would
			// give truncated data.
			using ( GZipStream gzipStream = new GZipStream( memoryStream, CompressionMode.Compress, true ) ) {
				using ( BsonWriter bsonWriter = new BsonWriter( gzipStream ) ) {
					// Stops the BSON writer from closing the gzip stream, so the gzip stream's own
					// using block decides when it closes.
					bsonWriter.CloseOutput = false;
					new JsonSerializer().Serialize( bsonWriter, this );
				}
			}

			return memoryStream.ToArray();
		}
	}

	public static WorkerReport StorageDeserialize( byte[] bytes ) {
		using ( MemoryStream memoryStream = new MemoryStream( bytes ) ) {
			// ReadByte returns -1 for an empty array, which also fails this check.
			int version = memoryStream.ReadByte();
			if ( version != 0 )
				throw new Exception( "Invalid JsonWorkerReport serialization version." );

			using ( GZipStream gzipStream = new GZipStream( memoryStream, CompressionMode.Decompress ) ) {
				using ( BsonReader bsonReader = new BsonReader( gzipStream ) ) {
					return new JsonSerializer().Deserialize< WorkerReport >( bsonReader );
				}
			}
		}
	}

	[JsonProperty( "profileName" )]
	public string ProfileName {
		get { return this.profileName; }
		set { this.profileName = value; }
	}

	[JsonProperty( "resultType" )]
	[JsonConverter( typeof( DateIntervalJsonConverter ) )]
	public WorkerResultStatus ResultType {
		get { return this.resultType; }
		set { this.resultType = value; }
	}

	[JsonProperty( "resultMessage" )]
	public string ResultMessage {
		get { return this.resultMessage; }
		set { this.resultMessage = value; }
	}

	[JsonProperty( "messages" )]
	public List< ReportMessage > Messages {
		get { return this.messages; }
		set { this.messages = value; }
	}

	[JsonProperty( "foldersWithErrors" )]
	public List< FolderError > FoldersWithErrors {
		get { return this.foldersWithErrors; }
		set { this.foldersWithErrors = value; }
	}

	[JsonProperty( "childReports" )]
	public List< WorkerReport > ChildReports {
		get { return this.childReports; }
		set { this.childReports = value; }
	}

	public IEnumerable< MessageItemBase > GetMessages() {
		if ( this.Messages != null )
			foreach ( MessageItemBase message in this.Messages )
				yield return message;
	}

	public IEnumerable< FolderResultBase > GetFoldersWithErrors() {
		if ( this.FoldersWithErrors != null )
			foreach ( FolderResultBase folderWithErrors in this.FoldersWithErrors )
				yield return folderWithErrors;
	}

	public IEnumerable< IReport > GetChildReports() {
		if ( this.ChildReports != null )
			foreach ( WorkerReport childReport in this.ChildReports )
				yield return childReport;
	}

	private string profileName;
	private WorkerResultStatus resultType;
	private string resultMessage;
	private List< ReportMessage > messages;
	private List< FolderError > foldersWithErrors;
	private List< WorkerReport > childReports;
}
