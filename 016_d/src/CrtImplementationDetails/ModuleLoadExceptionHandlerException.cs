/*
 * Extends the module load exception with a second, nested exception kept alongside the inner one,
 * and carries it through serialization and into ToString. The deserializing constructor and
 * GetObjectData use the same key, "NestedException", so a serialization round trip restores the
 * property.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Runtime;
    using System.Runtime.Serialization;
    using System.Security;

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        private Exception m_nestedException;
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.NestedException = (Exception) info.GetValue("NestedException", typeof(Exception));
            // GC.KeepAlive keeps this instance reachable until the method ends; GetObjectData and
            // ToString close with the same call.
            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
            GC.KeepAlive(this);
        }

        public override string ToString()
        {
            // A null inner or nested exception becomes an empty string, so the format still fills
            // all four slots: type, message, primary text and nested text.
            object[] args = new object[] { base.GetType(), this.Message, (base.InnerException == null) ? string.Empty : base.InnerException.ToString(), (this.NestedException == null) ? string.Empty : this.NestedException.ToString() };
            // A null provider means the current culture formats the arguments.
            string result = string.Format(null, formatString, args);
            GC.KeepAlive(this);
            return result;
        }

        public Exception NestedException
        {
            get
            {
                return this.m_nestedException;
            }
            set
            {
                this.m_nestedException = value;
            }
        }
    }
}
