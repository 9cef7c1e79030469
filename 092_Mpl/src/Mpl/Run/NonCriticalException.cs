using System;

namespace Mpl.Run
{
    /// <summary>
    /// Base class for non critical exceptions.
    /// </summary>
    public class NonCriticalException : ApplicationException
    {
        /// <summary>Default message </summary>
        public static readonly string Default = "Default";
        /// <summary>
        /// These strings are the message texts themselves, passed to the constructor rather than
        /// looked up.
        /// </summary>
        public static readonly string Unexpected = "Unexpected";
        public static readonly string ArgumentIsNull = "ArgumentIsNull";

        /// <summary>
        /// Intitialize an instance with the default message.
        /// </summary>
        public NonCriticalException() : base(Default)
        {
        }

        /// <summary>
        /// Intitialize an instance with a custom message.
        /// </summary>
        public NonCriticalException(string message) : base(message)
        {
        }
    }
}
