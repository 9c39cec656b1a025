using System;
using System.Collections.Generic;
using System.Linq;
using RalviRio.Common;

internal sealed class ExtensionNormalizer
{
    /// <summary>
    /// Splits a filter string into lowercase extensions, sorted.
    /// </summary>
    public static string[] NormalizeExtensions(string extensionsStr)
    {
        if (extensionsStr == null)
        {
            return new string[0];
        }

        var extensions = new List<string>();
        // Every separator and wildcard character is dropped, so "*.PDF; .doc" gives ["doc",
        // "pdf"]. Duplicates are kept.
        var splittedExtensions = extensionsStr.Split(new char[] { '*', '.', ' ', ',', ';', '"', '\'' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var e in splittedExtensions)
        {
            extensions.Add(e.ToLowerInvariant());
        }

        extensions.Sort(StringComparer.InvariantCulture);
        return extensions.ToArray();
    }

    /// <summary>
    /// This method performs an UI normalization of the extensions string.
    /// </summary>
    public static string NormalizeExtensionsForUI(string extensionsStr, bool indexPdfAttachments)
    {
        string[] extension = NormalizeExtensions(extensionsStr);

        // With PDF attachment indexing on, the "pdf" entry is replaced by a localised label. The
        // rest keep their sorted order.
        if (indexPdfAttachments && extension.Any())
        {
            var indexOf = ArrayExtensions.IndexOf(extension, "pdf");
            if (indexOf >= 0)
            {
                extension[indexOf] = SR.FilterPdfWithAttachment;
            }
        }

        return extension.Any() ? String.Join(" ", extension) : SR.FilterAttachmentsNone;
    }

    /// <summary>
    /// Add extensions even if it does not exist yet.
    /// </summary>
    public static string NormalizeAndAddIfMissing(string extensionsStr, string extensionsToAdd)
    {
        // A null base becomes " " plus the added list here, so null input needs no special case.
        extensionsStr += " " + extensionsToAdd;

        // A set, unlike NormalizeExtensions, so the result has no duplicates, e.g. "pdf doc" plus
        // "PDF txt" gives "doc pdf txt".
        var extensions = new HashSet<string>();
        var splittedExtensions = extensionsStr.Split(new char[] { '*', '.', ' ', ',', ';', '"', '\'' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var ext in splittedExtensions)
        {
            extensions.Add(ext.ToLowerInvariant());
        }

        var extensionsList = extensions.ToList();
        extensionsList.Sort(StringComparer.InvariantCulture);
        return string.Join(" ", extensionsList);
    }

    /// <summary>
    /// Indicate if the index file would change if we rebuild it with these filters.
    /// </summary>
    /// <param name="oldValue">The old value of FilterSettingKey</param>
    /// <param name="newValue">The new value of FilterSettingKey</param>
    /// <param name="indexPfdAttachmentsChanged">If true, indicates that the value of IndexPfdAttachmentsSettingsKey changed.</param>
    public static bool WouldIndicesChangeOnRebuild(string oldValue, string newValue, bool indexPfdAttachmentsChanged, IAdminApi service)
    {
        // If indexPdfAttachmentsDidChange == true, files would be different for sure.
        if (indexPfdAttachmentsChanged)
        {
            return true;
        }

        // If no real changes, no need to do more comparisons.
        if (oldValue == newValue)
        {
            return false;
        }

        // Normalize extensions to start the comparisons.
        var normalizeOldValues = NormalizeExtensions(oldValue);
        var oldValues = new HashSet<string>(normalizeOldValues);
        var normalizeNewValues = NormalizeExtensions(newValue);
        var newValues = new HashSet<string>(normalizeNewValues);

        // We want to manage attachments, not emails hence we prefix the old and new values with a dot.
        var allFilters = new HashSet<string>(oldValues.Select(x => "." + x));
        allFilters.UnionWith(newValues.Select(x => "." + x));
        if (allFilters.Count > 0)
        {
            var allFiltersArray = allFilters.ToArray();

            // We get the missing filters.
            var missingExtensions = service.ServerGetMissingFilters(allFiltersArray);

            // We remove the dot prefix and remove the missing extensions from both sets.
            foreach (var e in missingExtensions)
            {
                var extension = e.Substring(1);
                oldValues.Remove(extension);
                newValues.Remove(extension);
            }

            // As we now know that indexPdfAttachments hasn't changed, we just have to see if we have same extensions.
            return false == oldValues.SetEquals(newValues);
        }

        return false;
    }
}
