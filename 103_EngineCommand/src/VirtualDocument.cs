using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Xml.XPath;

using Engine;
using Engine.Misc;

namespace Engine.Command
{
	/// <summary>
	/// Class for emulating a mathcad worksheet in batch
	/// </summary>
	public class VirtualDocument : IDocument
	{   
		/// <summary>
		/// The name used when the document is built without a filename.
		/// </summary>
		static String s_DefaultFilename = "Untitled";
		/// <summary>
		/// A shared counter incremented by each GenerateName call, so every document and every
		/// RenewAs gets a fresh id.
		/// </summary>
		static int s_IdCount = 0;
		
		static int s_DefaultWorkerThreads = 1;
		
		System.Collections.Hashtable m_EngineHandleTable = new System.Collections.Hashtable();
		System.Collections.Hashtable m_AliasTable = new System.Collections.Hashtable();

		/// <summary>
		/// The current user position in the active scope.  An int from 0 to ActiveSize.  If n < ActiveSize, 
		/// the cursor is at the nth region in the active scope.  If n == ActiveSize, the cursor is at the end.  
		/// (We don't allow a cursor marker after the last region.)
		/// </summary>
		private int m_Cursor;
        /// <summary>
        /// A timeout value indeicats how long until the region waithandle will be reset.
        /// </summary>
        private int m_DisplayValueTimeout = 1000; // default 1000 milliseconds

		/// <summary>
		/// The underlying MathcadEngine object, which is responsible for requests and their interdependencies.
		/// </summary>
		IEngine m_Engine;

		/// <summary>
		/// A mailbox for passing messages back from the engine we're managing.
		/// </summary>
		EngMailbox m_Mailbox = new EngMailbox();

		/// <summary>
		/// The thread that receives asynchronous mailbox messages from the engine. 
		/// </summary>
		Thread m_MailboxChecker;
		
		/// <summary>
		/// The engine handle for the region we use to import the units.
		/// </summary>
		int m_ImportHandle;
		
		/// <summary>
		/// The unit system as selected by SetDefaultUnitSystem.
		/// </summary>
		UnitSystem m_UnitSystem = s_DefaultUnitSystem;
		public UnitSystem UnitSystem { get { return m_UnitSystem; } }
		
		/// <summary>
		/// The import request (which can be changed .)
		/// </summary>
		string m_ImportRequest = s_DefaultImportRequest;

		private int m_Id;
		private String m_Name;
		private VirtualEditor m_Supervisor;
		private bool m_UsingWorkers;

		/// <summary>
		/// Each document uses the engine's started-node callback to know when the engine has begun
		/// to evaluate a request.  We must control access to shared data while the engine works.
		/// </summary>
		object m_DocumentLock = new Object();
		object m_StartStopLock = new Object();

		/// <summary>
		/// The root mirrors the engine's top-level nodes. The cursor scope starts at the root and
		/// only changes through GoTo, MoveNear and AddRequestChild.
		/// </summary>
		private IRegion m_RootRegion;
		private IRegion m_RegionContainingCursor;

		/// <summary>
		/// Return the underlying engine's version.
		/// </summary>
		/// <returns>Returns the engine version as a string.</returns>
		public string GetEngineVersion()
		{
			if (m_Engine != null)
			{
				return m_Engine.GetVersion();
			}
			else
			{
				return "unknown";
			}
		}

		/// <summary>
		/// Add an imperative Mathcad component to the engine.
		/// </summary>
		/// <param name="IMathcadComponent">The component an Mathcad component object.</param>
		/// <returns>the engine's handle for the newly-registered component</returns>
		public int RegisterComponent(IMathcadComponent component)
		{
			return m_Engine.RegisterComponent(component);
		}
		
		/// <summary>
		/// Add an imperative Mathcad component to the engine, using a specific handle.
		/// </summary>
		/// <param name="IMathcadComponent">The component an Mathcad component object.</param>
		/// <returns>component handle to associate with the component.</returns>
		public int RegisterComponent(IMathcadComponent component, int handle)
		{
			return m_Engine.RegisterComponent(component, handle);
		}
		
		/// <summary>
		/// Find an imperative Mathcad component for CallComponentFunction requests.
		/// </summary>
		/// <param name="handle">The component handle to associate with the component.</param>
		/// <returns>the component, or null if not found.</returns>
		public IMathcadComponent LookupComponent(int handle)
		{
			return m_Engine.LookupComponent(handle);
		}
		
		/// <summary>
		/// Remove an imperative Mathcad component from the engine
		/// </summary>
		/// <result>the removed component, or null if not found.</result>
		public IMathcadComponent UnregisterComponent(int handle)
		{
			return m_Engine.UnregisterComponent(handle);
		}

		/// <summary>
		/// Register a region so that we can match an engine handle to a region
		/// </summary>
		/// <param name="engine_handle">Engine's handle for the region (an integer)</param>
		/// <param name="region">The object representing the region</param>
		public void RegisterRegion(int engine_handle, IRegion region)
		{
			m_EngineHandleTable[engine_handle] = region;
		}
		public void UnregisterRegion(IRegion region)
		{
			int engine_handle = region.GetEngineHandle();
			m_EngineHandleTable.Remove(engine_handle);
			UnregisterUserAlias(region);
		}

		public IRegion LookupUserAlias(string @alias)
		{
			if (m_AliasTable.Contains(@alias))
			{
				return m_AliasTable[@alias] as IRegion;
			}
			else
			{
				return null;
			}
		}
		public void RegisterUserAlias(string @alias, IRegion region)
		{
			// The alias "anonymous" is reserved: it clears the region's alias instead of
			// registering one.
			if (@alias == "anonymous")
			{
				UnregisterUserAlias(region);
			}
			else if (m_AliasTable.Contains(@alias))
			{
				// Re-registering the same alias for the same region is a no-op. Only a clash with
				// another region throws.
				if (m_AliasTable[@alias] != region)
				{
					throw new Exception(string.Format(
						"The user alias {0} is already assigned (to a different region).", @alias));
				}
			}
			else
			{
				// Any previous alias held by this region is dropped first, so a region maps from
				// at most one alias.
				UnregisterUserAlias(region);
				m_AliasTable[@alias] = region;
			}
		}
		public void UnregisterUserAlias(IRegion region)
		{
			string @alias = region.GetUserAlias();
			// The alias is removed only if it still points at this region, so a stale alias never
			// removes another region's entry.
			if (@alias != null && m_AliasTable.Contains(@alias) && m_AliasTable[@alias] == region)
			{
				m_AliasTable.Remove(@alias);
			}
		}

		/// <summary>
		/// Return the IRegion that is attached to the given engine handle.
		/// </summary>
		/// <param name="engine_handle">The engine's handle for a region that we recorded.</param>
		/// <returns>The IRegion corresponding to the engine handle, or null if there wasn't one or the engine got a handle of -1 (reserved).</returns>
		public IRegion ToRegion(int engine_handle)
		{
			if (m_EngineHandleTable.Contains(engine_handle))
			{
				return (IRegion)m_EngineHandleTable[engine_handle];
			}
			else
			{
				return null;
			}
		}

		private void SyncChildList(int parent_handle)
		{
			IRegion parent;
			ICollection engine_children;
			if (parent_handle == -1)
			{
				parent = m_RootRegion;
				engine_children = m_Engine.GetTopNodes();
			}
			else
			{
				parent = ToRegion(parent_handle);
				engine_children = m_Engine.Children(parent_handle);
			}

			List<IRegion> children = new List<IRegion>();
			foreach (int engine_child in engine_children)
			{
				IRegion child = ToRegion(engine_child);
				// Engine children with no registered region are skipped, such as the import region
				// or temporary requests.
				if (child != null)
				{
					children.Add(child);
				}
			}

			parent.SetChildren(children);
		}

		/// <summary>
		/// Find the parent and index of an existing region within its parent's list of children.
		/// </summary>
		public bool FindRegion(int engine_handle, ref IRegion parent, ref int position)
		{
			int parent_handle = m_Engine.Parent(engine_handle);
			// A parent handle of -1 means the top level, which is mirrored by m_RootRegion.
			parent = (parent_handle == -1) ?
				m_RootRegion : ToRegion(parent_handle);

			List<IRegion> scope = parent.GetChildren();
			int i = 0;
			foreach (IRegion child in scope)
			{
				if (child.GetEngineHandle() == engine_handle)
				{
					position = i;
					return true;
				}
				++i;
			}

			return false;
		}

		private static System.Threading.EventWaitHandle[] waitHandleArray(List<IRegion> rsl)
		{
			System.Threading.EventWaitHandle[] ewha = new System.Threading.EventWaitHandle[rsl.Count];
			int i = 0;
			foreach (IRegion r in rsl)
			{
				ewha[i++] = r.GetWaitHandle();
			}
			return ewha;
		}

		/// <summary>
		/// Enable or disable invocation of node-event callbacks from worker threads instead of
		/// the master notification thread that is started by EngMailbox.InitMailbox.
		/// </summary>
		public void SetSynchronousCallbacks(bool enabled)
		{
			m_Engine.SetSynchronousCallbacks(enabled);
		}
		
		/// <summary>
		/// Query whether node-event callbacks are synchronous (see SetSynchronousCallbacks).
		/// </summary>
		public bool GetSynchronousCallbacks()
		{
			return m_Engine.GetSynchronousCallbacks();
		}
		
		/// <summary>
		/// Query the number of asynchronous events waiting in the message queue.  Always 0 if the
		/// callbacks are synchronous.
		/// </summary>
		public int GetMessageQueueSize()
		{
			return m_Engine.GetMessageQueueSize();
		}

