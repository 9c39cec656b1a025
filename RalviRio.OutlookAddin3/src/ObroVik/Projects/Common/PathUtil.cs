/*
 * Static helpers that classify, normalise and resolve strings that may be local paths, UNC shares
 * or URLs. Most classification goes through Uri.TryCreate with UriKind.Absolute, so relative or
 * unparseable input counts as not UNC, not URL and not FTP, with no exception. Resolve checks UNC
 * first, then URL, then rooted path, and falls back to Path.GetFullPath; Format builds on it to
 * give an absolute URI string, and CombineUrl uses IsUncPath to choose which separator to use.
 */
namespace ObroVik.Projects.Common
{
    #region Using directives

    using System;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;

    #endregion
    
    [ComVisible(false)]
    internal class PathUtil
    {
        #region Public Methods

        /// <summary>
        /// Null or empty input is returned as is, and input already ending in either separator is
        /// untouched. Otherwise the separator is chosen from the input: "a/b" becomes "a/b/"
        /// because it already contains '/', while "C:\temp" becomes "C:\temp\".
        /// </summary>
        public static string AddTrailingSlash(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            if ((path.EndsWith(Convert.ToString(Path.DirectorySeparatorChar))) ||
                (path.EndsWith(Convert.ToString(Path.AltDirectorySeparatorChar))))
                return path;

            if (path.IndexOf(Path.AltDirectorySeparatorChar) >= 0)
                return path + Path.AltDirectorySeparatorChar;

            return path + Path.DirectorySeparatorChar;
        }

        public static string CombineUrl(string BaseUrl, string RelativeUrl)
        {
            if (string.IsNullOrEmpty(BaseUrl))
                return RelativeUrl;

            if (string.IsNullOrEmpty(RelativeUrl))
                return BaseUrl;

            if (!IsUncPath(BaseUrl))
            {
                BaseUrl = BaseUrl.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                RelativeUrl = RelativeUrl.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                if (!BaseUrl.EndsWith(Convert.ToString(Path.AltDirectorySeparatorChar)))
                    BaseUrl += Convert.ToString(Path.AltDirectorySeparatorChar);
            }
            else
            {
                BaseUrl = BaseUrl.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                RelativeUrl = RelativeUrl.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

                if (!BaseUrl.EndsWith(Convert.ToString(Path.DirectorySeparatorChar)))
                    BaseUrl += Convert.ToString(Path.DirectorySeparatorChar);
            }

            return BaseUrl + RelativeUrl;
        }

        public static string Format(string path)
        {
            return Format(path, null);
        }

        public static string Format(string path, string fullPath)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            
            Uri UriPath = new Uri(Resolve(path, fullPath));
            return UriPath.AbsoluteUri;
        }

