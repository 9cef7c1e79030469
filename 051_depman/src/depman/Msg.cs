namespace depman
{
    /// <summary>
    /// Message passed between threads through mailboxes. Code decides which of Data1 and
    /// Data2 is meaningful, and the unset ones keep their default values.
    /// </summary>
    struct Msg
    {
        public Msg(MsgCode c, long data1, long data2, NQThreadData sender)
            : this()
        {
            Code = c;
            Data1 = data1;
            Data2 = data2;
            Sender = sender;
        }
        public Msg(MsgCode c, long data, NQThreadData sender)
            : this()
        {
            Code = c;
            Data1 = data;
            Data2 = 0;
            Sender = sender;
        }

        public MsgCode Code;
        public long Data1;
        public long Data2;
        public NQThreadData Sender;
    }

    /// <summary>
    /// A thread paired with its inbox. Aborted starts false.
    /// </summary>
    class NQThreadData
    {
        public NQThreadData(System.Threading.Thread t, utl_mgd.Mailbox<Msg> inbox)
        {
            Thread = t;
            Aborted = false;
            Inbox = inbox;
        }
        public System.Threading.Thread Thread;
        public bool Aborted;
        public utl_mgd.Mailbox<Msg> Inbox;
    }

}
