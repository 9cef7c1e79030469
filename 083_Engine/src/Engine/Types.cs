using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// What an engine asks of the factory that made it.
    /// </summary>
    public interface IFactoryCallbacks
    {
        /// <summary>
        /// Stack size of the threads that compute the engine's nodes.
        /// </summary>
        int WorkerStackSize { get; }

        /// <summary>
        /// The engine has been disposed.
        /// </summary>
        void OnEngineDisposed(IEngine engine);
    }

    /// <summary>
    /// One step from a region to its child number child_no within parent (-1 at the top level).
    /// </summary>
    public struct PathComponent
    {
        public int parent;
        public int child_no;
    }

    /// <summary>
    /// A cursor move in a document log.
    /// </summary>
    enum Direction
    {
        up,
        child,
        next,
        back,
        dup = up,
        dchild = child,
        dnext = next,
        dprev = back
    }

    /// <summary>
    /// Busy and ready, sent as node notices on handle 0.
    /// </summary>
    enum IGNodeStatus
    {
        STATUS_BUSY = 1,
        STATUS_READY = 3
    }

    /// <summary>
    /// The components (Mathcad.Automation objects that regions call) registered with each engine,
    /// by handle.
    /// </summary>
    public static class ComponentSupport
    {
        static readonly Dictionary<int, Dictionary<int, IMathcadComponent>> s_components = new Dictionary<int, Dictionary<int, IMathcadComponent>>();
        static int s_next = 1;

        static Dictionary<int, IMathcadComponent> Of(int engine_id)
        {
            Dictionary<int, IMathcadComponent> d;
            if (!s_components.TryGetValue(engine_id, out d))
                s_components[engine_id] = d = new Dictionary<int, IMathcadComponent>();
            return d;
        }

        public static int RegisterComponent(int engine_id, IMathcadComponent component, int handle)
        {
            lock (s_components)
            {
                Of(engine_id)[handle] = component;
                if (handle >= s_next) s_next = handle + 1;
                return handle;
            }
        }

        public static int RegisterComponent(int engine_id, IMathcadComponent component)
        {
            lock (s_components) return RegisterComponent(engine_id, component, s_next);
        }

        /// <summary>
        /// Null for a handle that names no component.
        /// </summary>
        public static IMathcadComponent LookupComponent(int engine_id, int handle)
        {
            lock (s_components)
            {
                IMathcadComponent c;
                Of(engine_id).TryGetValue(handle, out c);
                return c;
            }
        }

        public static IMathcadComponent UnregisterComponent(int engine_id, int handle)
        {
            lock (s_components)
            {
                IMathcadComponent c = LookupComponent(engine_id, handle);
                Of(engine_id).Remove(handle);
                return c;
            }
        }
    }

    /// <summary>
    /// A deferred call to the engine core, run when initialization ends.
    /// </summary>
    interface Task
    {
        void Do();
    }

    delegate void TaskDelegate0();
    delegate void TaskDelegate1<T1>(T1 t1);
    delegate void TaskDelegate2<T1, T2>(T1 t1, T2 t2);
    delegate void TaskDelegate3<T1, T2, T3>(T1 t1, T2 t2, T3 t3);
    delegate void TaskDelegate4<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);
    delegate void TaskDelegate5<T1, T2, T3, T4, T5>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);
    delegate void TaskDelegate6<T1, T2, T3, T4, T5, T6>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6);
    delegate void TaskDelegate7<T1, T2, T3, T4, T5, T6, T7>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6, T7 t7);
}
