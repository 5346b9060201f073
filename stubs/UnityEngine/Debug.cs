// Stand-in for UnityEngine.Debug (Unity engine): log calls written to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object _message) { write(null, _message); }
        public static void LogWarning(object _message) { write("Warning: ", _message); }
        public static void LogError(object _message) { write("Error: ", _message); }
        public static void LogException(Exception _exception) { write("Exception: ", _exception); }
        /// <summary>
        /// The context is ignored here, whereas Unity uses it to point at the object in the editor.
        /// </summary>
        public static void LogException(Exception _exception, Object _context) { write("Exception: ", _exception); }

        static void write(string _prefix, object _message)
        {
            Console.Error.WriteLine(_prefix + (_message == null ? "Null" : _message.ToString()));
        }
    }
}
