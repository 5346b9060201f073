using UnityEngine;

/// <summary>
/// Debug log helpers.
/// </summary>
public static class DebugExt
{
    //////////
    /// <summary>
    /// Logs a string.Format message prefixed with the real time since startup, e.g.
    /// "[12.345] scene 'menu' activating".
    /// </summary>
    public static void LogTime(string _format, params object[] _args)
    {
        Debug.Log(string.Format("[{0:0.000}] ", Time.realtimeSinceStartup) + string.Format(_format, _args));
    }
}
