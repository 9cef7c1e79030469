/*
 * Environment bound to a native dependency manager and Position; it exposes only the shared thread
 * context it was given.
 */
namespace depman
{
    class PositionalEnv : SEnvironment
    {
        public unsafe PositionalEnv(DepManager* d, SharedThreadContext c, Position* p)
        {
            m_depman = d;
            m_pos = p;
            m_thread_context = c;
        }

        public virtual SharedThreadContext GetSharedThreadContext()
        {
            return m_thread_context;
        }
        private unsafe DepManager* m_depman;
        private unsafe Position* m_pos;
        private SharedThreadContext m_thread_context;
    };
};
