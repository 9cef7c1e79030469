using System;
using System.Collections;

namespace depman
{
    /// <summary>
    /// How a lookup treats scopes: NORMAL searches the position's scope and then its parents,
    /// CHILD_ONLY only the position's own scope, EXCLUDE_CHILD skips definitions made for children
    /// only.
    /// </summary>
    public enum ScopingMode
    {
        NORMAL,
        CHILD_ONLY,
        EXCLUDE_CHILD
    }

    /// <summary>
    /// A dependency found by a lookup made while computing, or named statically when the action was
    /// set.
    /// </summary>
    public enum DependencyType
    {
        DEP_LOOKUP,
        DEP_STATIC
    }

    /// <summary>
    /// Messages of the node queue's thread (requests from the engine's threads) and of its workers
    /// (Compute to a worker; WorkerReady, WorkerException, WorkerOutOfMemory and AbortAck back).
    /// </summary>
    enum MsgCode
    {
        MarkRecalcEnqueueRequest,
        MarkAveRecalcEnqueueRequest,
        EnqueueReply,
        CheckUptodate,
        DequeueRequest,
        SetNumThreads,
        SetPriority,
        Interrupt,
        BeginTransaction,
        EndTransaction,
        Compute,
        WorkerReady,
        WorkerException,
        WorkerOutOfMemory,
        Abort,
        AbortAck
    }

    enum MediatorMsgCode
    {
        SetValue,
        AddCallback,
        RemoveCallback
    }

    enum EnqueueCode
    {
        MAKE_RECALCULATE_PENDING
    }

    unsafe delegate void PosCallback(Position* p, Engine.NodeStatus s);
    unsafe delegate void PosQueueCallback(Position* p);
    delegate void InterruptCallback(int threadId);
    unsafe delegate void TreatedReadyInvalidCallback(Position* p);

    /// <summary>
    /// Told of each name a computation looked up (or named statically), with the scope it was
    /// looked up in.
    /// </summary>
    delegate void OnDep(Scope s, DependencySymbol ds, ScopingMode m, DependencyType t);

    public delegate void StringVoid(string s);

    /// <summary>
    /// The dependency manager's interface, as its clients hold it.
    /// </summary>
    public interface IDepman : IDisposable
    {
    }

    /// <summary>
    /// The queue of nodes waiting to be computed, with its worker threads.
    /// </summary>
    unsafe interface NodeQueue : IDisposable
    {
        void StartWorkers(int n);
        void StopWorkers();
        Lorrevex.RuntimeOptions GetRuntimeOptions();
        void SetNumThreads(int n);
        int GetNumThreads();
        void Enqueue(Position* p, EnqueueCode c);
        void Enqueue(Position* p);
        void Dequeue(Position* p);
        void Interrupt(int threadId);
        void SetPriority(Position* p, int priority);
        void SetAutoCalc(bool b);
        bool GetAutoCalc();
        void BeginTransaction();
        void EndTransaction();
        BooleanMediator GetUpToDateMediator();
        BooleanMediator GetBusyMediator();
    }

    /// <summary>
    /// An environment that belongs to the shared thread context.
    /// </summary>
    interface SEnvironment
    {
        SharedThreadContext GetSharedThreadContext();
    }
}
