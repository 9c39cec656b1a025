/*
 * Exposes four localized strings for temporary and deleted archive and export profiles as static
 * properties, each a lookup of its own key. All lookups go through the nested ResourceAccessor,
 * which holds one ResourceManager and one culture shared across the process.
 * WorkerResultSR.Culture only forwards to that culture.
 */
using System.Globalization;
using System.Resources;

namespace RalviRio.Common.Types {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal sealed class WorkerResultSR {
		
		public WorkerResultSR() {
		}
		
		public static CultureInfo Culture {
			get {
				return ResourceAccessor.Culture;
			}
			set {
				ResourceAccessor.Culture = value;
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Deleted Archive Profile.
		/// </summary>
		public static string WorkerResultsDeletedArchiveProfile {
			get {
				return ResourceAccessor.GetString("WorkerResultsDeletedArchiveProfile");
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Deleted Export Profile.
		/// </summary>
		public static string WorkerResultsDeletedExportProfile {
			get {
				return ResourceAccessor.GetString("WorkerResultsDeletedExportProfile");
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Temporary archive.
		/// </summary>
		public static string WorkerResultsTemporaryArchiveProfile {
			get {
				return ResourceAccessor.GetString("WorkerResultsTemporaryArchiveProfile");
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Temporary Export Profile.
		/// </summary>
		public static string WorkerResultsTemporaryExportProfile {
			get {
				return ResourceAccessor.GetString("WorkerResultsTemporaryExportProfile");
			}
		}
		
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
		public class ResourceAccessor
		{
			/// <summary>
			/// Key names identical to the property names above, for callers that pass a key to
			/// GetString.
			/// </summary>
			public const string WorkerResultsDeletedArchiveProfile = "WorkerResultsDeletedArchiveProfile";
			public const string WorkerResultsDeletedExportProfile = "WorkerResultsDeletedExportProfile";
			public const string WorkerResultsTemporaryArchiveProfile = "WorkerResultsTemporaryArchiveProfile";
			public const string WorkerResultsTemporaryExportProfile = "WorkerResultsTemporaryExportProfile";
			
			/// <summary>
			/// The base name must match the full name of the embedded resource in this assembly, or
			/// lookups fail at run time.
			/// </summary>
			private static ResourceManager resourceManager = new ResourceManager("RalviRio.Common.Types.WorkerResultSR", typeof(WorkerResultSR).Assembly);
			/// <summary>
			/// Null lets ResourceManager use the current thread's UI culture; a value set here
			/// applies to every thread.
			/// </summary>
			private static CultureInfo _culture = null;
			
			public ResourceAccessor()
			{
			}
			
			public static CultureInfo Culture
			{
				get
				{
					return _culture;
				}
				set
				{
					_culture = value;
				}
			}
			
			/// <summary>
			/// Returns null when the key is not in the resource set.
			/// </summary>
			public static string GetString(string key)
			{
				return resourceManager.GetString(key, _culture);
			}
			
			public static string GetString(string key, object[] args)
			{
				// The resource text is used as a format string, so its placeholders must match the
				// entries in args.
				return string.Format(
					resourceManager.GetString(key, _culture), args);
			}
		}
	}
}
