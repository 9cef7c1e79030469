// The native half of the dependency manager (the C++ DepManager, Position, NodeBuffer and the
// interrupt control and timer it hands to the managed half), written in C#. Each native object is a
// struct whose one field is a GCHandle to its managed state, the way a C++/CLI object holds a
// gcroot, so the managed half keeps using pointers to them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Engine;

namespace depman
{
    static class Handles
    {
        public static long New(object o) { return (long)GCHandle.ToIntPtr(GCHandle.Alloc(o)); }
        public static object Get(long h) { return h == 0 ? null : GCHandle.FromIntPtr((IntPtr)h).Target; }
        public static void Free(long h) { if (h != 0) GCHandle.FromIntPtr((IntPtr)h).Free(); }
    }

    /// <summary>
    /// The nodes in document order.
    /// </summary>
    unsafe struct NodeBuffer
    {
        long m_h;

        public static NodeBuffer* New()
        {
            NodeBuffer* b = (NodeBuffer*)NativeMethods.AllocateMemory((ulong)sizeof(NodeBuffer));
            b->m_h = Handles.New(new LinkedList<PositionData>());
            return b;
        }

        public LinkedList<PositionData> List { get { return (LinkedList<PositionData>)Handles.Get(m_h); } }
    }

    /// <summary>
    /// Resolves a name at a node: the definition of that name, in the given scope, nearest before
    /// (or at) the node.
    /// </summary>
    unsafe struct DepManager
    {
        long m_h;

        class Data { public LinkedList<PositionData> nodes; public bool deps_disabled; }

        public static DepManager* New(NodeBuffer* nodes)
        {
            DepManager* d = (DepManager*)NativeMethods.AllocateMemory((ulong)sizeof(DepManager));
            d->m_h = Handles.New(new Data { nodes = nodes->List });
            return d;
        }

        Data D { get { return (Data)Handles.Get(m_h); } }

        public bool DepsDisabled { get { return D.deps_disabled; } }

        public void set_deps_disabled(int b) { D.deps_disabled = b != 0; }

        /// <summary>
        /// AT looks only at q, BEFORE only before q, AT_OR_BEFORE at q and then before it. Only
        /// live nodes whose scope has the id and that define the name count; null when none does.
        /// </summary>
        public Position* find_pos_of_var(int scope, DependencySymbol ds, Position* q, ResolveMode mode)
        {
            if (q == null) return null;
            PositionData at = q->Data;
            if (at.node == null) return null;
            LinkedListNode<PositionData> n = mode == ResolveMode.BEFORE ? at.node.Previous : at.node;
            string full = ds.full;
            while (n != null)
            {
                PositionData p = n.Value;
                if (!p.dead && p.scope != null && p.scope.Id == scope && p.Defines(full))
                    return p.self;
                if (mode == ResolveMode.AT) break;
                n = n.Previous;
            }
            return null;
        }
    }

    /// <summary>
    /// State of one node of the dependency graph: its action, the names it defines, the names its
    /// last computation depended on, and its value.
    /// </summary>
    unsafe class PositionData
    {
        public Position* self_ptr;
        public DepManager* dm;
        public unsafe Position* self { get { return self_ptr; } }
        public int handle;
        public int client_handle;
        public SharedThreadContext thread_context;
        public PosCallback notify;
        public PosQueueCallback queue_cb;
        public LinkedListNode<PositionData> node;
        public Scope scope;
        public Scope comp_env;
        public Action action;
        public ICollection static_deps;
        /// <summary>
        /// Names in canonical labeled form ("value x{}"), as lookups name them.
        /// </summary>
        public HashSet<string> defs = new HashSet<string>();
        public HashSet<string> static_defs = new HashSet<string>();
        /// <summary>
        /// Full names the last computation looked up, and statically named dependencies.
        /// </summary>
        public HashSet<string> deps = new HashSet<string>();
        public int priority;
        public IDictionary value;
        public bool valid;
        public bool treated_as_valid;
        public bool locked;
        public bool dead;
        public bool notify_computing;
        public int waiters;
        /// <summary>
        /// Raised on every change of action, scope or validity; a computation started before a
        /// change does not store its result.
        /// </summary>
        public int generation;
        public NodeTimer timer;

        public bool Ready { get { return valid || treated_as_valid || dead; } }

        public bool Defines(string full) { return defs.Contains(full) || static_defs.Contains(full); }

        public void ResetDefs()
        {
            defs.Clear();
            ICollection c = action != null ? action.GetDefs() : null;
            if (c != null) foreach (object o in c) if (o != null) defs.Add(utl_mgd.LabelUtils.Canonicalize(o.ToString()));
        }

        /// <summary>
        /// Drops the value and asks for a new computation. Nodes after this one that depend on a
        /// name it defines are invalidated too, and so on down the chain.
        /// </summary>
        public unsafe void Invalidate(IEnumerable<string> names)
        {
            generation++;
            bool was = valid;
            valid = false;
            value = null;
            if (was && notify != null) notify(self, NodeStatus.NODE_INVALID);
            InvalidateDependents(names);
            if (queue_cb != null && !dead) queue_cb(self);
            lock (this) Monitor.PulseAll(this);
        }

