/*
 * A worker thread installs a shared control with ThreadInitialize and brackets critical code with
 * ProhibitInterruption and AllowInterruption, holding the abort mutex in between.
 * BeginRequestInterrupt blocks until no worker holds that mutex. It then sets the flag, so the
 * worker aborts itself at its next ProhibitInterruption. EndRequestInterrupt must run on the same
 * thread as BeginRequestInterrupt, because a Win32 mutex is owned by the thread that acquired it.
 */
using System;
using System.Threading;

namespace utl_mgd {

// Mutual exclusion prohibits aborts from getting in the way of critical sections.
public class InterruptControl
{
  /// <summary>
  /// Per-thread; null makes both static guards do nothing.
  /// </summary>
  [ThreadStatic]
  private static InterruptControl s_interrupt_control;
  private bool m_interrupt_requested;
  private SafeMutex m_request_mutex = new SafeMutex("InterruptControl request mutex");
  private SafeMutex m_abort_mutex = new SafeMutex("InterruptControl abort mutex");

  public void BeginRequestInterrupt()
  {
    m_abort_mutex.WaitOne(); // Hang until critical section is passed.
    m_request_mutex.WaitOne();
    m_interrupt_requested = true;
    m_request_mutex.ReleaseMutex();
  }

  public void EndRequestInterrupt()
  {
    m_abort_mutex.ReleaseMutex();
    m_request_mutex.WaitOne();
    m_interrupt_requested = false;
    m_request_mutex.ReleaseMutex();
  }

  public static void ThreadInitialize(InterruptControl c)
  {
    s_interrupt_control = c;
  }

  public static void ProhibitInterruption()
  {
    InterruptControl c = s_interrupt_control;
    if (c != null) {
      // The finally releases the request mutex only if an exception left it held, since releasing
      // a mutex the thread does not own fails and ends the loop.
      try {
        c.m_request_mutex.WaitOne();
        if (c.m_interrupt_requested) {
          c.m_request_mutex.ReleaseMutex();
          Thread.CurrentThread.Abort(); }
        else {
          c.m_request_mutex.ReleaseMutex();
          c.m_abort_mutex.WaitOne(); } }
      finally {c.m_request_mutex.EnsureReleased(1);} }
  }

  public static void AllowInterruption()
  {
    InterruptControl c = s_interrupt_control;
    if (c != null) c.m_abort_mutex.EnsureReleased(1);
  }

  public static int ProhibitInterruption_(int a)
  {
    ProhibitInterruption();
    return 0;
  }

  public static int AllowInterruption_(int a)
  {
    AllowInterruption();
    return 0;
  }
}

}
