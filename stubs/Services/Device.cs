// Stand-ins for native device plug-ins: the locale reader and the disk space reader.
using System;
using System.Globalization;
using System.IO;

public static class PreciseLocale
{
    // The system locale as language_REGION, e.g. "es_ES".
    public static string GetLanguageID() { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }
}

public static class i_disk
{
    public const int API_VERSION = 1;

    // Megabytes on the drive holding path: 0 available to this user, 1 free, 2 total.
    public static int info(string path, int selector)
    {
        var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
        long bytes = selector == 0 ? drive.AvailableFreeSpace : selector == 1 ? drive.TotalFreeSpace : drive.TotalSize;
        return (int)Math.Min(int.MaxValue, bytes / (1024 * 1024));
    }
}
