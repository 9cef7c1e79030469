using System;
using System.Collections.Generic;
using System.Threading;

namespace Engine.Command
{
    /// <summary>
    /// Passes node events from the engine's threads to the document's mailbox thread. PutMessage
    /// is the engine's NodeCallback and only queues; CheckMessages delivers the queued events in
    /// order on the thread that calls it.
    /// </summary>
    public class EngMailbox : IDisposable
    {
        struct Message
        {
            public int Handle, ClientCookie, TriggerHandle, TriggerCookie;
            public NodeStatus Status;
        }

        Queue<Message> m_Queue = new Queue<Message>();
        bool m_Stopped = false;
        int m_Delivering = 0;

        public void PutMessage(int h, NodeStatus s, int client_cookie, int trigger_handle, int trigger_cookie)
        {
            Message msg = new Message();
            msg.Handle = h;
            msg.Status = s;
            msg.ClientCookie = client_cookie;
            msg.TriggerHandle = trigger_handle;
            msg.TriggerCookie = trigger_cookie;
            lock (m_Queue)
            {
                m_Queue.Enqueue(msg);
                Monitor.PulseAll(m_Queue);
            }
        }

        /// <summary>
        /// Delivers the oldest message to callback and returns true. With nothing queued it returns
        /// false at once, unless wait is set: then it waits for a message, and returns false only
        /// once the mailbox is stopped and empty.
        /// </summary>
        public bool CheckMessages(NodeCallback callback, bool wait)
        {
            Message msg;
            lock (m_Queue)
            {
                while (m_Queue.Count == 0)
                {
                    if (!wait || m_Stopped)
                        return false;
                    Monitor.Wait(m_Queue);
                }
                msg = m_Queue.Dequeue();
                ++m_Delivering;
            }
            try
            {
                callback(msg.Handle, msg.Status, msg.ClientCookie, msg.TriggerHandle, msg.TriggerCookie);
            }
            finally
            {
                lock (m_Queue)
                {
                    --m_Delivering;
                    Monitor.PulseAll(m_Queue);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns once every queued message has been delivered.
        /// </summary>
        public void WaitNotBusy()
        {
            lock (m_Queue)
            {
                while (m_Queue.Count > 0 || m_Delivering > 0)
                    Monitor.Wait(m_Queue);
            }
        }

        /// <summary>
        /// Lets a waiting CheckMessages return false once the queue is empty.
        /// </summary>
        public void Stop()
        {
            lock (m_Queue)
            {
                m_Stopped = true;
                Monitor.PulseAll(m_Queue);
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
