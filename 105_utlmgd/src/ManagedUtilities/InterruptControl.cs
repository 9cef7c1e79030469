/*
 * Lets one thread ask that another registered thread stop when it next enters a protected region,
 * using two mutexes kept in a per-thread InterruptControl. A thread registers with
 * ThreadInitialize. ProhibitInterruption aborts that thread if an interrupt is pending, and
 * otherwise holds the abort mutex until AllowInterruption. BeginRequestInterrupt takes the abort
 * mutex first, so it waits for any protected region in progress to end. Threads with no registered
 * control skip all of this.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.Hosting;
using System.Security.Policy;

namespace ManagedUtilities {
public class InterruptControl {

  private bool m_interrupt_requested;
  private SafeMutex m_request_mutex = new SafeMutex("InterruptControl request mutex");
  private SafeMutex m_abort_mutex = new SafeMutex("InterruptControl abort mutex");

  public InterruptControl() {
  }

  public void BeginRequestInterrupt()
  {
    // The abort mutex stays held until EndRequestInterrupt, so a target thread that passed the
    // flag check before it was set blocks in ProhibitInterruption until then.
    m_abort_mutex.WaitOne();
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

  [ThreadStatic]
  private static InterruptControl s_interrupt_control;

  public static void ThreadInitialize(InterruptControl c)
  {
    s_interrupt_control = c;
  }

  public static void ProhibitInterruption()
  {
    InterruptControl s = s_interrupt_control;
    if (s != null) {
      try {
	s.m_request_mutex.WaitOne();
	if (s.m_interrupt_requested) {
	  s.m_request_mutex.ReleaseMutex();
	  Thread.CurrentThread.Abort(); // Should not return
	}
	s.m_request_mutex.ReleaseMutex();
	s.m_abort_mutex.WaitOne();
      }
      finally {
	// The mutex was already released above, so this makes one attempt whose failure is
	// ignored.
	s.m_request_mutex.EnsureReleased(1);
      }
    }
  }

  public static void AllowInterruption()
  {
    InterruptControl s = s_interrupt_control;
    if (s != null) {
      s.m_abort_mutex.EnsureReleased(1);
    }
  }

  public static int ProhibitInterruption_(int a) {
    ProhibitInterruption();
    return 0;
  }

  public static int AllowInterruption_(int a) {
    InterruptControl s = s_interrupt_control;
    if (s != null) {
      s.m_abort_mutex.EnsureReleased(1);
    }
    return 0;
  }




}
}
