namespace RalviRio.Common.Mail
{
	/// <summary>
	/// Names defined by the mail standards.
	/// </summary>
	internal static class WellKnown
	{
		/// <summary>
		/// Header field names (RFC 5322, RFC 2045).
		/// </summary>
		internal static class HeaderFieldName
		{
			public const string ContentType = "Content-Type";
			public const string Subject = "Subject";
			public const string From = "From";
			public const string To = "To";
		}
	}
}
