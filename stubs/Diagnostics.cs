// Stand-in for the diagnostics library, which is not to be had: argument checks and an event
// log that writes its entries to standard error.
namespace Sage.Diagnostics
{
    using System;

    /// <summary>
    /// Kind of an event log entry.
    /// </summary>
    public enum MessageType
    {
        Error
    }

    /// <summary>
    /// Checks arguments.
    /// </summary>
    public static class ArgumentValidator
    {
        /// <summary>
        /// Throws ArgumentNullException when the value is null.
        /// </summary>
        public static void ValidateNonNullReference(object value, string name, string source)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name, string.Format("{0} needs {1}.", source, name));
            }
        }
    }

    /// <summary>
    /// Writes event log entries.
    /// </summary>
    public static class EventLogger
    {
        /// <summary>
        /// Writes one entry to standard error.
        /// </summary>
        public static void WriteMessage(string source, string message, MessageType type)
        {
            Console.Error.WriteLine("{0}: {1}: {2}", type, source, message);
        }
    }
}
