/*
 * Declares the kernel32 functions for closing and waiting on handles, releasing mutexes, creating,
 * setting and resetting events, and managing critical sections. Handles are raw pointers, so
 * callers must be in unsafe code.
 */
using System;
using System.Runtime.InteropServices;

namespace utl_mgd {

// Win32 entry points used by the wait handles, the monitor and the message queue.
internal static unsafe class NativeMethods
{
  [DllImport("kernel32.dll")]
  internal static extern int CloseHandle(void* handle);

  [DllImport("kernel32.dll")]
  internal static extern uint WaitForSingleObject(void* handle, uint milliseconds);

  [DllImport("kernel32.dll")]
  internal static extern int ReleaseMutex(void* handle);

  [DllImport("kernel32.dll")]
  internal static extern int SetEvent(void* handle);

  [DllImport("kernel32.dll")]
  internal static extern int ResetEvent(void* handle);

  /// <summary>
  /// Nonzero manualReset and initialState select a manual-reset and initially signaled event; a
  /// null name leaves it unnamed.
  /// </summary>
  [DllImport("kernel32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
  internal static extern void* CreateEventW(void* eventAttributes, int manualReset, int initialState, string name);

  /// <summary>
  /// Critical sections take a pointer to caller-allocated memory that must stay fixed until
  /// DeleteCriticalSection.
  /// </summary>
  [DllImport("kernel32.dll")]
  internal static extern void InitializeCriticalSection(IntPtr criticalSection);

  [DllImport("kernel32.dll")]
  internal static extern void DeleteCriticalSection(IntPtr criticalSection);

  [DllImport("kernel32.dll")]
  internal static extern void EnterCriticalSection(IntPtr criticalSection);

  [DllImport("kernel32.dll")]
  internal static extern int TryEnterCriticalSection(IntPtr criticalSection);

  [DllImport("kernel32.dll")]
  internal static extern void LeaveCriticalSection(IntPtr criticalSection);
}

}
