using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Engine;

namespace depman
{
	/// <summary>
	/// The queue thread: it keeps the nodes waiting to be computed, hands them to free workers
	/// and reports busy and up-to-date. Only the queue thread touches m_pending and m_jobs.
	/// </summary>
	internal partial class NodeQueueImp
	{
		List<long> m_pending = new List<long>();
		Dictionary<int, long> m_jobs = new Dictionary<int, long>();

		public NodeQueueImp(SharedThreadContext tc, utl_mgd.TaskQueue c, utl_mgd.SafeMutex m)
		{
			m_thread_context = tc;
			m_callback_queue = c;
			m_node_order_mutex = m;
			m_available_workers = new Hashtable();
			m_busy_workers = new Hashtable();
			m_autocalc = true;
			m_uptodate_mediator = new UpToDateMediatorImp(true, c);
			m_busy_mediator = new BooleanMediatorImp(false, c);
			Thread t = new Thread(QueueThread);
			t.Name = "NodeQueueThread";
			t.IsBackground = true;
			m_queue_thread = new NQThreadData(t, new utl_mgd.Mailbox<Msg>());
			t.Start();
		}

		void QueueThread()
		{
			NQThreadDataStorage.s_data.Value = m_queue_thread;
			while (OnQueueMessage(m_queue_thread.Inbox.GetMessage())) {}
		}

		static void Reply(Msg m)
		{
			if (m.Sender != null)
				m.Sender.Inbox.PutMessage(new Msg(m.Code, 0, 0, null));
		}

		unsafe bool OnQueueMessage(Msg m)
		{
			switch (m.Code) {
			case MsgCode.MarkRecalcEnqueueRequest:
			case MsgCode.MarkAveRecalcEnqueueRequest:
				if (!m_pending.Contains(m.Data1))
					m_pending.Add(m.Data1);
				break;
			case MsgCode.EnqueueReply:
				// The request before it is in; up-to-date may change again, once the values queued
				// before it (computed without the request) are dropped.
				m_callback_queue.EnqueueTask(new CallBooleanF(b => m_uptodate_mediator.Sync(), true));
				CheckUptodate();
				break;
			case MsgCode.CheckUptodate:
				CheckUptodate();
				break;
			case MsgCode.DequeueRequest:
				m_pending.Remove(m.Data1);
				Reply(m);
				CheckUptodate();
				break;
			case MsgCode.SetNumThreads:
				SetWorkers((int)m.Data1);
				Reply(m);
				CheckUptodate();
				break;
			case MsgCode.SetPriority:
				((Position*)m.Data1)->set_priority((int)m.Data2);
				Reply(m);
				break;
			case MsgCode.Interrupt:
				m_thread_context.Abort((int)m.Data2);
				break;
			case MsgCode.BeginTransaction:
				begin_transaction();
				break;
			case MsgCode.EndTransaction:
				end_transaction();
				break;
			case MsgCode.WorkerReady:
			case MsgCode.WorkerOutOfMemory:
				JobDone(m.Sender);
				CheckUptodate();
				break;
			case MsgCode.WorkerException:
				// The node needs Data2's value first: that one goes to the front, the node after it.
				JobDone(m.Sender);
				m_pending.Remove(m.Data2);
				m_pending.Insert(0, m.Data2);
				if (!m_pending.Contains(m.Data1))
					m_pending.Insert(1, m.Data1);
				CheckUptodate();
				break;
			case MsgCode.AbortAck:
				RemoveThreadData(m_available_workers, m.Sender);
				RemoveThreadData(m_busy_workers, m.Sender);
				break;
			case MsgCode.Abort:
				SetWorkers(0);
				m.Sender.Inbox.PutMessage(new Msg(MsgCode.AbortAck, 0, 0, m_queue_thread));
				return false;
			}
			return true;
		}

		unsafe void JobDone(NQThreadData td)
		{
			long p;
			if (m_jobs.TryGetValue(td.Thread.ManagedThreadId, out p)) {
				m_jobs.Remove(td.Thread.ManagedThreadId);
				// Interrupted, or changed while it was computed: it is computed again, first.
				if (((Position*)p)->get_comp_to_exec() >= 0 && !m_pending.Contains(p))
					m_pending.Insert(0, p);
			}
			MakeThreadAvailable(td);
		}

		/// <summary>
		/// Starts or stops workers until n run. A busy worker that must stop is interrupted. It
		/// returns once the stopped workers have answered (the queue goes on with its messages
		/// meanwhile): a stopped worker computes no more, and a node it was computing is computed
		/// again.
		/// </summary>
		void SetWorkers(int n)
		{
			m_num_threads = n;
			int stopping = 0;
			while (m_available_workers.Count + m_busy_workers.Count < n) {
				NQThreadData td = null;
				Thread t = new Thread(() => WorkerThread(td), m_thread_context.WorkerStackSize);
				t.Name = "EngineWorkerThread";
				t.IsBackground = true;
				td = new NQThreadData(t, new utl_mgd.Mailbox<Msg>());
				AddThreadData(m_available_workers, td);
				t.Start();
			}
			while (m_available_workers.Count + m_busy_workers.Count > n) {
				stopping++;
				NQThreadData d = PopThreadData(m_available_workers);
				if (d != null) {
					d.Inbox.PutMessage(new Msg(MsgCode.Abort, 0, 0, m_queue_thread));
					continue;
				}
				foreach (NQThreadData b in m_busy_workers.Values) { d = b; break; }
				RemoveThreadData(m_busy_workers, d);
				AbortThread(d);
			}
			while (stopping > 0) {
				Msg m = m_queue_thread.Inbox.GetMessage();
				if (m.Code == MsgCode.AbortAck)
					stopping--;
				OnQueueMessage(m);
			}
		}

		void WorkerThread(NQThreadData td)
		{
			OnThreadInit(this, td);
			int id = Thread.CurrentThread.ManagedThreadId;
			m_thread_context.RegisterThread(id);
			m_thread_context.SyncToThread();
			try {
				while (OnWorkerMessage(this, td, td.Inbox.GetMessage())) {}
			}
			finally {
				m_thread_context.UnregisterThread(id);
			}
		}

		/// <summary>
		/// Hands waiting nodes to free workers, then reports busy and up-to-date. With automatic
		/// calculation off only nodes that someone waits for are computed.
		/// </summary>
		unsafe void CheckUptodate()
		{
			m_pending.RemoveAll(p => ((Position*)p)->get_comp_to_exec() < 0);
			for (int i = 0; i < m_pending.Count && m_available_workers.Count > 0; ) {
				long p = m_pending[i];
				if (m_jobs.ContainsValue(p) || !(m_autocalc || ((Position*)p)->Data.waiters > 0)) {
					i++;
					continue;
				}
				m_pending.RemoveAt(i);
				NQThreadData td = PopThreadData(m_available_workers);
				AddThreadData(m_busy_workers, td);
				m_jobs[td.Thread.ManagedThreadId] = p;
				td.Inbox.PutMessage(new Msg(MsgCode.Compute, p, 0, m_queue_thread));
			}
			on_busy(m_busy_workers.Count > 0);
			on_uptodate(m_pending.Count == 0 && m_jobs.Count == 0);
		}
	}
}
