using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;

namespace RalviRio.Common.Types
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal sealed class KnownFileGroupTypesSR
	{
		[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
		public class KnownTypeResources
		{
			public const string FileSystemFlat = "FileSystemFlat";

			public const string FileSystemInternal = "FileSystemInternal";

			public const string PostgreSQL = "PostgreSQL";

			public const string SQLServer = "SQLServer";

			private static ResourceManager resourceManager = new ResourceManager("RalviRio.Common.Types.KnownFileGroupTypesSR", typeof(KnownFileGroupTypesSR).Assembly);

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
				return KnownTypeResources.Culture;
			}
			set
			{
				KnownTypeResources.Culture = value;
			}
		}

		public static string FileSystemFlat
		{
			get
			{
				return KnownTypeResources.GetString("FileSystemFlat");
			}
		}

		public static string FileSystemInternal
		{
			get
			{
				return KnownTypeResources.GetString("FileSystemInternal");
			}
		}

		public static string PostgreSQL
		{
			get
			{
				return KnownTypeResources.GetString("PostgreSQL");
			}
		}

		public static string SQLServer
		{
			get
			{
				return KnownTypeResources.GetString("SQLServer");
			}
		}
	}
}
