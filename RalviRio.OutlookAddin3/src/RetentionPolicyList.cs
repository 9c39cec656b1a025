/*
 * Keeps an ordered set of retention policies. It has a binary form (the "RPRD3" signature, a
 * count, then each policy) and a JSON text form. Validate throws on the first rule that fails, and
 * ResetOrder renumbers Order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalviRio.Common.Types;
using Newtonsoft.Json;
using RalviRio.Core;

internal sealed class RetentionPolicyList : List<RetentionPolicy>
{
	private static readonly string Signature = "RPRD3";

	public RetentionPolicyList DeepCopy()
	{
		// Serialize() with no argument resolves to the JSON string overload, and its result is
		// passed to Deserialize(string).
		return Deserialize(Serialize());
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);
		int count = Count;
		writer.Write(count);
		for (int i = 0; i < count; i++)
		{
			base[i].Serialize(writer);
		}
	}

	public string Serialize(bool formatted = false)
	{
		if (formatted)
		{
			return JsonConvert.SerializeObject(this, Formatting.Indented);
		}
		return JsonConvert.SerializeObject(this);
	}

	public static RetentionPolicyList Deserialize(string str)
	{
		return BinarySerializer.FromString<RetentionPolicyList>(str);
	}

	public static RetentionPolicyList Deserialize(BinaryReader reader)
	{
		RetentionPolicyList list = new RetentionPolicyList();
		// The signature is checked before the count, and policies are read one by one in stored
		// order.
		BinaryStreamHelper.RequireSignature(reader, Signature);
		int num = reader.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			list.Add(RetentionPolicy.Deserialize(reader));
		}
		return list;
	}

	/// <summary>
	/// Checks run in a fixed order, and only the first failure is reported as an Exception with its
	/// message.
	/// </summary>
	public void Validate()
	{
		if (this.Any((RetentionPolicy x) => string.IsNullOrWhiteSpace(x.Name)))
		{
			throw new Exception("Every policy must have a name.");
		}
		// Orders 1, 2, 2 fail because two policies share 2.
		if (this.GroupBy((RetentionPolicy x) => x.Order).Any((IGrouping<int, RetentionPolicy> g) => g.Count() > 1))
		{
			throw new Exception("Values of 'order' field should be unique in the rules set.");
		}
		// Period must lie in 1..9999 for every unit; 9999 days passes, but 1500 years fails the
		// Year check below.
		if (this.Any((RetentionPolicy x) => x.Period <= 0 || x.Period > RetentionPolicy.MaximumPeriod))
		{
			throw new Exception($"All values of 'period' field in the rule set should be positive and at most {RetentionPolicy.MaximumPeriod}.");
		}
		if (this.Any((RetentionPolicy x) => !EnumExtensions.In(x.PeriodInterval, new DateInterval[] { DateInterval.Day, DateInterval.Month, DateInterval.Week, DateInterval.Year })))
		{
			throw new Exception("All values of 'periodInterval' field must be either day, week, month or year.");
		}
		if (this.Any((RetentionPolicy x) => x.PeriodInterval == DateInterval.Year && x.Period > RetentionPolicy.MaximumYears))
		{
			throw new Exception($"The maximum retention period is {RetentionPolicy.MaximumYears} years.");
		}
		// The lifted ! on a null result gives null, and ?? turns it into false, so a policy with
		// no criteria passes.
		RetentionPolicy invalidCriteriaPolicy = this.FirstOrDefault((RetentionPolicy x) => !x.SearchCriteria?.IsValid() ?? false);
		if (invalidCriteriaPolicy != null)
		{
			throw new Exception("The policy '" + invalidCriteriaPolicy.Name + "' contains invalid search criteria.");
		}
		// A ReferenceDateType is required here even though JSON may omit it.
		RetentionPolicy invalidDatePolicy = this.FirstOrDefault((RetentionPolicy policy) => !policy.ReferenceDateType.HasValue || !Enum.IsDefined(typeof(RetentionDateBasis), policy.ReferenceDateType));
		if (invalidDatePolicy != null)
		{
			throw new Exception("The policy '" + invalidDatePolicy.Name + "' contains an invalid ReferenceDateType.");
		}
	}

	public void ResetOrder()
	{
		// List.Sort is not stable, so policies with equal Order may end up in either order.
		Sort((RetentionPolicy x, RetentionPolicy y) => x.Order.CompareTo(y.Order));
		for (int i = 0; i < Count; i++)
		{
			// Orders 5, 2, 9 are sorted to 2, 5, 9 and renumbered as 1, 2, 3.
			base[i].Order = i + 1;
		}
	}
}
