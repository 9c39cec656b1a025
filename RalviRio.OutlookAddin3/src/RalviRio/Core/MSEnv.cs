using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace RalviRio.Core
{
    /// <summary>
    /// Facts about the running application: its assembly's version, copyright and location, the
    /// cultures the process started with, and the website deployment stage it talks to.
    /// </summary>
    internal static class MSEnv
    {
        private static readonly Assembly AppAssembly = typeof(MSEnv).Assembly;

        private static CultureInfo _processCulture;
        private static CultureInfo _processUICulture;
        private static WebsiteDeploymentEnvironment _websiteEnvironment = WebsiteDeploymentEnvironment.PROD;

        /// <summary>
        /// Keeps the calling thread's cultures as the process cultures, before any setting changes
        /// the thread's language. Later calls change nothing.
        /// </summary>
        public static void Initialize()
        {
            if (_processCulture == null)
            {
                _processCulture = Thread.CurrentThread.CurrentCulture;
                _processUICulture = Thread.CurrentThread.CurrentUICulture;
            }
        }

        /// <summary>
        /// The stage is taken from the given value, else from the named environment variable;
        /// a missing or unknown name leaves production.
        /// </summary>
        public static void InitializeWebsiteEnvironment(string value, string environmentVariableName)
        {
            if (value == null && environmentVariableName != null)
            {
                value = Environment.GetEnvironmentVariable(environmentVariableName);
            }

            WebsiteDeploymentEnvironment environment;
            if (Enum.TryParse(StringUtil.Normalize(value), true, out environment) &&
                Enum.IsDefined(typeof(WebsiteDeploymentEnvironment), environment))
            {
                _websiteEnvironment = environment;
            }
            else
            {
                _websiteEnvironment = WebsiteDeploymentEnvironment.PROD;
            }
        }

        public static WebsiteDeploymentEnvironment WebsiteEnvironment
        {
            get { return _websiteEnvironment; }
        }

        public static CultureInfo ProcessCulture
        {
            get { return _processCulture ?? CultureInfo.CurrentCulture; }
        }

        public static CultureInfo ProcessUICulture
        {
            get { return _processUICulture ?? CultureInfo.CurrentUICulture; }
        }

        /// <summary>
        /// Four-part version of the application's assembly, e.g. "1.2.3.4567".
        /// </summary>
        public static string AppVersion
        {
            get { return AppAssembly.GetName().Version.ToString(); }
        }

        public static string AppCopyright
        {
            get
            {
                var attribute = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(AppAssembly, typeof(AssemblyCopyrightAttribute));
                return attribute != null ? attribute.Copyright : null;
            }
        }

        public static string AppDescription
        {
            get
            {
                var attribute = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(AppAssembly, typeof(AssemblyDescriptionAttribute));
                return attribute != null ? attribute.Description : null;
            }
        }

        public static string AppTitle
        {
            get
            {
                var attribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(AppAssembly, typeof(AssemblyTitleAttribute));
                return attribute != null ? attribute.Title : null;
            }
        }

        public static string AppFileName
        {
            get { return AppAssembly.Location; }
        }

        public static string AppDir
        {
            get { return Path.GetDirectoryName(AppFileName); }
        }

        /// <summary>
        /// The time the application's assembly file was written, in UTC.
        /// </summary>
        public static DateTime AppBuildDate
        {
            get { return File.GetLastWriteTimeUtc(AppFileName); }
        }

        public static bool Is64BitProcess
        {
            get { return Environment.Is64BitProcess; }
        }

        public static string OperatingSystemDisplayName
        {
            get { return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " (64-bit)" : " (32-bit)"); }
        }

        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// The "Release" value of the installed .NET Framework 4.x, or 0 when none is recorded.
        /// </summary>
        public static int GetDotNet4ReleaseKey()
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                object value = key != null ? key.GetValue("Release") : null;
                return value is int ? (int)value : 0;
            }
        }
    }
}
