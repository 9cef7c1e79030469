namespace Valbeza.Controls.Core
{
	using System.Windows.Input;
	using Valbeza.Controls.Core.Serialization;

	/// <summary>
	/// Defines the API for interacting with items at WSD whiteboard escpecially from XAML.
	/// </summary>
	/// <remarks>
	/// While IWhiteboardItemContainer and IWhiteboardControl interface are similar,
	/// (IWhiteboardControl derives from this interface),
	/// We explicit need the methods at the bottom for navigation: Tabbing or navigating via the arrow keys.
	/// Functions not specific to navigation are the same between the two interfaces and instantiate the
	/// same forward function.
	/// Navigation functions operate on the currently active item in the whileboard
	/// and attempt to move the active status to a new spot.
	/// </remarks>
	public interface IWhiteboardItemContainer :
		IHasRegionsWithConverterAnnotations,
		IMathFormatDeserializationProvider,
		IMaybeHasPointThatSnapsToPixel,
		IHasChildArrangeInfoProvider
	{
		/// <summary>
		/// The manager through which the container reads and writes its items' state (from the
		/// Valbeza.Controls.Core.Whiteboard copy of this interface).
		/// </summary>
		Valbeza.Controls.Core.Whiteboard.IContainerItemManager ContainerItemManager { get; }
		/// <summary>
		/// The snapping helpers and annotation searches look only at these direct items, in
		/// collection order.
		/// </summary>
		WhiteboardItemsCollection WhiteboardItems { get; }
		/// <summary>
		/// The item the navigation members act on, and the one from which they move the active
		/// status.
		/// </summary>
		IWhiteboardItem ActiveItem { get; set; }
		bool CanAddItems { get; }
		/// <summary>
		/// CanAddItems reports whether the container currently accepts new items.
		/// </summary>
		void AddItem(IWhiteboardItem item);
		void RemoveItem(IWhiteboardItem item);
		/// <summary>
		/// IsTabNavigatable tells whether Tab navigation can enter this container.
		/// </summary>
		bool IsTabNavigatable { get; }

		/// <summary>
		/// Moves the active status into this container from the given focus direction.
		/// </summary>
		void TabInto(FocusNavigationDirection dir);
	}
}
