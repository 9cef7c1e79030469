using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace Valbeza.Calculation
{
  // This class is used for queuing up requests that eventually need to be executed on the UI. However, it can be used if data changes asynchronously too.
  // clang-format off
  /// <summary>
  /// Provides a queue that can collapse and defer requests to be dispatched to an auxiliary dispatcher thread.
  /// Requests provided by one key in sequence will only dispatch the most recent queued request when the most
  /// recent queued request is processed.  Requests by different keys will all dispatch sequentially.
  /// <para /> Examples using simple strings as arguments:
  /// <para />Request("A", () => Task1): Run Task1 at an earliest opportunity since "A" is a brand new request.
  /// <para />Request("B", () => Task2): Run Task2 at an earliest opportunity since "B" is a brand new request.
  /// <para />Request("D", () => Task30): Run Task30 at an earliest opportunity since "D" is a brand new request.
  /// <para />Request("B", () => Task3): Queue Task3 for "B"; this causes Task2 to be discarded before being dispatched if not already dispatched.
  /// <para />Request("D", () => Task31): Queue Task31 for "D"; this causes Task30 to be discarded before being dispatched if not already dispatched.
  /// <para />Request("B", () => Task4): Queue Task4 for "B"; this causes Task3 to be discarded before being dispatched if not already dispatched.
  /// <para />Request("D", () => Task32): Queue Task32 for "D"; this causes Task31 to be discarded before being dispatched if not already dispatched,
  /// <para />Request("C", () => Task5): Run Task5 at an earliest opportunity in this case; Task1 might not have been completed at this point.
  /// <para />Request("A", () => Task6): Queue Task6 for "A"; this causes Task1 to be discarded before being dispatched if not already dispatched.
  /// <para />Request("C", () => Task7): Queue Task7 for "C"; this causes Task5 to be discarded before being dispatched if not already dispatched.
  /// <para />Request("C", () => Task8): Queue Task8 for "C"; this causes Task7 to be discarded before being dispatched if not already dispatched.
  /// <para /> the following scenario is possible if at any point during the processing of these requests Task2 has been dispatched but not yet completed:
  /// <para />Request("B", () => Task2); Queue Task2 for "B"; this causes Task4 to be discarded before being dispatched if not already dispatched.
  /// <para /> </summary>
  // clang-format on
  internal class CollapsibleDispatchQueue
  {
    /// <summary>
    /// Set by every Enqueue and reset only when the dictionary is empty, so the worker spins while
    /// any key still has entries, even when all of them are dispatched and waiting.
    /// </summary>
    readonly ManualResetEventSlim _waitForNonEmpty = new ManualResetEventSlim(false);
    /// <summary>
    /// Starts the worker loop right away; the loop never ends, so each instance holds one
    /// background thread for the life of the process.
    /// </summary>
    public CollapsibleDispatchQueue(Dispatcher dispatcher)
    {
      _queueSet = new Dictionary<object, List<Pair<Action, Status>>>();
      _dispatcher = dispatcher;
      _worker = new BackgroundWorker();
      _worker.DoWork += Run;
      _worker.RunWorkerAsync();
    }

    /// <summary>
    /// Enqueue an action to be processed by this queue.  See the comments for the class.
    /// </summary>
    /// <param name="keyObject">An object that uniquely identified the caller of the request.  Requests using the same keyObject will not interfere with other keyObject instances.</param>
    /// <param name="action">The dispatch action to be processed.</param>
    public void Enqueue(object keyObject, Action action)
    {
      // The dictionary lock is taken before the per-key list lock, the same order the worker uses,
      // so the two threads cannot deadlock each other.
      lock (_queueSet)
      {
        List<Pair<Action, Status>> queue;
        if (!_queueSet.ContainsKey(keyObject))
        {
          queue = new List<Pair<Action, Status>>();
          _queueSet[keyObject] = queue;
        }
        else
        {
          queue = _queueSet[keyObject];
        }

        lock(queue)
        {
          // Only pending entries are dropped; a dispatched entry stays so the worker keeps waiting
          // for it before starting the next action for this key.
          queue.RemoveAll(pair => pair.Second == Status.Pending);
          queue.Add(new Pair<Action, Status>(action, Status.Pending));
          _waitForNonEmpty.Set();
        }
      }
    }

    /// <summary>
    /// Worker loop: per key, at most one action is on the dispatcher at a time, and only the newest
    /// pending action is sent once the previous one finishes.
    /// </summary>
    private void Run(object sender, DoWorkEventArgs doWorkEventArgs)
    {
      object[] queueKeys;
      while (true)
      {
        _waitForNonEmpty.Wait();
        lock (_queueSet)
        {
          if (_queueSet.Count == 0)
          {
            _waitForNonEmpty.Reset();
            continue;
          }
          // Keys are copied under the lock so Enqueue can add keys while this pass runs without
          // breaking the enumeration.
          queueKeys = new object[_queueSet.Count];
          _queueSet.Keys.CopyTo(queueKeys, 0);
        }

        //loop through the all dictionary keys (each item in the dictionary is a queue of actions associated with a single key)
        foreach (var key in queueKeys)
        {
          List<Pair<Action,Status>> queue;
          Pair<Action, Status> taskToDispatch;

          lock (_queueSet)
          {
            if (_queueSet.ContainsKey(key))
            {
              // this action queue (associated with a single key) contains all the actions we want to dispatch for the
              // given key
              queue = _queueSet[key];
            }
            else
            {
              continue;
            }

            lock (queue)
            {
              // if the dictionary key is not removed in time, then this single queue may collapse to
              // zero items.  So, must check and if zero, remove this dictionary entry and continue.
              if (queue.IsNullOrEmpty())
              {
                // Removing an empty list here means the next Enqueue for this key makes a new
                // list; a reference the worker already holds to the old list is no longer
                // consulted.
                _queueSet.Remove(key);
                continue;
              }
            }
          }

          lock (queue)
          {
            // remove all queue entries already marked completed since the dispatch thread isn't looking
            // at them any more
            queue.RemoveAll(p => p.Second == Status.Completed);

            // Skipping the key here leaves its pending entries in place, so they are picked up on
            // a later pass after the dispatched action marks itself completed.
            if (queue.Exists(p => p.Second == Status.Dispatched))
            {
              continue; //if anything is under dispatch for this key, wait for it to complete
            }

            // since there is no other dispatch activity in progress for this key, select the last
            // requested action for dispatch.
            taskToDispatch = queue.FindLast(p => p.Second == Status.Pending);

            // remove all the other pending actions from the queue -- they have been rendered obsolete by the most
            // recent queued action.
            queue.RemoveAll(p => p.Second == Status.Pending);

            // FindLast returns default when nothing is pending; if Pair is a reference type that
            // default is null and would throw when First is read here.
            if (taskToDispatch.First == null)
            {
              continue;
            }

            // Re-adding the entry as Dispatched is what blocks further dispatches for this key
            // until the UI thread completes it.
            taskToDispatch.Second = Status.Dispatched;
            queue.Add(taskToDispatch);

            var dispatchAction  = new Action(() =>
            {
              // The entry is marked Completed even if the action throws, so the key is released.
              try
              {
                taskToDispatch.First();
              }
              finally
              {
                //after the task completes
                lock (queue)
                {
                  queue.Remove(taskToDispatch);
                  taskToDispatch.Second = Status.Completed;
                  queue.Add(taskToDispatch);
                }
              }

            });

            // Send priority puts these ahead of other queued UI work.
            _dispatcher.BeginInvoke(DispatcherPriority.Send, dispatchAction);
          }
        }
      }
    }

    private enum Status
    {
      Pending,
      Dispatched,
      Completed
    }

      readonly Dictionary<object, List<Pair<Action, Status>>>
          _queueSet;
      readonly Dispatcher _dispatcher;
      readonly BackgroundWorker _worker;
  }
}
