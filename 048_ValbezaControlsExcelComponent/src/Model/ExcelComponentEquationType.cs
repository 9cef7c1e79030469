namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>
    /// Possible types of an calc equation that wraps an excel component.
    /// </summary>
    public enum ExcelComponentEquationType
    {
        /// <summary>
        /// Error equation type
        /// </summary>
        Unknown,

        /// <summary>
        /// 'Placed' as input, but not contains a valid "one-cell/variable = multi-values vector" construct.
        /// </summary>
        Invalid,

        /// <summary>
        /// One-cell / Variable = Multi-values vector
        /// </summary>
        Input,

        /// <summary>
        /// Multi-Range/Variables = Multi-values vector
        /// </summary>
        Output,
    }
}
