/// <summary>
/// Keyed cache of MSMemoryStream entries; a read also returns the entry's UTC last write time,
/// which is the value ShouldTouch takes.
/// </summary>
internal interface IMessageCache
{
	bool TryReadEntry(string key, out RalviRio.Core.MSMemoryStream stream, out System.DateTime lastWriteTimeUtc);

	void WriteEntry(string key, RalviRio.Core.MSMemoryStream stream);

	bool TouchEntryMayCollide(string key);

	bool ShouldTouch(System.DateTime lastWriteTimeUtc);
}