		/// <summary>
		/// Query the cursor.  The cursor is a non-negative integer in the active scope.
		/// </summary>
		public int Cursor
		{
			get { return m_Cursor; }
		}

		/// <summary>
		/// Calculate the active size, which is the size of the current region.
		/// </summary>
		public int ActiveSize
		{
			get { return m_RegionContainingCursor.GetSize(); }
		}

		/// <summary>
		/// Query the active list of regions (part of the internal database that we mirror).
		/// </summary>
		public List<IRegion> ActiveRegions
		{
			get { return m_RegionContainingCursor.GetChildren(); }
		}
		
		/// <summary>
		/// Query the name of this document
		/// </summary>
		public string Name
		{
			get { return m_Name; }
		}
        
        /// <summary>
        /// Get/Set the display value timeout, the time until the region waithandle will be reset.
        /// </summary>
        public int DisplayValueTimeout
        {
            get { return m_DisplayValueTimeout; }
            set { m_DisplayValueTimeout = value; }
        }
		
		/// <summary>
		/// Query the import request
		/// </summary>
        public string ImportRequest
		{
            get { return m_ImportRequest; }
            set { UpdateImportRequest(value); }
        }

		/// <summary>
		/// Get/Set the number of worker threads that new virtual documents use.
		/// </summary>
		public static int DefaultWorkerThreads
		{
			get { return s_DefaultWorkerThreads; }
			set { s_DefaultWorkerThreads = value; }
		}

        /// <summary>
        /// build an unnamed virtual document
        /// </summary>
        public VirtualDocument(VirtualEditor supervisor, string assembly_path, string app_data)
            : this(null, supervisor, assembly_path, app_data)
        {
        }

        /// <summary>
        /// build a virtual document
        /// </summary>
        public VirtualDocument(string filename, VirtualEditor supervisor, string assembly_path, string app_data)
        {
            m_Supervisor = supervisor;
            GenerateName(filename);

			m_Engine = CommandUtils.NewEngine(assembly_path, app_data);
			// Callbacks are switched to synchronous mode before the first request and before the
			// node callback is attached.
			m_Engine.SetSynchronousCallbacks(true);
			m_Engine.SetOption("disable_user_efis", CommandKernel.DisableUserEfisByDefault);
			if (CommandKernel.SymbolicEngine != null)
			{
				m_Engine.SetOption("symbolic_engine", CommandKernel.SymbolicEngine);
			}
            m_Engine.SetNumThreads(s_DefaultWorkerThreads);
            // The import region is created first, at the front of the engine's top level. Every
            // user region is added after it, and EngineHandle(-1) refers to it.
            m_ImportHandle = m_Engine.AddAfter(0, m_ImportRequest, 0, 0);

            // The engine callback only queues messages into the mailbox. The checker thread
            // delivers them to OnNodeEvent, so engine threads never take the document lock
            // directly.
            m_Engine.AddNodeCallback(new NodeCallback(m_Mailbox.PutMessage));
            StartCheckingMailbox();

            m_RootRegion = new ToplevelRegion(this);
            m_RegionContainingCursor = m_RootRegion;
        }

        private void GenerateName(string filename)
        {
            m_Id = ++s_IdCount;
            m_Name = (filename != null) ? filename : s_DefaultFilename;
        }

        public void RenewAs(string filename)
        {
            StopWorkers();
            DeleteAllRequests(true);
            GenerateName(filename);
            StartWorkers();
        }

        ~VirtualDocument()
        {
        }

        public void Unload()
        {
         if (m_Engine != null) {
            m_Engine.Dispose();
         }
            // The engine is nulled before the mailbox is stopped, so ResetUnitSystemDetails does
            // nothing if it is reached afterwards.
            m_Engine = null;

            StopCheckingMailbox();

            if (m_RootRegion != null) { m_RootRegion.Unload(); m_RootRegion = null; }
        }

		// invoked when a node event occurs
		/// <summary>
		/// Besides providing input regions, a document sets up local callbacks to receive requests
		/// that have been released our-of-sequence.  NodeEvent handles these messages.
		/// </summary>
        void OnNodeEvent(int nodeHandle, NodeStatus status, int client_cookie, int trigger_handle, int trigger_cookie)
        {
			// Callbacks arrive on the mailbox thread, so the handle table and the wait handles are
			// touched under the same lock that the editing methods take.
			lock (m_DocumentLock)
			{
				if (m_Supervisor.TraceCallbacks && m_Supervisor.Verbose)
					Console.WriteLine("NodeEvent handle {0} status {1}: cc={2} th={3} tc={4}",
						nodeHandle, status, client_cookie, trigger_handle, trigger_cookie);

				// Only NOTIFY sets a region's wait handle, and only QUEUE_NOTIFY resets it. Every
				// other status is dropped, so waiters are released only when the engine reports a
				// finished evaluation.
				if (status != NodeStatus.NOTIFY && status != NodeStatus.QUEUE_NOTIFY)
				{
					if (m_Supervisor.TraceCallbacks)
						Console.WriteLine("NodeEvent handle {0} status {1}: Ignoring uninteresting status.", nodeHandle, status);
					return;
				}

				IRegion reg = ToRegion(nodeHandle);
				// An event can arrive for a handle that was already unregistered, or was never
				// registered, such as the import region or a temporary request. Such an event is
				// ignored.
				if (reg == null)
				{
					if (m_Supervisor.TraceCallbacks)
						Console.WriteLine("NodeEvent handle {0} status {1}: MISSING FROM TABLE.", nodeHandle, status);
					return;
				}

				if (status == NodeStatus.NOTIFY)
				{
					if (m_Supervisor.TraceCallbacks)
						Console.WriteLine("NodeEvent handle {0} status {1}: Waithandle being SET.", nodeHandle, status);
					reg.GetWaitHandle().Set();
				}
				else
				{
					if (m_Supervisor.TraceCallbacks)
						Console.WriteLine("NodeEvent handle {0} status {1}: Waithandle being RESET.", nodeHandle, status);
					reg.GetWaitHandle().Reset();
				}
			}
        }

