/// <summary>
/// Checks the search texts of a retention policy before the server runs them unattended.
/// </summary>
internal static class RetentionQueryValidator
{
	public const int UnbalancedQuotes = 1;
	public const int UnbalancedParentheses = 2;

	/// <summary>
	/// 0 when the text is empty or well formed; otherwise the sum of the problems found
	/// (UnbalancedQuotes, UnbalancedParentheses).
	/// </summary>
	public static int ValidateQueryStringForRetentionPolicies(string query)
	{
		if (string.IsNullOrEmpty(query))
			return 0;
		int result = 0;
		bool inQuotes = false;
		int depth = 0;
		foreach (char c in query)
		{
			if (c == '"')
				inQuotes = !inQuotes;
			else if (!inQuotes && c == '(')
				depth++;
			else if (!inQuotes && c == ')' && --depth < 0)
				result |= UnbalancedParentheses;
		}
		if (inQuotes)
			result |= UnbalancedQuotes;
		if (depth > 0)
			result |= UnbalancedParentheses;
		return result;
	}
}
