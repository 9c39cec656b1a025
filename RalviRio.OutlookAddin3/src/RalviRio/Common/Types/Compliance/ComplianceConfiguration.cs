/*
 * Holds the compliance switches that travel both as JSON and as yes/no form fields, and moves them
 * between the two shapes. LoadFrom reads a request into the properties, and WriteTo first checks
 * them with Validate and then emits them to a response. Validate enforces which audit events each
 * product type may or must log. Audit events are tracked by their enum names in
 * LogSuccessfulUserActivities, and whether each applies or is locked comes from Settings.For. For
 * the Home product, loading selects no event, and validating or writing throws as soon as an audit
 * event is checked.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace RalviRio.Common.Types.Compliance
{
    /// <summary>
    /// Serialization is opt-in, with every property required but allowed to be null; the two
    /// nullable flags override this, so they may be absent from the JSON and are omitted when null.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptIn, ItemRequired = Required.AllowNull)]
    public sealed class ComplianceConfiguration
    {
        [JsonProperty("adminEmailPreviewEnabled", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
        public bool? AdminEmailPreviewEnabled { get; set; }
        [JsonProperty("legalHoldEnabled")]
        public bool LegalHoldEnabled { get; set; }
        [JsonProperty("passwordPolicyEnabled", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
        public bool? PasswordPolicyEnabled { get; set; }
        [JsonProperty("logSuccessfulUserActivities")]
        public string[] LogSuccessfulUserActivities { get; set; }

        /// <summary>
        /// AdminEmailPreviewEnabled and PasswordPolicyEnabled are set only for the service provider
        /// edition; for other products they keep whatever value they already had.
        /// </summary>
        public void LoadFrom(ProductType productType, [NotNull] IHttpRequest request)
        {
            if (productType == ProductType.ServiceProviderEdition)
            {
                // The form field is the inverse of the property: "yes" gives false, and anything
                // else, including a missing field, gives true. WriteTo applies the same inversion,
                // so a round trip keeps the value.
                AdminEmailPreviewEnabled = !(request.GetStringValue("adminEmailPreviewEnabled") == "yes");
            }
            LegalHoldEnabled = request.GetStringValue("legalHoldEnabled") == "yes";
            if (productType == ProductType.ServiceProviderEdition)
            {
                // A missing field counts as "yes", so the password policy is on unless the request
                // sends some other value.
                PasswordPolicyEnabled = ((request.GetStringValue("passwordPolicyEnabled") ?? "yes") == "yes");
            }
            var logSuccessfulUserActivities = new List<string>();

            var auditEventTypeNames = new List<AuditEventType>();
            foreach (AuditEventType e in Enum.GetValues(typeof(AuditEventType)))
            {
                auditEventTypeNames.Add(e);
            }
            // Events are visited in case-insensitive name order under the current culture, so the
            // resulting array is sorted that way; for example, names "b" and "A" come out as "A",
            // "b".
            auditEventTypeNames.Sort((a, b) => string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase));

            foreach (var auditEventType in auditEventTypeNames)
            {
                SettingUsage? settingUsage;
                switch (productType)
                {
                    case ProductType.ServiceProviderEdition:
                        settingUsage = SettingUsage.ServiceProvider;
                        break;
                    case ProductType.Server:
                        settingUsage = SettingUsage.Server;
                        break;
                    case ProductType.Home:
                        settingUsage = null;
                        break;
                    default:
                        throw new NotImplementedException("Product type not implemented: " + productType);
                }

                // Events whose usage flags lack the product's usage are skipped, and Home skips
                // all of them because its usage is null. An unknown product type throws on the
                // first event.
                if (settingUsage != null && Settings.For(auditEventType).Usage.HasFlagPeter(settingUsage.Value))
                {
                    // A locked event is always logged, whatever the request says; only unlocked
                    // events read their own yes/no field, which is named by UniqueName.
                    var effectiveValue = Settings.For(auditEventType).IsEnabledLocked;

                    if (!effectiveValue)
                    {
                        effectiveValue = (request.GetStringValue(auditEventType.UniqueName()) == "yes");
                    }

                    if (effectiveValue == true)
                    {
                        logSuccessfulUserActivities.Add(auditEventType.ToString());
                    }
                }
            }

            // When no events are selected, null is stored rather than an empty array.
            if (logSuccessfulUserActivities.Count > 0)
            {
                this.LogSuccessfulUserActivities = logSuccessfulUserActivities.ToArray();
            }
            else
            {
                this.LogSuccessfulUserActivities = null;
            }
        }

        public void WriteTo(ProductType productType, IHttpResponse response)
        {
            // Validation runs first, so an invalid configuration throws before any value reaches
            // the response.
            Validate(productType, "");

            if (productType == ProductType.ServiceProviderEdition)
            {
                if (AdminEmailPreviewEnabled != null)
                {
                    response.AddSettingValue("adminEmailPreviewEnabled", AdminEmailPreviewEnabled == false ? "yes" : "no");
                }
            }

            response.AddSettingValue("legalHoldEnabled", LegalHoldEnabled ? "yes" : "no");

            if (productType == ProductType.ServiceProviderEdition)
            {
                if (PasswordPolicyEnabled != null)
                {
                    response.AddSettingValue("passwordPolicyEnabled", PasswordPolicyEnabled.Value ? "yes" : "no");
                }
            }

            // Every event gets a field, even those the product does not use; Validate has already
            // made sure those are not selected, so they are written as "no".
            var auditEventValues = Enum.GetValues(typeof(AuditEventType));
            foreach (AuditEventType e in auditEventValues)
            {
                var enabled = LogSuccessfulUserActivities != null && Array.IndexOf(LogSuccessfulUserActivities, e.ToString()) != -1;
                response.AddSettingValue(e.UniqueName(), enabled ? "yes" : "no");
            }
        }

        public void Validate(ProductType productType, string parameterNamePrefix)
        {
            var userActivitySelection = new HashSet<string>(LogSuccessfulUserActivities ?? new string[] { });

            foreach (var setting in userActivitySelection)
            {
                parameterChecking.AssertNotNullOrWhiteSpace(setting, parameterNamePrefix + "logSuccessfulUserActivities");
                try
                {
                    // The HashSet above has already merged duplicate names and turned a null array
                    // into an empty one. Parsing here is case-sensitive, so a name that differs
                    // from a member only in letter case is reported as out of range.
                    Enum.Parse(typeof(AuditEventType), setting, false);
                }
                catch
                {
                    throw new ArgumentOutOfRangeException(parameterNamePrefix + "logSuccessfulUserActivities");
                }
            }

            var auditEventNames = Enum.GetValues(typeof(AuditEventType));
            foreach (AuditEventType auditEvent in auditEventNames)
            {
                string name = auditEvent.ToString();
                SettingUsage settingUsage;
                switch (productType)
                {
                    case ProductType.ServiceProviderEdition:
                        settingUsage = SettingUsage.ServiceProvider;
                        break;
                    case ProductType.Server:
                        settingUsage = SettingUsage.Server;
                        break;
                    case ProductType.Home:
                        throw new InvalidOperationException("Compliance configuration supported in this product type.");
                    default:
                        throw new NotImplementedException("Product type not implemented: " + productType);
                }

                // For an event the product uses, a locked event must be selected, while an
                // unlocked one may go either way. For an event the product does not use, selecting
                // it is an error.
                if (Settings.For(auditEvent).Usage.HasFlagPeter(settingUsage))
                {
                    if (Settings.For(auditEvent).IsEnabledLocked)
                    {
                        if (!userActivitySelection.Contains(name))
                        {
                            throw new ArgumentOutOfRangeException(parameterNamePrefix + "logSuccessfulUserActivities");
                        }
                    }
                }
                else
                {
                    if (userActivitySelection.Contains(name))
                    {
                        throw new ArgumentOutOfRangeException(parameterNamePrefix + "logSuccessfulUserActivities");
                    }
                }
            }
        }
    }
}
