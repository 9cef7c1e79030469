namespace Valbeza.Controls.Core
{
	using System.Windows;
	using System.Windows.Media;

	using Valbeza.Wpf;


	/// <summary>
	/// This class supports a form of snapping to pixel boundaries.
	/// </summary>
	/// <remarks>
	/// Snapping the origin of an element so that it's on a nice pixel boundary is easy: we just
	/// WpfUtils.SnapToPixel(uiElemen.RenderTransform.Offset). However, there are cases where what we
	/// really want to snap to a nice pixel boundary is something inside the item. An example is an
	/// item containing a root character and sub- and super-script characters. The top of the
	/// baseline of the root character needs to be positioned on a pixel boundary, so the item
	/// containing the root has to be snapped so that the baseline of the root character is on a
	/// pixel boundary.
	/// 
	/// Each container tries to snap its own children. The idea is to check whether any children of
	/// a container (whiteboard or a whiteboard item) has a point that needs to be snapped. If so,
	/// the first of them is chosen and that point is snapped to a pixel boundary.
	/// 
	/// To get the snapped offset over all control and/or containers, we combine the transforms that
	/// take us from the coordinate system of the container all the way down to the point that needs
	/// to snap.
	/// </remarks>
	public static class PointThatSnapsToPixelHelperExtensions
	{
		/// <summary>
		/// Combine a child point-to-parent transform with a parent point-to-container transform to result
		/// in a child point-to-container transform.
		/// </summary>
		/// <param name="parentHelper">The helper object for the parent which has the point with is the
		/// base of the transform.</param>
		/// <param name="childHelper">The helper object for the child which has the point from which
		/// the transform is origintes.</param>
		/// <returns>The transform.</returns>
		public static GeneralTransform CreateTransformFromChildPoint(
			this ISnapToPixelHelper parentHelper,
			ISnapToPixelHelper childHelper
		)
		{
			// The child's point-to-child transform comes first, then the child-to-parent step, so
			// the result maps the child's snap point into the parent's coordinate system.
			return GroupTransforms(parentHelper, childHelper.ItemElement, childHelper.TransformFromPoint);
		}

		/// <summary>
		/// Combine a child origin-to-parent transform with a parent point-to-container transform to result
		/// in a child origin-to-container transform.
		/// </summary>
		/// <param name="parentHelper">The helper object for the parent which has the point with is the
		/// base of the transform.</param>
		/// <param name="childElement">The UIElement for the child which has the point from which
		/// the transform is origintes.</param>
		/// <returns>The transform.</returns>
		public static GeneralTransform CreateTransformFromChildOrigin(
			this ISnapToPixelHelper parentHelper,
			UIElement childElement
		)
		{
			// Inverting the child's RenderTransform undoes its own offset, so the combined
			// transform starts at the child's untransformed origin rather than at its placed
			// position.
			return parentHelper.GroupTransforms(childElement, childElement.RenderTransform.Inverse);
		}

		/// <summary>
		/// Combine a child point-to-parent transform with a parent point-to-container transform to result
		/// in a child point-to-container transform.
		/// </summary>
		/// <param name="parentHelper">The helper object for the parent which has the point with is the
		/// base of the transform.</param>
		/// <param name="childElement">The UIElement for the child which has the point from which
		/// the transform is origintes.</param>
		/// <param name="transform">the point-to-parent transform of the child.</param>
		/// <returns>The transform.</returns>
		private static GeneralTransform GroupTransforms(
			this ISnapToPixelHelper parentHelper,
			UIElement childElement,
			GeneralTransform transform
		)
		{
			// When parent and child are the same element there is no ancestor step to add, and
			// TransformToAncestor would not be needed, so the given transform is returned
			// unchanged.
			var parentElement = parentHelper.ItemElement;
			// TransformToAncestor throws if the parent is not an ancestor of the child, so the
			// child must already be in the parent's visual tree when this runs.
			return !ReferenceEquals(parentElement, childElement)
				? WpfUtils.GroupTransformsAsFrozen(
					transform,
					childElement.TransformToAncestor(parentElement)
				)
				: transform
			;
		}
	}
}
