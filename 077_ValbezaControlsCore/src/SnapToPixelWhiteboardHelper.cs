/*
 * Adapts a UIElement that is also a whiteboard item container to ISnapToPixelHelper by handing the
 * snapping decision to its children. Both TransformFromPoint and HasPointThatSnapsToPixel scan
 * WhiteboardItems in order for children whose helper reports a snapping point. The transform
 * chains the first such child's point transform with that child's transform up to this element.
 */
namespace Valbeza.Controls.Core
{
	using System.Linq;
	using System.Windows;
	using System.Windows.Media;

	public class SnapToPixelWhiteboardHelper : ISnapToPixelHelper
	{
		private interface IContainerElement
		{
			UIElement AsElement { get; }
			IWhiteboardItemContainer AsContainer { get; }
		}

		/// <summary>
		/// The generic constraint lets one stored reference serve as both the element and the
		/// container without casts.
		/// </summary>
		private class ContainerElement<T> : IContainerElement
			where T : UIElement, IWhiteboardItemContainer
		{
			private readonly T _t;

			public ContainerElement(T t) { _t = t; }
			public UIElement AsElement { get { return _t; } }
			public IWhiteboardItemContainer AsContainer { get { return _t; } }
		}

		private readonly IContainerElement _item;

		private SnapToPixelWhiteboardHelper(IContainerElement item)
		{
			_item = item;
		}

		public static SnapToPixelWhiteboardHelper Create<T>(T item)
			where T : UIElement, IWhiteboardItemContainer
		{
			return new SnapToPixelWhiteboardHelper(new ContainerElement<T>(item));
		}

		public GeneralTransform TransformFromPoint
		{
			get
			{
				var containerWithPointToUse = _item.AsContainer
					.WhiteboardItems.OfType<IMaybeHasPointThatSnapsToPixel>()
					.FirstOrDefault(snappedItem => snappedItem.SnappingHelper.HasPointThatSnapsToPixel)
				;
				// Null when no child has a snapping point, so callers must handle a missing
				// transform.
				return containerWithPointToUse != null
					? this.CreateTransformFromChildPoint(containerWithPointToUse.SnappingHelper)
					: null
				;
			}
		}

		public bool HasPointThatSnapsToPixel
		{
			get
			{
				return _item.AsContainer
					.WhiteboardItems.OfType<IMaybeHasPointThatSnapsToPixel>()
					.Any(snappedItem => snappedItem.SnappingHelper.HasPointThatSnapsToPixel);
			}
		}

		public UIElement ItemElement
		{
			get { return _item.AsElement; }
		}
	}
}
