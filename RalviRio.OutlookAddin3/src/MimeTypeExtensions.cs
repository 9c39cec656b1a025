using Microsoft.Win32;
using System;

internal static class MimeTypeExtensions
{
    /// <summary>
    /// Looks up the file extension registered for a content type.
    /// </summary>
    /// <param name="contentType">Content type.</param>
    /// <returns>Extension including the leading dot, or null.</returns>
    public static string GetExtensionFromContentType(string contentType)
    {
        if (contentType == null)
        {
            return null;
        }

        // Normalised because the registry subkey is built straight from the content type; a type
        // with parameters after ';' will not be found.
        contentType = contentType.ToLowerInvariant().Trim();

        RegistryKey key = Registry.ClassesRoot.OpenSubKey("MIME\\Database\\Content Type\\" + contentType);

        if (key == null)
        {
            return null;
        }

        string extension = (string)key.GetValue("Extension", null);
        // Closed only on the success path; an exception from GetValue, including a non-string
        // cast, leaves the key open.
        key.Close();

        if (extension == null)
        {
            return null;
        }

        extension = extension.ToLowerInvariant().Trim();

        // Always returns a leading dot, so "txt" becomes ".txt".
        if (!extension.StartsWith(".", StringComparison.Ordinal))
        {
            extension = "." + extension;
        }

        return extension;
    }
}
