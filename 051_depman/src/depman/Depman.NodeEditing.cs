namespace depman
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using utl_mgd;
	using Engine;

	unsafe public partial class Depman
	{
		/// <summary>
		/// worker_stack_size is the stack size of the threads that compute nodes. The node queue
		/// starts with no workers and automatic calculation on.
		/// </summary>
		public Depman (int worker_stack_size)
		{
			m_thread_context = new SharedThreadContext (worker_stack_size) ;
			m_node_order_mutex = new SafeMutex ("NodeOrderMutex") ;
			m_message_queue = new TaskQueue () ;
			m_nodes = NodeBuffer.New () ;
			m_dm = DepManager.New (m_nodes) ;
			m_node_to_pos = NativeStd.NodePositionMap.New () ;
			m_notify = new PosCallback (notify) ;
			m_queue_cb = new PosQueueCallback (queue_cb) ;
			m_interrupt_cb = new InterruptCallback (interrupt_cb) ;
			m_treated_ready_invalid_cb = new TreatedReadyInvalidCallback (treated_ready_invalid) ;
			m_queue = new NodeQueueImp (m_thread_context, m_message_queue, m_node_order_mutex) ;
		}

		/// <summary>
		/// A node treated as ready that turns out invalid is queued again.
		/// </summary>
		unsafe void treated_ready_invalid (Position* p)
		{
			SafeEnqueue (p) ;
		}

		/// <summary>
		/// The position of handle h, null for an unknown or removed handle.
		/// </summary>
		unsafe Position* GetPosition (int h)
		{
			long p ;
			if (m_node_to_pos->Map.TryGetValue (h, out p))
				return (Position*)p ;
			return null ;
		}

		unsafe void SetHandle (Position* p, int h)
		{
			m_node_to_pos->Map[h] = (long)p ;
		}

		/// <summary>
		/// Like AddAfter, and the node also defines static_defs (names known before it computes).
		/// </summary>
		public virtual unsafe int AddAfterWithDef (int h, Scope s, Action a, ICollection static_deps, ICollection static_defs, int priority, int client_handle)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				int hh = AddAfter (h, s, a, static_deps, priority, client_handle) ;
				GetPosition (hh)->set_static_defs (static_defs) ;
				return hh ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		/// <summary>
		/// Removes node h. Nodes after it that used a name it defined are computed again.
		/// </summary>
		public virtual unsafe void Remove (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				Position* p = GetPosition (h) ;
				if (p == null)
					return ;
				PositionData d = p->Data ;
				d.InvalidateDependents (d.AllDefs ()) ;
				d.dead = true ;
				p->unlink () ;
				m_node_to_pos->Map.Remove (h) ;
				Action a = d.action ;
				d.action = null ;
				d.value = null ;
				lock (d) System.Threading.Monitor.PulseAll (d) ;
				if (a != null)
					a.Dispose () ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		/// <summary>
		/// Moves node h2 to just after node h1 (to the front when h1 is unknown), into scope s.
		/// </summary>
		public virtual unsafe void MoveAfter (int h1, int h2, Scope s)
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				Position* p = GetPosition (h2) ;
				PositionData d = p->Data ;
				d.InvalidateDependents (d.AllDefs ()) ;
				p->unlink () ;
				p->link_after (m_nodes, GetPosition (h1)) ;
				((PositionBase*)p)->set_scope (s) ;
				d.Invalidate (d.AllDefs ()) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		/// <summary>
		/// Locks node h and drops its value, so it is not computed until unlocked.
		/// </summary>
		public virtual unsafe void LockInvalid (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			try {GetPosition (h)->lock_invalid () ;}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		public virtual unsafe void UnLock (int h)
		{
			m_thread_context.ObtainMutex (false) ;
			try {GetPosition (h)->unlock () ;}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}

		/// <summary>
		/// Removes every node.
		/// </summary>
		public virtual unsafe void Unload ()
		{
			m_thread_context.ObtainMutex (false) ;
			try
			{
				foreach (int h in new List<int> (m_node_to_pos->Map.Keys))
					Remove (h) ;
			}
			finally {m_thread_context.ReleaseMutex (false) ;}
		}
	}
}
