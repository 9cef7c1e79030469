using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Contains constants shared between MatrixFormat and MatrixFormatSerializer
    /// </summary>
    public static class MatrixFormatCommonConstants
    {
        /// <summary>
        /// Default matrix display size, in rows and columns, used when nothing else has been set.
        /// </summary>
        public const int DefaultHeight = 12;
        public const int DefaultWidth = 12;

        /// <summary>
        /// With this value, if the S-Expression generated for the nested Matrix is valid, 
        /// the top row is preserved. If it is subsequently invalidated, i.e. if the top 
        /// row of the original S-Expression was invalid, the top row loaded from the liza is used
        /// </summary>
        public const int DefaultTopRow = 0;

        /// <summary>
        /// With this value, if the S-Expression generated for the nested Matrix is valid, 
        /// the top col is preserved. If it is subsequently invalidated, i.e. if the top 
        /// col of the original S-Expression was invalid, the top row loaded from the liza is used
        /// </summary>
        public const int DefaultTopCol = 0;
    }
}
