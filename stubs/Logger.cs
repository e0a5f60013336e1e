// Replacement of the maker's Encore.Logger library, which cannot be had here.
using System;
using System.IO;

namespace Encore.Logger
{
    /// <summary>
    /// Appends one line per call (time, level, type name, message, exception message) to Encore.log in
    /// the working folder.
    /// </summary>
    public static class Log
    {
        private const string LOG_FILE = "Encore.log";

        public static void LogDebug(string message, Type type)
        {
            Write("DEBUG", message, null, type);
        }

        public static void LogError(string message, Type type)
        {
            Write("ERROR", message, null, type);
        }

        public static void LogError(string message, Exception exception, Type type)
        {
            Write("ERROR", message, exception, type);
        }

        private static void Write(string level, string message, Exception exception, Type type)
        {
            string line = string.Join("\t", DateTime.Now.ToString("o"), level, type.FullName,
                message, exception == null ? string.Empty : exception.Message);
            File.AppendAllText(LOG_FILE, line + Environment.NewLine);
        }
    }
}
