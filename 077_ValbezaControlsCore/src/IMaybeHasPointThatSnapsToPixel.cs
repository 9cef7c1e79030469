/*
 * Exposes the ISnapToPixelHelper a container uses to snap this item.
 */
namespace Valbeza.Controls.Core
{
	public interface IMaybeHasPointThatSnapsToPixel
	{
		ISnapToPixelHelper SnappingHelper { get; }
	}
}
