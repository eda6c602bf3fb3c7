/*
 * Exception type for errors while parsing command-line options, with the standard set of
 * constructors.
 */
using System;

namespace GurLoader.CommandLineOptions
{
    [Serializable]
    public class CommandLineParsingException : Exception
    {
        public CommandLineParsingException() { }
        public CommandLineParsingException(string message) : base(message) { }
        public CommandLineParsingException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// The protected serialization constructor lets the runtime rebuild the exception when it
        /// is deserialized.
        /// </summary>
        protected CommandLineParsingException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
