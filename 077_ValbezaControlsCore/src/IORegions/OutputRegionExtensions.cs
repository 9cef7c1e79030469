/*
 * An output region counts as taggable only when both its general tagging check and its
 * output-specific check pass; the second check is skipped if the first fails.
 */
namespace Valbeza.Controls.Core.IORegions
{
    public static class OutputRegionExtensions
    {
        public static bool IsSuitableForOutputTagging(this IOutputRegion region)
        {
            return region.IsSuitableForTagging() && region.IsSuitableForOutputTaggingPrivate();
        }
    }
}
