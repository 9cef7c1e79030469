/*
 * Stores the culture pair of the first thread that calls CaptureUiThreadCulture and lets other
 * threads adopt it. The engine error and warning handlers call SyncWithUICulture before building
 * their results and restore their own culture afterwards.
 */
using System;
using System.Threading;

namespace Valbeza.Calculation
{
  public static class ThreadExtensions
  {
    private static System.Globalization.CultureInfo appCulture = null;
    private static System.Globalization.CultureInfo appCultureUI = null;

    public static void CaptureUiThreadCulture()
    {
      // Once a culture is stored, later calls keep it, even from other threads.
      if (appCulture == null)
      {
        try
        {
          appCulture = Thread.CurrentThread.CurrentCulture;
          appCultureUI = Thread.CurrentThread.CurrentUICulture;
        }
        catch (InvalidOperationException ex)
        {
          DebugTools.FailAssertion(ex);
        }
      }

    }

    internal static void SyncWithUICulture(this Thread thread)
    {
      // Before any capture this returns at once and leaves the thread's culture unchanged.
      if (appCulture == null || appCultureUI == null)
      {
        return;
      }

      // Failures are reported through the assertion helper and never rethrown.
      try
      {
        thread.CurrentCulture = appCulture;
        thread.CurrentUICulture = appCultureUI;
      }
      catch (ArgumentNullException ex)
      {
        DebugTools.FailAssertion(ex);
      }
      catch (InvalidOperationException ex)
      {
        DebugTools.FailAssertion(ex);
      }
      catch (Exception ex)
      {
        DebugTools.FailAssertion(ex);
      }
    }
  }
}
