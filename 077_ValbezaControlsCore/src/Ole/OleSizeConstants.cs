namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// User can resize ole object. This class contains thresholds and constants.
    /// Units are in inch.
    /// </summary>
    public static class OleSizeConstants
    {
        /// <summary>
        /// Smallest allowed size of the longer and shorter edges, in inches; the longer minimum is
        /// twice the shorter.
        /// </summary>
        public const double MinLongestEdge = 9.600000000000001;
        public const double MinShortestEdge = 4.800000000000001;

        /// <summary>
        /// Stay at 2% for now where the algorithm is to use 2% of document width (rounded to int) to ignore horizontal differences 
        /// and 2% of document height (rounded to int) to ignore vertical differences
        /// </summary>
        public const double IgnoreDiffSizePercentageRatio = 0.02;
    }
}
