/*
 * Converts a set of archive problem flags into localized message texts, one for each flag that is
 * set, in a fixed order.
 */
using System.Collections.Generic;
using RalviRio.Common.Types;

internal static class RetentionPolicyErrorTexts
{
	/// <summary>
	/// The iterator checks the flags only as the caller enumerates, and a zero value yields no
	/// texts. The order here puts NoArchiveStores before InvalidSearchCriteria.
	/// </summary>
	public static IEnumerable<string> GetTexts(ArchiveProblemFlags errors)
	{
		if (errors != 0)
		{
			if (EnumExtensions.IsSet(errors, ArchiveProblemFlags.ArchiveStoreDisabled))
			{
				yield return RetentionPolicyErrorsSR.ArchiveStoreDisabled;
			}
			if (EnumExtensions.IsSet(errors, ArchiveProblemFlags.ArchiveStoreError))
			{
				yield return RetentionPolicyErrorsSR.ArchiveStoreError;
			}
			if (EnumExtensions.IsSet(errors, ArchiveProblemFlags.ArchiveStoreNeedsUpgrade))
			{
				yield return RetentionPolicyErrorsSR.ArchiveStoreNeedsUpgrade;
			}
			if (EnumExtensions.IsSet(errors, ArchiveProblemFlags.ArchiveStoreWriteProtected))
			{
				yield return RetentionPolicyErrorsSR.ArchiveStoreWriteProtected;
			}
			if (EnumExtensions.IsSet(errors, ArchiveProblemFlags.IndexNeedsRebuild))
			{
				yield return RetentionPolicyErrorsSR.IndexNeedsRebuild;
			}
			if (EnumExtensions.IsSet(errors, ArchiveProblemFlags.NoArchiveStores))
			{
				yield return RetentionPolicyErrorsSR.NoArchiveStores;
			}
			if (EnumExtensions.IsSet(errors, ArchiveProblemFlags.InvalidSearchCriteria))
			{
				yield return RetentionPolicyErrorsSR.InvalidSearchCriteria;
			}
		}
	}
}
