/*
 * Adds a FileInfo extension that returns the file's name without its extension.
 */
using System.IO;

/// <summary>
/// FileInfo helpers.
/// </summary>
public static class FileInfoExtensions
{
    //////////
    public static string nameWithoutExtension(this FileInfo _file)
    {
        // Only the last extension goes, so "a.b.txt" gives "a.b".
        return Path.GetFileNameWithoutExtension(_file.Name);
    }
}
