/*
 * Creates each thread's interrupt state: a managed and an unmanaged interrupt control, and the
 * mutex guarding them.
 */
namespace depman
{
    unsafe partial class ThreadData
    {
        public ThreadData()
        {
            interrupt_control = new utl_mgd.InterruptControl();
            interrupt_control_umgd = utl.InterruptControl.New();
            interrupt_mutex = new utl_mgd.SafeMutex("ThreadData interrupt mutex");
        }
    }
}
