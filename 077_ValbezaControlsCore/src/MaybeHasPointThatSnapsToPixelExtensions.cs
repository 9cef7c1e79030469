namespace Valbeza.Controls.Core
{
    public static class MaybeHasPointThatSnapsToPixelExtensions
    {
        /// <summary>
        /// True when the item has a snapping helper that has a point to snap.
        /// </summary>
        public static bool HasPointThatSnapsToPixel(this IMaybeHasPointThatSnapsToPixel item)
        {
            return item.SnappingHelper?.HasPointThatSnapsToPixel == true;
        }
    }
}
