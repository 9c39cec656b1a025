/*
 * Holds an ordered list of retention policies and moves it between JSON and a binary stream,
 * checks it for consistency, and renumbers its order values. Write and Read mirror each other: a
 * marker, an Int32 count, then each policy in list order, so changing one side means changing the
 * other. Clone round-trips through compact JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using z;

namespace RalviRio.Common.Types
{
	public sealed class RetentionPolicies : List<RetentionPolicy>
	{
		public RetentionPolicies Clone()
		{
			return FromJson(ToJson(false));
		}

		public void Write(BinaryWriter writer)
		{
			cn.kn.fmb(writer, StreamIdentifier);

			int count = Count;

			writer.Write(count);

			for (int i = 0; i < count; i++)
				this[i].kwq(writer);
		}

		public string ToJson(bool indented = false)
		{
			if (indented)
				return JsonConvert.SerializeObject(this, Formatting.Indented);

			return JsonConvert.SerializeObject(this, Formatting.None);
		}

		public static RetentionPolicies FromJson(string json)
		{
			return qu.hhz<RetentionPolicies>(json);
		}

		public static RetentionPolicies Read(BinaryReader reader)
		{
			RetentionPolicies policies = new RetentionPolicies();

			cn.kn.fmc(reader, StreamIdentifier);

			// The count is read once; a negative count adds no policies.
			for (int count = reader.ReadInt32(), i = 0; i < count; i++)
				policies.Add(RetentionPolicy.kwr(reader));

			return policies;
		}

		public static readonly string StreamIdentifier = af.afv.ogz(76229);

		public void Validate()
		{
			if (this.Any(p => string.IsNullOrWhiteSpace(p.Name)))
				throw new Exception(af.afv.ogz(75770));

			// Order values must be unique: two policies with Order 3 fail here.
			if (this.GroupBy(p => p.Order).Any(g => g.Count() > 1))
				throw new Exception(af.afv.ogz(75811));

			if (this.Any(p => p.Period <= 0 || p.Period > RetentionPolicy.kvt))
				throw new Exception(string.Format(af.afv.ogz(75892), RetentionPolicy.kvt));

			if (this.Any(p => !bk.jr.fdc<bd.xj>(p.PeriodInterval, bd.xj.jah, bd.xj.jad, bd.xj.jag, bd.xj.jai)))
				throw new Exception(af.afv.ogz(76001));

			if (this.Any(p => p.PeriodInterval == bd.xj.jai && p.Period > RetentionPolicy.kvu))
				throw new Exception(string.Format(af.afv.ogz(76106), RetentionPolicy.kvu));

			// A policy with null SearchCriteria passes this check.
			RetentionPolicy invalid = this.FirstOrDefault(p => !(p.SearchCriteria?.kyg() ?? true));

			if (invalid != null)
				throw new Exception(af.afv.ogz(76163) + invalid.Name + af.afv.ogz(76180));
		}

		public void Renumber()
		{
			// Orders 5, 2, 9 sort to 2, 5, 9 and become 1, 2, 3.
			Sort((x, y) => x.Order.CompareTo(y.Order));

			for (int i = 0; i < Count; i++)
				this[i].Order = i + 1;
		}
	}
}
