/*
 * Declares the contract for a mathboard control by inheriting the whiteboard, calculation,
 * region-annotation, deserialization, symbolic-calculation and child-layout interfaces, and adds
 * only section indicators.
 */
using System.Collections.Generic;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using CommonRoutedEvents = Valbeza.Controls.Core.CommonRoutedEvents;

namespace Valbeza.Controls.Mathboard
{
    public interface IAggregateMathboardControl : IMathboardControl, Valbeza.Controls.Core.IWhiteboardControl, ICalculatableAggregate, IHideFromCalculationButtonStatus, IHasRegionsWithConverterAnnotations, IMathFormatDeserializationProvider, ICanContainSymbolicCalculation, IMaybeHasPointThatSnapsToPixel, IHasChildArrangeInfoProvider
    {
        /// <summary>
        /// Exposed as an enumerable here, whereas the aggregate view model exposes an array of the
        /// same indicator type.
        /// </summary>
        IEnumerable<ISectionIndicatorInfo> SectionIndicators { get; }
    }
}
