namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Labels that can be applied to identifiers.
    /// </summary>
    public enum IdLabels
    {
        /// <summary>
        /// Category labels for identifiers; serialized labeled fonts are keyed by these values, so
        /// keep the order.
        /// </summary>
        Variable,
        Unit,
        Constant,
        Function,
        System,
        Keyword,
        None,
        Chart,
        Eval
    }
}