        /// <summary>
        /// A null argument throws because Replace is called directly on it.
        /// </summary>
        public static string FormatPathForWeb(string filePath)
        {
            return filePath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetLocalPath(string Path)
        {
            try
            {
                Uri uriResult = new Uri(Path, UriKind.RelativeOrAbsolute);
                if (!(uriResult.IsAbsoluteUri && uriResult.IsFile))
                    return Path;
                return uriResult.LocalPath;
            }
            catch
            {}
            return String.Empty;
        }

        /// <summary>
        /// Trailing separators are removed before splitting, so "a/b\c/" gives {"a","b","c"}. A
        /// leading separator yields an empty first segment.
        /// </summary>
        public static string[] GetPathSegments(string path)
        {
            path = path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            path = path.TrimEnd(Path.DirectorySeparatorChar);

            return path.Split(Path.DirectorySeparatorChar);
        }

        public static bool HasUrlFragment(string path)
        {
            Uri uri = null;
            return ((Uri.TryCreate(path, UriKind.Absolute, out uri)) && (uri != null) &&
                !string.IsNullOrEmpty(uri.Fragment));
        }

        /// <summary>
        /// Only a trailing run of '\' and then a trailing run of '/' are removed, so "C:\x\/" ends
        /// as "C:\x\". The comparison is case-insensitive under the current culture.
        /// </summary>
        public static bool IsEqualPath(string path1, string path2)
        {
            if (path1 == null)
                throw new ArgumentNullException("path1");

            if (path2 == null)
                throw new ArgumentNullException("path2");
            
            path1 = path1.TrimEnd(Path.DirectorySeparatorChar);
            path1 = path1.TrimEnd(Path.AltDirectorySeparatorChar);
            path2 = path2.TrimEnd(Path.DirectorySeparatorChar);
            path2 = path2.TrimEnd(Path.AltDirectorySeparatorChar);

            Uri uri1 = new Uri(path1, UriKind.RelativeOrAbsolute);
            Uri uri2 = new Uri(path2, UriKind.RelativeOrAbsolute);
            return Uri.Compare(uri1, uri2, UriComponents.AbsoluteUri,
                UriFormat.SafeUnescaped, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        public static bool IsFtpUrl(string path)
        {
            Uri uri = null;
            return ((Uri.TryCreate(path, UriKind.Absolute, out uri)) && (uri != null) &&
                string.Equals(uri.Scheme, Uri.UriSchemeFtp, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns true if the specified path contains any directory information such as /MyPath/..
        /// </summary>
        /// <param name="path">Path to check.</param>
        /// <returns>True if the specified path contains any directory information such as /MyPath/..; false otherwise.</returns>
        public static bool IsPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            return (path.IndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }) >= 0);
        }

        /// <summary>
        /// For example, "\\server\share" is true, while "C:\x" and relative paths are false.
        /// </summary>
        public static bool IsUncPath(string path)
        {
            Uri uri = null;
            return ((Uri.TryCreate(path, UriKind.Absolute, out uri)) && (uri != null) && uri.IsUnc);
        }

        public static bool IsUrl(string path)
        {
            Uri uri = null;
            if ((!Uri.TryCreate(path, UriKind.Absolute, out uri)) || (uri == null))
                return false;

            return (!uri.IsUnc) && (!string.IsNullOrEmpty(uri.Host));
        }
        
        /// <summary>
        /// Returns true if the specified filename doesn't contain any invalid sequences and otherwise - false
        /// </summary>
        /// <param name="path">Filename to check.</param>
        /// <returns>True if the specified filename doesn't contain any invalid sequences; false otherwise.</returns>
        public static bool IsValidFileName(string path)
        {
            // Only these nine characters are checked, and null input throws.
            return (path.IndexOfAny(new char[]{'\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0);
        }

        public static bool IsWebUrl(string path)
        {
            Uri uri = null;
            if ((!Uri.TryCreate(path, UriKind.Absolute, out uri)) || (uri == null))
                return false;

            if ((!string.Equals(uri.Scheme, Uri.UriSchemeHttp, StringComparison.InvariantCultureIgnoreCase)) && 
                (!string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase))) 
                return false;
            
            return true;
        }

        /// <summary>
        /// Resolves a relative path to an absolute path using the current
        /// directory of the process as its base.
        /// </summary>
        /// <param name="path">A path that may be relative.</param>
        /// <returns>An absolute path.</returns>
        public static string Resolve(string path)
        {
            return Resolve(path, null);
        }

        /// <summary>
        /// The checks run in this order so that UNC paths and URLs are never passed to
        /// Path.GetFullPath.
        /// </summary>
        public static string Resolve(string path, string fullPath)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            
            if (IsUncPath(path))
                return path;

            if (IsUrl(path))
            {
                Uri Uri = new Uri(path);
                if (string.Equals(Uri.Host, "localhost", StringComparison.InvariantCultureIgnoreCase))
                {
                    int localhostIndex = path.ToLowerInvariant().IndexOf("localhost");
                    if (localhostIndex >= 0)
                        return path.Substring(0, localhostIndex) + Environment.MachineName.ToLowerInvariant() + path.Substring(localhostIndex + "localhost".Length);
                }

                return path;
            }
            
            if (Path.IsPathRooted(path))
                return path;

            // Without a base, the relative path resolves against the process's current directory.
            if (string.IsNullOrEmpty(fullPath))
                return Path.GetFullPath(path);

            return Path.GetFullPath(Path.Combine(fullPath, path));
        }

        /// <summary>
        /// Sends a HEAD request, and any exception counts as false, including a malformed URL, a
        /// timeout, or an error status, which HttpWebRequest raises as a WebException. The finally
        /// block closes the response even after returning true.
        /// </summary>
        public static bool UrlExists(string url)
        {
            WebResponse response = null;
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Method = "HEAD";
                response = request.GetResponse();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }
        #endregion
    }
}
