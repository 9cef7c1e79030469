/*
 * Wraps a native Position and answers thread context and region queries by forwarding them to it.
 */
namespace depman
{
    partial class DepTrackingEnv
    {
        public unsafe DepTrackingEnv(Position* p)
        {
            m_loc = p;
        }

        public unsafe SharedThreadContext GetSharedThreadContext()
        {
            return m_loc->GetSharedThreadContext();
        }

        public virtual unsafe int GetRegionId()
        {
            return m_loc->GetRegionId();
        }

        /// <summary>
        /// Returns the wrapped pointer itself, which CachingEnv records on a position whose result
        /// it still needs.
        /// </summary>
        public unsafe Position* GetLocation()
        {
            return m_loc;
        }

        private unsafe Position* m_loc;
    };
};
