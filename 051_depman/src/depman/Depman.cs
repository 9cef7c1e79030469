/*
 * Exposes a native dependency manager through integer handles. New nodes are native Position
 * records that this class allocates in place, links before or after an existing handle and
 * registers under a fresh handle. Most methods take the shared thread-context mutex, work on the
 * Position found by GetPosition, and release the mutex in a finally block. Changes that can affect
 * a node's result go through SafeEnqueue, which puts the node on the NodeQueue only when it has a
 * computation to run. The busy and up-to-date flags are read from the queue's boolean mediators.
 * In GetValueAt and GetAllValues, a sync request gives up the mutex while it waits for the node to
 * be computed.
 */
namespace depman
{
	using System;
	using System.Threading;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	using utl_mgd;
	using Engine;

	using Mailbox = utl_mgd.Mailbox<Msg>;


	/// <summary>
	/// Adapts a generic Function to the DepNodeCallback signature by packing client handle, handle
	/// and status into an argument array in that order.
	/// </summary>
	class NodeCallbackF
	{
		public Function f ;
		public NodeCallbackF (Function _f) {f = _f ;}
		public void Invoke (int client_handle, int h, NodeStatus s) {object[] args = {client_handle, h, s} ; f.Invoke (args);}
	}

	/// <summary>
	/// Strings are used as Hashtable keys, so each name appears once however often it is added. Get
	/// returns the keys in the table's own order, not the order they were added.
	/// </summary>
	class unique_string_collection
	{
		public Hashtable h = new Hashtable () ;
		public unique_string_collection () {}
		public void Add (string s) {h [s] = true ;}
		public ICollection Get () {return h.Keys ;}
	}

	unsafe public partial class Depman : IDepman
	{
		/// <summary>
		/// The mutex inside this context guards all node state. It is also passed into every
		/// Position made here.
		/// </summary>
		SharedThreadContext m_thread_context ;
		PosCallback m_notify ;
		PosQueueCallback m_queue_cb ;
		InterruptCallback m_interrupt_cb ;
		TreatedReadyInvalidCallback m_treated_ready_invalid_cb ;
		DepNodeCallback m_node_callback ;

		SafeMutex m_node_order_mutex ;
		TaskQueue m_message_queue ;
		unsafe DepManager* m_dm ;
		unsafe NodeBuffer* m_nodes ;
		NodeQueue m_queue ;
		unsafe NativeStd.NativeBlock16U* m_moving ;
		unsafe NativeStd.NodePositionMap* m_node_to_pos ;
		/// <summary>
		/// Last handle issued. Each new node gets one more than the previous, for example 7 then 8,
		/// and the increment happens under the mutex.
		/// </summary>
		int m_max_handle ;

		/// <summary>
		/// Passes a native status change to every registered node callback, with the position's
		/// client handle followed by its internal handle.
		/// </summary>
		unsafe void notify (Position* p, NodeStatus s)
		{
			m_node_callback (p->get_client_handle (), p->handle (), s) ;
		}

		unsafe void queue_cb (Position* p) 
		{ 
			SafeEnqueue (p) ; 
		}

		void interrupt_cb (int threadId) 
		{ 
			m_queue.Interrupt (threadId) ; 
		}


		/// <summary>
		/// Update and SetEnvScope call this while they already hold the mutex, so the thread
		/// context must let the same thread obtain it again.
		/// </summary>
		unsafe void SafeEnqueue (Position* p)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				// A negative comp-to-exec value means the node has nothing to compute, so it is
				// not queued.
				if (p->get_comp_to_exec () >= 0)
					m_queue.Enqueue (p) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		SharedThreadContext GetSharedThreadContext () {return m_thread_context ;}



		/// <summary>
		/// The two queues are disposed before Unload. m_node_to_pos is cleared before it is
		/// deleted, so a repeated call finds null and deletes nothing.
		/// </summary>
		unsafe void ReleaseResources ()
		{
			{IDisposable queue = m_queue ; if (queue != null) queue.Dispose() ;}
			{IDisposable message_queue = m_message_queue ; if (message_queue != null) message_queue.Dispose() ;}
			Unload () ;
			{NativeStd.NodePositionMap* node_to_pos = m_node_to_pos ; m_node_to_pos = null ; if (node_to_pos != null) NativeMethods.DeleteNodePositionMap (node_to_pos, 1u) ;}
		}

		public virtual void AddNodeCallback (Function f)
		{
			NodeCallbackF ncf = new NodeCallbackF (f) ;
			DepNodeCallback cb = new DepNodeCallback (ncf.Invoke) ;
			AddNodeCallback (cb) ;
		}

