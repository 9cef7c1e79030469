/*
 * A whiteboard item that picks valid page-split offsets, takes a line hint by reference, and
 * raises SplitItemIfNeeded.
 */
#region Using directives

using System;

#endregion

namespace Valbeza.Controls.Core
{
    public interface ICustomSplitItem : IWhiteboardItem
    {
        double GetValidSplitOffset(double originalOffset, double pageHeight, ref int lineNumberHint);

        void ValidateLayout();

        event Action<ICustomSplitItem> SplitItemIfNeeded;
    }
}
