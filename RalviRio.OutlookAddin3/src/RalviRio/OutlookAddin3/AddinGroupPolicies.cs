/*
 * Loads administrator policies for the add-in from a fixed key under the current user's
 * Software\Policies registry branch and exposes them through read-only properties. The key's mere
 * presence turns policies on; each value is read as a string, normalized and mapped to a typed
 * property. Addin.Initialize lets each set value override the user's own settings.
 */
namespace RalviRio.OutlookAddin3
{
    using System;
    using Microsoft.Win32;
    using RalviRio.Core;

    public class AddinGroupPolicies : IServerInfo
    {
        /// <summary>
        /// Path under HKEY_CURRENT_USER opened by ReadFromRegistry.
        /// </summary>
        const string RKPolicies = @"Software\Policies\zaldatix\RalviRio Outlook Add-in 2";

        private bool _policiesEnabled;
        private bool _toolbarVisible;
        private string _serverName;
        /// <summary>
        /// Standard unless the policy's Auth value is "2".
        /// </summary>
        private AuthenticationKind _auth = AuthenticationKind.Standard;
        private string _webAccessCulture;
        private string _language;

        /// <summary>
        /// When the key is missing only PoliciesEnabled is set to false; the other properties keep
        /// what they held, which for a new instance are the field defaults.
        /// </summary>
        public void ReadFromRegistry()
        {
            using (RegistryKey rkHklmPolicies = Registry.CurrentUser.OpenSubKey(RKPolicies))
            {
                if (rkHklmPolicies != null)
                {
                    PoliciesEnabled = true;

                    // A missing value reads as "1", so the toolbar is visible unless the policy
                    // sets some other value.
                    ToolbarVisible = StringUtil.Normalize(rkHklmPolicies.GetValue("Toolbar Visible", "1") as string) == "1";
                    // The name is normalized and passed through AppendDefaultPortToServerName, so
                    // Addin copies a name with its port filled in.
                    ServerName = AddinUtils.AppendDefaultPortToServerName(StringUtil.Normalize(rkHklmPolicies.GetValue("Server Name") as string));
                    // Only "2" selects Windows authentication; a missing value or any other string
                    // gives Standard.
                    if (StringUtil.Normalize(rkHklmPolicies.GetValue("Auth") as string) == "2")
                    {
                        Auth = AuthenticationKind.Windows;
                    }
                    else
                    {
                        Auth = AuthenticationKind.Standard;
                    }

                    // Null when absent; Addin treats "(System)" here, and in Language, as a
                    // request to clear the user's value.
                    WebAccessCulture = StringUtil.Normalize(rkHklmPolicies.GetValue("Web Access Culture") as string);
                    Language = StringUtil.Normalize(rkHklmPolicies.GetValue("Language") as string);
                }
                else
                {
                    PoliciesEnabled = false;

                }
            }
        }
        
        public bool PoliciesEnabled
        {
            get
            {
                return _policiesEnabled;
            }
            private set
            {
                _policiesEnabled = value;
            }
        }

        public bool ToolbarVisible
        {
            get
            {
                return _toolbarVisible;
            }
            private set
            {
                _toolbarVisible = value;
            }
        }

        public string ServerName
        {
            get
            {
                return _serverName;
            }
            private set
            {
                _serverName = value;
            }
        }

        public AuthenticationKind Auth
        {
            get
            {
                return _auth;
            }
            private set
            {
                _auth = value;
            }
        }

        public string WebAccessCulture
        {
            get
            {
                return _webAccessCulture;
            }
            private set
            {
                _webAccessCulture = value;
            }
        }

        public string Language
        {
            get
            {
                return _language;
            }
            private set
            {
                _language = value;
            }
        }
    }
}
