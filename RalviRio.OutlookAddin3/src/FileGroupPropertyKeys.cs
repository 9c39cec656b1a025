/// <summary>
/// Key strings under which FileGroupProperties stores each setting in its PropertyBag. Changing a
/// value means settings already saved under the old key are no longer found by that property.
/// </summary>
internal static class FileGroupPropertyKeys
{
	public static readonly string FileGroupType = "FileGroupType";

	public static readonly string ServerName = "Server";

	public static readonly string DatabaseName = "Database";

	public static readonly string UserName = "User";

	public static readonly string Password = "Password";

	public static readonly string ContentPath = "ContentPath";

	public static readonly string IndexPath = "IndexPath";

	public static readonly string DatabasePath = "DatabasePath";

	public static readonly string DatabaseUseTls = "DatabaseUseTls";

	public static readonly string DatabaseIgnoreTlsWarning = "DatabaseIgnoreTlsWarning";
}
