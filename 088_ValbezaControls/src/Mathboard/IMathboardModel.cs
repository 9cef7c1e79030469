/*
 * Declares the mathboard model as a whiteboard model that is also a calculation container, holding
 * region and bookmark managers and a printing flag.
 */
using System;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.Mathboard
{
    public interface IMathboardModel : IWhiteboardModel, ICalculatableContainer
    {
        bool IsEmpty { get; }
        IIORegionManager IoRegionManager { get; set; }
        IBookmarksManager BookmarksManager { get; set; }

        bool IsInPrinting { get; set; }
        void CommitItem(IWhiteboardItem item);

        /// <summary>
        /// Raised with the child whose hidden-from-calculation status changed.
        /// </summary>
        event Action<ICalculationHideableChild> CalculatableHiddenStatusChanged;
    }
}
