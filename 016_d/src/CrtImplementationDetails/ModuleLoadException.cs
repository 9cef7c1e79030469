/*
 * Exception type for a C++ module that fails to load; each constructor only passes a message, an
 * inner exception or serialization data to Exception.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Runtime;
    using System.Runtime.Serialization;

    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Fixed message text for a failure that occurs after the primary one.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}
