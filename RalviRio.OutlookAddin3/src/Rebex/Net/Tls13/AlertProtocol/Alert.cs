/*
 * Represents a TLS 1.3 alert as a level, a description and a source, validated when constructed
 * and fixed afterwards by private setters. An alert built without a source counts as local, while
 * AlertDeserializer marks the alerts it parses as remote. Equality and hashing compare all three
 * fields, so the same alert from a different source is not equal.
 */
using Rebex.Net.Tls13.Utils;
using System;

namespace Rebex.Net.Tls13.AlertProtocol
{
	internal class Alert : IEquatable<Alert>
	{
		public Alert(AlertLevel alertLevel, AlertDescription alertDescription)
			: this(alertLevel, alertDescription, AlertSource.Local)
		{

		}

		public Alert(AlertLevel alertLevel, AlertDescription alertDescription, AlertSource alertSource)
		{
			Tls13EnumHelper.CheckDefined(alertLevel);
			Tls13EnumHelper.CheckDefined(alertDescription);
			// Unknown is rejected, so the source has to be set explicitly.
			if(alertSource == AlertSource.Unknown) throw new ArgumentException(nameof(alertSource));
			this.AlertLevel = alertLevel;
			this.AlertDescription = alertDescription;
			this.AlertSource = alertSource;
		}

		public AlertLevel AlertLevel {get; private set;}

		public AlertDescription AlertDescription {get; private set;}

		public AlertSource AlertSource {get; private set;}

		public bool IsRemote()
		{
			return this.AlertSource == AlertSource.Remote;
		}

		public bool IsLocal()
		{
			return this.AlertSource == AlertSource.Local;
		}

		public bool Equals(Alert other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return AlertLevel == other.AlertLevel && AlertDescription == other.AlertDescription && AlertSource == other.AlertSource;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Requiring the exact same runtime type keeps equality symmetric when a subclass is
			// compared.
			return obj.GetType() == GetType() && Equals((Alert) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Level and description are cut to bytes, matching the single byte each takes on
				// the wire, and the level is multiplied by 397 before the description is mixed in,
				// so swapping the two values gives a different hash.
				int hashCode = (byte) AlertLevel;
				hashCode = (hashCode*397) ^ (byte) AlertDescription;
				hashCode = hashCode ^ (int) AlertSource;
				return hashCode;
			}
		}

		public string GetAlertName()
		{
			return Tls13EnumHelper.ToString(AlertDescription);
		}

		public override string ToString()
		{
			return $"Alert:{Tls13EnumHelper.ToString(AlertDescription)}, Level:{Tls13EnumHelper.ToString(AlertLevel)}, Source:{Tls13EnumHelper.ToString(AlertSource)}";
		}
	}
}
