using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;

namespace RalviRio.Common.Types
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal sealed class RetentionPolicyErrorsSR
	{
		[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
		public class ResourceAccessor
		{
            public const string ArchiveStoreDisabled = "ArchiveStoreDisabled";

            public const string ArchiveStoreError = "ArchiveStoreError";

            public const string ArchiveStoreNeedsUpgrade = "ArchiveStoreNeedsUpgrade";

            public const string ArchiveStoreWriteProtected = "ArchiveStoreWriteProtected";

            public const string IndexNeedsRebuild = "IndexNeedsRebuild";

            public const string InvalidSearchCriteria = "InvalidSearchCriteria";

            public const string NoArchiveStores = "NoArchiveStores";

            private static ResourceManager resourceManager = new ResourceManager("RalviRio.Common.Types.RetentionPolicyErrorsSR", typeof(RetentionPolicyErrorsSR).Assembly);

            private static CultureInfo _culture = null;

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

            public static string GetString(string key)
            {
				return resourceManager.GetString(key, _culture);
			}

			public static string GetString(string key, object[] args)
			{
				return string.Format(resourceManager.GetString(key, _culture), args);
			}
		}

		public static CultureInfo Culture
		{
			get
			{
				return ResourceAccessor.Culture;
			}
			set
			{
				ResourceAccessor.Culture = value;
			}
		}

		public static string ArchiveStoreDisabled => ResourceAccessor.GetString("ArchiveStoreDisabled");

		public static string ArchiveStoreError => ResourceAccessor.GetString("ArchiveStoreError");

		public static string ArchiveStoreNeedsUpgrade => ResourceAccessor.GetString("ArchiveStoreNeedsUpgrade");

		public static string ArchiveStoreWriteProtected => ResourceAccessor.GetString("ArchiveStoreWriteProtected");

		public static string IndexNeedsRebuild => ResourceAccessor.GetString("IndexNeedsRebuild");

		public static string InvalidSearchCriteria => ResourceAccessor.GetString("InvalidSearchCriteria");

		public static string NoArchiveStores => ResourceAccessor.GetString("NoArchiveStores");
	}
}
