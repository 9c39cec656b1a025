/*
 * Sets up process-wide add-in state once, in a static constructor that runs before the first call
 * to Initialize: environment, product edition and branding, logging, bootstrapping, certificate
 * revocation checks, WinForms styling, then the website environment.
 */
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using RalviRio.Common.Types;
using RalviRio.Core;

namespace RalviRio.OutlookAddin3
{
    public static class AddinMain
    {
        /// <summary>
        /// The body is empty; calling it only ensures the static constructor below has run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
        }

        static AddinMain()
        {
            MSEnv.Initialize();

            // White-label builds get the service provider edition with default-highlight branding;
            // all others get the Server edition.
            if (AppInfo.IsWhitelabel)
            {
                AppInfo.ProductType = ProductType.ServiceProviderEdition;
                AppInfo.ClientBranding = new Branding
                {
                    HighlightColor = AppInfo.DefaultHighlightColor,
                };
            }
            else
            {
                AppInfo.ProductType = ProductType.Server;
            }

            DebugLogSettings.Initialize_NoCloudServer();

            Bootstrapper.Initialize();

            ServicePointManager.CheckCertificateRevocationList = true;

            // These must run before any WinForms window is created, or
            // SetCompatibleTextRenderingDefault throws.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MSEnv.InitializeWebsiteEnvironment(
                null,
                MSConstants.EnvVarWebsiteDeploymentOutlook
            );
        }
    }
}
