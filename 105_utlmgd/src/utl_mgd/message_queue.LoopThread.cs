using System;

namespace utl_mgd {

public partial class MessageQueue<Owner, Data, Msg>
{
  /// <summary>
  /// Body of the queue's thread: OnInit runs once, then each message goes to OnMessage until it
  /// returns false, the owner has been collected, or Stop signals the death event. The owner is
  /// held only while a call runs, so the thread never keeps it alive.
  /// </summary>
  private static unsafe void MsgLoop(object o)
  {
    var a = (Tuple<WeakReference, Data, Mailbox<Msg>, OnInit, OnMessage, long>)o;
    void* death = (void*)a.Item6;
    Owner owner = a.Item1.Target as Owner;
    if (owner == null) return;
    if (a.Item4 != null) a.Item4(owner, a.Item2);
    owner = null;
    Msg msg = default(Msg);
    for (;;) {
      // WAIT_OBJECT_0 (0): Stop has set the event.
      if (death != (void*)(-1L) && ManagedMethods.WaitForSingleObject(death, 0) == 0) break;
      if (!a.Item3.GetMessage(ref msg, 100)) continue;
      owner = a.Item1.Target as Owner;
      if (owner == null) break;
      bool go_on = a.Item5(owner, a.Item2, msg);
      owner = null;
      if (!go_on) break;
    }
  }

  /// <summary>
  /// Asks the loop thread to end; it does so before taking its next message. Does nothing when
  /// Start made no death event.
  /// </summary>
  public unsafe void Stop()
  {
    if (m_death_handle != (void*)(-1L)) ManagedMethods.SetEvent(m_death_handle);
  }
}

}
