/*
 * Runs queued delegates one at a time, in arrival order, on a single dedicated thread that the
 * constructor starts. Producers call QueueRequest; the service thread peeks at the head, runs it
 * outside the lock, then dequeues it. One manual-reset event wakes the thread and another signals
 * that nothing is left to process, which WaitForEmpty waits on. All shared state is guarded by
 * Monitor on the queue object; Monitor is reentrant, so the properties that lock again while a
 * caller already holds the lock do not deadlock. Close swaps normal processing for a single final
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace WorkSheetConverterControl.Model
{
    // As soon as something is inserted and IsPaused is false, 
    //   polling thread is woken up to process queued requests.
    class RequestQueue
    {
        private Queue<Request> _queue = new Queue<Request>();
        /// <summary>
        /// Run is static and receives the owning queue through Start(this); it is a foreground
        /// thread by default, so it keeps running until Close ends its loop.
        /// </summary>
        private Thread _service = new Thread(Run);
        /// <summary>
        /// Starts set because the queue is empty; reset when processable work arrives and set again
        /// by the service thread when nothing can run or after the closing request.
        /// </summary>
        private ManualResetEvent _waitForEmptyQ = new ManualResetEvent(true);
        private ManualResetEvent _waitForNonEmptyQ = new ManualResetEvent(false);

        public RequestQueue()
        {
            _service.Start(this);
        }

        public delegate void Request();

        /// <summary>
        /// Returns false and drops the request once Close has been called.
        /// </summary>
        public bool QueueRequest(Request request)
        {
            bool accepted = false;
            Monitor.Enter(_queue);
            if (!IsClosing)
            {
                _queue.Enqueue(request);
                // While paused, the request only waits in the queue and the empty event is not
                // reset, so WaitForEmpty can return true with paused requests still queued.
                if (CanProcessItems)
                {
                    _waitForEmptyQ.Reset();
                    _waitForNonEmptyQ.Set();
                }
                accepted = true;
            }
            Monitor.Exit(_queue);
            return accepted;
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        private bool CanProcessItems
        {
            get
            {
                Monitor.Enter(_queue);
                bool canProcess = !IsPaused && !IsClosing && Count > 0;
                Monitor.Exit(_queue);
                return canProcess;
            }
        }

        private bool _isPaused;
        public bool IsPaused
        {
            get
            {
                Monitor.Enter(_queue);
                bool isPaused = _isPaused;
                Monitor.Exit(_queue);
                return isPaused;
            }
            // Clearing the flag with requests pending wakes the thread; setting it takes effect
            // between requests, because the inner loop rechecks CanProcessItems after each one and
            // the running request is not interrupted.
            set
            {
                Monitor.Enter(_queue);
                _isPaused = value;
                if (CanProcessItems)
                {
                    _waitForEmptyQ.Reset();
                    _waitForNonEmptyQ.Set();
                }
                Monitor.Exit(_queue);
            }
        }

        /// <summary>
        /// A timeout of -1 waits without limit; false means the timeout elapsed first.
        /// </summary>
        public bool WaitForEmpty(int millisecondTimeout)
        {
            return _waitForEmptyQ.WaitOne(millisecondTimeout);
        }

        private int Count
        {
            get
            {
                Monitor.Enter(_queue);
                int count = _queue.Count;
                Monitor.Exit(_queue);
                return count;
            }
        }

        private Request _closing;
        /// <summary>
        /// Only the first call counts. It resets the empty event so waiters block until the closing
        /// request has run, and wakes the thread. Requests still queued are never run, since
        /// CanProcessItems is false once closing; a request already running finishes first.
        /// </summary>
        public void Close(Request lastRequest)
        {
            Monitor.Enter(_queue);
            if (!IsClosing)
            {
                _closing = lastRequest;
                if (IsClosing)
                {
                    _waitForEmptyQ.Reset();
                }
                _waitForNonEmptyQ.Set();
            }
            Monitor.Exit(_queue);
        }

        private bool IsClosing
        {
            get
            {
                Monitor.Enter(_queue);
                bool isClosing = (_closing != null);
                Monitor.Exit(_queue);
                return isClosing;
            }
        }

        private static void Run(object parameter)
        {
            RequestQueue self = parameter as RequestQueue;
            var queue = self._queue;
            while (!self.IsClosing)
            {
                while (self.CanProcessItems)
                {
                    Monitor.Enter(queue);
                    // Peek rather than Dequeue keeps the running request counted, so IsEmpty stays
                    // false while it runs; the lock is released first, so a request may queue
                    // further requests without deadlock.
                    Request delegateCall = queue.Peek();
                    Monitor.Exit(queue);

                    try
                    {
                        delegateCall();
                    }
                    catch (Exception exception)
                    {
                        // Only the stack trace is written; the failed request is still dequeued,
                        // so one throwing request does not stop later ones.
                        Console.Error.WriteLine(exception.StackTrace);
                    }

                    Monitor.Enter(queue);
                    queue.Dequeue();
                    Monitor.Exit(queue);
                }
                Monitor.Enter(queue);
                // Rechecked under the lock so a request queued after the inner loop ended is not
                // missed: in that case the events keep the state QueueRequest gave them.
                if (!self.CanProcessItems)
                {
                    // While closing, the wake event stays set so the loop does not sit in the
                    // wait, and the empty event stays reset until the closing request has run.
                    if (!self.IsClosing)
                    {
                        self._waitForEmptyQ.Set();
                        self._waitForNonEmptyQ.Reset();
                    }
                }
                Monitor.Exit(queue);
                // The one-second timeout makes the loop recheck the closing and paused state at
                // least once a second even without a signal.
                self._waitForNonEmptyQ.WaitOne(millisecondsTimeout: 1000);
            }
            try
            {
                self._closing();
            }
            finally
            {
                // Set in finally so a caller blocked in WaitForEmpty(-1), such as the model's
                // Dispose, returns even if the closing delegate throws.
                self._waitForEmptyQ.Set();
            }
        }
    }
}
