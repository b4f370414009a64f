// Stands in for the maker's ACL library (ACL.Logging): only the members the Square gateway program calls.
using System;
using System.Diagnostics;

namespace ACL.Logging
{
    public static class Log
    {
        /// <summary>Writes the error to the trace listeners.</summary>
        public static void Error(Exception ex) => Trace.TraceError(ex.ToString());
    }
}
