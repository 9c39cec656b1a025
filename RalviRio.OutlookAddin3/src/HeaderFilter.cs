/*
 * Removes header fields that may reveal Bcc recipients from a raw header block, unless the caller
 * is an admin. The public overload picks the field names from the message flags. The internal
 * overload then walks the text line by line and drops each matching field together with its folded
 * continuation lines.
 */
using System;
using System.Collections.Generic;

internal sealed class HeaderFilter
{
    /// <summary>
    /// List of header fields which possibly contain the actual Bcc recipient information.
    /// </summary>
    public static readonly string[] HeaderFields = new[]
        {
            /* SMTP */
            "Envelope-To", "X-Envelope-To", "Delivered-To", "X-Delivered-To", "Original-To", "X-Original-To", "X-MDaemon-Deliver-To",
            "X-Rcpt-To", "X-MDRcpt-To", "X-Gm-Original-To", "X-Final-To"
        };

    /// <summary>
    /// List of header fields which Microsoft Exchange may write if the message had a Bcc recipient.
    /// </summary>
    public static readonly string[] BccFields = new[]
        {
            /* Microsoft Exchange */
            "Bcc", "x-ms-exchange-organization-bcc", "x-ms-exchange-crosspremises-bcc"
        };

    public static string FilterHeaderString(string headerString, bool isAdmin, MessageFlags messageFlags)
    {
        if (isAdmin)
            return headerString;

        // Outgoing messages lose only the delivery fields in HeaderFields, so their Bcc and
        // Exchange Bcc fields are kept; other messages also lose the BccFields entries.
        if (messageFlags.HasFlag(MessageFlags.Outgoing))
            return FilterHeaderString(headerString);
        return FilterHeaderString(headerString, BccFields);
    }

    internal static string FilterHeaderString(string headerString, params string[] additionalHeaderFields)
    {
        List<string> headerFieldsToFilter = new List<string>(HeaderFields);
        if (additionalHeaderFields != null && additionalHeaderFields.Length > 0)
        {
            headerFieldsToFilter.AddRange(additionalHeaderFields);
        }

        if (headerString == null)
            throw new ArgumentNullException(nameof(headerString));

        var accepted = new System.IO.StringWriter();
        var reader = new System.IO.StringReader(headerString);
        string line;
        bool reject = false;
        while ((line = reader.ReadLine()) != null)
        {
            // A line that is empty or does not start with a space or tab begins a new field and
            // resets reject. A line starting with whitespace keeps the previous decision, so a
            // folded value goes with its field.
            if (line.Length == 0 || (line[0] != ' ' && line[0] != '\t'))
            {
                /* first line of a header field */
                reject = false;
                foreach (string name in headerFieldsToFilter)
                {
                    // The name must match case-insensitively and be followed directly by a colon:
                    // "x-original-to: a" matches, while "X-Original-To-Foo:" and "Bcc :" do not.
                    if (line.Length > name.Length && line.StartsWith(name, StringComparison.OrdinalIgnoreCase) && line[name.Length] == ':')
                    {
                        reject = true;
                        break;
                    }
                }
            }

            if (!reject)
            {
                /* let this header field pass */
                accepted.WriteLine(line);
            }
        }
        return accepted.ToString();
    }
}
