/*
 * Turns a FolderAccessRights flags value into localized text. The Full value gets its own text;
 * otherwise the Read, Write and Delete texts are joined with commas in that order.
 */
using System.Text;

internal static class FolderAccessFormatter
{
    /// <summary>
    /// True only when every bit of value is set in enum_, so a zero value always counts as
    /// included.
    /// </summary>
    public static bool Includes(FolderAccessRights enum_, FolderAccessRights value)
    {
        return ((enum_ & value) == value);
    }

    public static string Format(FolderAccessRights enum_)
    {
        // Exact equality, so Full combined with other bits falls through to the per-right list.
        if (enum_ == FolderAccessRights.Full) { return RalviRio.Common.SR.FolderAccessFull; }
        StringBuilder sb = new StringBuilder();
        if (Includes(enum_, FolderAccessRights.Read)) { sb.Append(RalviRio.Common.SR.FolderAccessRead); }
        if (Includes(enum_, FolderAccessRights.Write)) { AppendComma(sb); sb.Append(RalviRio.Common.SR.FolderAccessWrite); }
        if (Includes(enum_, FolderAccessRights.Delete)) { AppendComma(sb); sb.Append(RalviRio.Common.SR.FolderAccessDelete); }
        // Empty when none of the three rights is present.
        return sb.ToString();
    }

    private static void AppendComma(StringBuilder sb)
    {
        if (sb.Length > 0) { sb.Append(", "); }
    }

}
