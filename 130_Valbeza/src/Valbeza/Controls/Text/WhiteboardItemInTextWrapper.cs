using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// The element between an inline container of the text and the worksheet item shown in it.
    /// </summary>
    public interface IWhiteboardItemInTextWrapper
    {
        IWhiteboardItemInText WrappedItem { get; set; }
    }

    /// <summary>
    /// Shows the wrapped item as its only child; setting another item replaces it, null empties it.
    /// </summary>
    public class WhiteboardItemInTextWrapper : Decorator, IWhiteboardItemInTextWrapper
    {
        public IWhiteboardItemInText WrappedItem
        {
            get { return Child as IWhiteboardItemInText; }
            set { Child = value as UIElement; }
        }
    }
}
