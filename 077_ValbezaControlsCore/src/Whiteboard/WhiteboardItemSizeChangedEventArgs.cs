/*
 * Carries an item's previous and new size, built either from WPF size-change arguments or from two
 * explicit sizes. The values can be set only inside the class.
 */
using System.Windows;


namespace Valbeza.Controls.Core.Whiteboard
{
    public class WhiteboardItemSizeChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Only the two sizes are copied, not the other data of the original arguments.
        /// </summary>
        public WhiteboardItemSizeChangedEventArgs(SizeChangedEventArgs origArgs)
        {
            PreviousSize = origArgs.PreviousSize;
            NewSize = origArgs.NewSize;
        }

        public WhiteboardItemSizeChangedEventArgs(Size prevSize, Size newSize)
        {
            PreviousSize = prevSize;
            NewSize = newSize;
        }

        public Size PreviousSize { get; private set; }
        public Size NewSize { get; private set; }
    }
}
