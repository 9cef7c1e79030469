using System.Collections.Specialized;
using Valbeza.Calculation.Core;
using Valbeza.Core;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Implements a notifier interface between ShadowCalulationResultManager and WhiteboardCanvas
    /// </summary>
    public interface IShadowCalculationNotifier : INotifyCollectionChanged
    {
        /// <summary>
        /// Pairs of a region with a calculatable; adding or removing one raises the
        /// collection-changed event.
        /// </summary>
        void Add(Pair<IIORegion, ICalculatable> item);
        void Remove(Pair<IIORegion, ICalculatable> item);
    }
}
