using System;
using System.Collections;
using depman;
using Engine;

/// <summary>
/// The computation of a node, which the native half ran for the workers, and the helpers the
/// workers use to tell which exception ended a computation.
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>
    /// Computes node P on a worker that holds the dependency mutex. The mutex is given up while
    /// the actions run. An action may end the chain with a result or hand on the next action.
    /// When it needs a node that has no value yet, DepNeededException leaves with the mutex held
    /// again (CachingEnv takes it), and the queue computes that node first. A node changed or
    /// removed meanwhile keeps no result; any other failure becomes the node's error value.
    /// </summary>
    internal static void ahd(PositionBase* P)
    {
        PositionData d = P->Data;
        if (d.dead || d.Ready || d.action == null || d.locked)
            return;
        SharedThreadContext tc = d.thread_context;
        ActionChain* native_chain = ActionChain.New(d);
        ActionChainMgd chain = new ActionChainMgd(native_chain, d.action, new DepTrackingEnv((Position*)P), null);
        try
        {
            if (d.static_deps != null)
                foreach (object o in d.static_deps)
                    chain.AddStaticDep(o.ToString());
            if (d.notify_computing)
                d.notify(d.self, NodeStatus.NODE_COMPUTING);
            object result;
            bool held = false;
            tc.ReleaseMutex(false);
            try
            {
                result = Run(chain);
            }
            catch (DepNeededException)
            {
                held = true;
                throw;
            }
            catch (DepException) when (chain.IsDead())
            {
                return;
            }
            catch (Exception e) when (!(e is SafeAbortException) && !ContainsSafeAbort(e))
            {
                ArrayList errors = new ArrayList(1);
                errors.Add(e);
                Hashtable h = new Hashtable(1);
                h["%errors"] = errors;
                result = h;
            }
            finally
            {
                if (!held)
                    tc.ObtainMutex(false);
            }
            if (chain.IsDead())
                return;
            IDictionary value = result as IDictionary;
            if (value == null && result != null)
            {
                value = new Hashtable(1);
                value["%result"] = result;
            }
            d.value = value;
            d.deps.Clear();
            chain.GetDeps(new StringVoid(s => d.deps.Add(s)));
            d.valid = true;
            d.notify(d.self, NodeStatus.NODE_READY);
            lock (d) System.Threading.Monitor.PulseAll(d);
        }
        finally
        {
            ActionChain.Delete(native_chain);
        }
    }

    static object Run(ActionChainMgd chain)
    {
        depman.Action a = chain.action();
        object state = chain.state();
        for (;;)
        {
            ActionResult r = a.Invoke(chain.GetEnv(), state);
            if (r.GetNext() == null)
                return r.GetResult();
            a = r.GetNext();
            state = r.GetState();
        }
    }

    internal static bool ContainsSafeAbort(Exception e)
    {
        for (; e != null; e = e.InnerException)
            if (e is SafeAbortException)
                return true;
        return false;
    }

    internal static bool ContainsDepNeeded(Exception e)
    {
        return GetDepNeededException(e) != null;
    }

    internal static DepNeededException GetDepNeededException(Exception e)
    {
        for (; e != null; e = e.InnerException)
            if (e is DepNeededException)
                return (DepNeededException)e;
        return null;
    }
}
