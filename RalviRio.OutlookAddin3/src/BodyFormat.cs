/// <summary>
/// Tells a plain-text body from an HTML one; PlainText is the zero default.
/// </summary>
internal enum BodyFormat
{
	PlainText,
	Html
}
