namespace RalviRio.Common.Types
{
	/// <summary>
	/// A search text taken apart by the server's query parser. MessageSearchCriteria keeps one per
	/// text field; the add-in never fills or reads it.
	/// </summary>
	internal sealed class ParsedQuery
	{
	}
}
