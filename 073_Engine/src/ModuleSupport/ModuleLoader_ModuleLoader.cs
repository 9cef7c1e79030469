/*
 * Defines failures of module loading and the cleanup run when the module is torn down.
 * ModuleLoadExceptionHandlerException carries a second exception raised while the first was being
 * handled and serializes it under "NestedException". ModuleUninitializer is a single stack of
 * EventHandlers that AddHandler fills under a lock. The constructor subscribes it to both
 * DomainUnload and ProcessExit, and on either event it runs the handlers under the same lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace ModuleSupport
{
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public ModuleLoadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public ModuleLoadException(string message)
			: base(message)
		{
		}
	}
}

namespace ModuleSupport
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// {0} is the exception's type, {1} its message, {2} the inner (primary) exception and {3}
		/// the nested one.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception m_nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			string name = "NestedException";
			// The key must match the one GetObjectData writes, or the nested exception is lost on
			// a round trip.
			NestedException = (Exception)info.GetValue(name, typeof(Exception));
			GC.KeepAlive(this);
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
				return m_nestedException;
			}
			set
			{
				m_nestedException = value;
			}
		}

		public override string ToString()
		{
			// A null message, inner exception or nested exception appears as an empty string in
			// the report.
			string text3;
			if (InnerException != null)
			{
				text3 = InnerException.ToString();
			}
			else
			{
				string empty = string.Empty;
				text3 = empty;
			}
			string text4;
			if (NestedException != null)
			{
				text4 = NestedException.ToString();
			}
			else
			{
				string empty2 = string.Empty;
				text4 = empty2;
			}
			object[] obj = new object[4]
			{
				GetType(),
				null,
				null,
				null
			};
			string text;
			if (Message != null)
			{
				text = Message;
			}
			else
			{
				string empty3 = string.Empty;
				text = empty3;
			}
			obj[1] = text;
			string text2;
			if (text3 != null)
			{
				text2 = text3;
			}
			else
			{
				string empty4 = string.Empty;
				text2 = empty4;
			}
			obj[2] = text2;
			string text5;
			if (text4 != null)
			{
				text5 = text4;
			}
			else
			{
				string empty5 = string.Empty;
				text5 = empty5;
			}
			obj[3] = text5;
			string result = string.Format(formatString, obj);
			GC.KeepAlive(this);
			return result;
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			string name = "NestedException";
			info.AddValue(name, NestedException, typeof(Exception));
			GC.KeepAlive(this);
		}
	}
}

namespace ModuleSupport
{
	internal class ModuleUninitializer : Stack
	{
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				// The lockTaken overload lets the finally exit the monitor only when it was
				// actually entered.
				Monitor.Enter(@lock, ref lockTaken);
				// The handler is prepared now so that it can run inside the constrained region
				// during unload.
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler value = SingletonDomainUnload;
			// The same handler is attached to both events, and nothing pops the stack, so if both
			// events fire, every registered handler runs twice.
			AppDomain.CurrentDomain.DomainUnload += value;
			AppDomain.CurrentDomain.ProcessExit += value;
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				// A Stack enumerates newest first, so handlers run in reverse order of
				// registration; one that throws stops the rest, because nothing here catches it.
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						((EventHandler)enumerator.Current).Invoke(source, arguments);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}
	}
}
