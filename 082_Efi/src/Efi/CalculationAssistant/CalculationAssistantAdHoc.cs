/*
 * Runs a small batch of task definitions in parallel, each on its own dedicated thread, and blocks
 * the caller until every thread has reported back. Instance limits how many assistants can exist
 * at once, using limits that setup reads a single time from the registry, and Release gives the
 * slot back. StartTasks gives all tasks one shared cancellation source and starts their threads.
 * waitResultTasks then drains a signalled queue that the threads fill with completion records, and
 * it cancels the remaining work on the first failure or on an outside cancellation request.
 * calculateOverhead times a trivial parallel fill to measure the cost of that whole round trip.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Mpl.Run;
using Microsoft.Win32;

namespace Efi.CalculationAssistant
{
    /// <summary>
    /// The action receives its own input and output objects plus the shared token, and it has to
    /// poll the token itself to stop early after a cancel.
    /// </summary>
    public delegate void TaskAction(object inData, object outData, CancellationToken token);
    /// <summary>
    /// Callers get an instance from Instance, call StartTasks, inspect HasException, and then call
    /// Release to free the instance slot.
    /// </summary>
    public class CalculationAssistantAdHoc
    {
        /// <summary>
        /// Pairs a caller's definition with the batch-wide cancellation source and its index in the
        /// list, which comes back as subtaskNumber.
        /// </summary>
        protected class InnerTask
        {
            public TaskDefinition taskDef { get; set; }
            public CancellationTokenSource cancelTokenSrc { get; set; }
            public int taskId { get; set; }
        }
        /// <summary>
        /// Keeps the event set exactly while the queue holds items; every change happens under
        /// m_lock, so waiters never see the event out of step with the queue.
        /// </summary>
        protected class ConcurrentQueueWithSignal
        {
            private ConcurrentQueue<ReadinessInfo> m_queue;
            private ManualResetEvent m_available;
            private object m_lock;
            public ConcurrentQueueWithSignal()
            {
                m_queue = new ConcurrentQueue<ReadinessInfo>();
                m_available = new ManualResetEvent(false);
                m_lock = new object();
            }
            /// <summary>
            /// A true result only means the event was set; getFromQueue still has to confirm that
            /// an item is there.
            /// </summary>
            public bool Wait(int timeout)
            {
                return m_available.WaitOne(timeout);
            }
            public void putToQueue(ReadinessInfo param)
            {
                lock (m_lock)
                {
                    m_available.Reset();
                    m_queue.Enqueue(param);
                    if (m_queue.Count > 0)
                        m_available.Set();
                }
            }
            public void putToQueue(List<ReadinessInfo> param)
            {
                lock (m_lock)
                {
                    m_available.Reset();
                    foreach (var item in param)
                        m_queue.Enqueue(item);
                    if (m_queue.Count > 0)
                        m_available.Set();
                }
            }
            /// <summary>
            /// After a dequeue the event is set again only if items remain, so the next Wait blocks
            /// once the queue is empty.
            /// </summary>
            public bool getFromQueue(out ReadinessInfo param)
            {
                lock (m_lock)
                {
                    m_available.Reset();
                    if (m_queue.TryDequeue(out param))
                    {
                        if (m_queue.Count > 0)
                            m_available.Set();
                        return true;
                    }
                    else
                    {
                        if (m_queue.Count > 0)
                            m_available.Set();
                        return false;
                    }
                }
            }
        }
        protected class ReadinessInfo
        {
            public int subtaskNumber { get; set; }
            /// <summary>
            /// Null means the task's action returned normally.
            /// </summary>
            public Exception exception { get; set; }
            public ReadinessInfo()
            {
                exception = null;
            }
        }

        private const string PathToRegistrySettings = @"SOFTWARE\VALBEZA\Mathcad Prime\PlotMultithreadingSettings";
        private const string DisableKey = @"Disable";
        private const string MaxInstancesKey = @"MaxInstances";
        private const string MaxThreadsKey = @"MaxThreads";
        private const int defaultThreads = 4;
        private const int defaultMaxInstances = 1;
        private const string ms_threadName = "CalculationSubtaskThread";
        /// <summary>
        /// Shared by all instances; these stay zero until setup runs.
        /// </summary>
        private static int ms_threads = 0;
        private static int ms_maxInstances = 0;
        /// <summary>
        /// Switches from 0 to 1 the first time setup runs, so the registry is read only once per
        /// process.
        /// </summary>
        private static int ms_isSettingsCalled = 0;
        private static object ms_lockSetup = new object();
        private static object ms_lockInstanceCounter = new object();
        private static int ms_instancesCounter = 0;
        /// <summary>
        /// Poll interval in milliseconds; it bounds how late an outside cancellation is noticed
        /// while no task is finishing.
        /// </summary>
        private static readonly int ms_waitTimeout = 200;
        /// <summary>
        /// Elapsed microseconds of the last calculateOverhead run, left at 0 when no instance was
        /// available or a task failed.
        /// </summary>
        private static long ms_overheadTime_mksec = 0;

        ConcurrentQueueWithSignal m_queue;
        List<InnerTask> m_innerTaskList;
        CancellationTokenSource m_source;
        List<Thread> m_thrds;
        bool m_hasException;
        Exception m_exception;
        bool m_cancelIsSet;
        /// <summary>
        /// Returns null once ms_maxInstances assistants are live. With the default of 1 only one
        /// can exist at a time, and with Disable set to 1 every call returns null.
        /// </summary>
        internal static CalculationAssistantAdHoc? Instance()
        {
            setup();
            lock (ms_lockInstanceCounter)
            {
                if (ms_instancesCounter < ms_maxInstances)
                {
                    Interlocked.Increment(ref ms_instancesCounter);
                    return new CalculationAssistantAdHoc();
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// Reads the settings once. A Disable value of 1 forces the instance limit to 0, while an
        /// unparsable Disable counts as not disabled. A MaxInstances value that cannot be parsed or
        /// is negative falls back to 1, and a MaxThreads value that cannot be parsed or is below 2
        /// falls back to 4, so MaxThreads=1 becomes 4.
        /// </summary>
        private static void setup()
        {
            lock (ms_lockSetup)
            {
                if (Interlocked.CompareExchange(ref ms_isSettingsCalled, 1, 0) == 0)
                {
                    ms_maxInstances = defaultMaxInstances;
                    ms_threads = defaultThreads;
                    // The machine key wins outright; the user key is read only when the machine
                    // key is absent, so values are never merged across the two.
                    RegistryKey? baseRegistryKey = Registry.LocalMachine.OpenSubKey(PathToRegistrySettings);
                    if (baseRegistryKey == null)
                        baseRegistryKey = Registry.CurrentUser.OpenSubKey(PathToRegistrySettings);
                    if (baseRegistryKey != null)
                    {
                        Object? rawMaxInstances = baseRegistryKey.GetValue(MaxInstancesKey);
                        Object? rawMaxThreads = baseRegistryKey.GetValue(MaxThreadsKey);
                        Object? rawDisable = baseRegistryKey.GetValue(DisableKey);
                        bool disableFlag = false;
                        if (rawDisable != null)
                        {
                            try
                            {
                                disableFlag = Convert.ToInt32(rawDisable) == 1;
                            }
                            catch (Exception) { disableFlag = false; }
                            if (disableFlag)
                                ms_maxInstances = 0;
                        }
                        // When disabled, MaxInstances and MaxThreads are ignored and the thread
                        // count stays at its default.
                        if (!disableFlag)
                        {
                            if (rawMaxInstances != null)
                            {
                                try
                                {
                                    ms_maxInstances = Convert.ToInt32(rawMaxInstances);
                                }
                                catch (Exception)
                                {
                                    ms_maxInstances = defaultMaxInstances;
                                }
                                if (ms_maxInstances < 0)
                                    ms_maxInstances = defaultMaxInstances;
                            }
                            if (rawMaxThreads != null)
                            {
                                try
                                {
                                    ms_threads = Convert.ToInt32(rawMaxThreads);
                                }
                                catch (Exception)
                                {
                                    ms_threads = defaultThreads;
                                }
                                if (ms_threads < 2)
                                    ms_threads = defaultThreads;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Splits 400 indices into Threads pieces, and each piece zeroes its range in two shared
        /// arrays. The loop treats index_end as inclusive.
        /// </summary>
        private static void calculateOverhead()
        {
            int threads = Threads;
            int N = 400;
            object[] arrInit1 = new object[N];
            object[] arrInit2 = new object[N];
            List<Interval> piece = Interval.splitRange(0, N, threads);
            CalculationAssistantAdHoc? calcAssist = CalculationAssistantAdHoc.Instance();
            // Reset before the run so that a missing instance or a failed run leaves 0.
            ms_overheadTime_mksec = 0;
            Stopwatch localStopwatch = new Stopwatch();
            localStopwatch.Start();
            if (calcAssist != null)
            {
                try
                {
                	List<TaskDefinition> taskList = new List<TaskDefinition>(piece.Count);
	                for (int j = 0; j < piece.Count; j++)
	                    taskList.Add(new TaskDefinition { taskAction = (source, destination, token) => {
	                        object[] indata = source as object[];
                            object[] outdata = destination as object[];
                            int begin = (int)indata[0];
                            int end = (int)indata[1];
                            object[] first = outdata[0] as object[];
                            object[] second = outdata[1] as object[];
                            for (int i = begin; i <= end && !token.IsCancellationRequested; i++)
	                        {
	                            first[i] = 0;
	                            second[i] = 0;
	                        }
	                        return;
	                    },
	                    inData = new object[] {piece[j].index_start, piece[j].index_end},
	                    outData = new object[] {arrInit1, arrInit2 } });
	                // Blocks until every piece's thread has posted its completion record.
	                calcAssist.StartTasks(taskList);
                }
                catch (ThreadAbortException tAbortEx)
                {
                    calcAssist.Abort();
                    calcAssist.Release();
                }
                finally
                {
                    // Time is stored only on success. ElapsedTicks times 1e6/Frequency gives
                    // microseconds; for example, 50,000 ticks at a frequency of 10,000,000 gives
                    // 5,000 microseconds.
                    if (calcAssist.HasException(out Exception e))
                    {
                        calcAssist.Release();
                    }
                    else
                    {
                        calcAssist.Release();
                        localStopwatch.Stop();
                        ms_overheadTime_mksec = (long)(localStopwatch.ElapsedTicks*(1e6/Stopwatch.Frequency));
                    }
                }
            }
        }
        /// <summary>
        /// Private, so new instances only come through Instance and are counted.
        /// </summary>
        CalculationAssistantAdHoc()
        {
            m_queue = new ConcurrentQueueWithSignal();
            m_hasException = false;
            m_exception = null;
        }

        /// <summary>
        /// Calls setup first, so the value is never read before the registry settings are applied.
        /// </summary>
        public static int Threads
        {
            get
            {
                setup();
                return ms_threads;
            }
        }

        /// <summary>
        /// Throws if there are more tasks than ms_threads, so 5 tasks against the default of 4 are
        /// rejected. It resets per-batch state so an instance can run another batch, then blocks
        /// until every thread has reported. An empty list returns at once.
        /// </summary>
        public void StartTasks(List<TaskDefinition> listOfTasks)
        {
            if (listOfTasks.Count > ms_threads)
            {
                throw new ArgumentException($"Number of tasks {listOfTasks.Count} exceeds the limit {ms_threads}.");
            }

            m_innerTaskList = new List<InnerTask>(listOfTasks.Count);
            m_source = new CancellationTokenSource();
            m_hasException = false;
            m_exception = null;
            m_cancelIsSet = false;
            for (int i = 0; i < listOfTasks.Count; i++)
            {
                // Every task shares m_source, so cancelling once reaches all of them.
                m_innerTaskList.Add(new InnerTask { taskDef = listOfTasks[i], cancelTokenSrc = m_source, taskId = i });
            }
            startThreads(m_innerTaskList);
            waitResultTasks();
        }
        /// <summary>
        /// Reports the first failure of the last batch, or an AbortRequestedException if an outside
        /// cancellation was seen.
        /// </summary>
        public bool HasException(out Exception exception)
        {
            exception = m_hasException ? m_exception : null;
            return m_hasException;
        }
        /// <summary>
        /// Requires StartTasks to have created m_source; the flag keeps Cancel from being repeated.
        /// </summary>
        public void Abort()
        {
            if (!m_cancelIsSet)
            {
                m_source.Cancel();
                m_cancelIsSet = true;
            }
        }
        /// <summary>
        /// Lowers the live count so that Instance can hand out another assistant.
        /// </summary>
        public void Release()
        {
            lock (ms_lockInstanceCounter)
            {
                Interlocked.Decrement(ref ms_instancesCounter);
            }
        }
        /// <summary>
        /// Counts down one per completion record and returns only when all of them have arrived, so
        /// no task action is still running afterwards. Each timeout also checks Rts for a
        /// cancellation request.
        /// </summary>
        private void waitResultTasks()
        {
            int taskCounter = m_innerTaskList.Count;
            bool abortForwarded = false;
            while (taskCounter > 0)
            {
                bool signalIsSet = m_queue.Wait(ms_waitTimeout);
                if (!abortForwarded)
                {
                    // Checked only until it first returns true; after that the abort is already
                    // recorded and forwarded.
                    abortForwarded = Mpl.Run.Rts.IsCancellationRequested();
                    if (abortForwarded)
                    {
                        m_hasException = true;
                        m_exception = new AbortRequestedException();
                        if (!m_cancelIsSet)
                        {
                            m_source.Cancel();
                            m_cancelIsSet = true;
                        }
                    }
                }
                // If the wait timed out or the dequeue failed, the loop simply polls again.
                if (signalIsSet && m_queue.getFromQueue(out var param))
                {
                    --taskCounter;
                    // Only the first error is kept. Because an outside abort already sets
                    // m_hasException, task exceptions arriving after it are not recorded.
                    if ((!m_hasException) && param.exception != null)
                    {
                        if (!m_cancelIsSet)
                        {
                            m_source.Cancel();
                            m_cancelIsSet = true;
                        }
                        m_hasException = true;
                        m_exception = param.exception;
                    }
                }
            }
        }
        /// <summary>
        /// Starts one thread per task with the stack size taken from Rts. Each thread catches
        /// whatever its action throws and posts a record, so waitResultTasks can count to zero.
        /// </summary>
        private void startThreads(List<InnerTask> innerTaskList)
        {
            int threadsToStart = innerTaskList.Count;
            m_thrds = new List<Thread>();
            for (int i = 0; i < threadsToStart; i++)
            {
                Thread thread = new Thread(
                    (threadParam) =>
                    {
                        InnerTask localParam = threadParam as InnerTask;
                        TaskDefinition taskDef = localParam.taskDef;
                        Exception exceptionGenerated = null;
                        try
                        {
                            Lorrevex.Dim.ThreadInit();
                            taskDef.taskAction(taskDef.inData, taskDef.outData, localParam.cancelTokenSrc.Token);
                        }
                        catch (AbortRequestedException e)
                        {
                            exceptionGenerated = e;
                        }
                        catch (ThreadAbortException e)
                        {
                            exceptionGenerated = e;
                        }
                        catch (Exception e)
                        {
                            exceptionGenerated = e;
                        }
                        // Posted on both success and failure, because waitResultTasks needs a
                        // record from every thread before it can return.
                        m_queue.putToQueue(new ReadinessInfo { subtaskNumber = localParam.taskId, exception = exceptionGenerated });
                        return;
                    }, Mpl.Run.Rts.m_worker_stack_size);
                m_thrds.Add(thread);
                // All worker threads share this name.
                thread.Name = CalculationAssistantAdHoc.ms_threadName;
                thread.Start(innerTaskList[i]);
            }
        }
    }
}
