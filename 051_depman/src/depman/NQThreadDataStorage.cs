/*
 * Gives each thread its own NQThreadData. It is created on that thread's first access to s_data
 * and holds the current thread and a new Mailbox.
 */
namespace depman
{
	using utl_mgd ;
	using System.Threading ;
	using Mailbox = utl_mgd.Mailbox <Msg> ;

	unsafe class NQThreadDataStorage
	{
		public static ThreadLocal <NQThreadData>s_data = new ThreadLocal <NQThreadData> (make_thread_data);
        private static NQThreadData make_thread_data()
        {
            Mailbox mb = new Mailbox ();
			return new NQThreadData (Thread.CurrentThread, mb) ;
        }

		public NQThreadDataStorage () {}
	}
}
