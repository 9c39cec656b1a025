/*
 * Checks and changes Windows Firewall settings through late-bound COM objects created from
 * ProgIDs. Reads such as whether the firewall is on, whether an application is authorized or a
 * port globally open go through the current profile of the HNetCfg.FwMgr object. Writes add
 * inbound TCP allow rules for all profiles through the rule collection of HNetCfg.FwPolicy2, and
 * prefix-based removal deletes rules by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

sealed class FirewallManager
{
	/// <summary>
	/// Used only for reads of the current profile's lists.
	/// </summary>
	object _mgr;

	/// <summary>
	/// Used only to add rules to its Rules collection.
	/// </summary>
	object _mgrAdvanced;

	const int NET_FW_SCOPE_ALL = 0;
	const int NET_FW_IP_VERSION_V4 = 0;
	const int NET_FW_IP_VERSION_V6 = 1;
	const int NET_FW_IP_VERSION_ANY = 2;
	const int NET_FW_IP_PROTOCOL_UDP = 17;
	const int NET_FW_IP_PROTOCOL_TCP = 6;
	const int NET_FW_ACTION_ALLOW = 1;
	const int NET_FW_PROFILE2_DOMAIN = 1;
	const int NET_FW_PROFILE2_PRIVATE = 2;
	const int NET_FW_PROFILE2_PUBLIC = 4;
	/// <summary>
	/// Equal to int.MaxValue, so every profile bit is set and a rule applies to domain, private and
	/// public alike.
	/// </summary>
	const int NET_FW_PROFILE2_ALL = 2147483647;
	const int NET_FW_RULE_DIR_IN = 1;
	const int NET_FW_RULE_DIR_OUT = 2;

	public FirewallManager()
	{
		// With throwOnError true a missing ProgID throws instead of returning null, so the
		// constructor fails as a whole.
		Type firewallManagerType = Type.GetTypeFromProgID("HNetCfg.FwMgr", true);
		_mgr = Activator.CreateInstance(firewallManagerType);

		Type policy2Type = Type.GetTypeFromProgID("HNetCfg.FwPolicy2", true);
		_mgrAdvanced = Activator.CreateInstance(policy2Type);
	}

	public bool IsEnabled
	{
		get
		{
			return (bool)ComInvokeExtensions.ComGet(ComInvokeExtensions.ComGet(ComInvokeExtensions.ComGet(_mgr, "LocalPolicy"), "CurrentProfile"), "FirewallEnabled");
		}
	}

	public bool IsApplicationAuthorized(string path)
	{
		foreach (var application in ComInvokeExtensions.ComEnum(ComInvokeExtensions.ComGet(ComInvokeExtensions.ComGet(ComInvokeExtensions.ComGet(_mgr, "LocalPolicy"), "CurrentProfile"), "AuthorizedApplications")))
		{
			// Every condition must hold; an entry for the same path limited in scope, IP version
			// or remote addresses does not count as authorized.
			if (string.Compare((string)ComInvokeExtensions.ComGet(application, "ProcessImageFileName"), path, StringComparison.OrdinalIgnoreCase) == 0 &&
				(bool)ComInvokeExtensions.ComGet(application, "Enabled") &&
				(int)ComInvokeExtensions.ComGet(application, "Scope") == NET_FW_SCOPE_ALL &&
				(int)ComInvokeExtensions.ComGet(application, "IpVersion") == NET_FW_IP_VERSION_ANY &&
				(string)ComInvokeExtensions.ComGet(application, "RemoteAddresses") == "*")
			{
				return true;
			}
		}

		return false;
	}

	public void AuthorizeApplication(string name, string path)
	{
		object fwRule = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule", true));

		ComInvokeExtensions.ComSet(fwRule, "Name", name);
		ComInvokeExtensions.ComSet(fwRule, "Protocol", NET_FW_IP_PROTOCOL_TCP);
		ComInvokeExtensions.ComSet(fwRule, "ApplicationName", path);
		ComInvokeExtensions.ComSet(fwRule, "Profiles", NET_FW_PROFILE2_ALL);
		ComInvokeExtensions.ComSet(fwRule, "Direction", NET_FW_RULE_DIR_IN);
		ComInvokeExtensions.ComSet(fwRule, "Action", NET_FW_ACTION_ALLOW);
		ComInvokeExtensions.ComSet(fwRule, "Enabled", true);

		ComInvokeExtensions.ComInvoke(ComInvokeExtensions.ComGet(_mgrAdvanced, "Rules"), "Add", new[] { fwRule });
	}

	public void GloballyOpenPort(string name, int port)
	{
		object openPort = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule", true));

		ComInvokeExtensions.ComSet(openPort, "Name", name);
		ComInvokeExtensions.ComSet(openPort, "Protocol", NET_FW_IP_PROTOCOL_TCP);
		// LocalPorts takes a string; invariant formatting turns 8080 into "8080" under any
		// culture.
		ComInvokeExtensions.ComSet(openPort, "LocalPorts", port.ToString(CultureInfo.InvariantCulture));
		ComInvokeExtensions.ComSet(openPort, "Profiles", NET_FW_PROFILE2_ALL);
		ComInvokeExtensions.ComSet(openPort, "Direction", NET_FW_RULE_DIR_IN);
		ComInvokeExtensions.ComSet(openPort, "Action", NET_FW_ACTION_ALLOW);
		ComInvokeExtensions.ComSet(openPort, "Enabled", true);

		ComInvokeExtensions.ComInvoke(ComInvokeExtensions.ComGet(_mgrAdvanced, "Rules"), "Add", new[] { openPort });
	}

	public bool IsPortGloballyOpen(int port)
	{
		foreach (var portEntry in ComInvokeExtensions.ComEnum(ComInvokeExtensions.ComGet(ComInvokeExtensions.ComGet(ComInvokeExtensions.ComGet(_mgr, "LocalPolicy"), "CurrentProfile"), "GloballyOpenPorts")))
		{
			// Unlike IsApplicationAuthorized this also requires the entry to be TCP.
			if ((int)ComInvokeExtensions.ComGet(portEntry, "Port") == port &&
				(bool)ComInvokeExtensions.ComGet(portEntry, "Enabled") &&
				(int)ComInvokeExtensions.ComGet(portEntry, "Scope") == NET_FW_SCOPE_ALL &&
				(int)ComInvokeExtensions.ComGet(portEntry, "Protocol") == NET_FW_IP_PROTOCOL_TCP &&
				(int)ComInvokeExtensions.ComGet(portEntry, "IpVersion") == NET_FW_IP_VERSION_ANY &&
				(string)ComInvokeExtensions.ComGet(portEntry, "RemoteAddresses") == "*")
			{
				return true;
			}
		}

		return false;
	}

	public void RemoveAllWithPrefix(string prefix)
	{
		// Uses a new policy object rather than _mgrAdvanced.
		dynamic mgrAdv = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2", true));
		dynamic rules = mgrAdv.Rules;
		var deleteList = new HashSet<string>();
		// Names are collected first and removed afterwards so the rule collection is not changed
		// while it is enumerated; the HashSet passes each name to Remove only once.
		foreach (dynamic rule in rules)
		{
			if (rule.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				deleteList.Add(rule.Name);
			}
		}

		foreach (var name in deleteList)
		{
			rules.Remove(name);
		}
	}
}
