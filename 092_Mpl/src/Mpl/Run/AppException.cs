using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Mpl.Run {

[Serializable]
[ClassInterface (ClassInterfaceType.AutoDual)]
[Guid("7F1C7D54-0A1A-11E0-97F4-11F8E2A8C36C")]
public class AppException : ApplicationException {
    /// <summary>
    /// uint.MaxValue marks "no argument"; EfiMessage leaves the prefix out in that case.
    /// </summary>
    private uint m_argument;
    private uint m_handle;
    
    
    public AppException(string message)
		      : this(message, null, uint.MaxValue, 0) {}
    public AppException(string message, Exception inner)
		      : this(message, inner, uint.MaxValue, 0) {}
    public AppException(string message, uint argument)
		      : this(message, null, argument, 0) {}
    public AppException(Exception inner, uint handle)
		      : this(inner.Message, inner, uint.MaxValue, handle) {}
    public AppException(string message, Exception inner, uint handle)
		      : this(message, inner, uint.MaxValue, handle) {}
    public AppException(string message, uint argument, uint handle)
		      : this(message, null, argument, handle) {}
    /// <summary>
    /// Region and Tag are set after the handle is 0, so the handle ends up holding the region in
    /// the high 16 bits and the tag in the low 16 bits.
    /// </summary>
    public AppException(string message, Exception inner,
			uint argument, uint tag, uint regionID)
		      : this(message, inner, argument, 0)
      { Tag = tag; Region = regionID; }
   
    public AppException(string message, Exception inner,
			uint argument, uint handle) : base(message, inner)
    {
	m_argument = argument;
	m_handle = handle;
	// Every construction resets the stack depth counter, so building an exception also clears the
	// ProbeStack budget.
	RuntimeSupport.ResetStackDepth();
    }

    /* upper 16 bits */
    public uint	Region
      { get { return m_handle >> 16; } set { m_handle = (value << 16) + m_handle; } }
   
    /* lower 16 bits */
    public uint Tag
      { get { return m_handle & 0xffff; } set { m_handle = (m_handle & 0xffff0000) + value; } }
    
    /* combination gives unique 32-bit constant to identify this exception
       case (e.g. for localization of error messages */
    public uint Handle
      { get { return m_handle; } }
    
    public uint Argument
      { get { return m_argument; } }

    /// <summary>
    /// With an argument of 7 and message "x", this gives "7.x".
    /// </summary>
    public string EfiMessage {
	get {
	    if (m_argument == uint.MaxValue)
		return Message;
	    return String.Format("{0}.{1}", m_argument, Message);
	}
    }

    /// <summary>
    /// Both fields are stored as strings, yet the deserializing constructor reads them back as
    /// uint.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
        base.GetObjectData(info, context);
        info.AddValue("a", m_argument.ToString());
        info.AddValue("h", m_handle.ToString());
    }

    public static AppException asAppException(Exception exception) {
	// Returns the first AppException in the inner chain, so the outermost one wins; otherwise the
	// original is wrapped with handle 0.
	for (Exception e = exception; e != null; e = e.InnerException) {
	    AppException ae = e as AppException;
	    if (ae != null)
		return ae;
        }
	return new AppException (exception, 0);
    }

    private AppException(SerializationInfo info, StreamingContext context) : base(info, context) {
        m_argument = (uint)info.GetValue("a", typeof(uint));
        m_handle   = (uint)info.GetValue("h", typeof(uint));
    }

	/// <summary>
	/// Every Raise overload throws and never returns; the object return type lets calls sit in
	/// expression position.
	/// </summary>
	public static object Raise() {
		throw new AppException ("unknown mpl exception");
	}

	public static object Raise(object[] msgs, uint handle) {
	    // Null or empty input still raises, with the generic message "error".
	    if (msgs == null || msgs.Length == 0)
		return Raise("error", uint.MaxValue, handle);
	    if (msgs.Length == 1)
		return Raise(msgs[0].ToString(), uint.MaxValue, handle);
	    String msg = msgs[0].ToString();
	    // Joins the parts with tabs: {"a", 1, 2} gives "a\t1\t2".
	    for (int i = 1; i < msgs.Length; i++)
		msg = String.Format("{0}\t{1}", msg, msgs[i]);
	    return Raise(msg, uint.MaxValue, handle);
	}

	public static object Raise(object thing) {
		return Raise(Convert.ToString(thing));
	}

	public static object Raise(string message) {
		throw new AppException(message);
	}

	public static object Raise(string message, uint argument) {
		throw new AppException(message, argument);
	}

	public static object Raise(string message, uint argument, uint handle) {
		throw new AppException(message, argument, handle);
	}

	/// <summary>
	/// How severe a raised error is; each is raised as a plain AppException.
	/// </summary>
	public enum Fatal { singleRun, userError, systemIntegrity }

	public static object Raise(string message, Fatal fatal) {
		throw new AppException(message);
	}

	/// <summary>
	/// What an error is about; each is raised as a plain AppException.
	/// </summary>
	public enum APP_CODE { CODE_ARGUMENT, CODE_NO_HANDLING }

	public static object Raise(string message, APP_CODE code) {
		throw new AppException(message);
	}

	/// <summary>
	/// The first entry is the argument the error is reported at.
	/// </summary>
	public static object Raise(string message, uint[] arguments) {
		throw new AppException(message, arguments[0]);
	}

	public static object Raise(string message, Exception inner) {
		throw new AppException(message, inner);
	}

	public static object Raise(Exception inner, uint handle) {
		throw new AppException(inner, handle);
	}

	/* the remainder of the interface is not part of the model;
	 * i.e., code need not ever depend on what probing etc. is done.
	 */

	/* fatal errors */
	public static void FatalException(string message) {
		throw new AppException(message);
	}

	/* stack overflow (special case) */
	public static void StackOverflowException() {
		FatalException("stack overflow");
	}

	/*
	 * Probe used in compiled programs to detect stack overflow
	 */
	public static void ProbeStack() {
		// Each probe uses up one unit of depth and must be paired with RestoreStack on exit, or
		// the budget leaks.
		if (--RuntimeSupport.m_stack_depth < 0)
			FatalException("stack overflow");
	}

	public static void RestoreStack() {
		RuntimeSupport.m_stack_depth++;
	}
} /* end AppException */
} /* end namespace */
