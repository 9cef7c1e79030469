/*
 * An exception type that carries a second, nested exception beside the primary inner one, for an
 * error raised while a module load failure is being handled. The nested exception survives
 * serialization under its own key, and ToString prints the type, the message, the primary text and
 * the nested text, each between marker lines.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Security;

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders: {0} is the exception type, {1} the message, {2} the primary (inner)
        /// exception text and {3} the nested exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception _nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key "NestedException" must match the one written in GetObjectData, or
            // deserialization fails.
            this.NestedException = (Exception) info.GetValue("NestedException", typeof(Exception));
            // KeepAlive keeps this object reachable until the field is set.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The innerException becomes InnerException, the primary failure, while nestedException is
        /// kept apart. Either may be null, and ToString then prints an empty section.
        /// </summary>
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base class writes the standard Exception fields first. The nested exception is
            // then added under the key that the deserializing constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The setter lets the nested exception be replaced after construction. Whatever it holds
        /// at the time is what gets serialized and printed.
        /// </summary>
        public Exception NestedException
        {
            get
            {
                return this._nestedException;
            }
            set
            {
                this._nestedException = value;
            }
        }

        /// <summary>
        /// Null parts print as empty strings, so the output always has both start and end markers.
        /// </summary>
        public override string ToString()
        {
            string str;
            string str2;
            if (base.InnerException != null)
            {
                str = base.InnerException.ToString();
            }
            else
            {
                str = string.Empty;
            }
            if (this.NestedException != null)
            {
                str2 = this.NestedException.ToString();
            }
            else
            {
                str2 = string.Empty;
            }
            // This literal duplicates formatString, so both must change together.
            string str4 = string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", new object[] { base.GetType(), (base.Message != null) ? base.Message : string.Empty, (str != null) ? str : string.Empty, (str2 != null) ? str2 : string.Empty });
            GC.KeepAlive(this);
            return str4;
        }
    }
}
