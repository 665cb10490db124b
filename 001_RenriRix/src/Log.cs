using System;
using System.Diagnostics;

namespace RenriRix
{
    /// <summary>Writes the client's log lines to the trace listeners the host has set up.</summary>
    public static class Log
    {
        public static void Info(string message) => Write("INFO", message);

        internal static void Write(string level, string message) => Trace.WriteLine($"{DateTime.Now:O} [{level}] {message}", "RenriRix");
    }
}
