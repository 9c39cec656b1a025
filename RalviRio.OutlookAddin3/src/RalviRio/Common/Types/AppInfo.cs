using System.Drawing;
using RalviRio.Core;

namespace RalviRio.Common.Types
{
    /// <summary>
    /// Which product and edition is running and how it is named and coloured. A whitelabel build
    /// (compiled with WHITELABEL) carries no product name of its own.
    /// </summary>
    internal static class AppInfo
    {
#if WHITELABEL
        public static readonly bool IsWhitelabel = true;
#else
        public static readonly bool IsWhitelabel = false;
#endif

        public static readonly Color DefaultHighlightColor = Color.FromArgb(0, 114, 198);

        public static readonly Color DefaultHoverColor = Color.FromArgb(229, 241, 251);

        public static ProductType ProductType { get; set; } = ProductType.Unknown;

        /// <summary>
        /// Never null: without a service provider's branding all members are unset.
        /// </summary>
        public static Branding ClientBranding { get; set; } = new Branding();

        /// <summary>
        /// When set, replaces the product name GetFullAppName gives.
        /// </summary>
        public static string OverrideFullAppName { get; set; }

        /// <summary>
        /// The product's name for the current product type, e.g. "RalviRio Server", optionally
        /// followed by the application's version.
        /// </summary>
        public static string GetFullAppName(bool includeVersion)
        {
            string name = OverrideFullAppName;

            if (name == null)
            {
                switch (ProductType)
                {
                    case ProductType.Server:
                        name = "RalviRio Server";
                        break;
                    case ProductType.ServiceProviderEdition:
                        name = "RalviRio Service Provider Edition";
                        break;
                    case ProductType.Home:
                        name = "RalviRio Home";
                        break;
                    case ProductType.WebClient:
                        name = "RalviRio Web Access";
                        break;
                    default:
                        name = "RalviRio";
                        break;
                }
            }

            return includeVersion ? name + " " + MSEnv.AppVersion : name;
        }

        /// <summary>
        /// The ID of the licence in use, set by whoever reads the licence; unset when none is known.
        /// </summary>
        public static string LicenseID { get; set; }

        /// <summary>
        /// The instance ID of a service provider installation, set by whoever starts that instance;
        /// unset otherwise.
        /// </summary>
        public static string SPEInstanceID { get; set; }
    }
}
