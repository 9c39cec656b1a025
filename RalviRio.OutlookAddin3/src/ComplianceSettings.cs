/*
 * Maps compliance settings between flat "1"/"0" string properties and a JSON-serialized object.
 * ReadProperties turns stored strings into typed values and picks which audit events count as
 * logged for the product edition. WriteProperties runs ValidateObject first, then writes every
 * value back. The edition rules in ValidateObject match the filtering in ReadProperties, so
 * settings read for Server or ServiceProviderEdition pass validation for that same edition.
 */
using RalviRio.Common.Types;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// ItemRequired AllowNull makes each property required in incoming JSON but allows null. The two
/// nullable flags override this with Required.Default and NullValueHandling.Ignore, so they may be
/// absent and are left out when null.
/// </summary>
[JsonObject(MemberSerialization.OptIn, ItemRequired = Required.AllowNull)]
internal sealed class ComplianceSettings {
	private Nullable<Boolean> _adminEmailPreviewEnabled;
	private Boolean _legalHoldEnabled;
	private Nullable<Boolean> _passwordPolicyEnabled;
	private String[] _logSuccessfulUserActivities;
	
	[global::Newtonsoft.Json.JsonPropertyAttribute("adminEmailPreviewEnabled", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
	public Nullable<Boolean> AdminEmailPreviewEnabled {
		get {
			return this._adminEmailPreviewEnabled;
		}
		set {
			this._adminEmailPreviewEnabled = value;
		}
	}
	
	[global::Newtonsoft.Json.JsonPropertyAttribute("legalHoldEnabled")]
	public Boolean LegalHoldEnabled {
		get {
			return this._legalHoldEnabled;
		}
		set {
			this._legalHoldEnabled = value;
		}
	}
	
	[global::Newtonsoft.Json.JsonPropertyAttribute("passwordPolicyEnabled", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
	public Nullable<Boolean> PasswordPolicyEnabled {
		get {
			return this._passwordPolicyEnabled;
		}
		set {
			this._passwordPolicyEnabled = value;
		}
	}
	
	[global::Newtonsoft.Json.JsonPropertyAttribute("logSuccessfulUserActivities")]
	public String[] LogSuccessfulUserActivities {
		get {
			return this._logSuccessfulUserActivities;
		}
		set {
			this._logSuccessfulUserActivities = value;
		}
	}
	
	public void ReadProperties(ProductType productType, IPropertyReader prop) {
		if (productType == ProductType.Server)
		{
			// The stored key records blocking, so the value is inverted: "1" gives false, and
			// anything else, including a missing key, gives true.
			this.AdminEmailPreviewEnabled = !(prop.ReadString("compliance.adminPreviewBlocked") == "1");
		}
		this.LegalHoldEnabled = prop.ReadString("compliance.globalLegalHoldEnabled") == "1";
		if (productType == ProductType.Server)
		{
			// A missing key means enabled; only an explicit value other than "1" disables it.
			this.PasswordPolicyEnabled = (prop.ReadString("compliance.passwordPolicyEnabled") ?? "1") == "1";
		}
		
		List<string> loggedActivities = new List<string>();
		List<AuditEventType> auditEvents = new List<AuditEventType>();
		foreach (AuditEventType currentEvent in Enum.GetValues(typeof(AuditEventType)))
		{
			auditEvents.Add(currentEvent);
		}
		// Sorting by name makes the resulting array alphabetical (culture-aware, case-insensitive)
		// rather than in enum declaration order.
		auditEvents.Sort(new Comparison<AuditEventType>((a, b) =>
			{
				return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
			}));
		foreach (AuditEventType currentEvent in auditEvents)
		{
			EditionFlags? edition;
			// Home maps to no edition, so no event passes the check below and the list ends up
			// null; an unknown product type throws once the first event is processed.
			switch (productType)
			{
				case ProductType.ServiceProviderEdition:
					edition = EditionFlags.RalviRioCloudEdition;
					break;
				
				case ProductType.Server:
					edition = EditionFlags.RalviRioServer;
					break;
				
				case ProductType.Home:
					edition = null;
					break;
				
				default:
					throw new NotImplementedException("unknown product type: " + productType.ToString());
			}
			
			// only get relevant events
			if (edition.HasValue && EnumExtensions.IsSet<EditionFlags>(AuditEventRegistry.Get(currentEvent).Usage, edition.Value))
			{
				// Events locked as enabled count as logged whatever the stored property says.
				bool isEventLogged = AuditEventRegistry.Get(currentEvent).IsEnabledLocked;
				if (!isEventLogged)
				{
					// Also read actual property if the event does not
					// have a fixed logging state.
					isEventLogged = prop.ReadString(SettingKeys.FromAuditEventType(currentEvent)) == "1";
				}
				
				// this event should be logged
				if (isEventLogged)
				{
					loggedActivities.Add(currentEvent.ToString());
				}
			}
		}
		
		// An empty result becomes null, which ValidateObject treats as an empty set.
		if (loggedActivities.Count > 0)
		{
			this.LogSuccessfulUserActivities = loggedActivities.ToArray();
		}
		else
		{
			this.LogSuccessfulUserActivities = null;
		}
	}
	
	/// <summary>
	/// Validation runs before any write, so invalid settings throw without changing stored
	/// properties. A key is written for every AuditEventType, including events outside the edition,
	/// which get "0".
	/// </summary>
	public void WriteProperties(ProductType productType, IPropertyWriter prop) {
		this.ValidateObject(productType, "this");
		if (productType == ProductType.Server)
		{
			if (this.AdminEmailPreviewEnabled.HasValue)
			{
				prop.Write("compliance.adminPreviewBlocked", !this.AdminEmailPreviewEnabled.Value ? "1" : "0");
			}
		}
		prop.Write("compliance.globalLegalHoldEnabled", this.LegalHoldEnabled ? "1" : "0");
		if (productType == ProductType.Server)
		{
			if (this.PasswordPolicyEnabled.HasValue)
			{
				prop.Write("compliance.passwordPolicyEnabled", this.PasswordPolicyEnabled.Value ? "1" : "0");
			}
		}
			
		foreach (AuditEventType currentEvent in Enum.GetValues(typeof(AuditEventType)))
		{
			// Lookup is an exact, case-sensitive match on the enum member name; a null list turns
			// every event off.
			bool enabled = (this.LogSuccessfulUserActivities != null) && (Array.IndexOf(this.LogSuccessfulUserActivities, currentEvent.ToString()) != -1);
			prop.Write(SettingKeys.FromAuditEventType(currentEvent), enabled ? "1" : "0");
		}
	}
	
	/// <summary>
	/// For Server, an event whose Usage lacks RalviRioServer must not be listed, and a locked event
	/// whose Usage has it must be listed. Breaking either rule, or listing a name that is not an
	/// AuditEventType member, throws ArgumentOutOfRangeException.
	/// </summary>
	public void ValidateObject(ProductType productType, string paramName) {
		HashSet<string> logged = new HashSet<string>(this.LogSuccessfulUserActivities ?? (new string[0]));
		
		foreach (string currentLog in logged)
		{
			ArgumentValidator.String(currentLog, paramName + ".logSuccessfulUserActivities");
			try {
				Enum.Parse(typeof(AuditEventType), currentLog, false);
			} catch {
				throw new ArgumentOutOfRangeException(paramName + ".logSuccessfulUserActivities");
			}
		}
		
		foreach (AuditEventType currentEvent in Enum.GetValues(typeof(AuditEventType)))
		{
			string currentEventString = currentEvent.ToString();
			
			EditionFlags auditEventUsage;
			switch (productType)
			{
				case ProductType.ServiceProviderEdition:
					auditEventUsage = EditionFlags.RalviRioCloudEdition;
					break;
				
				case ProductType.Server:
					auditEventUsage = EditionFlags.RalviRioServer;
					break;
				
				case ProductType.Home:
					// Thrown inside the loop, so Home fails as soon as the enum has any member,
					// even when the list is empty.
					throw new InvalidOperationException("auditing not supported in home");
				
				default:
					throw new NotImplementedException("unknown product type: " + productType.ToString());
			}
			if (!EnumExtensions.IsSet<EditionFlags>(AuditEventRegistry.Get(currentEvent).Usage, auditEventUsage))
			{
				// irrelevant usage; the event must not be enabled
				if (logged.Contains(currentEventString))
				{
					throw new ArgumentOutOfRangeException(paramName + ".logSuccessfulUserActivities");
				}
			}
			else if (AuditEventRegistry.Get(currentEvent).IsEnabledLocked && !logged.Contains(currentEventString))
			{
				throw new ArgumentOutOfRangeException(paramName + ".logSuccessfulUserActivities");
			}
		}
	}
	
	public ComplianceSettings() {
	}
}
