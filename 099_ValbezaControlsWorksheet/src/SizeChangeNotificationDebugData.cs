/*
 * Groups seven integer counters in a struct, and since it is a value type, any copy keeps its own
 * counts apart from the original.
 */
namespace Valbeza.Controls.Worksheet
{
    internal struct SizeChangeNotificationDebugData
    {
        public int AddedItemsCount;
        public int RemovedItemsCount;
        public int DeadItemsCount;

        public int NotifyAttemptsCount;
        public int UnexpectedNotifyAttemptsCount;

        public int AbortedOperations;
        public int SkippedOperations;
    }
}
