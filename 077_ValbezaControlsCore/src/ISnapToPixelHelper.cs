namespace Valbeza.Controls.Core
{
	using System.Windows;
	using System.Windows.Media;

	/// <summary>
	/// Provides the interface between a container and the manner in which the toip left corner
	/// of that container snaps to an pixel aligned boundary.
	/// </summary>
	/// <remarks>
	/// This interface is used by the whiteboard to snap the top left corner of the item to a pixel
	/// align boundary along with whatever point in that item that item wants to align.
	/// </remarks>
	public interface ISnapToPixelHelper
	{
		/// <summary>
		/// Gets a value indicating how to get from a point in the item to the coordinate system of the item.
		/// </summary>
		/// <value>The 'transform from point' member</value>
		GeneralTransform TransformFromPoint { get; }

		/// <summary>
		/// Gets a value indicating whether indicates that this item has a point that must be snapped to
		/// nice value or indicate that it has a child which has such a point and that the whiteboard should
		/// use that point for snapping calculations.
		/// </summary>
		/// <value>A boolean that is true if and only if this item has a point or one of two children does.
		/// item.</value>
		bool HasPointThatSnapsToPixel { get; }

		/// <summary>
		/// Gets the user interface element UIElement that belongs to this item.
		/// </summary>
		UIElement ItemElement { get; }
	}
}
