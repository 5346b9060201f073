using System.IO;

/// <summary>
/// String helpers called as methods of the string.
/// </summary>
public static class StringExtensions
{
    //////////
    public static string format(this string _format, params object[] _args)
    {
        return string.Format(_format, _args);
    }

    //////////
    public static bool isNullOrEmpty(this string _string)
    {
        return string.IsNullOrEmpty(_string);
    }

    //////////
    /// <summary>
    /// Creates the folder that holds the file at this path, with any missing parents.
    /// </summary>
    public static void createDirectory(this string _filePath)
    {
        string directory = Path.GetDirectoryName(_filePath);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }
}
