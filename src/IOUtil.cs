/*
 * Path helpers shared by the asset, bundle and localization code.
 */
using System.IO;

public static class IOUtil
{
    /// <summary>
    /// Joins path parts with '/', the separator that bundle URLs and asset paths use on every
    /// platform; for example ("Animations", "Full/knight") gives "Animations/Full/knight".
    /// </summary>
    public static string PathCombine(params string[] parts)
    {
        return Path.Combine(parts).Replace('\\', '/');
    }
}