        public unsafe void InvalidateDependents(IEnumerable<string> names)
        {
            HashSet<string> changed = new HashSet<string>(names);
            if (changed.Count == 0 || node == null) return;
            for (LinkedListNode<PositionData> n = node.Next; n != null; n = n.Next)
            {
                PositionData q = n.Value;
                if (q.dead) continue;
                // A node still to be computed may be computing now with what it found before
                // this change; that result is not kept.
                if (!q.valid) { q.generation++; continue; }
                foreach (string d in q.deps)
                    if (changed.Contains(d)) { q.Invalidate(q.AllDefs()); break; }
            }
        }

        public List<string> AllDefs()
        {
            List<string> l = new List<string>(defs);
            l.AddRange(static_defs);
            return l;
        }
    }

    unsafe struct PositionBase
    {
        long m_h;

        public PositionData Data { get { return (PositionData)Handles.Get(m_h); } }

        public void set_scope(Scope s) { Data.scope = s; }

        public void set_comp_env_to_current(Scope s)
        {
            PositionData d = Data;
            d.comp_env = s;
            d.Invalidate(d.AllDefs());
        }

        public bool is_bound()
        {
            PositionData d = Data;
            return !d.dead && !(d.action != null && d.action.IsUndefine());
        }

        public IDictionary get_value() { PositionData d = Data; return d.Ready ? d.value : null; }

        public ICollection local_bindings() { return Data.AllDefs(); }

        public void foreach_dep(StringVoid f)
        {
            foreach (string s in new List<string>(Data.deps)) f(s);
        }

        public SharedThreadContext GetSharedThreadContext() { return Data.thread_context; }

        public Scope get_comp_env() { PositionData d = Data; return d.comp_env ?? d.scope; }
    }

    public unsafe struct Position
    {
        long m_h;

        internal PositionData Data { get { return (PositionData)Handles.Get(m_h); } }

        internal static Position* make_interior(Position* mem, DepManager* dm, SharedThreadContext c,
            PosCallback n, PosQueueCallback q, InterruptCallback i, TreatedReadyInvalidCallback t,
            int h, int client_handle)
        {
            PositionData d = new PositionData();
            d.self_ptr = mem;
            d.dm = dm;
            d.handle = h;
            d.client_handle = client_handle;
            d.thread_context = c;
            d.notify = n;
            d.queue_cb = q;
            mem->m_h = Handles.New(d);
            return mem;
        }

        internal void Free() { Handles.Free(m_h); m_h = 0; }

        /// <summary>
        /// After q, or first when q is null.
        /// </summary>
        internal void link_after(NodeBuffer* b, Position* q)
        {
            PositionData d = Data;
            LinkedList<PositionData> l = b->List;
            if (q == null) d.node = l.AddFirst(d);
            else d.node = l.AddAfter(q->Data.node, d);
        }

        /// <summary>
        /// Before q, or last when q is null.
        /// </summary>
        internal void link_before(NodeBuffer* b, Position* q)
        {
            PositionData d = Data;
            LinkedList<PositionData> l = b->List;
            if (q == null) d.node = l.AddLast(d);
            else d.node = l.AddBefore(q->Data.node, d);
        }

        internal void unlink()
        {
            PositionData d = Data;
            if (d.node != null) { d.node.List.Remove(d.node); d.node = null; }
        }

        internal void set_priority(int p) { Data.priority = p; }

        internal int get_priority() { return Data.priority; }

        /// <summary>
        /// The new action defines its own names; nodes after this one that used the names it
        /// defined before or defines now are computed again.
        /// </summary>
        internal void set_action(Action a, ICollection static_deps)
        {
            PositionData d = Data;
            List<string> old = d.AllDefs();
            d.action = a;
            d.static_deps = static_deps;
            d.ResetDefs();
            old.AddRange(d.defs);
            d.Invalidate(old);
        }

        internal void set_static_defs(ICollection defs)
        {
            PositionData d = Data;
            d.static_defs.Clear();
            if (defs != null) foreach (object o in defs) if (o != null) d.static_defs.Add(utl_mgd.LabelUtils.Canonicalize(o.ToString()));
            d.InvalidateDependents(d.static_defs);
        }

        /// <summary>
        /// The computation index: the priority when the node needs computing, else -1.
        /// </summary>
        internal int get_comp_to_exec()
        {
            PositionData d = Data;
            if (d.dead || d.action == null || d.Ready || d.locked) return -1;
            return d.priority < 0 ? 0 : d.priority;
        }

        internal void @lock() { Data.locked = true; }

        internal void lock_invalid()
        {
            PositionData d = Data;
            d.locked = true;
            if (d.valid) d.Invalidate(d.AllDefs());
        }

        internal void unlock()
        {
            PositionData d = Data;
            d.locked = false;
            if (!d.Ready && d.queue_cb != null) d.queue_cb(d.self);
        }

