/*
 * Declares the COM-visible contracts that a host uses to build and drive an engine.
 * IFactoryFactory yields IFactory objects, each IFactory yields IEngine instances, and an engine
 * holds nodes that are addressed by integer handles and built from expression strings. The node
 * callbacks report a node handle, a NodeStatus, a client cookie, and a trigger handle and cookie.
 * Each bool that crosses the interop boundary is marshaled as a single byte.
 */
namespace Engine
{
	using System;
	using System.Collections;
    using System.Collections.Generic;
	using System.Runtime.InteropServices;

	public delegate void NodeCallback(int h, NodeStatus s, int client_cookie, int trigger_handle, int trigger_cookie);
	/// <summary>
	/// The U1 attribute marshals the bool as one byte rather than as the four-byte Win32 BOOL that
	/// interop uses by default.
	/// </summary>
	public delegate void BooleanCallback([MarshalAs(UnmanagedType.U1)] bool b);
	/// <summary>
	/// With IUnknown layout and a fixed Guid, native callers see the methods in declaration order,
	/// so inserting or reordering members shifts the slot of every method after the change.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("6F28C7A3-0A1A-11E0-9918-11F8E2A8C36C")]
	public interface IEngine : IDisposable
	{
		/// <summary>
		/// Each Add method places a node relative to the existing handle h, and its AndSet twin
		/// takes an extra valuespec string, the same kind of argument that SetValue accepts.
		/// </summary>
		int AddAfter(int h, string expr, int priority, int client_cookie);
		int AddAfterAndSet(int h, string expr, int priority, int client_cookie, string valuespec);
		int AddBefore(int h, string expr, int priority, int client_cookie);
		int AddBeforeAndSet(int h, string expr, int priority, int client_cookie, string valuespec);
		void MoveAfter(int h1, int h2, int client_cookie);
		void MoveBefore(int h1, int h2, int client_cookie);
		void Remove(int h, int client_cookie);
		void Update(int h, string expr, int priority, int client_cookie);
		void SetPriority(int h, int priority);
		int GetPriority(int h);
		void SetAutoCalc([MarshalAs(UnmanagedType.U1)] bool b);
		/// <summary>
		/// The return attribute marshals only the result; bool parameters need their own MarshalAs,
		/// as SetAutoCalc has.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)] 
		bool GetAutoCalc();
		void SetSynchronousCallbacks([MarshalAs(UnmanagedType.U1)] bool b);
		[return: MarshalAs(UnmanagedType.U1)]
		bool GetSynchronousCallbacks();
		int GetMessageQueueSize();
		/// <summary>
		/// Most value reads come in synchronous and Async pairs, and each returns a non-generic
		/// IDictionary.
		/// </summary>
		IDictionary GetValueSync(int h, int client_cookie);
		IDictionary GetValueAsync(int h, int client_cookie);
		IDictionary GetValueAfter(int h, string nm);
		IDictionary GetValueAfterAsync(int h, string nm);
		IDictionary GetValueAt(int h, string nm);
		IDictionary GetValueAtAsync(int h, string nm);
		IDictionary GetValueBefore(int h, string nm);
		IDictionary GetValueBeforeAsync(int h, string nm);
		IDictionary GetLastAvailable(string nm);
		IDictionary GetLastAvailableAsync(string nm);
		int IsBoundAt(int h, string nm);
		void SetValue(int h, string valuespec);
		void TreatAsReady(int h);
		void ProtectRegionValue(int h);
		[return: MarshalAs(UnmanagedType.U1)]
		bool IsRegionValueProtected(int h);
        int AddRegionAfter(int h, int client_cookie);
		int AddRegionBefore(int h, int client_cookie);
		int AddChild(int h, string expr, int priority, int client_cookie);
		int AddChildAndSet(int h, string expr, int priority, int client_cookie, string valuespec);
		void Adopt(int parent, int child, int client_cookie);
		void Replace(int h, string expr, int priority, int client_cookie);
		/// <summary>
		/// The children are passed as a non-generic ICollection, so the signature does not fix
		/// their element type.
		/// </summary>
		int AddAggregateAfter(int h, string parent, ICollection children, int priority, int client_cookie);
		int AddAggregateAfterAndSet(int h, string parent, ICollection children, int priority, int client_cookie, string valuespec);
		int AddAggregateBefore(int h, string parent, ICollection children, int priority, int client_cookie);
		int AddAggregateBeforeAndSet(int h, string parent, ICollection children, int priority, int client_cookie, string valuespec);
		IList      Children(int h);
		int        ChildCount(int h);
		int        Child(int h, int index);
		int        Parent(int h);
		IList      GetTopNodes();
		void	   PermitEventCallbacks(int h, [MarshalAs(UnmanagedType.U1)] bool bPermitted);
		[return: MarshalAs(UnmanagedType.U1)]
		bool       EventCallbacksPermitted(int h);
		void	   StopWorkers();
		void	   StartWorkers();
		void	   SetNumThreads(int numThreads);
		int        GetNumThreads();
		string     GetVersion();
		void       SetOption(string name, object value);
		object     GetOption(string name);
        void       SetOptions(Object[] options);
		void       AddNodeCallback(NodeCallback callback);
		/// <summary>
		/// Busy and up-to-date state is each exposed twice: as a BooleanCallback event for changes
		/// and as a property for polling.
		/// </summary>
		event BooleanCallback OnBusy;
		bool IsBusy { [return: MarshalAs(UnmanagedType.U1)] get; } 
		event BooleanCallback OnUpToDate;
		bool IsUpToDate { [return: MarshalAs(UnmanagedType.U1)] get; }
		void WaitUpToDate();
		void WaitUpToDateWithTimeout(int timeout);
		void LoadMplFileRec(string fileName);
		string GetMplModuleName(string fileName);
		IList GetDefined(int h);
		int GetDefinition(string nm, int h);
		IList GetDependencies(int h);
		IList GetDependents(string nm, int h);
		/// <summary>
		/// The two PeekValue overloads occupy two separate interface slots; the shorter one simply
		/// omits the XAML quoting flag.
		/// </summary>
		IDictionary PeekValue(int h, int client_cookie, [MarshalAs(UnmanagedType.U1)] bool bQuoteForXaml);
		IDictionary PeekValue(int h, int client_cookie);
		int RegisterComponent(IMathcadComponent component, int handle);
		int RegisterComponent(IMathcadComponent component);
		IMathcadComponent LookupComponent(int handle);
		IMathcadComponent UnregisterComponent(int handle);
		void RecalculateAll();
		void CalculateNow(int h);
	}

