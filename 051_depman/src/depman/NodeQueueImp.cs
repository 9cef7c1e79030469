/*
 * Runs a node recalculation queue by message passing. Most public calls build a Msg tagged with
 * the caller's NQThreadData, read from thread-local storage, and post it to the queue thread's
 * inbox. Calls that must finish before returning then block on the caller's own inbox for the
 * reply. Workers evaluate one position per message while holding the shared context's mutex and
 * report the outcome to the sender. Up-to-date and busy states are published through mediators,
 * and up-to-date changes are held back while a transaction is open.
 */
using System;
using System.Collections;
using System.Threading;
using Engine;

namespace depman
{

	internal partial class NodeQueueImp : NodeQueue
	{
		// Read-only state

		SharedThreadContext m_thread_context;
		/// <summary>
		/// Every public request is posted to this thread's inbox.
		/// </summary>
		NQThreadData m_queue_thread;

		// Multithreaded mutable state (all access must
		// obtain the Mcdx global mutex, unless otherwise noted)

		Hashtable m_available_workers; // maps thread ID => NQThreadData
		Hashtable m_busy_workers; // maps thread ID => NQThreadData
		int m_num_threads;
		utl_mgd.TaskQueue m_callback_queue;
		utl_mgd.SafeMutex m_node_order_mutex;
		/// <summary>
		/// When true, enqueuing, setting a non-negative priority and switching autocalc on each
		/// post a CheckUptodate request.
		/// </summary>
		bool m_autocalc;
		UpToDateMediatorImp m_uptodate_mediator;
		BooleanMediatorImp m_busy_mediator;

		// Single-threaded mutable state (topological sort thread only)

		unsafe NativeStd.NativeBlock24A *m_heap;
		unsafe NativeStd.NativeBlock16U *m_working_set;
		unsafe NativeStd.NativeBlock16U *m_dead_set;
		unsafe NativeStd.PriorityMap *m_priority_map;
		/// <summary>
		/// Transaction nesting depth; up-to-date changes are published only when it is zero.
		/// </summary>
		int m_in_transaction;
		int num_workers_desired;
		NQThreadData num_workers_listener;
		
		/*********************************************************-
		** Helper methods & classes for callbacks onto the MPL
		** engine thread (see below for helper method & class for
		** talking to C# message queues, thread ID maps, etc.)
		**********************************************************/

		class CallBooleanF : utl_mgd.FunctionBase
		{
			/// <summary>
			/// The value is captured at construction and Invoke ignores its arguments, so a queued
			/// call reports the value as it was when it was queued.
			/// </summary>
			Engine.BooleanCallback m_cb;
			bool m_value;
			
			public CallBooleanF(Engine.BooleanCallback cb, bool value)
			{
				m_cb = cb;
				m_value = value;
			}
			
			public override object Invoke(object[] args)
			{
				m_cb(m_value);
				return null;
			}
		}

		void on_uptodate(bool b)
		{
			// Changes that arrive during a transaction are dropped, and end_transaction resyncs
			// once the depth returns to zero.
			if (m_in_transaction == 0) {
				m_uptodate_mediator.SetValue(b);
			}
		}
		void on_busy(bool b)
		{
			m_busy_mediator.SetValue(b);
		}
		void begin_transaction()
		{
			++m_in_transaction;
		}
		void end_transaction()
		{
			// Only the outermost end syncs. For example, two begins followed by one end leave the
			// depth at 1 and do nothing more.
			if (--m_in_transaction == 0) {
				m_uptodate_mediator.Sync();
				CheckUptodate();
			} 
		}

		// assumes lock
		static void AddThreadData(Hashtable t, NQThreadData d)
		{
			// Keyed by managed thread ID, so adding the same thread again replaces its entry.
			t[d.Thread.ManagedThreadId] = d;
		}

		// assumes lock
		static void RemoveThreadData(Hashtable t, NQThreadData d)
		{
			t.Remove(d.Thread.ManagedThreadId);
		}

		// assumes lock
		static NQThreadData PopThreadData(Hashtable t)
		{
			// Takes whichever entry the table enumerates first and returns at once after removing
			// it, so enumeration never continues over the changed table.
			foreach (NQThreadData d in t.Values) {
				t.Remove(d.Thread.ManagedThreadId);
				return d;
			}
			return null; // if hashtable empty
		}

		// assumes global lock, interrupts other OS thread
		void AbortThread(NQThreadData d)
		{
			// The flag is set first so that MakeThreadAvailable will not return this thread to the
			// available pool.
			d.Aborted = true;
			Msg m;
			m.Code = MsgCode.Abort;
			m.Data1 = 0;
			m.Data2 = 0;
			m.Sender = m_queue_thread;
			d.Inbox.PutMessage(m);

			int tid = d.Thread.ManagedThreadId;
			// Besides queuing the Abort message, the thread is also interrupted through the shared
			// context by its ID.
			m_thread_context.Abort(tid);
		}

