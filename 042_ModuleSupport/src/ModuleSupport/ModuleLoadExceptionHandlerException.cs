/*
 * Extends the module load exception so it can carry a second exception raised while handling the
 * first. The nested exception is stored under the key "NestedException" when serialized and read
 * back under the same key when deserialized. ToString prints the type, the message and both
 * exceptions between marked sections.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace ModuleSupport
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// The four slots are the type, the message, the primary (inner) exception and the nested
		/// exception, in that order.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception nestedException;

		public Exception NestedException
		{
			get
			{
				return this.nestedException;
			}
			set
			{
				this.nestedException = value;
			}
		}

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Must use the same key that GetObjectData writes, or deserialization will not find
			// the value.
			this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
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
			Exception exception = this.NestedException;
			info.AddValue("NestedException", exception, typeof(Exception));
			GC.KeepAlive(this);
		}

		public override string ToString()
		{
			// A missing exception becomes an empty string, so its section still prints but stays
			// empty.
			string inner = base.InnerException != null ? base.InnerException.ToString() : string.Empty;
			string nested = this.NestedException != null ? this.NestedException.ToString() : string.Empty;
			object[] objArray = new object[4];
			objArray[0] = base.GetType();
			objArray[1] = base.Message ?? string.Empty;
			objArray[2] = inner ?? string.Empty;
			objArray[3] = nested ?? string.Empty;
			string result = string.Format(formatString, objArray);
			GC.KeepAlive(this);
			return result;
		}
	}
}