	/// <summary>
	/// With default numbering AUTO_EVAL_ON is 0 and AUTO_EVAL_OFF is 1, so reordering the members
	/// changes their values.
	/// </summary>
	public enum NodeType
	{
		AUTO_EVAL_ON,
		AUTO_EVAL_OFF
	};

	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("6F293CD4-0A1A-11E0-A6FD-11F8E2A8C36C")]
	public interface IEngineUnstable : IEngine
	{
		int GetNodeType(int h);
	}

    /// <summary>
    /// Engine variables the host sets and reads by name.
    /// </summary>
    public interface IBuiltin
    {
        object GetVariable(string name);
        void SetVariable(string name, object value);
        void UnsetVariable(string name);
    }

    /// <summary>
    /// IEnginePriv carries no COM attributes, and its Initialize has the same signature as
    /// IFactory.Initialize.
    /// </summary>
    public interface IEnginePriv : IEngine
	{
        void Initialize(string appData);
    }

	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("6F293CD5-0A1A-11E0-945F-11F8E2A8C36C")]
	public interface IMCEngine : IEngine
	{
		/// <summary>
		/// HWND__* is a raw native window pointer, so these members need an unsafe context to call.
		/// </summary>
		unsafe void AddNotify(HWND__* hwnd);
		unsafe void RemoveNotify(HWND__* hwnd);
		void StartNotify();
	}

	/// <summary>
	/// Default numbering runs from 0 to 10, which makes default(NodeStatus) NODE_INVALID. Node
	/// states and CALENDAR states share this one enum.
	/// </summary>
	public enum NodeStatus
	{
		NODE_INVALID,
		NODE_COMPUTING,
		NODE_NOT_COMPUTING,
		NODE_READY,
		NODE_TREATED_READY,
		NOTIFY,
		QUEUE_NOTIFY,
		CALENDAR_BUSY,
		CALENDAR_UP_TO_DATE,
		CALENDAR_ERROR,
		CALENDAR_UNMARKED
	};

	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("6F2963E4-0A1A-11E0-9644-11F8E2A8C36C")]
	public interface IFactory : IDisposable
	{
		void Initialize(string appData);
	    [return : MarshalAs(UnmanagedType.U1)]
		bool VerifyIntegrity();
	    int WorkerStackSize { get; set; }
	    IEngine NewEngine();
		ICollection GetEngines();
	}

    /// <summary>
    /// IFactoryFactory, unlike IFactory and IEngine, does not extend IDisposable.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6F2963E5-0A1A-11E0-8E40-11F8E2A8C36C")]
    public interface IFactoryFactory
    {
		void AppendPath(string path);
		IFactory NewFactory();
    }
}
