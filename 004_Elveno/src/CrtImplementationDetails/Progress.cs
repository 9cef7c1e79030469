namespace CrtImplementationDetails
{
    /// <summary>
    /// Start-up progress of the C++/CLI module (the CRT's own bookkeeping type): the state the
    /// module's initialisation has reached.
    /// </summary>
    internal class Progress
    {
        internal enum State
        {
            NotStarted,
            Started,
            Finished
        }
    }
}
