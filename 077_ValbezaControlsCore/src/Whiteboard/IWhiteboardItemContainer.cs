using System.Windows.Input;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core;

namespace Valbeza.Controls.Core.Whiteboard
{
    /// <summary>
    /// Contaner to implement this particular <see cref="IWhiteboardItem.Parent"/>
    /// </summary>
    public interface IWhiteboardItemContainer
        :
            IHasRegionsWithConverterAnnotations,
            IMathFormatDeserializationProvider,
            IMaybeHasPointThatSnapsToPixel,
            IHasChildArrangeInfoProvider
    {
        /// <summary>
        /// Gets the items.
        /// </summary>
        WhiteboardItemsCollection WhiteboardItems { get; }

        /// <summary>
        /// Gets or sets an item to be sent presses to type a 
        /// NOTE: For consistency in the tab directions, its preferred that control key input is handled
        /// by the control, and not the WB as a whole, or item in the whiteboard
        /// </summary>
        IWhiteboardItem ActiveItem { get; set; }

        /// <summary>
        /// Indicates whether it is proper to add items to the whiteboard. In WriteMath, this is controlled via
        /// the <see cref="WhiteboardItemsConverter.Manipulable"/> property.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can add items; otherwise, <c>false</c>.
        /// </value>
        bool CanAddItems { get; }

        /// <summary>
        /// Adds an item to the whiteboard, at <see cref="IWhiteboardControl.DefaultInsertionPoint"/> unless some other
        /// item has been set as the active item. If some other location is desirable, use <see cref="IWhiteboardControl.AddItemAtLocation"/>
        /// </summary>
        /// <param name="item">The item to be added to the whiteboard.</param>
        /// <remarks>Use <see cref="IWhiteboardControl.AddItem"/> to add an item to the whiteboard
        /// Use its parent's <see cref="IWhiteboardControl.AddItem"/> to add child items
        /// Never Add items directly into the <see cref="IWhiteboardItemContainer.WhiteboardItems"/> collection
        /// </remarks>
        void AddItem(IWhiteboardItem item);


        /// <summary>
        /// Removes an item from the whiteboard, and, when possible,
        /// sets the next (or previous, if there is no next) item to be the newly-selectec item. 
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        void RemoveItem(IWhiteboardItem item);

        /// <summary>
        /// Gets a value indicating whether the tab keys can be used to tab into this container
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is tab navigatable; otherwise, <c>false</c>.
        /// </value>
        bool IsTabNavigatable { get; }

        /// <summary>
        /// Gets the container's item manager.
        /// </summary>
        /// <returns>The container's item manager.</returns>
        IContainerItemManager ContainerItemManager { get; }

        /// <summary>
        /// Performs an action similar to setting IsKeyboardFocus = true, when supported by a whiteboard.
        /// </summary>
        /// <param name="dir"></param>
        void TabInto(
            FocusNavigationDirection dir
        );
    }
}
