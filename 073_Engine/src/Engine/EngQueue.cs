/*
 * Runs queued Function tasks one at a time, either on a single background worker thread or inline
 * on the caller when threading is off. AddTask enqueues under m_mutex, sets m_worker_can_continue
 * and resets m_queue_empty_event. Execute waits on the first event, drains the queue and reports
 * busy true and then false through the callback. It then resets its wake event and sets the empty
 * event that WaitEmpty blocks on. EnableThreading(true) must come before StartWorker, or
 * StartWorker does nothing and AddTask runs tasks at once.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using utl_mgd;

namespace Engine
{
	public class EngQueue
	{
		private static uint s_count;

		/// <summary>
		/// Instance number taken from s_count in construction order; the third queue built gets 2,
		/// giving mutex "Queue2" and thread "Worker2".
		/// </summary>
		private uint m_count;

		private bool m_not_stopped;

		private Thread m_worker;

		private SafeMutex m_mutex;

		private Queue m_queue;

		private Function m_busy_callback;

		private int m_threading_enabled;

		/// <summary>
		/// Set by AddTask, by StopWorker and by StartWorker when tasks are waiting; reset by the
		/// worker after a drain, or by StartWorker when the queue is empty.
		/// </summary>
		private SafeEvent m_worker_can_continue;

		private SafeEvent m_queue_empty_event;

		private void Execute()
		{
			try
			{
				while (m_not_stopped)
				{
					// The wait happens outside the mutex so that AddTask can take it and signal;
					// the count is checked again below because StopWorker signals with an empty
					// queue.
					m_worker_can_continue.WaitOne();
					m_mutex.WaitOne();
					try
					{
						if (m_queue.Count > 0 && m_not_stopped)
						{
							Function busy_callback = m_busy_callback;
							if (busy_callback != null)
							{
								busy_callback.Invoke1(true);
							}
							try
							{
								while (m_queue.Count > 0 && m_not_stopped)
								{
									Function function = m_queue.Dequeue() as Function;
									// The mutex is dropped while a task runs so that other threads
									// can enqueue meanwhile; the finally retakes it so every Count
									// check and Dequeue happens under the lock.
									m_mutex.ReleaseMutex();
									try
									{
										function.Invoke0();
									}
									catch (Exception ex) when (!(ex is ThreadAbortException))
									{
										// A failing task does not end the worker; the remaining
										// tasks still run.
									}
									finally
									{
										m_mutex.WaitOne();
									}
								}
							}
							finally
							{
								Function busy_callback2 = m_busy_callback;
								if (busy_callback2 != null)
								{
									busy_callback2.Invoke1(false);
								}
							}
							// Both events change while the mutex is still held, so an AddTask
							// racing with the end of a drain sets the wake event again after this
							// Reset and is not lost.
							m_worker_can_continue.Reset();
							m_queue_empty_event.Set();
						}
					}
					finally
					{
						m_mutex.ReleaseMutex();
					}
				}
			}
			catch (Exception ex)
			{
				// EnsureReleased drops every recursive hold this thread has on the mutex, so an
				// abort in the middle of a drain leaves it free for AddTask and EmptyQueue.
				m_mutex.EnsureReleased();
				ThreadingUtils.IsThreadAbortException(ex);
			}
			GC.KeepAlive(this);
		}

		public EngQueue()
		{
			uint num = s_count;
			s_count = num + 1;
			m_count = num;
			m_not_stopped = true;
			m_worker = null;
			m_mutex = new SafeMutex($"Queue{num}");
			m_queue = new Queue();
			m_threading_enabled = 0;
			m_worker_can_continue = new SafeEvent("WorkerCanContinue");
			m_queue_empty_event = new SafeEvent("QueueEmpty");
			m_queue_empty_event.Set();
			GC.KeepAlive(this);
		}

		public void StartWorker()
		{
			if (m_threading_enabled != 0 && m_worker == null)
			{
				ThreadStart start = Execute;
				m_worker = new Thread(start);
				m_worker.Name = $"Worker{m_count}";
				m_mutex.WaitOne();
				try
				{
					// Tasks queued before the worker starts must still wake it.
					if (m_queue.Count > 0)
					{
						m_worker_can_continue.Set();
					}
					else
					{
						m_worker_can_continue.Reset();
					}
				}
				finally
				{
					m_mutex.ReleaseMutex();
				}
				m_not_stopped = true;
				m_worker.IsBackground = true;
				m_worker.Start();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// A suspended thread is resumed first so that it can see the cleared flag. The worker gets
		/// 1000 ms to finish its current task before it is aborted. Tasks still queued stay queued,
		/// and clearing m_worker lets StartWorker create a new thread.
		/// </summary>
		public void StopWorker()
		{
			Thread worker = m_worker;
			if (worker != null)
			{
				m_not_stopped = false;
				if ((worker.ThreadState & ThreadState.Suspended) != 0)
				{
					m_worker.Resume();
				}
				m_worker_can_continue.Set();
				if (!m_worker.Join(1000))
				{
					m_worker.Abort();
					m_worker.Join();
				}
				m_worker = null;
			}
		}

		/// <summary>
		/// Returns only once a worker drain or EmptyQueue has set the event, so with threading on
		/// and no worker started it waits until EmptyQueue is called.
		/// </summary>
		public void WaitEmpty()
		{
			m_queue_empty_event.WaitOne();
			GC.KeepAlive(this);
		}

		public void ResumeWorker()
		{
			Thread worker = m_worker;
			if (worker != null && (worker.ThreadState & ThreadState.Suspended) != 0)
			{
				m_worker.Resume();
			}
			GC.KeepAlive(this);
		}

		public void SuspendWorker()
		{
			Thread worker = m_worker;
			if (worker != null && m_not_stopped)
			{
				worker.Suspend();
			}
			GC.KeepAlive(this);
		}

		public void AddTask(Function f)
		{
			if (m_threading_enabled != 0)
			{
				m_mutex.WaitOne();
				try
				{
					m_queue.Enqueue(f);
					m_worker_can_continue.Set();
					m_queue_empty_event.Reset();
				}
				finally
				{
					m_mutex.ReleaseMutex();
				}
			}
			else
			{
				f.Invoke0();
			}
			GC.KeepAlive(this);
		}

		public void SetBusyCallback(Function f)
		{
			m_busy_callback = f;
		}

		public void EnableThreading([MarshalAs(UnmanagedType.U1)] bool b)
		{
			m_threading_enabled = (b ? 1 : 0);
		}

		public void EmptyQueue()
		{
			try
			{
				m_mutex.WaitOne();
				m_queue.Clear();
				m_queue_empty_event.Set();
			}
			finally
			{
				m_mutex.ReleaseMutex();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// A worker with id 5 reports 6, so 0 means only that there is no worker.
		/// </summary>
		public int ManagedThreadId
		{
			get
			{
				Thread worker = m_worker;
				if (worker != null)
				{
					int managedThreadId = worker.ManagedThreadId;
					GC.KeepAlive(this);
					int result;
					if (managedThreadId < 0)
					{
						result = managedThreadId;
					}
					else
					{
						result = managedThreadId + 1;
					}
					return result;
				}
				return 0;
			}
		}
	}
}