		// assumes lock
		void MakeThreadAvailable(NQThreadData d)
		{
			RemoveThreadData(m_busy_workers, d);
			// An aborted thread leaves the busy table and joins no other table, so it is no longer
			// tracked.
			if (!d.Aborted) {
				AddThreadData(m_available_workers, d);
			}
		}


		// assumes lock
		void BroadCastToWorkers(Msg m)
		{
			// Both tables are covered, so every tracked worker gets the message whether it is idle
			// or busy.
			foreach (NQThreadData d in m_available_workers.Values) {
				d.Inbox.PutMessage(m);
			}
			foreach (NQThreadData d in m_busy_workers.Values) {
				d.Inbox.PutMessage(m);
			}			
		}

		// executed at thread init time in the context of a worker thread
		// thread.
		static void OnThreadInit(NodeQueueImp queue, NQThreadData td)
		{
			// Public methods read this thread-local value to tag their messages with a sender and
			// to wait on their own inbox for replies.
			NQThreadDataStorage.s_data.Value = td;
		}

		unsafe static bool OnWorkerMessage(NodeQueueImp queue, NQThreadData td, Msg m)
		{
			if (m.Code == MsgCode.Abort)
			{
				Msg reply; // MsgCode.AbortAck
				reply.Code = MsgCode.AbortAck;
				reply.Data1 = 0;
				reply.Data2 = 0;
				reply.Sender = td;
				m.Sender.Inbox.PutMessage(reply);
				// Abort is acknowledged to its sender and returns false; every other message
				// returns true.
				return false;
			}
			
			// Data1 carries a raw Position pointer that was cast to long by the sender.
			Position *P = (Position*)m.Data1;
			// The shared mutex is held for the whole evaluation and is released in finally even
			// when the evaluation throws.
			queue.m_thread_context.ObtainMutex(false);
			try {
				Module1.ahd((PositionBase*)P);
				Msg ready;
				ready.Code = MsgCode.WorkerReady;
				ready.Data1 = (long)P;
				ready.Data2 = 0;
				ready.Sender = td;
				m.Sender.Inbox.PutMessage(ready);
			} catch (Exception e) {
				if (Module1.ContainsSafeAbort(e)) {
					Msg aborted;
					aborted.Code = MsgCode.WorkerOutOfMemory;
					aborted.Data1 = (long)P;
					aborted.Data2 = 0;
					aborted.Sender = td;
					m.Sender.Inbox.PutMessage(aborted);
				} else if (Module1.ContainsDepNeeded(e)) {
					// Data2 carries the position that the failed evaluation needs, alongside the
					// failed position in Data1.
					Position *p2 = Module1.GetDepNeededException(e).GetLocation();
					Msg failed;
					failed.Code = MsgCode.WorkerException;
					failed.Data1 = (long)P;
					failed.Data2 = (long)p2;
					failed.Sender = td;
					m.Sender.Inbox.PutMessage(failed);
				}
			} finally {
				queue.m_thread_context.ReleaseMutex(false);
			}
			return true;
		}

		void StopQueueThread()
		{
			// Workers are stopped first, and that call itself waits for a reply. Only then is the
			// queue thread told to abort.
			StopWorkers();
			
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg m;
			m.Code = MsgCode.Abort;
			m.Data1 = 0;
			m.Data2 = 0;
			m.Sender = d;
			m_queue_thread.Inbox.PutMessage(m);
			// Blocks until the queue thread answers; the reply's content is not used.
			d.Inbox.GetMessage();
		}

		// PUBLIC INTERFACE BEGINS HERE:

		public SharedThreadContext GetSharedThreadContext()
		{
			return m_thread_context;
		}
		
		// public instance functions

		public virtual void StartWorkers(int n)
		{
			// Same as SetNumThreads (i.e., set to n > 0)
			SetNumThreads(n);
		}

		public virtual void StopWorkers()
		{
			// Same as SetNumThreads (i.e., set to 0)
			SetNumThreads(0);
		}

		public virtual Lorrevex.RuntimeOptions GetRuntimeOptions()
		{
			// Caller should obtain Mcd global mutex
			return m_thread_context.RuntimeOptions;
		}


		public virtual void SetNumThreads(int n)
		{
			// A negative count is rejected before any message is sent, and zero stops all workers.
			if (n < 0) {
				throw new ArgumentOutOfRangeException();
			}

			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg m;
			m.Code = MsgCode.SetNumThreads;
			m.Data1 = n;
			m.Data2 = 0;
			m.Sender = d;
			m_queue_thread.Inbox.PutMessage(m);
			// Yield until SetNumThreads is complete.
			d.Inbox.GetMessage();
		}


		/// <summary>
		/// Read without taking any lock.
		/// </summary>
		public virtual int GetNumThreads()
		{
			// This query handled locally because ManagedThreads
			// are managed locally.
			//
			// Note: no need to obtain global mutex (mcd)
			return m_num_threads;
		}


