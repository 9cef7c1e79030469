/*
 * Combines several sync-status items into one, reporting Synchronized only when none of the added
 * items is unsynchronized. It raises its own Synchronized event when an item's notification
 * arrives while all items are synchronized. Each item's handler is detached after its first
 * notification.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Debug = Valbeza.DebugTools;

namespace Valbeza.Controls.IO
{
    internal class CollectionWithSyncStatus : ICalcWithSyncStatus
    {
        private readonly List<ICalcWithSyncStatus> _items = new List<ICalcWithSyncStatus>();

        public bool Add(ICalcWithSyncStatus item)
        {
            // Duplicates are rejected with false, so no item is subscribed twice.
            if (_items.Contains(item))
                return false;

            _items.Add(item);

            item.Synchronized += OnShadowSynchronized;

            return true;
        }

        private void OnShadowSynchronized(ICalcWithSyncStatus shadow)
        {
            // Detaching here means each added item can trigger this handler at most once.
            shadow.Synchronized -= OnShadowSynchronized;

            if (Synchronized == null)
                return;

            // A notification that arrives while another item is still unsynchronized raises
            // nothing.
            if (SynchronizationStatus == SynchronizationStatus.Synchronized)
                Synchronized(this);
        }

        public event System.Action<ICalcWithSyncStatus> Synchronized;

        public SynchronizationStatus SynchronizationStatus
        {
            get
            {
                // An empty collection reports Synchronized. Otherwise the status of the first
                // unsynchronized item is returned, which is expected to be Pending.
                var unsynchronized = _items.FirstOrDefault(item => item.SynchronizationStatus != SynchronizationStatus.Synchronized);
                if (unsynchronized == null)
                    return SynchronizationStatus.Synchronized;
                Debug.DevAssert(unsynchronized.SynchronizationStatus == SynchronizationStatus.Pending);
                return unsynchronized.SynchronizationStatus;
            }
        }
    }
}
