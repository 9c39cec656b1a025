/*
 * Runs a directory sync through the admin service and reports, as an information message, how many
 * entries were added, modified and deleted. It also builds a user principal name from environment
 * variables.
 */
using System;
using System.Text;
using RalviRio.Common;
using RalviRio.Core;

internal static class DirectorySynchronizer
{
    public static void Synchronize(IAdminApi service)
    {
        UserInfo2[] changes = service.DirectorySync(false);

        int added = 0, modified = 0, deleted = 0;

        foreach (UserInfo2 entry in changes)
        {
            // Entries whose State is none of these three kinds are not counted.
            switch (entry.State)
            {
                case ChangeKind.Added:
                    added++;
                    break;

                case ChangeKind.Modified:
                    modified++;
                    break;

                case ChangeKind.Deleted:
                    deleted++;
                    break;
            }
        }

        // Only nonzero counts are appended, each after a space, so a sync with no changes reports
        // just the success text.
        StringBuilder sb = new StringBuilder(SR.DirectorySyncSuccessful);

        if (added != 0)
        {
            sb.Append(' ');
            sb.Append(SR.DirectorySyncAdded(added));
        }

        if (modified != 0)
        {
            sb.Append(' ');
            sb.Append(SR.DirectorySyncModified(modified));
        }

        if (deleted != 0)
        {
            sb.Append(' ');
            sb.Append(SR.DirectorySyncDeleted(deleted));
        }

        MessageList.Current.Information(sb.ToString(), false);
    }

    public static string DetectUserPrincipalName()
    {
        string username = StringUtil.Normalize(Environment.GetEnvironmentVariable("USERNAME"));
        string dom = StringUtil.Normalize(Environment.GetEnvironmentVariable("USERDNSDOMAIN"));
        if (username != null && dom != null)
        {
            // Both parts are lowercased and joined with @; if either normalized value is null, the
            // method returns null.
            return username.ToLowerInvariant() + "@" + dom.ToLowerInvariant();
        }
        return null;
    }
}
