using System;
using System.Runtime.InteropServices;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Windows input method (imm32) and text services (msctf) functions the IME handler calls.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// Sequential layout of two 32-bit ints, matching the Win32 POINT that COMPOSITIONFORM
        /// embeds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Field order left, top, right, bottom must stay as in the Win32 RECT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Passed by ref to ImmSetCompositionWindow, so field order and types must match the native
        /// COMPOSITIONFORM exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COMPOSITIONFORM
        {
            public int dwStyle;
            public POINT ptCurrentPos;
            public RECT rcArea;
        }

        /// <summary>
        /// The text services thread manager (the methods up to SetFocus, in their COM order).
        /// </summary>
        [ComImport, Guid("aa80e801-2021-11d2-93e0-0060b067b86e"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface ITfThreadMgr
        {
            /// <summary>
            /// COM calls go by slot, so these methods must keep this order; inserting or removing
            /// one shifts every later call.
            /// </summary>
            void Activate(out int clientId);
            void Deactivate();
            void CreateDocumentMgr(out IntPtr documentManager);
            void EnumDocumentMgrs(out IntPtr enumDocumentManagers);
            void GetFocus(out IntPtr documentManager);
            /// <summary>
            /// The document manager is marshalled as an interface pointer, not as the IntPtr the
            /// other methods use.
            /// </summary>
            void SetFocus([MarshalAs(UnmanagedType.Interface)] object documentManager);
        }

        /// <summary>
        /// Returns an HRESULT; threadManager is usable only when it is zero or positive.
        /// </summary>
        [DllImport("msctf.dll")]
        public static extern int TF_CreateThreadMgr(out ITfThreadMgr threadManager);

        /// <summary>
        /// Zero when the window has no input context. A non-zero context is paired with
        /// ImmReleaseContext on the same window.
        /// </summary>
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ImmGetOpenStatus(IntPtr hIMC);

        [DllImport("imm32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ImmSetCompositionWindow(IntPtr hIMC, ref COMPOSITIONFORM compositionForm);

        [DllImport("imm32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);
    }
}
