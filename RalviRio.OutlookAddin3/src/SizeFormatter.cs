/// <summary>
/// Formats a byte count with the largest fitting unit up to TB, never below KB. Higher units first
/// divide in whole numbers, so 1,610,612,736 bytes becomes 1536, then 1.5, shown with 2 decimals as
/// 1.50 GB.
/// </summary>
internal static class SizeFormatter
{
    const long KB = 1024L;
    const long MB = KB * KB;
    const long GB = MB * KB;
    const long TB = GB * KB;

    public static string FormatSize(long size, int decimals)
    {
        string suffix;
        double formattedSize;
        if (size >= TB)
        {
            suffix = "TB";
            formattedSize = size / GB / (double)KB;
        }
        else if (size >= GB)
        {
            suffix = "GB";
            formattedSize = size / MB / (double)KB;
        }
        else if (size >= MB)
        {
            suffix = "MB";
            formattedSize = size / KB / (double)KB;
        }
        else
        {
            suffix = "KB";
            formattedSize = (double)size / KB;
        }

        return formattedSize.ToString("N" + decimals) + " " + suffix;
    }
}