        internal void set_treated_as_valid(bool b)
        {
            PositionData d = Data;
            d.treated_as_valid = b;
            if (b) lock (d) Monitor.PulseAll(d);
        }

        internal int get_client_handle() { return Data.client_handle; }

        internal int handle() { return Data.handle; }

        internal void set_timer(NodeTimer t) { Data.timer = t; }

        internal void set_notify_computing(bool b) { Data.notify_computing = b; }

        internal Scope get_comp_env() { PositionData d = Data; return d.comp_env ?? d.scope; }

        /// <summary>
        /// Blocks until the node has a value, is treated as ready, or is removed.
        /// </summary>
        internal void wait_for_ready()
        {
            PositionData d = Data;
            lock (d)
            {
                d.waiters++;
                try { while (!d.Ready) Monitor.Wait(d); }
                finally { d.waiters--; }
            }
        }

        internal bool isdead() { return Data.dead; }

        internal IDictionary cached_iresult() { PositionData d = Data; return d.valid ? d.value : null; }

        /// <summary>
        /// Records that the node at loc waits for this one's result.
        /// </summary>
        internal void set_cached_iresult(Position* loc) { }

        internal SharedThreadContext GetSharedThreadContext() { return Data.thread_context; }

        internal int GetRegionId() { return Data.client_handle; }
    }

    namespace NativeStd
    {
        /// <summary>
        /// Maps node handles to their positions.
        /// </summary>
        unsafe struct NodePositionMap
        {
            long m_h;

            public static NodePositionMap* New()
            {
                NodePositionMap* m = (NodePositionMap*)NativeMethods.AllocateMemory((ulong)sizeof(NodePositionMap));
                m->m_h = Handles.New(new Dictionary<int, long>());
                return m;
            }

            public Dictionary<int, long> Map { get { return (Dictionary<int, long>)Handles.Get(m_h); } }

            public void Free() { Handles.Free(m_h); m_h = 0; }
        }

        [StructLayout(LayoutKind.Sequential, Size = 16)]
        struct NativeBlock16U { }

        [StructLayout(LayoutKind.Sequential, Size = 24)]
        struct NativeBlock24A { }

        [StructLayout(LayoutKind.Sequential, Size = 16)]
        struct PriorityMap { }
    }

    static unsafe class NativeMethods
    {
        public static void* AllocateMemory(ulong n) { return (void*)Marshal.AllocHGlobal((IntPtr)(long)n); }

        public static void delete(void* p, ulong n) { Marshal.FreeHGlobal((IntPtr)p); }

        public static void DeleteNodePositionMap(NativeStd.NodePositionMap* m, uint flags)
        {
            m->Free();
            if ((flags & 1) != 0) delete(m, (ulong)sizeof(NativeStd.NodePositionMap));
        }

        /// <summary>
        /// 1 when the name resolves in the scope to a bound node, else 0.
        /// </summary>
        public static int ResolvePositionStatus(DepManager* dm, int scope, DependencySymbol ds, Position* q, ResolveMode mode)
        {
            Position* p = dm->find_pos_of_var(scope, ds, q, mode);
            return p != null && ((PositionBase*)p)->is_bound() ? 1 : 0;
        }
    }
}

namespace utl
{
    /// <summary>
    /// The native side of a thread's interrupt control: the flag that a cooperative computation
    /// polls.
    /// </summary>
    unsafe struct InterruptControl
    {
        int m_requested;

        [ThreadStatic]
        static InterruptControl* s_current;

        public static InterruptControl* New()
        {
            InterruptControl* c = (InterruptControl*)depman.NativeMethods.AllocateMemory((ulong)sizeof(InterruptControl));
            c->m_requested = 0;
            return c;
        }

        public void set_interrupt_requested(bool b) { m_requested = b ? 1 : 0; }

        public bool interrupt_requested() { return m_requested != 0; }

        /// <summary>
        /// Makes this the control of the calling thread.
        /// </summary>
        public void ThreadInitialize()
        {
            fixed (InterruptControl* p = &this) s_current = p;
        }

        /// <summary>
        /// The control of the calling thread, null when it has none.
        /// </summary>
        public static InterruptControl* Current { get { return s_current; } }
    }

    /// <summary>
    /// Elapsed wall-clock time between Start and Stop.
    /// </summary>
    public unsafe struct PerformanceTimer
    {
        long m_start;
        long m_elapsed;

        public void Start() { m_start = System.Diagnostics.Stopwatch.GetTimestamp(); }

        public void Stop() { m_elapsed += System.Diagnostics.Stopwatch.GetTimestamp() - m_start; }

        public double GetElapsed() { return (double)m_elapsed / System.Diagnostics.Stopwatch.Frequency; }

        public void Destroy() { m_start = 0; m_elapsed = 0; }
    }

    static unsafe class Native
    {
        public static void Delete(InterruptControl* p) { if (p != null) depman.NativeMethods.delete(p, 0); }

        public static void Delete(PerformanceTimer* p) { if (p != null) depman.NativeMethods.delete(p, 0); }
    }
}
