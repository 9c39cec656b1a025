/*
 * Cuts an address list string to a maximum length, 255 by default, and marks the cut with an
 * ellipsis.
 */
using System;

internal static class MailAddressHelper
{
    private const int MaxMailListLength = 255;

    public static string ShortenMailAddresses(string mailAddresses, int mailAddressesLength = MaxMailListLength)
    {
        if (mailAddresses == null)
        {
            throw new ArgumentNullException("mailAddresses");
        }
        if (mailAddresses.Length <= mailAddressesLength)
        {
            return mailAddresses;
        }
        // Example: 300 characters at the default limit give the first 255 plus the three dots, 258
        // in all.
        return mailAddresses.Substring(0, mailAddressesLength) + "...";
    }
}
