/*
 * Wraps File.Exists so callers check for a file through one helper.
 */
using System.IO;

public class PathUtils
{
    public static bool IsFileExists(string strPath)
    {
        return File.Exists(strPath);
    }
}
