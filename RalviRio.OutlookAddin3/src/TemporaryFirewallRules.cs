/*
 * Opens firewall ports for the lifetime of the object and removes them on Dispose. Each rule name
 * carries a GUID created for this instance plus ruleName, so the prefix passed to
 * RemoveAllWithPrefix is unique to this instance. When firewall.IsEnabled is false, nothing is
 * opened or removed.
 */
using RalviRio.Common;
using System;

internal sealed class TemporaryFirewallRules : IDisposable
{
	private readonly string identifier;
	private readonly string ruleName;
	private readonly FirewallManager firewall;

	public TemporaryFirewallRules(string ruleName, params int[] ports)
	{
		if (ports == null)
		{
			throw new ArgumentNullException(nameof(ports));
		} else if (ports.Length < 1)
		{
			throw new ArgumentException("Define at least one port to open", nameof(ports));
		}

		this.identifier = Guid.NewGuid().ToString();
		this.ruleName = ruleName;

		this.firewall = new FirewallManager();

		DebugLog.Info($"Windows Firewall: Creating temporary rules '{GetRuleNameWithPrefix()}'.");

		if (this.firewall.IsEnabled)
		{
			foreach (var port in ports)
			{
				DebugLog.Info($"Windows Firewall: Opening port {port}");
				// For example, ports 25 and 587 give two rules whose names end in " (25)" and "
				// (587)"; both share the prefix used in Dispose.
				this.firewall.GloballyOpenPort(GetRuleNameWithPrefix() + $" ({port})", port);
			}
		}
	}

	private string GetRuleNameWithPrefix()
	{
		return $"RalviRio Temporary Rule - {this.identifier} - {this.ruleName}";
	}

	public void Dispose()
	{
		if (this.firewall.IsEnabled)
		{
			DebugLog.Info($"Windows Firewall: Removing temporary rule '{GetRuleNameWithPrefix()}'.");
			this.firewall.RemoveAllWithPrefix(GetRuleNameWithPrefix());
		}
	}
}
