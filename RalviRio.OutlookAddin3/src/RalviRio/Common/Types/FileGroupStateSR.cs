using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;

namespace RalviRio.Common.Types
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal sealed class FileGroupStateSR
	{
		[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
		public class StateResources
		{
			public const string Current = "Current";

			public const string Disabled = "Disabled";

			public const string Normal = "Normal";

			public const string WriteProtected = "WriteProtected";

			private static ResourceManager resourceManager = new ResourceManager("RalviRio.Common.Types.FileGroupStateSR", typeof(FileGroupStateSR).Assembly);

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
				return StateResources.Culture;
			}
			set
			{
				StateResources.Culture = value;
			}
		}

		public static string Current
		{
			get
			{
				return StateResources.GetString("Current");
			}
		}

		public static string Disabled
		{
			get
			{
				return StateResources.GetString("Disabled");
			}
		}

		public static string Normal
		{
			get
			{
				return StateResources.GetString("Normal");
			}
		}

		public static string WriteProtected
		{
			get
			{
				return StateResources.GetString("WriteProtected");
			}
		}
	}
}
