/*
 * Resizes by an offset, returning a point, and finishes the resize at a given position.
 */
#region Using directives

using System.Windows;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IResizer
    {
        Point ResizeBy(Vector offset);

        void ResizeEnd(Point currentPosition);
    }
}
