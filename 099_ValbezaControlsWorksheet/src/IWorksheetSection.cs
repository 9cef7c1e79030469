/*
 * Describes a whiteboard-control section of the worksheet that handles directional moves and
 * deletion, moves a set of items by one offset, and relocates items after the grid cell size
 * changes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetSection : IWhiteboardControl {
    void HandleDirectionalMove(Direction direction);
    /// <summary>
    /// Receives the previous grid cell size as its only argument.
    /// </summary>
    void UpdateItemLocationsAfterGridSizeChanged(Size oldGridCellSize);
    bool HandleDelete ();
    void MoveItemsBy (IEnumerable<IWhiteboardItem> items, Vector offset);
}
