/*
 * Carries two failures: the primary one in InnerException and a second exception raised after it
 * in NestedException. ToString prints both in separate marked sections. Serialization writes the
 * nested exception under the key "NestedException", and the protected constructor reads it back.
 */
using System;
using System.Runtime.Serialization;

namespace CrtImplementationDetails
{
	[Serializable()]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// The placeholders are: {0} the runtime type, {1} the message, {2} the primary (inner)
		/// exception's text and {3} the nested exception's text.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception _nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Restores the value written under the same key in GetObjectData.
			NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}

		public Exception NestedException
		{
			get
			{
				return _nestedException;
			}
			set
			{
				_nestedException = value;
			}
		}

		/// <summary>
		/// Replaces the base text with formatString, so this exception's own stack trace is not
		/// printed.
		/// </summary>
		public override string ToString()
		{
			string innerExceptionString;
			if (InnerException != null)
			{
				innerExceptionString = InnerException.ToString();
			}
			else
			{
				innerExceptionString = string.Empty;
			}

			string nestedExceptionString;
			if (NestedException != null)
			{
				nestedExceptionString = NestedException.ToString();
			}
			else
			{
				nestedExceptionString = string.Empty;
			}

			// Null message, inner or nested exception become empty text, so the format always
			// receives four strings.
			object[] args = new object[4] { GetType(), (Message != null) ? Message : string.Empty, (innerExceptionString != null) ? innerExceptionString : string.Empty, (nestedExceptionString != null) ? nestedExceptionString : string.Empty };
			return string.Format(formatString, args);
		}

		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base call stores the message, the inner exception and the other standard fields
			// that base(info, context) reads back.
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}
	}
}