		/// <summary>
		/// Go to a specified position in the active scope.
		/// </summary>
		/// <param name="n">The position relative to the start of the active scope.</param>
		/// <returns>true on success, false on a syntax error.</returns>
		public bool GoTo(int n)
		{
			lock (m_DocumentLock)
			{
				if (0 <= n && n <= ActiveSize)
				{
					m_Cursor = n;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		
		/// <summary>
		/// Go to a specified position by name.
		/// </summary>
		/// <param name="n">The position is specified relative to the global scope.</param>
		/// <returns>true on success, false on a syntax error.</returns>
		public bool GoTo(string user_alias)
		{
			IRegion where = m_Supervisor.CurrentDocument.LookupUserAlias(user_alias);
			if (where == null) return false;
			return GoTo(where);
		}
		/// <summary>
		/// Go to a specified position by reference.
		/// </summary>
		/// <param name="n">The position is specified relative to the global scope.</param>
		/// <returns>true on success, false on a syntax error.</returns>
		public bool GoTo(IRegion where)
		{
			lock (m_DocumentLock)
			{
				IRegion parent = where.GetParent();
				if (parent == null) return false;
				int position = parent.GetChildren().IndexOf(where);
				if (position < 0) return false;
				m_RegionContainingCursor = parent;
				m_Cursor = position;
				return true;
			}
		}

		/// <summary>
		/// Go up to the containing scope
		/// </summary>
		/// <returns>true on success, false on a syntax error or other objection.</returns>
		public bool GoUp()
		{
			return GoUp(1);
		}

		/// <summary>
		/// Go up through multiple containing scopes.  
		/// </summary>
		/// <param name="n">The number of scopes to climb.</param>
		/// <returns>true on success, false if the number of scopes is not implemented or some other condition..</returns>
		public bool GoUp(int n)
		{
			lock (m_DocumentLock)
			{
				if (n < 0) return false;
				if (n == 0) return true;

				IRegion parent = m_RegionContainingCursor;
				// One level is consumed by the GoTo below, which moves into parent's own scope. So
				// GoUp(1) keeps parent as the current container and makes its parent the active
				// scope.
				--n;
				for (int i = 0; i < n; ++i)
				{
					parent = parent.GetParent();
					if (parent == null) return false;
				}

				return GoTo(parent);
			}
		}

		/// <summary>
		/// Go down one level into a sub-region.  This makes the new scope the active scope, and also moves the cursor.
		/// </summary>
		/// <returns>true on success, false on a syntax error or other objection.</returns>
		public bool GoChild()
		{
			return GoChild(0);
		}

		/// <summary>
		/// Go down one level into the nth sub-region.  This makes the new scope the active scope, and also moves the cursor.
		/// </summary>
		/// <param name="n">The selected region's position within the active scope.</param>
		/// <returns>true on success, false on a syntax error, other objection, or indexing problem for n.</returns>
		public bool GoChild(int n)
		{
			lock (m_DocumentLock)
			{
				// GoChild needs a real region under the cursor. The index n is not range-checked,
				// so an out-of-range n throws ArgumentOutOfRangeException.
				if (m_Cursor < 0 || m_Cursor >= ActiveSize)
				{
					throw new RequestFailure("The cursor is not at a region, so there is no child to visit.");
				}
				IList<IRegion> scope = ActiveRegions[m_Cursor].GetChildren();
				if (scope.Count == 0)
				{
					throw new RequestFailure("There are no children of the current region.");
				}

				return GoTo(scope[n]);
			}
		}

		/// <summary>
		/// Move the cursor down one region.
		/// </summary>
		/// <returns>true on success, false on a syntax error or other objection.</returns>
		public bool GoBack()
		{
			return GoBack(1);
		}

		/// <summary>
		/// Move the cursor down n region.
		/// </summary>
		/// <param name="n">The step arg.</param>
		/// <returns>true on success, false on a syntax error, other objection, or if the cursor is moved to a negative position.</returns>
		public bool GoBack(int n)
		{
			return GoTo(m_Cursor - n);
		}

		/// <summary>
		/// Move the cursor up one region.
		/// </summary>
		/// <returns>true on success, false on a syntax error or other objection.</returns>
		public bool GoNext()
		{
			return GoNext(1);
		}

		/// <summary>
		/// Move the cursor up n regions.
		/// </summary>
		/// <returns>true on success, false on a syntax error or other objection or if the cursor is moved to a position greater than ActiveSize.</returns>
		public bool GoNext(int n)
		{
			return GoTo(m_Cursor + n);
		}

		/// <summary>
		/// Query if this virtual document is using worker threads
		/// </summary>
		public bool UsingWorkers 
        { 
            get { return m_UsingWorkers; }
        }

		/// <summary>
		/// Query the engine handle for the region under the cursor
		/// </summary>
        public int CurrentEngineHandle()
        {
            return EngineHandle(m_Cursor);
        }

        /// <summary>
        /// Query the engine handle for the nth region in the active scope.
        /// </summary>
        /// <param name="n">The requested position in the active scope.</param>
        /// <returns>the engine's handle for that region, if there is one.</returns>
        public int EngineHandle(int n)
        {
            // Position -1 stands for the import region, which lives outside every child list.
            // Add-after calls therefore accept -1 to insert at the very front.
            if (n == -1)
            {
                return m_ImportHandle;
            }
            else if (n < 0 || n >= ActiveSize)
            {
                throw new RequestFailure("There is no region at position {0}.", n);
            }
            return ActiveRegions[n].GetEngineHandle();
        }

        /// <summary>
        /// Get a comma-separated string representation of all the builtin variables.
        /// </summary>
        public string BuiltinVariablesString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Object builtin in EngineUtils.GetBuiltins(m_Engine))
            {
                if (sb.Length > 0) sb.Append(",");
                sb.Append(builtin);
            }
            return sb.ToString();
        }

		/// <summary>
		/// Get a comma-separated string representation of the engine handles of all the regions on which the specified request depends.
		/// </summary>
		public string DependenciesString(int n)
		{
			int engine_handle = EngineHandle(n);
			StringBuilder sb = new StringBuilder();
			foreach (Object dependency in EngineUtils.GetDependencies(m_Engine, engine_handle))
			{
				if (sb.Length > 0) sb.Append(",");
				sb.Append(dependency);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Get a comma-separated string representation of the names of all the variables on which the specified request depends.
		/// </summary>
		public string VariableDependenciesString(int n)
		{
			int engine_handle = EngineHandle(n);
			StringBuilder sb = new StringBuilder();
			foreach (Object dependency in EngineUtils.GetVariableDependencies(m_Engine, engine_handle))
			{
				if (sb.Length > 0) sb.Append(",");
				sb.Append(dependency);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Get a comma-separated string representation of the engine handles of all the regions that depend on the specified request (or on a variable defined by the request).
		/// </summary>
		/// <param name="n">The engine position being inquired into</param>
		/// <param name="var_name">Empty string, or a variable being defined by the specified request.</param>
		/// <returns>A comma-separated list of regions depending on the request as modified by var-Name</returns>
		public string DependentsString(int n, string var_name)
		{
			int engine_handle = EngineHandle(n);
			StringBuilder sb = new StringBuilder();
			foreach (Object dependent in EngineUtils.GetDependents(m_Engine, engine_handle, var_name))
			{
				if (sb.Length > 0) sb.Append(",");
				sb.Append(dependent);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Get a comma-separated string representation of the engine handles of all the regions that depend on the specified variable.
		/// </summary>
		/// <param name="n">The engine position being inquired into</param>
		/// <param name="var_name">A variable being defined by the specified request.</param>
		/// <returns>A comma-separated list of regions depending on the variable</returns>
		public string VariableDependentsString(int n, string var_name)
		{
			int engine_handle = EngineHandle(n);
			StringBuilder sb = new StringBuilder();
			foreach (Object dependent in EngineUtils.GetVariableDependents(m_Engine, engine_handle, var_name))
			{
				if (sb.Length > 0) sb.Append(",");
				sb.Append(dependent);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Query the string representation of the request in the region under the cursor
		/// </summary>
        public string CurrentRegionRequestString()
        {
			return RegionRequestStringAt(m_Cursor);
		}

		/// <summary>
		/// Query the string representation of the request in the region at position n.
		/// </summary>
		public string RegionRequestStringAt(int n)
		{
			if (n == -1)
			{
				return ImportRequest;
			}
			else if (n < 0 || n >= ActiveSize)
			{
				throw new RequestFailure("There is no region at position {0}.", n);
			}
			else
			{
				return ActiveRegions[n].GetRequest();
			}
		}

		/// <summary>
		/// Query whether the region contains a MathML expression (indicated by the (ml) built-in),
		/// a symbolic request (indicated by the (symeval built-in), or just a comment.
		/// </summary>
		/// <param name="n">The position being queried.</param>
		/// <returns>The RegionClassification verdict for the region at that position.</returns>
		public RegionClassification ClassifyRegionRequestAt(int pos)
		{
			return CommandUtils.ClassifyRegion(RegionRequestStringAt(pos));
		}

		/// <summary>
		/// Get an "other error" message associated with the region at a specified position; normally null.
		/// </summary>
		/// <param name="n">The position being queried.</param>
		/// <returns>An "other error" message for the region, or null if error checking succeeded.</returns>
		public string GetOtherErrorMessageAt(int n)
		{
			if (n < 0 || n >= ActiveSize)
			{
				throw new RequestFailure("There is no region at position {0}.", n);
			}
			else
			{
				return ActiveRegions[n].GetOtherErrorMessage();
			}
		}

		/// <summary>
		/// Set an "other error" message associated with the region at a specified position.
		/// </summary>
		/// <param name="n">The position being queried.</param>
		/// <param name="message">The message to set, which should not be null.</param>
		public void SetOtherErrorMessageAt(int n, string message)
		{
			if (n < 0 || n >= ActiveSize)
			{
				throw new RequestFailure("There is no region at position {0}.", n);
			}
			else
			{
				ActiveRegions[n].SetOtherErrorMessage(message);
			}
		}

		private static System.Text.RegularExpressions.Regex s_symbolic_request_pattern =
			new System.Text.RegularExpressions.Regex(@"^[(]eval\s*[(]symeval(\s|[(])");
		/// <summary>
		/// Query if this is a symbolic request.
		/// </summary>
		/// <param name="n">The requested position.</param>
		/// <returns>true if it's symbolic, false otherwise.</returns>
		public bool IsSymbolicRequest(int n)
		{
			return IsSymbolicRequest(RegionRequestStringAt(n));
		}
		public static bool IsSymbolicRequest(string s)
		{
			System.Text.RegularExpressions.Match m = s_symbolic_request_pattern.Match(s);
			return m.Success;
		}
		
		private System.Threading.EventWaitHandle CurrentWaitHandle()
		{
			return WaitHandle(m_Cursor);
		}
		private System.Threading.EventWaitHandle WaitHandle(int n)
		{
			if (n < 0 || n >= ActiveSize)
			{
				throw new RequestFailure("There is no region at position {0}.", n);
			}
			else
			{
				return ActiveRegions[n].GetWaitHandle();
			}
		}

		/// <summary>
		/// Add a request to the active scope, after the region located at a specified position.
		/// </summary>
		public void AddRequestAfter(int pos, String request)
        {
            AddRequestAfterAndSet(pos, request, null);
        }

		public void AddRequestAfterAndSet(int pos, String request, String setvalue)
		{
			lock (m_DocumentLock)
			{
				int engine_handle = (setvalue == null)
					? m_Engine.AddAfter(EngineHandle(pos), request, 0, 0)
					: m_Engine.AddAfterAndSet(EngineHandle(pos), request, 0, 0, setvalue);

				ActiveRegions.Insert(pos+1, new VirtualRegion(engine_handle, request, this, m_RegionContainingCursor));
				// The new region lands at pos+1, so the cursor only shifts when it was strictly
				// after pos. A cursor at pos itself keeps pointing at the same region.
				if (pos < m_Cursor) m_Cursor++;
			}
		}

		/// <summary>
		/// Add a request to the active scope, before the region located at a specified position.
		/// </summary>
		/// <param name="pos">The position of the region before which the new request is added.</param>
		/// <param name="request">The new request string.</param>
		public void AddRequestBefore(int pos, String request)
        {
            AddRequestBeforeAndSet(pos, request, null);
        }

		public void AddRequestBeforeAndSet(int pos, String request, String setvalue)
		{
			lock (m_DocumentLock)
			{
				int engine_handle = (setvalue == null)
					? m_Engine.AddBefore(EngineHandle(pos), request, 0, 0)
					: m_Engine.AddBeforeAndSet(EngineHandle(pos), request, 0, 0, setvalue);

				ActiveRegions.Insert(pos, new VirtualRegion(engine_handle, request, this, m_RegionContainingCursor));
				// Here the new region takes index pos, so a cursor at pos or later shifts by one
				// to keep pointing at the same region.
				if (pos <= m_Cursor) m_Cursor++;
			}
		}

		/// <summary>
		/// Add a region (with no request) to the active scope, before the region located at a specified position.
		/// </summary>
		/// <param name="pos">The position of the region before which the new request is added.</param>
		public void AddRegionBefore(int pos)
        {
			lock (m_DocumentLock)
			{
				int engine_handle = m_Engine.AddRegionBefore(EngineHandle(pos), 0);

				ActiveRegions.Insert(pos, new VirtualRegion(engine_handle, null, this, m_RegionContainingCursor));
				if (pos <= m_Cursor) m_Cursor++;
			}
		}

		/// <summary>
		/// Add a region (with no request) to the active scope, after the region located at a specified position.
		/// </summary>
		public void AddRegionAfter(int pos)
		{
			lock (m_DocumentLock)
			{
				int engine_handle = m_Engine.AddRegionAfter(EngineHandle(pos), 0);

				ActiveRegions.Insert(pos+1, new VirtualRegion(engine_handle, null, this, m_RegionContainingCursor));
				if (pos < m_Cursor) m_Cursor++;
			}
		}

		/// <summary>
		/// Add a request to a scope, within the region located at a specified position.  (This request will usually be a comment.)
		/// </summary>
		/// <param name="pos">A position in the active scope.</param>
		/// <param name="request">The new request string.</param>
		public void AddRequestChild(int pos, String request)
		{
			AddRequestChildAndSet(pos, request, null);
		}
		
		public void AddRequestChildAndSet(int pos, String request, String setvalue)
		{
			lock (m_DocumentLock)
			{
				IRegion parent = ActiveRegions[pos];
				int parent_handle = parent.GetEngineHandle();

				int engine_handle = (setvalue == null)
					? m_Engine.AddChild(parent_handle, request, 0, 0)
					: m_Engine.AddChildAndSet(parent_handle, request, 0, 0, setvalue);

				// This moves the active scope into the parent region, and the cursor moves to the
				// end of the parent's children. The new child is appended there, and the cursor is
				// left just past it.
				m_RegionContainingCursor = ToRegion(parent_handle);
				m_Cursor = ActiveSize;
				IRegion rstmp = new VirtualRegion(engine_handle, request, this, parent);

				ActiveRegions.Insert(m_Cursor, rstmp);
				m_Cursor++;
			}
		}

		/// <summary>
		/// Insert a request into the active scope, at the cursor's current position.  Leave the cursor positioned
		/// after the new request.
		/// </summary>
		/// <param name="request">The new request string.</param>
		public void InsertRequest(String request)
		{
			lock (m_DocumentLock)
			{
				// Adding after m_Cursor-1 places the request at the cursor slot. When the cursor
				// is 0, this passes -1, which EngineHandle maps to the import region, so the
				// request goes after the import region but still lands at index 0.
				AddRequestAfter(m_Cursor-1, request);
			}
		}

		/// <summary>
		/// Change the value of the region at the cursor's current position to a given fixed value.
		/// </summary>
		public void SetRequestValue(String value_request)
		{
			lock (m_DocumentLock)
			{
				int engine_handle = CurrentEngineHandle();
				WaitHandle(m_Cursor).Reset();
				m_Engine.SetValue(engine_handle, value_request);
			}
		}

		/// <summary>
		/// Update the region at the cursor's current position to refer to different formula.
		/// </summary>
		public void UpdateRequest(String request)
		{
			lock (m_DocumentLock)
			{
				int engine_handle = CurrentEngineHandle();
				m_Engine.Update(engine_handle, request, 0, 0);

				WaitHandle(m_Cursor).Reset();
				IRegion rs = ActiveRegions[m_Cursor];
				rs.SetRequest(request);
				rs.ResetOtherErrorMessage();
			}
		}
		
		/// <summary>
		/// Update the import request, which defines the default unit system.
		/// </summary>
		private void UpdateImportRequest(string new_import_request)
		{
			m_ImportRequest = new_import_request;
			m_Engine.Update(m_ImportHandle, new_import_request, 0, 0);
			ResetUnitSystemDetails();
		}

		/// <summary>
		/// Evaluate a temporary request after the import region that resets the unit system details.
		/// </summary>
		private void ResetUnitSystemDetails()
		{
			if (m_Engine == null) return;
			// A temporary request is evaluated synchronously just after the import region and then
			// removed. The engine recalculates the unit details, and no region is left in the
			// sheet.
			int engine_handle = m_Engine.AddAfter(m_ImportHandle, s_ResetUnitSystemDetails, 0, 0);
			m_Engine.GetValueSync(engine_handle, 0);
			m_Engine.Remove(engine_handle, 0);
		}

		/// <summary>
		/// Update the import request to set the default unit system.
		/// </summary>
		public void UpdateImportRequest(UnitSystem enumUnitSys)
		{
			m_UnitSystem = enumUnitSys;
			// The unit file name comes from the DescriptionAttribute on the UnitSystem enum
			// member. A member without that attribute throws here with an
			// IndexOutOfRangeException.
			string unit_name = ((DescriptionAttribute)typeof(UnitSystem).GetMember(enumUnitSys.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
			UpdateImportRequest(string.Format(s_DefaultImportRequestFormat, unit_name));
		}

		/// <summary>
		/// Get/Set the number of worker threads in this virtual document.
		/// </summary>
		public int WorkerThreads
		{
			get { return m_Engine.GetNumThreads(); }
			set { m_Engine.SetNumThreads(value); }
        }

        public object GetOption(string option_name) { return m_Engine.GetOption(option_name); }
        public void SetOption(string option_name, object obj)
        {
            try { m_Engine.SetOption(option_name, obj); }
            finally { WaitMessages(); }
        }
        public void SetVariable(string variable_name, object obj)
        {
            try { ((IBuiltin)m_Engine).SetVariable(variable_name, obj); }
            finally { WaitMessages(); }
        }
		
		/// <summary>
		/// Delete the region at the cursor's current position.
		/// </summary>
		public bool DeleteRequest()
		{
			try { return DeleteNextRequests(1); }
			finally { WaitMessages(); }
		}

		/// <summary>
		/// Delete the regions at the cursor's current position and several consecutive successors.
		/// </summary>
		private bool DeleteNextRequests(int n)
		{
			lock (m_DocumentLock)
			{
				// All n regions from the cursor onward must exist, or nothing is deleted and false
				// is returned. For example, cursor 4 with n 2 needs ActiveSize of at least 6. When
				// n is 0 this always succeeds.
				if (m_Cursor + n <= ActiveSize)
				{
					for (int i = 0; i < n; ++i)
					{
						// The position stays at m_Cursor on every pass because RemoveAt shifts the
						// following regions down one slot. Deleting 3 regions from cursor 2
						// removes whatever sits at index 2 three times. The engine removal must
						// come before RemoveAt, since EngineHandle reads the region that is still
						// in the list.
						m_Engine.Remove(EngineHandle(m_Cursor), 0);
						ActiveRegions.RemoveAt(m_Cursor);
					}
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Delete all the regions in the current scope, not including the import region.  Runs
		/// GoTo(0) first.
		/// </summary>
		public void DeleteAllRequests()
		{
			DeleteAllRequests(true);
		}
		
		/// <summary>
		/// Delete all the regions in the current scope, not including the import region.  Runs
		/// GoTo(0) first.
		/// </summary>
		/// <param name="reset_import_request">If true, replace the import region's request with the default import request.</param>
		public void DeleteAllRequests(bool reset_import_request)
		{
			lock (m_DocumentLock)
			{
				GoTo(0);
				DeleteNextRequests(ActiveSize);
				
				if (reset_import_request)
				{
					// The default unit system is restored, which rewrites the import request
					// through UpdateImportRequest. m_UnitSystem is reset as well.
					UpdateImportRequest(s_DefaultUnitSystem);
				}
			}

			// Waiting for messages happens only after the lock is released, and only when the
			// import request was rewritten.
			if (reset_import_request)
			{
				WaitMessages();
			}
		}

		/// <summary>
		/// Query if engine is busy processing requests.
		/// </summary>
		/// <returns>The engine's questionable response.</returns>
		public bool IsBusy()
		{
			return m_Engine.IsBusy;
		}

		/// <summary>
		/// Query if engine is up-to-date (no more requests to evaluate).
		/// </summary>
		/// <returns>The engine's positive response.</returns>
		public bool IsUpToDate()
		{
			return m_Engine.IsUpToDate;
		}

		/// <summary>
		/// Query if a request at the current cursor is ready (has no evals to process).
		/// </summary>
		/// <returns>The engine's positive response.</returns>
		public bool IsReady(int n)
		{
			System.Threading.WaitHandle wh = WaitHandle(n);
			// A zero timeout makes this a non-blocking check of whether the region's handle is
			// set.
			return wh.WaitOne(0, true);
		}

		/// <summary>
		/// Query whether worksheet-wide Calculate Automatic is currently turned on.
		/// </summary>
		/// <returns>The status of the switch.</returns>
		public bool AutoCalcEnabled()
		{
			return m_Engine.GetAutoCalc();
		}

		/// <summary>
		/// Enable or disable worksheet-wide Calculate Automatic.
		/// </summary>
		public void SetAutoCalcEnabled(bool enabled)
		{
			m_Engine.SetAutoCalc(enabled);
		}

		/// <summary>
		/// Query the current value, if any, attached to the request at the current cursor.
		/// </summary>
		public IDictionary GetCurrentValue()
		{
			return GetValue(m_Cursor);
		}

		/// <summary>
		/// Query the value, if any, attached to the request at a specified position. The value is
		/// the engine's once it has computed the region's present request: a notice can come from
		/// the request the region held before (the placeholder of Replace) while the engine still
		/// defers the edit that replaces it (as it does until it has started).
		/// </summary>
		public IDictionary GetValue(int cursor)
		{
			int engine_handle = EngineHandle(cursor);
			WaitHandle(cursor).WaitOne();
			return m_Engine.GetValueSync(engine_handle, 0);
		}

		/// <summary>
		/// Query the value, if any, attached to the request at a specified position.
		/// </summary>
		public object GetValueAt(int cursor, string variable_name)
		{
			int engine_handle = EngineHandle(cursor);
			IDictionary ht = m_Engine.GetValueAt(engine_handle, variable_name);
			return ht["%result"];
		}
		
		/// <summary>
		/// Query the value, if any, attached to the request at a specified position.
		/// </summary>
		public object PeekValueAt(int cursor, string variable_name)
		{
			int engine_handle = EngineHandle(cursor);
			IDictionary ht = m_Engine.GetValueAtAsync(engine_handle, variable_name);
			return ht["%result"];
		}
		/// <summary>
		/// Query the value, if any, attached to the request at a specified position.
		/// </summary>
		public object GetValueAfter(int cursor, string variable_name)
		{
			int engine_handle = EngineHandle(cursor);
			IDictionary ht = m_Engine.GetValueAfter(engine_handle, variable_name);
			return ht["%result"];
		}
		
		/// <summary>
		/// Query the value, if any, attached to the request at a specified position.
		/// </summary>
		public object PeekValueAfter(int cursor, string variable_name)
		{
			int engine_handle = EngineHandle(cursor);
			IDictionary ht = m_Engine.GetValueAfterAsync(engine_handle, variable_name);
			return ht["%result"];
		}
		/// <summary>
		/// Query the value, if any, attached to the request at a specified position.
		/// </summary>
		public object GetValueBefore(int cursor, string variable_name)
		{
			int engine_handle = EngineHandle(cursor);
			IDictionary ht = m_Engine.GetValueBefore(engine_handle, variable_name);
			return ht["%result"];
		}
		
		/// <summary>
		/// Query the value, if any, attached to the request at a specified position.
		/// </summary>
		public object PeekValueBefore(int cursor, string variable_name)
		{
			int engine_handle = EngineHandle(cursor);
			IDictionary ht = m_Engine.GetValueBeforeAsync(engine_handle, variable_name);
			return ht["%result"];
		}

		/// <summary>
		/// Query the current value, if any, attached to the request at the current cursor, or null if
		/// it's busy (in which case you should use TouchValue before invoking this method).
		/// </summary>
		/// <returns><c>null</c> or a dictionary.  Do not rely on the representation within this dictionary, as it may change.</returns>
		public IDictionary PeekValue()
		{
			return PeekValue(m_Cursor);
		}

		/// <summary>
		/// Query the value, if any, attached to the request at a specified position, or null if
		/// it's busy (in which case you should use TouchValue before invoking this method).
		/// </summary>
		/// <returns><c>null</c> or a dictionary.  Do not rely on the representation within this dictionary, as it may change.</returns>
		public IDictionary PeekValue(int cursor)
		{
			return PeekValue(cursor, false);
		}
		public IDictionary PeekValue(int cursor, bool bQuoteForXaml)
		{
			int engine_handle = EngineHandle(cursor);
			return m_Engine.PeekValue(engine_handle, 0, bQuoteForXaml);
		}

        public Mathcad.Automation.IValueProxy PeekValueProxy(int cursor, bool simplify)
        {
            IDictionary dict = m_Engine.PeekValue(EngineHandle(cursor), 0); if (dict == null) return null;
            Mathcad.Automation.Value value = dict["%result"] as Mathcad.Automation.Value;
            return (value != null) ? value.GetProxy(simplify) : null;
        }

		/// <summary>
		/// Get a user-alias for the indicated region.
		/// </summary>
		public string GetUserAlias()
		{
			return GetUserAlias(m_Cursor);
		}
		/// <summary>
		/// Get a user-alias for the indicated region.
		/// </summary>
		public string GetUserAlias(int cursor)
		{
			if (cursor < 0 || cursor >= ActiveSize)
			{
				throw new RequestFailure("There is no region at position {0}.", cursor);
			}
			return ActiveRegions[cursor].GetUserAlias();
		}
		/// <summary>
		/// Set a user-alias for the region.
		/// </summary>
		public void SetUserAlias(string @alias)
		{
			SetUserAlias(m_Cursor, @alias);
		}
		/// <summary>
		/// Set a user-alias for the indicated region.
		/// </summary>
		public void SetUserAlias(int cursor, string @alias)
		{
			ActiveRegions[cursor].SetUserAlias(@alias);
		}

		/// <summary>
		/// Move the cursor's current region into an earlier position in its current scope.
		/// </summary>
		/// <param name="reference_pos">The position in the scope that we're moving the current region before.</param>
		public void MoveBefore(int reference_pos)
		{
			try
			{
				IRegion reference_region = ActiveRegions[reference_pos];
				MoveNear(reference_region, true);
			}
			catch (Exception e)
			{
				throw new RequestFailure(e);
			}
		}
		/// <summary>
		/// Move the cursor's current region into an earlier position in its current scope.
		/// </summary>
		/// <param name="reference_region">The reference region--we're moving the current region before this one.</param>
		public void MoveBefore(IRegion reference_region)
		{
			try
			{
				MoveNear(reference_region, true);
			}
			catch (Exception e)
			{
				throw new RequestFailure(e);
			}
		}

		/// <summary>
		/// Move the cursor's current region into a later position in its current scope.
		/// </summary>
		/// <param name="reference_pos">The position in the scope that we're moving the current region after.</param>
		public void MoveAfter(int reference_pos)
		{
			try
			{
				IRegion reference_region = ActiveRegions[reference_pos];
				MoveNear(reference_region, false);
			}
			catch (Exception e)
			{
				throw new RequestFailure(e);
			}
		}
		/// <summary>
		/// Move the cursor's current region into a later position in its current scope.
		/// </summary>
		/// <param name="reference_region">The reference region--we're moving the current region after this one.</param>
		public void MoveAfter(IRegion reference_region)
		{
			try
			{
				MoveNear(reference_region, false);
			}
			catch (Exception e)
			{
				throw new RequestFailure(e);
			}
		}
		
		/// <summary>
		/// Helper function for moving current region before or after a reference region.
		/// </summary>
		private void MoveNear(IRegion reference_region, bool before)
		{
			lock (m_DocumentLock)
			{
				int move_handle = ActiveRegions[m_Cursor].GetEngineHandle();
				int reference_handle = reference_region.GetEngineHandle();
				int old_parent_handle = m_Engine.Parent(move_handle);
				if (before)
				{
					m_Engine.MoveBefore(reference_handle, move_handle, 0);
				}
				else
				{
					m_Engine.MoveAfter(reference_handle, move_handle, 0);
				}
				int new_parent_handle = m_Engine.Parent(move_handle);

				// After an engine move, the child lists of the new parent and, if different, the
				// old parent are rebuilt from the engine's order. The cursor is then relocated to
				// wherever the moved region now sits.
				SyncChildList(new_parent_handle);
				if (old_parent_handle != new_parent_handle)
				{
					SyncChildList(old_parent_handle);
				}

				IRegion new_parent = null;
				int new_position = -1;
				if (FindRegion(move_handle, ref new_parent, ref new_position))
				{
					m_RegionContainingCursor = new_parent;
					m_Cursor = new_position;
				}
				else
				{
					throw new Exception("Internal error in document structure.");
				}
			}
			// WaitMessages runs outside the document lock. Waiting under the lock would block
			// OnNodeEvent, which must take the same lock to drain the mailbox.
			WaitMessages();
		}
		
		/// <summary>
		/// Cause the current cell to proceed toward resolution.
		/// </summary>
		public void TouchValue()
		{
			TouchValue(m_Cursor);
		}

		/// <summary>
		/// Cause the request at a specified position to proceed toward resolution.
		/// </summary>
		public void TouchValue(int cursor)
		{
			if (0 <= cursor && cursor < ActiveSize)
			{
				m_Engine.GetValueAsync(EngineHandle(cursor), 0);
			}
		}

		/// <summary>
		/// Cause all the requests in the current scope to proceed toward resolution.
		/// </summary>
		public void TouchAllValues()
		{
			for (int i = 0; i < ActiveSize; ++i)
			{
				TouchValue(i);
			}
		}

		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string raw_request) { return StartRequest(raw_request, null); }
		/// <summary>
		/// Start a new request at the cursor's current position, with an initial value.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string raw_request, string value_spec){return StartRequest(raw_request, m_Supervisor.InputMode, value_spec);}

		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(ref string raw_request) { return StartRequest(ref raw_request, null); }
		/// <summary>
		/// Start a new request at the cursor's current position, with an initial value.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(ref string raw_request, string value_spec)
		{return StartRequest(ref raw_request, m_Supervisor.InputMode, value_spec);}

		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string raw_request, InputModeName input_mode) { return StartRequest(raw_request, input_mode, null); }
		/// <summary>
		/// Start a new request at the cursor's current position, with an initial value.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string raw_request, InputModeName input_mode, string value_spec){return StartRequest(raw_request, input_mode, m_Supervisor.EditingMode, value_spec);}

		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(ref string raw_request, InputModeName input_mode) { return StartRequest(ref raw_request, input_mode, null); }
		/// <summary>
		/// Start a new request at the cursor's current position, with an initial value.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(ref string raw_request, InputModeName input_mode, string value_spec)
		{return StartRequest(ref raw_request, input_mode, m_Supervisor.EditingMode, value_spec);}

		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string raw_request, EditingModeName editing_mode) { return StartRequest(raw_request, editing_mode, null); }
		/// <summary>
		/// Start a new request at the cursor's current position, with an initial value.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string raw_request, EditingModeName editing_mode, string value_spec)
		{return StartRequest(raw_request, m_Supervisor.InputMode, editing_mode, value_spec);}

		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(ref string raw_request, EditingModeName editing_mode) { return StartRequest(ref raw_request, editing_mode, null); }
		/// <summary>
		/// Start a new request at the cursor's current position, with an initial value.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(ref string raw_request, EditingModeName editing_mode, string value_spec)
		{return StartRequest(ref raw_request, m_Supervisor.InputMode, editing_mode, value_spec);}

		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string request, InputModeName input_mode, EditingModeName editing_mode) { return StartRequest(request, input_mode, editing_mode, null); }
		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(string request, InputModeName input_mode, EditingModeName editing_mode, string value_spec)
		{ return StartRequest(ref request, input_mode, editing_mode, value_spec); }
		/// <summary>
		/// Start a new request at the cursor's current position.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <returns>The cursor value.</returns>
		public int StartRequest(ref string ref_request, InputModeName input_mode, EditingModeName editing_mode) { return StartRequest(ref ref_request, input_mode, editing_mode, null); }
		/// <summary>
		/// Start a new request at the cursor's current position, with an initial value.
		/// </summary>
		/// <param name="request">The raw_request.</param>
		/// <param name="input_mode">The input mode (real, complex, estimate).</param>
		/// <param name="editing_mode">The editing mode (insert/replace/getval/setval).</param>
		/// <param name="value_spec">The initial value given as a request to evaluate.</param>
		/// <returns>The cursor value, or the position of the new region when the cursor has moved past it.</returns>
		public int StartRequest(ref string ref_request, InputModeName input_mode, EditingModeName editing_mode, string value_spec)
		{
			bool debug = m_Supervisor.DebugMode && m_Supervisor.Verbose;
			if (debug)
			{
				Console.WriteLine("StartRequest");
				Console.WriteLine(" given request: {0}\n value_spec: {1}", ref_request, value_spec);
			}

			if (CommandUtils.IsExitRequest(ref_request))
			{
				throw new DoneException();
			}

			string request = CommandUtils.ToRL(ref_request, input_mode);
			if (debug)
				Console.WriteLine(" real request: {0}", request);
			// The caller's string receives the converted request before the eval affix is added.
			// The affixed form is only sent to the engine.
			ref_request = request;
			if (m_Supervisor.AutoEvalMode)
			{
				request = CommandUtils.AffixEval(request);
			}

			if (m_Supervisor.m_XmlDocument != null)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("{0} Request: {1}", input_mode, request);
				string info = sb.ToString();
				m_Supervisor.ShowInfo(info);

				XPathNavigator nav = m_Supervisor.m_XmlDocument.CreateNavigator();
				while (nav.MoveToFollowing(VirtualEditor.s_xmlCommand, ""));
				nav.AppendChildElement("", VirtualEditor.s_xmlRequest, "", request);
				nav.MoveToFollowing(VirtualEditor.s_xmlRequest, "");
				nav.CreateAttribute("", VirtualEditor.s_xmlMode, "", input_mode.ToString());
			}

			try
			{
				bool created_empty_region = false;
				switch (editing_mode)
				{
					case EditingModeName.AddAfter:
						if (m_Cursor < 0 || m_Cursor >= ActiveSize)
						{
							throw new RequestFailure("Cursor is out of bounds: {0}/{1}", m_Cursor, ActiveSize);
						}
						AddRequestAfter(m_Cursor, request);
						break;
					
					case EditingModeName.AddAfterAndSet:
						if (m_Cursor < 0 || m_Cursor >= ActiveSize)
						{
							throw new RequestFailure("Cursor is out of bounds: {0}/{1}", m_Cursor, ActiveSize);
						}
						AddRequestAfterAndSet(m_Cursor, request, value_spec);
						break;
		
					case EditingModeName.AddBefore:
						// Add-before allows the cursor to equal ActiveSize, whereas add-after
						// requires a real region under the cursor.
						if (m_Cursor < 0 || m_Cursor > ActiveSize)
						{
							throw new RequestFailure("Cursor is out of bounds: {0}/{1}", m_Cursor, ActiveSize);
						}
						if (m_Cursor == ActiveSize)
							AddRequestAfter(m_Cursor-1, request);
						else
							AddRequestBefore(m_Cursor, request);
						break;

					case EditingModeName.AddBeforeAndSet:
						if (m_Cursor < 0 || m_Cursor > ActiveSize)
						{
							throw new RequestFailure("Cursor is out of bounds: {0}/{1}", m_Cursor, ActiveSize);
						}
						if (m_Cursor == ActiveSize)
							AddRequestAfterAndSet(m_Cursor-1, request, value_spec);
						else
							AddRequestBeforeAndSet(m_Cursor, request, value_spec);
						break;
					
					case EditingModeName.AddRegionBefore:
						if (m_Cursor < 0 || m_Cursor > ActiveSize)
						{
							throw new RequestFailure("Cursor is out of bounds: {0}/{1}", m_Cursor, ActiveSize);
						}
						if (m_Cursor == ActiveSize)
							AddRegionAfter(m_Cursor-1);
						else
							AddRegionBefore(m_Cursor);
						break;
					
					case EditingModeName.AddRegionAfter:
						if (m_Cursor < 0 || m_Cursor > ActiveSize)
						{
							throw new RequestFailure("Cursor is out of bounds: {0}/{1}", m_Cursor, ActiveSize);
						}
						AddRegionAfter(m_Cursor);
						break;
					
					case EditingModeName.AddChild:
						if (m_Cursor < 0 || m_Cursor >= ActiveSize)
						{
							throw new RequestFailure("Cursor is not at a region.");
						}
						AddRequestChild(m_Cursor, request);
						break;

					case EditingModeName.AddChildAndSet:
						if (m_Cursor < 0 || m_Cursor >= ActiveSize)
						{
							throw new RequestFailure("Cursor is not at a region.");
						}
						AddRequestChildAndSet(m_Cursor, request, value_spec);
						break;
	
					case EditingModeName.Insert:
						InsertRequest(request);
						return m_Cursor - 1;
	
					case EditingModeName.Replace:
						// At the end position there is no region to replace, so a placeholder is
						// inserted first. The cursor is stepped back onto the placeholder, which
						// is then updated. The cursor only returns to the end when
						// AutoAdvanceAtEnd is set.
						if (m_Cursor == ActiveSize)
						{
							created_empty_region = true;
							InsertRequest(CommandUtils.PlaceholderRequest);
							GoBack();
						}
						UpdateRequest(request);
						if (created_empty_region && m_Supervisor.AutoAdvanceAtEnd)
						{
							GoNext();
							return m_Cursor - 1;
						}
						break;
	
					case EditingModeName.SetValue:
						SetRequestValue(request);
						break;
				}

				return m_Cursor;
			}
			catch (RequestFailure rf)
			{
				// A RequestFailure is rethrown as is. Any other exception is wrapped, with the
				// full stack trace included only in debug mode.
				throw rf;
			}
			catch (Exception e)
			{
				throw new RequestFailure(m_Supervisor.DebugMode ? e.ToString() : e.Message);
			}
			finally
			{
				// This runs even when the edit fails, so pending node events are delivered before
				// control returns to the caller.
				WaitMessages();
			}
		}
		
		/// <summary>
		/// Wait for the evaluation of the request at the current cursor position to finish.  Return a string
		/// based on the default output mode.
		/// </summary>
		/// <returns>The string representation of the value.</returns>
		public string FinishRequest(int n)
		{
			return FinishRequest(n, m_Supervisor.DisplayMode);
		}
		/// <summary>
		/// Wait for the evaluation of the request at the current cursor position to finish.  Return a string
		/// based on the given output mode.
		/// </summary>
		/// <returns>The string representation of the value.</returns>
		public string FinishRequest(int n, DisplayModeName mode)
		{
			IDictionary dict;
			try { dict = GetValue(n); }
			catch (Exception e) { throw new RequestFailure(m_Supervisor.DebugMode ? e.ToString() : e.Message); }

			if (dict == null) { throw new NullResultException(); }

			if (dict.Contains("%errors")) { throw new RequestFailure((ICollection)dict["%errors"]); }

			return CommandUtils.ToDisplayString(dict["%result"], mode);
		}

		/// <summary>
		/// Start a new request, wait for evaluation to complete, and get a string representation of the value.
		/// </summary>
		/// <returns>The string representation of the value.</returns>
		public string EvaluateRequest(string request, EditingModeName editing_mode)
		{
			return FinishRequest(StartRequest(request, m_Supervisor.InputMode, editing_mode));
		}

		/// <summary>
		/// Start a new request, wait for evaluation to complete, and get a string representation of the value.
		/// </summary>
		/// <returns>The string representation of the value.</returns>
		public string EvaluateRequest(string request, InputModeName input_mode, EditingModeName editing_mode)
		{
			return FinishRequest(StartRequest(request, input_mode, editing_mode));
		}
		
		/// <summary>
		/// Cause the evaluation for a request to be finished if it's "stuck" due to a cycle.  (The request
		/// at cursor might report absolute true, even if it has dependents that are circular.)
		/// </summary>
		public void TreatAsReady(int n)
		{
			m_Engine.TreatAsReady(EngineHandle(n));
		}
		/// <summary>
		/// Cause the evaluation for a request to be finished if it's "stuck" due to a cycle.  (The request
		/// at cursor might report absolute true, even if it has dependents that are circular.)
		/// </summary>
		public void TreatAsReady()
		{
			m_Engine.TreatAsReady(CurrentEngineHandle());
		}

		/// <summary>
		/// Mark the value of a given region as constant; skip past resolution steps for it.
		/// </summary>
		/// <param name="n">The region's position in the active scope.</param>
		public void ProtectRegionValue(int n)
		{
			m_Engine.ProtectRegionValue(EngineHandle(n));
		}
		/// <summary>
		/// Mark the value of a given region as constant; skip past resolution steps for it.
		/// </summary>
		public void ProtectRegionValue()
		{
			m_Engine.ProtectRegionValue(CurrentEngineHandle());
		}

		/// <summary>
		/// Wait for a request to finish, with a timeout limit.
		/// </summary>
		/// <returns>true if the wait completed, false if the timeout occurred.</returns>
		public bool WaitWithTimeoutAt(int cursor, int msec)
		{
			return WaitWithTimeoutAt(cursor, false, msec);
		}

		/// <summary>
		/// Wait for a request to finish, with a timeout limit.
		/// </summary>
		/// <returns>true if the wait completed, false if the timeout occurred.</returns>
		public bool WaitWithTimeoutAt(int cursor, bool touch_first, int msec)
		{
			if (touch_first)
			{
				TouchValue(cursor);
			}
			// A position with no region counts as finished at once, without waiting.
			return cursor < 0 || cursor >= ActiveSize ||
				WaitHandle(cursor).WaitOne(msec, true);
		}

		/// <summary>
		/// Wait for all the requests to finish.  Check if we're up-to-date instead of checking
		/// every request.
		/// </summary>
		public void WaitEmpty()
		{
			WaitEmpty(false);
		}

		/// <summary>
		/// Wait for all the requests to finish.  Check if we're up-to-date instead of checking
		/// every request.
		/// </summary>
		public void WaitEmpty(bool wait_first)
		{
			if (wait_first)
			{
				TouchAllValues();
			}
			m_Engine.WaitUpToDate();
			WaitMessages();
		}

		/// <summary>
		/// Wait for all the requests to finish.
		/// </summary>
		public void WaitAll()
		{
			WaitAll(false);
		}
		/// <summary>
		/// Wait for all the requests to finish.
		/// </summary>
		public void WaitAll(bool touch_first)
		{
			WaitAllWithTimeout(touch_first, -1);
		}
		
		/// <summary>
		/// Wait for all the requests to finish, or a timeout limit to be exceeded.
		/// </summary>
		public void WaitAllWithTimeout(int msec)
		{
			WaitAllWithTimeout(false, msec);
		}
		/// <summary>
		/// Wait for all the requests to finish, or a timeout limit to be exceeded.
		/// </summary>
		public void WaitAllWithTimeout(bool touch_first, int msec)
		{
			if (touch_first)
			{
				TouchAllValues();
			}
			System.Threading.EventWaitHandle[] ewha = waitHandleArray(ActiveRegions);
			// The result is ignored, so a timeout and a completed wait look the same to the
			// caller. WaitHandle.WaitAll also limits how many handles it accepts, 64 on this
			// platform.
			System.Threading.WaitHandle.WaitAll(ewha, msec, true);
		}
		
		/// <summary>
		/// Wait for all the requests to finish.
		/// </summary>
		public void WaitUpToDate()
		{
			WaitUpToDate(false);
		}
		/// <summary>
		/// Wait for all the requests to finish.
		/// </summary>
		public void WaitUpToDate(bool touch_first)
		{
			WaitUpToDateWithTimeout(touch_first, -1);
		}

		/// <summary>
		/// Wait for all the requests to finish, or a timeout limit to be exceeded.
		/// </summary>
		public void WaitUpToDateWithTimeout(int msec)
		{
			WaitUpToDateWithTimeout(false, msec);
		}
		/// <summary>
		/// Wait for all the requests to finish, or a timeout limit to be exceeded.
		/// </summary>
		public void WaitUpToDateWithTimeout(bool touch_first, int msec)
		{
			if (touch_first)
			{
				TouchAllValues();
			}
			m_Engine.WaitUpToDateWithTimeout(msec);
			WaitMessages();
		}

		/// <summary>
		/// Wait for some (any) regions to finish.  However, we don't find out which one(s).
		/// (The wait handles are internal.)
		/// </summary>
		public void WaitAny()
		{
			WaitAny(false);
		}
		/// <summary>
		/// Wait for some (any) regions to finish.  However, we don't find out which one(s).
		/// (The wait handles are internal.)
		/// </summary>
		public void WaitAny(bool touch_first)
		{
			WaitAnyWithTimeout(touch_first, -1);
		}

		/// <summary>
		/// Wait for some (any) regions to finish, or a timeout limit to be exceeded.
		/// (The wait handles are internal.)
		/// </summary>
		public void WaitAnyWithTimeout(int msec)
		{
			WaitAnyWithTimeout(false, msec);
		}
		/// <summary>
		/// Wait for some (any) regions to finish, or a timeout limit to be exceeded.
		/// (The wait handles are internal.)
		/// </summary>
		public void WaitAnyWithTimeout(bool touch_first, int msec)
		{
			if (touch_first)
			{
				TouchAllValues();
			}
			System.Threading.EventWaitHandle[] ewha = waitHandleArray(ActiveRegions);
			System.Threading.WaitHandle.WaitAny(ewha, msec, true);
		}

		/// <summary>
		/// Start the engine's worker threads that handle async requests.
		/// </summary>
		public void StartWorkers()
		{
			lock (m_StartStopLock)
			{
				m_Engine.StartWorkers();
				m_UsingWorkers = true;
			}
		}
		
        /// <summary>
		/// Wait for the worker threads to quit.  They're suspended at this point, and only
		/// terminate after all asynch requests have finished or circularities are handled via TreatReadyCallback, etc.
		/// </summary>
		public void StopWorkers()
		{
			lock (m_StartStopLock)
			{
				m_Engine.StopWorkers();
				m_UsingWorkers = false;
				WaitMessages();
			}
		}

		public void RestartWorkers()
		{
			lock (m_StartStopLock)
			{
				m_Engine.StopWorkers();
				m_UsingWorkers = false;
				m_Engine.StartWorkers();
				m_UsingWorkers = true;
			}
		}

		/// <summary>
		/// Create a display of the variables and regions for debugging.
		/// </summary>
		public string ShowDocumentForDebugging(bool wait_first, bool wait, DisplayModeName mode)
		{
			if (wait_first)
			{
				TouchAllValues();
			}

			Console.WriteLine("{0} @ {1}/{2}", m_Name, m_Cursor, ActiveSize);
			for (int i = 0; i < ActiveSize; i++)
			{
				Console.WriteLine("{0} << {1}", i, RegionRequestStringAt(i));
				int engine_handle = EngineHandle(i);
				IDictionary dict = m_Engine.GetValueAsync(engine_handle, 0);
				Console.WriteLine("{0} >> {1}", i, CommandUtils.ToDisplayString(dict["%result"], mode));
			}

			return "Done.";
		}
		
		/// <summary>
		/// Generate a command file that will re-build this worksheet.
		/// </summary>
		public void NoteDocumentStateForTesting(StringNoticer asserter, bool wait_first, bool wait)
		{
			NoteDocumentStateForTesting(asserter, wait_first, wait, m_Supervisor.DisplayMode, m_Supervisor.ShowMatrixMode);
		}
		/// <summary>
		/// Generate a command file that will re-build this worksheet.
		/// </summary>
		public void NoteDocumentStateForTesting(StringNoticer asserter, bool wait_first, bool wait, DisplayModeName mode, ShowMatrixModeName smm)
		{
			bool prefer_relative = false;
			if (wait_first)
			{
				WaitFirst(asserter);
			}
			NoteDocumentGeneralStateForTesting(asserter);
			NoteDocumentStateRangeForTesting(asserter, 0, ActiveSize, wait, prefer_relative);
		}

		/// <summary>
		/// Generate a command file that will re-build this worksheet, focusing on the region surrounding the cursor.
		/// </summary>
		public void NoteDocumentStateNearbyForTesting(StringNoticer asserter, bool wait_first, bool wait, bool prefer_relative)
        {
            NoteDocumentStateNearbyForTesting(asserter, wait_first, wait, m_Supervisor.DisplayMode, m_Supervisor.ShowMatrixMode, prefer_relative);
        }

		/// <summary>
		/// Generate a command file that will re-build this worksheet, focusing on the region surrounding the cursor.
		/// </summary>
		public void NoteDocumentStateNearbyForTesting(StringNoticer asserter, bool wait_first, bool wait, DisplayModeName mode, ShowMatrixModeName smm, bool prefer_relative)
		{
			if (wait_first)
			{
				// Only positions that exist are waited on; WaitFirst skips out-of-range positions,
				// such as -1 at the start.
				WaitFirst(asserter, m_Cursor-1, prefer_relative);
				WaitFirst(asserter, m_Cursor,   prefer_relative);
				WaitFirst(asserter, m_Cursor+1, prefer_relative);
			}
			NoteDocumentStateRangeForTesting(asserter, m_Cursor-1, m_Cursor+1, wait, prefer_relative);
		}

		/// <summary>
		/// Get the test commands corresponding to the worksheets at the specified position.
		/// </summary>
		public void NoteDocumentStateForTestingAt(StringNoticer asserter, int pos, bool wait_first, bool wait, bool prefer_relative)
		{
			if (wait_first)
			{
				WaitFirst(asserter, pos, prefer_relative);
			}
			NoteDocumentStateRangeForTesting(asserter, pos, pos, wait, prefer_relative);
		}
		
		/// <summary>
		/// Generate a command file that will re-build the worksheet's general infrastructure (name, cursor, etc.).
		/// </summary>
		public void NoteDocumentGeneralStateForTesting(StringNoticer asserter)
		{
			asserter(string.Format("assert name        = {0}", m_Name));
			asserter(string.Format("assert cursor      = {0}", m_Cursor));
			asserter(string.Format("assert size        = {0}", ActiveSize));
			asserter(string.Format("assert up-to-date  = {0}", IsUpToDate()));
			asserter(string.Format("assert unit-system = {0}", m_UnitSystem));
		}

		/// <summary>
		/// Wait for a given region to finish, and generate a command file that will re-build the same info.
		/// </summary>
		public void WaitFirst(StringNoticer asserter, int n, bool prefer_relative)
		{
			if (0 <= n && n < ActiveSize) {
                TouchValue(n);
				asserter(prefer_relative
					? string.Format("wait {0}", RelativePosition(n))
					: string.Format("wait {0}", n));
			}
		}
		
		/// <summary>
		/// Wait for all regions to finish, and generate a command file that will re-build the same info.
		/// </summary>
		public void WaitFirst(StringNoticer asserter)
		{
			TouchAllValues();
			asserter("wait all");
		}


		/// <summary>
		/// Describe a position relative to the cursor (prev, next, here, -n or +n).
		/// </summary>
        public string RelativePosition(int cursor)
        {
            int cursorPrev = m_Cursor - 1, cursorNext = m_Cursor + 1;
            if (cursor == cursorPrev) { return "prev"; }
            if (cursor == cursorNext) { return "next"; }
            if (cursor == m_Cursor) { return "here"; }
            // Positions more than one away are written as an offset. For example, cursor 5 and
            // position 2 gives "-3", and position 9 gives "+4".
            return (cursor < m_Cursor) ? string.Format("-{0}", m_Cursor - cursor) : string.Format("+{0}", cursor - m_Cursor);
        }

		/// <summary>
		/// Generate a command file that will re-build the worksheet's regions in a certain range.
		/// </summary>
		public void NoteDocumentStateRangeForTesting(StringNoticer asserter, int lo, int hi, bool wait, bool prefer_relative)
		{
			int lo2 = lo, hi2 = hi+1;
			// The upper bound is inclusive, so hi is widened by one and then clamped. For example,
			// lo -1 and hi 1 with ActiveSize 5 asserts indices 0 and 1.
			if (lo2 < 0) lo2 = 0; if (hi2 > ActiveSize) hi2 = ActiveSize;

			for (int i = lo2; i < hi2; i++)
			{
				object ipos = i;
				if (prefer_relative)
				{
					ipos = RelativePosition(i);
				}
				asserter(string.Format("assert input  {0} = {1}", ipos, RegionRequestStringAt(i)));
				int engine_handle = EngineHandle(i);
				IDictionary dict = wait
					? m_Engine.GetValueSync(engine_handle, 0)
					: m_Engine.PeekValue(engine_handle, 0);
				Exception e = CommandUtils.SelectPrimaryErrorFromDictionary(dict);

				if (dict != null && m_Supervisor.ShowExecutionTime)
				{
					string time_asserter = "time";
					double time_speed = 1;
					if (m_Supervisor.SpeedCalibrated)
					{
						time_asserter = "calibrated-time";
						time_speed = m_Supervisor.SpeedCalibration;
					}
					asserter(string.Format("assert {0} {1} = {2}", time_asserter, ipos, m_Supervisor.ToExecutionTimeString(dict, time_speed)));
				}

				if (CommandUtils.ToErrMsgString(e, true).Equals(CommandUtils.NoError))
				{
					string assert_predicate = m_Supervisor.ShowAssertPredicate;
					Object result = null;
					if (dict != null)
					{
						result = dict["%result"];
					}

					bool simply = m_Supervisor.DisplayMode != DisplayModeName.UnsimplifiedXML;
					Mathcad.Automation.MatrixValue matrix_value = result as Mathcad.Automation.MatrixValue;
					Mathcad.Automation.IScalarValueProxy scalar_value = CommandUtils.ToScalarValueProxy(result, simply);
					if (matrix_value != null && m_Supervisor.ShowMatrixMode == ShowMatrixModeName.Multiple)
					{
						List<string> vrs = new List<string>();
						StringBuilder sb = new StringBuilder();
						foreach(string s in CommandUtils.ToDisplayMatrixShow(matrix_value, vrs, sb,
							m_Supervisor.DisplayMode != DisplayModeName.UnsimplifiedXML,
							m_Supervisor.ShowScalarMode, m_Supervisor.MatrixDirection))
						{
							asserter(string.Format(s, ipos));
						}
					}
					else if (scalar_value != null && m_Supervisor.ShowScalarMode == ShowScalarModeName.Multiple)
					{
						asserter(string.Format("assert realpart {0} {1} {2}", ipos, assert_predicate, CommandUtils.scalarPartXML(scalar_value, true)));
						asserter(string.Format("assert imagpart {0} {1} {2}", ipos, assert_predicate, CommandUtils.scalarPartXML(scalar_value, false)));
						// The format leaves out {1}, so unit parts always assert with "=" and the
						// predicate goes unused.
						asserter(string.Format("assert unitpart {0} = {2}", ipos, assert_predicate, CommandUtils.unitPartXML(scalar_value)));
					}
					else
					{
						string sresult = CommandUtils.ToDisplayString(dict, m_Supervisor.DisplayMode);
						// A null result is always asserted with "=", whatever the configured
						// predicate.
						asserter(string.Format("assert value  {0} {1} {2}", ipos, (sresult == "<null/>") ? "=" : assert_predicate, sresult));
					}
				}
				else
				{
					ICollection errs = (ICollection) dict["%errors"];
					int sz = CommandUtils.ErrorsCount(errs);
					// A detailed error count is asserted only when there is not exactly one error.
					// When there is exactly one, the plain position is used as the reference.
					if (sz != 1)
					{
						asserter(string.Format("assert errors {0} = {1}", ipos, CommandUtils.ErrorsInfoString(errs)));
					}

					Queue<int> error_info = CommandUtils.ErrorsInfo(errs);
					bool more_than_one_result = error_info.Count > 1;
					int result_no = 0;
					foreach (int nerrors in error_info)
					{
						for (int error_no = 0; error_no < nerrors; error_no++)
						{
							object repr;
							if (sz != 1)
							{
								// Reference formats: with a single result, an error is written as
								// position@error; with several results, as position@error,result.
								if (!more_than_one_result && result_no == 0)
                                    repr = string.Format("{0}@{1}", ipos, error_no);
								else
                                    repr = string.Format("{0}@{1},{2}", ipos, error_no, result_no);
							}
							else
							{
								repr = ipos;
							}
							Exception err = CommandUtils.SelectError(errs, error_no, result_no);
							string sresult = CommandUtils.ToErrMsgString(err, true);
							asserter(string.Format("assert errmsg {0} = {1}", repr, CommandUtils.ToTestLiteral(sresult)));
							if ((bool)m_Supervisor.CurrentDocument.GetOption("16_bit_tags"))
							{
								asserter(string.Format("assert errtag {0} tag= {1}", repr, CommandUtils.ToErrRegionTagString(err)));
                                try
                                {
                                    string ern = CommandUtils.ToErrRegionNameString(err, m_Supervisor.CurrentDocument);
                                    asserter(string.Format("assert errreg {0} = {1}", repr, ern));
                                }
                                catch (Exception)
                                {
                                }
							}
							else
							{
								asserter(string.Format("assert errtag {0} tag= {1}", repr, CommandUtils.ToErrTagString(err)));
							}
							asserter(string.Format("assert errloc {0} = {1}", repr, CommandUtils.ToErrLocString(err)));
						}
						result_no++;
					}
				}

				asserter(string.Format("assert labels {0} = {1}", ipos, Engine.Misc.StringUtils.StringQuote(CommandUtils.ToLabelsMappingString(dict))));

			}
		}

		private void CheckMessages()
		{
			// This keeps draining until CheckMessages returns false, which ends the mailbox
			// thread. StopCheckingMailbox then joins the thread.
			do {} while (m_Mailbox.CheckMessages(new NodeCallback(OnNodeEvent), true));
		}

		private void StartCheckingMailbox()
		{
			if (m_MailboxChecker == null)
			{
				ThreadStart ts = new ThreadStart(CheckMessages);
				m_MailboxChecker = new Thread(ts);
				m_MailboxChecker.Start();
			}
		}

		private void StopCheckingMailbox()
		{
			if (m_MailboxChecker != null)
			{
				// The mailbox is stopped before the join, so the checker loop can exit. Dispose
				// then runs whether or not a thread was ever started.
				m_Mailbox.Stop();
				m_MailboxChecker.Join();
			}
			m_Mailbox.Dispose();
		}
		
		private void WaitMessages()
		{
			m_Mailbox.WaitNotBusy();
		}
		
		public static string DefaultImportRequest
		{
			get { return s_DefaultImportRequest; }
		}
		public static string DefaultFilename { get { return VirtualDocument.s_DefaultFilename; } }
		
		public static readonly string s_DefaultImportRequestFormat = "(import ( \"McdTranslator\" \"\" \"false\" \"false\")         ( \"McdDynamicEfi\" \"MC_mc\" \"false\" \"false\"  )         ( \"{0}\" \"MC_unit\" \"false\" \"false\" ))";
		/// <summary>
		/// The default import fills the format's unit slot with the SI unit system file.
		/// </summary>
		protected static readonly string s_DefaultImportRequest = string.Format(s_DefaultImportRequestFormat, "McdUnitSystemSI");
		private static readonly UnitSystem s_DefaultUnitSystem = Engine.Command.UnitSystem.si;

		private static readonly string s_ResetUnitSystemDetails = "\r\n        (eval-top-top \r\n          (numeric (reset_unit_system_details (qualified MC_unit system))))";
	}
}
