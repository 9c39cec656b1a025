using System.IO;

namespace RalviRio.Core
{
    /// <summary>
    /// The application's own folder under the user's temporary folder.
    /// </summary>
    internal static class MSTemp
    {
        /// <summary>
        /// The folder is created when missing.
        /// </summary>
        public static string GetTempFileDirectory()
        {
            string path = Path.Combine(Path.GetTempPath(), "RalviRio");
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
