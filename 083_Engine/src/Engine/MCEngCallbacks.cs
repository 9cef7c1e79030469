/*
 * Turns engine node-status callbacks into Windows messages with id 1524. Each notification goes to
 * every window registered through Add, or, when none are registered, to the message queue of the
 * thread that built this object. OnBusy maps a flag to a busy or ready status and sends it through
 * OnNode with handle 0. Add and Remove keep the window list free of duplicates.
 */
using Engine;
using System;
using System.Linq;
using System.Collections;
using System.Runtime.InteropServices;

namespace Engine
{
    public class MCEngCallbacks
    {
        const uint EngCallbackMessageId = 1524;

        /// <summary>
        /// Holds boxed IntPtr window handles; Contains and Remove compare them by value.
        /// </summary>
        ArrayList m_hwnds = new ArrayList();  // HWND List
        /// <summary>
        /// Captured in the constructor, so thread messages reach the thread that created this
        /// object.
        /// </summary>
        uint m_threadId;
        public MCEngCallbacks()
        {
            m_threadId = Module1.GetCurrentThreadId();
        }

        public unsafe void OnNode(int h, NodeStatus s, int _2, int _3, int _4)
        {
            int invalue = Convert.ToInt32(s);

            if (m_hwnds.Count > 0)
            {
                foreach (var index in m_hwnds)
                {
                    IntPtr hwnd = (IntPtr)index;
                    // The node handle goes in wParam and the status number in lParam; the last
                    // three OnNode arguments are never sent.
                    Module1.PostMessageW((HWND__*)hwnd, EngCallbackMessageId, (ulong)h, invalue);
                }
            }
            else
            {
                Module1.PostThreadMessageW(m_threadId, EngCallbackMessageId, (ulong)h, invalue);
            }

            GC.KeepAlive(this);
        }

        public void OnBusy([MarshalAs(UnmanagedType.U1)] bool b)
        {
            // The IGNodeStatus value is cast through int into NodeStatus so it can use the same
            // message path as node events.
            IGNodeStatus status = b ? IGNodeStatus.STATUS_BUSY : IGNodeStatus.STATUS_READY;
            int i = (int)status;

            OnNode(0, (NodeStatus)i, 0, 0, 0);
        }

        unsafe public void Add(IntPtr hwnd)
        {
            if( m_hwnds.Contains(hwnd) == false)
            {
                m_hwnds.Add(hwnd);
            }
            GC.KeepAlive(this);
        }

        public void Remove(IntPtr hwnd)
        {
            if (m_hwnds.Contains(hwnd ) == true )
            {
                m_hwnds.Remove(hwnd);
            }
            GC.KeepAlive(this);
        }
    }

}