		public virtual unsafe void Enqueue(Position *p, EnqueueCode c)
		{
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			
			Msg m;
			// Any code other than MAKE_RECALCULATE_PENDING maps to MarkAveRecalcEnqueueRequest.
			// The one-argument overload passes MAKE_RECALCULATE_PENDING, so it posts
			// MarkRecalcEnqueueRequest.
			m.Code = (c != EnqueueCode.MAKE_RECALCULATE_PENDING)
				? MsgCode.MarkAveRecalcEnqueueRequest
				: MsgCode.MarkRecalcEnqueueRequest;
			m.Data1 = (long)p;
			m.Data2 = 0;
			m.Sender = d;
			m_queue_thread.Inbox.PutMessage(m);

			// Until the NQ thread processes its EnqueueRequest, the up-to-date
			// mediator value will be according to the last SortDone (or construction
			// value of true).
			m_uptodate_mediator.SynchronousUpToDateFalse();

			// Enqueue waits for no reply; an EnqueueReply message follows the request in the same
			// inbox.
			Msg m2;
			m2.Code = MsgCode.EnqueueReply;
			m2.Data1 = 0;
			m2.Data2 = 0;
			m2.Sender = d;
			m_queue_thread.Inbox.PutMessage(m2);
			
			// With autocalc on, the queue thread is also asked to check the up-to-date state.
			if (m_autocalc) {
				Msg m3;
				m3.Code = MsgCode.CheckUptodate;
				m3.Data1 = 0;
				m3.Data2 = 0;
				m3.Sender = d;
				m_queue_thread.Inbox.PutMessage(m3);
			}
		}


		public virtual unsafe void Enqueue(Position *p)
		{
			Enqueue(p, EnqueueCode.MAKE_RECALCULATE_PENDING);
		}


		public virtual unsafe void Dequeue(Position *p)
		{
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg m;
			m.Code = MsgCode.DequeueRequest;
			m.Data1 = (long)p;
			m.Data2 = 0;
			m.Sender = d;
			m_queue_thread.Inbox.PutMessage(m);
			// Unlike Enqueue, Dequeue waits for the queue thread's reply before returning.
			d.Inbox.GetMessage();
		}


		public virtual void Interrupt(int threadId)
		{
			Msg m;
			m.Code = MsgCode.Interrupt;
			m.Data1 = 0;
			// The target thread ID travels in Data2, and no reply is awaited.
			m.Data2 = threadId;
			m.Sender = NQThreadDataStorage.s_data.Value;
			m_queue_thread.Inbox.PutMessage(m);
		}


		public virtual unsafe void SetPriority(Position *p, int priority)
		{
			// WithOrderValueLock already held by calling thread.
			NQThreadData d = NQThreadDataStorage.s_data.Value;

			Msg m;
			m.Code = MsgCode.SetPriority;
			m.Data1 = (long)p;
			m.Data2 = priority;
			m.Sender = d;
			m_queue_thread.Inbox.PutMessage(m);
		
			// A negative priority never triggers a CheckUptodate request.
			if (m_autocalc && priority >= 0) {
				Msg m2;
				m2.Code = MsgCode.CheckUptodate;
				m2.Data1 = 0;
				m2.Data2 = 0;
				m2.Sender = d;
				m_queue_thread.Inbox.PutMessage(m2);
			}
			// The wait comes after both messages are queued.
			d.Inbox.GetMessage();
		}


		public virtual void SetAutoCalc(bool b)
		{
			m_thread_context.ObtainMutex(false);
			try {
				// Only a switch from off to on posts CheckUptodate, and that message carries no
				// sender.
				if (b && !m_autocalc) {
					Msg m;
					m.Code = MsgCode.CheckUptodate;
					m.Data1 = 0;
					m.Data2 = 0;
					m.Sender = null;
					m_queue_thread.Inbox.PutMessage(m);
				}
				m_autocalc = b;
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
		}

		public virtual bool GetAutoCalc()
		{
			m_thread_context.ObtainMutex(false);
			bool tmp;
			try {
				tmp = m_autocalc;
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
			return tmp;
		}


		public virtual void BeginTransaction()
		{
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg m;
			m.Code = MsgCode.BeginTransaction;
			m.Data1 = 0;
			m.Data2 = 0;
			m.Sender = d;
			m_queue_thread.Inbox.PutMessage(m);
			// The mediator is forced to false at once, so observers see a not-up-to-date state
			// even before the queue thread handles the begin.
			m_uptodate_mediator.SynchronousUpToDateFalse();
		}


		public virtual void EndTransaction()
		{
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg m;
			m.Code = MsgCode.EndTransaction;
			m.Data1 = 0;
			m.Data2 = 0;
			m.Sender = d;
			// Returns without waiting; the resync happens when the queue thread handles the
			// message.
			m_queue_thread.Inbox.PutMessage(m);
		}


		public virtual BooleanMediator GetUpToDateMediator()
		{
			return m_uptodate_mediator;
		}


		public virtual BooleanMediator GetBusyMediator()
		{
			return m_busy_mediator;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				// The queue thread is stopped only on the disposing path.
				StopQueueThread();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
