using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// How a text puts items into its document and clones them when the text is cloned.
    /// </summary>
    internal interface IRichTextWithEmbededItemCloneHelper
    {
        /// <summary>
        /// Puts the item, wrapped, into a new inline container at the position.
        /// </summary>
        InlineUIContainer Insert(IWhiteboardItemInText item, TextPointer position);

        /// <summary>
        /// A host where a clone is laid out before it goes into the text; disposing it lets go of
        /// the clone.
        /// </summary>
        IDisposable CreatePopup();

        /// <summary>
        /// The clone of an item; given a size, the clone takes the original's shown size.
        /// </summary>
        IWhiteboardItemInText Clone(IWhiteboardItemInText item, Rect? visualPresentationSize, IDisposable popup);
    }

    internal class DefaultRichTextWithEmbededItemCloneHelper : IRichTextWithEmbededItemCloneHelper
    {
        public InlineUIContainer Insert(IWhiteboardItemInText item, TextPointer position)
        {
            return new InlineUIContainer(new WhiteboardItemInTextWrapper { WrappedItem = item }, position);
        }

        public IDisposable CreatePopup()
        {
            return new ClonePopup();
        }

        public virtual IWhiteboardItemInText Clone(IWhiteboardItemInText item, Rect? visualPresentationSize, IDisposable popup)
        {
            var clone = (IWhiteboardItemInText)item.Clone();
            if (clone is FrameworkElement element)
            {
                if (visualPresentationSize.HasValue)
                {
                    element.Width = visualPresentationSize.Value.Width;
                    element.Height = visualPresentationSize.Value.Height;
                }
                (popup as ClonePopup)?.Layout(element);
            }
            return clone;
        }

        /// <summary>
        /// A popup that is never opened: the clone measures and arranges in it, and leaves it on
        /// dispose, before it goes into the text.
        /// </summary>
        private sealed class ClonePopup : IDisposable
        {
            private readonly Popup _popup = new Popup();

            public void Layout(FrameworkElement element)
            {
                _popup.Child = element;
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                element.Arrange(new Rect(element.DesiredSize));
            }

            public void Dispose()
            {
                _popup.Child = null;
            }
        }
    }

    /// <summary>
    /// Clones the items of a text that goes to another worksheet (its export or print copy): as
    /// the default helper does, the clones keep the originals' shown sizes.
    /// </summary>
    internal class ItemToImagesRichTextWithEmbededItemCloneHelper : DefaultRichTextWithEmbededItemCloneHelper
    {
        public ItemToImagesRichTextWithEmbededItemCloneHelper(IEngineeringDocument engineeringDocument)
        {
            EngineeringDocument = engineeringDocument;
        }

        public IEngineeringDocument EngineeringDocument { get; }
    }
}
