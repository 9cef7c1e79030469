using System;

namespace Engine.Command
{
    /// <summary>
    /// Bit flags, so statuses can be combined in one value.
    /// </summary>
    [Flags]
    public enum DocumentStatusName
    {
        /// <summary>
        /// Zero means no status bit is set.
        /// </summary>
        none = 0,
        disabled = (1 << 0), // goodness to not run this test 
        prototype = (1 << 1), // tests exploratory results
        pendingdev = (1 << 2), // still being worked on 
        pendingqa = (1 << 3), // still being worked on 
        pendingdoc = (1 << 4), // still being worked on 
        pendingpd = (1 << 5), // still being worked on 
        pendingacceptance = (1 << 6), // no more development..., just final approvals 
        qacritical = (1 << 7), // when in pendingacceptance this stop clock
        devcritical = (1 << 8), // when devcritical is on any in pendingacceptance, then we've failed
        criticalaccepted = (1 << 9) // when in pendingacceptance this stop clock
    }
}