		/// <summary>
		/// Each call appends c to the invocation list, so notify calls every registered callback in
		/// registration order.
		/// </summary>
		public virtual void AddNodeCallback (DepNodeCallback c)
		{
			DepNodeCallback m = m_node_callback;
			if (m != null)
				m_node_callback = (DepNodeCallback)Delegate.Combine (m, c);
			else
				m_node_callback = c ;
		}

		/// <summary>
		/// Wraps f so that it receives the busy flag as a single bool argument, then registers it
		/// on the queue's busy mediator.
		/// </summary>
		public virtual void AddBusyCallback (Function f)
		{
			BooleanMediator bm = m_queue.GetBusyMediator () ;
			BooleanCallback cb = new BooleanCallback (new UnaryVoidWrapper <bool> (f).Invoke) ;
			bm.AddCallback (cb) ;
		}

		public virtual void AddBusyCallback (BooleanCallback b) {m_queue.GetBusyMediator ().AddCallback (b) ;}
		public virtual void RemoveBusyCallback (BooleanCallback b) {m_queue.GetBusyMediator ().RemoveCallback (b) ;}
		public virtual bool IsBusy {[return: MarshalAs (UnmanagedType.U1)] get {return m_queue.GetBusyMediator().Value;}}


		public virtual void AddUpToDateCallback (Function f)
		{
			BooleanMediator bm = m_queue.GetUpToDateMediator () ;
			BooleanCallback cb = new BooleanCallback (new UnaryVoidWrapper <bool> (f).Invoke) ;
			bm.AddCallback (cb) ;
		}

		public virtual void AddUpToDateCallback (BooleanCallback b) {m_queue.GetUpToDateMediator ().AddCallback (b) ;}
		public virtual void RemoveUpToDateCallback (BooleanCallback b) {m_queue.GetUpToDateMediator ().RemoveCallback (b) ;}
		public virtual bool IsUpToDate {[return: MarshalAs (UnmanagedType.U1)] get {return m_queue.GetUpToDateMediator ().Value;}}
		public virtual void EnqueueTask (Function task) {m_message_queue.EnqueueTask (task) ;}
		public virtual void WaitTaskQueueEmpty () {m_message_queue.WaitEmpty () ;}
		public virtual void BeginQueueTransaction () {m_queue.BeginTransaction () ;}
		public virtual void EndQueueTransaction () {m_queue.EndTransaction () ;}


