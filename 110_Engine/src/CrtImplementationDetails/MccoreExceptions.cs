/*
 * Defines the exceptions raised when a C++ module fails to load, plus a variant that also carries
 * a second exception raised while the first was being handled. ModuleLoadExceptionHandlerException
 * keeps that second exception in NestedException. It writes it under the key "NestedException" in
 * GetObjectData and reads it back under the same key in its serialization constructor, so the two
 * must stay in step. Its ToString lays out the type, the message and both exceptions in marked
 * blocks.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
namespace CrtImplementationDetails
{
    [Serializable]
	internal class ModuleLoadException : System.Exception {
			protected ModuleLoadException
		(SerializationInfo info, StreamingContext context)
		: base(info, context) { }
		public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException) { }
		public ModuleLoadException(string message) : base(message) { }
		/// <summary>
		/// Fixed message text describing a later exception that followed the one that stopped the
		/// module loading; it ends with a newline.
		/// </summary>
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
    }
    [Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
			private System.Exception m_nestedException;
		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context) {
			NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
		}
		/// <summary>
		/// The nested exception goes into its own property, so InnerException keeps the primary
		/// cause.
		/// </summary>
		public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException) { NestedException = nestedException; }

	       public System.Exception NestedException {
		    get {
		       return m_nestedException;
		       
		     }
		    set {
		       m_nestedException = value;
		     } 
	    }
	    private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

			public override string ToString() {
		    // Slots for the four format placeholders: {0} is the type, {1} the message, {2} the
		    // primary exception text and {3} the nested exception text.
		    object [] tmp_0 = new object[4];
		    object innerText;
		    object nestedText;

		    // A missing inner or nested exception prints as an empty block between its start and
		    // end markers rather than failing.
		    if (InnerException != null) {
			   innerText = InnerException.ToString();
		    } else {
			   innerText = System.String.Empty;
		    }

		    if (NestedException != null) {
			   nestedText = NestedException.ToString();
		    } else {
			   nestedText = System.String.Empty;
		    }

		    tmp_0[0] = this.GetType();

		    if (Message != null) {
			   tmp_0[1] = Message;
		    } else {
			   tmp_0[1] = System.String.Empty;
		    }

		    if (innerText != null) {
			   tmp_0[2] = innerText;
		    } else {
			   tmp_0[2] = System.String.Empty;
		    }

		    if (nestedText != null) {
			   tmp_0[3] = nestedText;
		    } else {
			   tmp_0[3] = System.String.Empty;
		    }

		    string CA2 = System.String.Format(formatString, tmp_0);

			GC.KeepAlive(this);
		    return CA2;
    }

		[System.Security.SecurityCritical]
				public override void GetObjectData(SerializationInfo info, StreamingContext context)
				{
			// Base fields are written first so the standard exception data is kept; the nested
			// exception is then added under the key the serialization constructor reads.
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(System.Exception));
			GC.KeepAlive(this);
    }
  }

}
