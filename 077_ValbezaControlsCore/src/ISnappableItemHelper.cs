namespace Valbeza.Controls.Core
{
	using System.Windows;

	/// <summary>
	/// Provides the interface between a container and the manner in which the toip left corner
	/// of that container snaps to an pixel aligned boundary.
	/// </summary>
	/// <remarks>
	/// This interface is used by the whiteboard to snap the top left corner of the item to a pixel
	/// align boundary.
	/// </remarks>
	public interface ISnappableItemHelper : ISnapToPixelHelper
	{
		/// <summary>
		/// Gets a value indicating whether indicates that this item has a point that must be snapped to
		/// nice value These includes all top level items who wants to get snapped to a grid line
		///(fractions, exponents, integrals, i beams, etc).
		/// </summary>
		bool IsPageDescendant { get; }

		/// <summary>
		/// Gets a value indicating the UIElement to calculate this item's origin based upon.
		/// </summary>
		/// <remarks>
		/// For some items, this will be itself. For items like Root, this will be different.
		/// Depending on how much of the item we include in the bounding box when making the calcuation,
		/// we use the origin provided, the position of the left "strut" or the position of the radical
		/// symbol itself.
		/// </remarks>
		UIElement RenderTarget { get; }
	}
}
