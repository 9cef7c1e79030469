/*
 * Checks that a thread already inside a protected section can open and close a nested one while
 * another thread's interrupt request is pending. The target enters the outer section, signals, and
 * waits until the requester is blocked in its request. It then opens and closes the inner section
 * and closes the outer one, and both threads must finish.
 */
using System.Threading;
using utl_mgd;
using Xunit;

namespace Lisp.Tests
{
    // A thread in a protected section may open another inside it while an interrupt of it is
    // being requested; the request then waits until both have ended.
    public class InterruptControlTests
    {
        [Fact]
        public void NestedProtectedSectionEndsWhileAnInterruptIsRequested()
        {
            InterruptControl control = new InterruptControl();
            ManualResetEvent inside = new ManualResetEvent(false);
            ManualResetEvent requested = new ManualResetEvent(false);
            bool nested = false;
            Thread target = new Thread(() =>
            {
                InterruptControl.ThreadInitialize(control);
                InterruptControl.ProhibitInterruption();
                inside.Set();
                requested.WaitOne();
                InterruptControl.ProhibitInterruption();
                nested = true;
                InterruptControl.AllowInterruption();
                InterruptControl.AllowInterruption();
            });
            Thread requester = new Thread(() => { control.BeginRequestInterrupt(); control.EndRequestInterrupt(); });
            target.IsBackground = requester.IsBackground = true;
            target.Start();
            inside.WaitOne();
            requester.Start();
            // Polls every 10 ms, up to 500 times, until the requester is blocked. This makes the
            // nested section start while the request is pending.
            for (int i = 0; i < 500 && (requester.ThreadState & ThreadState.WaitSleepJoin) == 0; i++) Thread.Sleep(10);
            requested.Set();

            // Every join has a 10-second limit, so a deadlock fails the test rather than hanging.
            // Background threads can't keep the process alive.
            Assert.True(target.Join(10000));
            Assert.True(nested);
            Assert.True(requester.Join(10000));
        }
    }
}
