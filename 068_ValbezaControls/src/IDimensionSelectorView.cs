/*
 * Contract for a selector view that raises MouseOverCell with a column count and child index,
 * raises Commit, shows row and column display text, and accepts a selection.
 */
#region using

using Valbeza.Serialization;
using System.Xml.Serialization;

#endregion

namespace Valbeza.Controls
{
    public interface IDimensionSelectorView
    {
        event MouseOverCellHandler MouseOverCell;
        event Delegate0 Commit;


        object CommandParameter { get; set; }


        string RowDisplayText { get; set; } // e.g. "3"


        string ColumnDisplayText { get; set; } // e.g. "Table"


        void SetSelection(params int[] childIndex);
    }
}


namespace Valbeza.Controls
{
    public delegate void MouseOverCellHandler(int numberOfColumns, int childIndex);
}