		/// <summary>
		/// Allocates 248 bytes of native memory and builds the Position in place, freeing the
		/// memory and rethrowing if construction fails. The node is then linked after h, given its
		/// scope and registered under the new handle. Update then sets its priority and action and
		/// queues it. The handle counter has already advanced when a failure happens, so that
		/// number is never issued again. Returns the new handle.
		/// </summary>
		public virtual unsafe int AddAfter (int h, Scope s, Action a, ICollection static_deps, int priority, int client_handle)
		{
			m_thread_context.ObtainMutex (false) ;
			Position* p ;
			int res ;
			Position* mem;
			try
			{
				int hh = ++m_max_handle ;
				res = hh ;
				mem = (Position*)NativeMethods.AllocateMemory (248ul);
				try
				{
					p = mem != null ? Position.make_interior (mem, m_dm, m_thread_context, m_notify, m_queue_cb, m_interrupt_cb, m_treated_ready_invalid_cb, hh, client_handle) : null;
				}
				catch
				{
					NativeMethods.delete (mem, 248ul) ;
					throw;
				}
				p->link_after (m_nodes, GetPosition (h)) ;
				((PositionBase*)p)->set_scope(s) ;
				SetHandle (p, hh) ;
				Update (hh, a, static_deps, priority) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		/// <summary>
		/// Same sequence as AddAfter, except the new node is linked before h.
		/// </summary>
		public virtual unsafe int AddBefore (int h, Scope s, Action a, ICollection static_deps, int priority, int client_handle)
		{
			m_thread_context.ObtainMutex (false) ;
			Position* p ;
			int res ;
			Position* mem;
			try
			{
				int hh = ++m_max_handle ;
				res = hh ;
				mem = (Position*)NativeMethods.AllocateMemory (248ul);
				try
				{
					p = mem != null ? Position.make_interior (mem, m_dm, m_thread_context, m_notify, m_queue_cb, m_interrupt_cb, m_treated_ready_invalid_cb, hh, client_handle) : null;
				}
				catch
				{
					NativeMethods.delete (mem, 248ul) ;
					throw ;
				}
				p->link_before (m_nodes, GetPosition (h)) ;
				((PositionBase*)p)->set_scope(s) ;
				SetHandle (p, hh) ;
				Update (hh, a, static_deps, priority) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		/// <summary>
		/// Sets priority and action on the existing node, then offers it to the queue through
		/// SafeEnqueue.
		/// </summary>
		public virtual unsafe void Update (int h, Action a, ICollection static_deps, int priority)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				Position* p = GetPosition (h) ;

				p->set_priority (priority) ;
				p->set_action (a, static_deps) ;
				SafeEnqueue (p) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual unsafe void Lock (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				GetPosition (h)->@lock () ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual unsafe void SetEnvScope (int h, Scope s)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				Position* p = GetPosition (h) ;

				((PositionBase*)p)->set_comp_env_to_current(s);
				SafeEnqueue (p) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual unsafe void SetPriority (int h, int priority)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				Position* p = GetPosition (h) ;

				m_queue.SetPriority (p, priority) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual unsafe int GetPriority (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			int res ;
			try
			{
				res = GetPosition (h)->get_priority () ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		/// <summary>
		/// Takes the node off the queue and marks it as treated-as-valid. A later sync read in
		/// GetValueAt or GetAllValues clears that mark and queues the node again.
		/// </summary>
		public virtual unsafe void TreatAsReady (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				Position* p = GetPosition (h) ;

				m_queue.Dequeue (p) ;
				p->set_treated_as_valid (true) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual unsafe int GetClientHandle (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			int res ;
			try
			{
				res = GetPosition (h)->get_client_handle () ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		public virtual unsafe void SetTimer (int h, NodeTimer timer)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				GetPosition (h)->set_timer (timer);
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual unsafe void SetNotifyComputing (int h, [MarshalAs (UnmanagedType.U1)] bool b)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				GetPosition (h)->set_notify_computing (b) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual void SetAutoCalc ([MarshalAs (UnmanagedType.U1)] bool b)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				m_queue.SetAutoCalc (b) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		[return: MarshalAs (UnmanagedType.U1)] 
		public virtual bool GetAutoCalc ()
		{
			m_thread_context.ObtainMutex (false) ;
			byte b ;
			try
			{
				b = m_queue.GetAutoCalc () ? (byte)1 : (byte)0 ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return b != 0;
		}

		/// <summary>
		/// Unlike its neighbours, this does not obtain the mutex, yet it releases and retakes it
		/// when bSync is true. A caller asking for a sync read must therefore already hold it, for
		/// example through ObtainMutex. The name is looked up in the node's computation scope first
		/// and then in each parent scope, and the first scope that finds a position wins.
		/// </summary>
		public virtual unsafe IDictionary GetValueAt (int h, String name, [MarshalAs (UnmanagedType.U1)] bool bSync, ResolveMode mode, IDictionary pending_value)
		{
			Position* p = null, q = GetPosition (h) ;
			if (q == null)
				return null ;

			Scope sc = q->get_comp_env () ;
			DependencySymbol ds = new DependencySymbol (name) ;

			if (sc != null)
			{
				do
				{
					p = m_dm->find_pos_of_var(sc.Id,ds,q,mode);
					if (p != null)
						break ;
					else
						sc = sc.Parent ;
				}
				while (sc != null) ;
			}

			// Returns null both when no scope defines the name and when the position found is not
			// bound.
			if (p == null || !((PositionBase*)p)->is_bound())
				return null ;

			if (bSync)
			{
				p->set_treated_as_valid (false) ;
 				m_queue.Enqueue (p) ;
				p->handle () ;
				// The mutex is dropped while waiting so that other threads can take it and compute
				// the node, then it is taken back before the node is touched again.
				m_thread_context.ReleaseMutex (false) ;
				try
				{
					p->wait_for_ready () ;
				}
				finally {m_thread_context.ObtainMutex (false) ;}

				// This will be the case if during the above mutex was acquired,
				// some change occurred and the node moved into a new context.
				if (GetPosition (h) != q)
					return null ;
			}

			IDictionary val_dock = ((PositionBase*)p)->get_value();
			// When the node has no value yet, the caller's pending_value is returned instead of
			// null.
			return (val_dock != null) ? val_dock : pending_value;
		}

		/// <summary>
		/// Walks the scopes from innermost to outermost and returns the first nonzero status. It
		/// returns 0 when the handle is unknown or when no scope reports the name.
		/// </summary>
		public virtual unsafe int IsBoundAt (int h, String name)
		{
			m_thread_context.ObtainMutex (false) ;
			Scope sc ;
			int res;
			try
			{

				Position* q = GetPosition (h) ;
				if (q == null )
					return 0 ;

				res = 0 ;
				sc = q->get_comp_env () ;
				DependencySymbol ds = new DependencySymbol (name) ;
				while (sc != null)
				{
					res = NativeMethods.ResolvePositionStatus (m_dm, sc.Id, ds, q, ResolveMode.AT_OR_BEFORE) ;
					if (res != 0)
						return res ;

					sc = sc.Parent ;
				}
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return 0 ;
		}

		/// <summary>
		/// A sync request has the same precondition as GetValueAt: the caller holds the mutex,
		/// which is released during the wait. Returns null if the handle no longer maps to the same
		/// position afterwards.
		/// </summary>
		public virtual unsafe IDictionary GetAllValues (int h, [MarshalAs (UnmanagedType.U1)] bool bSync)
		{
			Position* p = GetPosition (h) ;
			if (p == null)
				return null ;
			if (bSync)
			{
				p->set_treated_as_valid (false) ;
 				m_queue.Enqueue (p) ;
				m_thread_context.ReleaseMutex (false) ;
				try {p->wait_for_ready () ;}
				finally {m_thread_context.ObtainMutex (false) ;}

				if (GetPosition (h) != p)
					return null ;
			}

			return ((PositionBase*)p)->get_value();
		}

		public virtual unsafe IDictionary Ready (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			IDictionary res ;
			try {res = ((PositionBase*)GetPosition (h))->get_value();}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		public virtual unsafe IList GetDefined (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			IList res ;
			try {res = CollectionUtils.Copy (((PositionBase*)GetPosition (h))->local_bindings());}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		/// <summary>
		/// Returns the handle of the node that defines name as seen from h, or 0 if it is
		/// unresolved or unbound. Lookup uses ResolveMode.BEFORE, whereas IsBoundAt passes
		/// AT_OR_BEFORE.
		/// </summary>
		public virtual unsafe int GetDefinition (string name, int h)
		{
			m_thread_context.ObtainMutex (false) ;
			Position* defAt = null ;
			Scope sc ;
			int res;
			try
			{
				Position* q = GetPosition (h);
				sc = ((PositionBase*)q)->get_comp_env();
				DependencySymbol ds = new DependencySymbol (name);
				while (sc != null)
				{
					defAt = m_dm->find_pos_of_var(sc.Id,ds,q,ResolveMode.BEFORE);
					if (defAt != null)
						break ;

					sc = sc.Parent ;
				}

				if (defAt == null || !((PositionBase*)defAt)->is_bound())
					res = 0 ;
				else
					res = defAt->handle ();
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		/// <summary>
		/// Each dependency name reported by foreach_dep goes into a hashtable-backed set, so the
		/// returned list has no duplicates and follows no particular order.
		/// </summary>
		public virtual unsafe IList GetDependencies (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			unique_string_collection names;
			IList res;
			try
			{
				Position* p = GetPosition (h) ;
				names = new unique_string_collection () ;
				((PositionBase*)p)->foreach_dep (new StringVoid (names.Add)) ;
				res = CollectionUtils.Copy (names.Get ()) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
			return res ;
		}

		public virtual void StartWorkers (int n) {m_queue.StartWorkers (n) ;}
		public virtual void StopWorkers () {m_queue.StopWorkers () ;}
		public virtual Lorrevex.RuntimeOptions GetRuntimeOptions () {return m_queue.GetRuntimeOptions () ;}
		public virtual void SetNumThreads (int n) {m_queue.SetNumThreads (n) ;}
		public virtual int GetNumThreads () {return m_queue.GetNumThreads () ;}
		public virtual void WaitUpToDate (int timeout) {m_queue.GetUpToDateMediator ().WaitValueTrue (timeout) ;}
		public virtual void StopMessages () {m_message_queue.Stop () ;}
		public virtual int GetMessageQueueSize () {return m_message_queue.Count () ;}
		public virtual unsafe void DisableDeps () {m_dm->set_deps_disabled(1);}
		public virtual unsafe void EnableDeps () {m_dm->set_deps_disabled(0);}

		/// <summary>
		/// Returns with the mutex held. The caller must release it, which also lets it make sync
		/// GetValueAt or GetAllValues calls while holding it.
		/// </summary>
		public SafeMutex ObtainMutex() 
		{
			m_thread_context.ObtainMutex (false) ;
			return m_thread_context.Mutex ;
		}

		/// <summary>
		/// Resources are released only on the disposing path. Dispose() then calls SuppressFinalize
		/// so the finalizer is skipped.
		/// </summary>
		protected virtual void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				ReleaseResources () ;
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}
	}
}
