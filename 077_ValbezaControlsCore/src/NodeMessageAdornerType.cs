namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Severity of the adorner shown on a node.
    /// </summary>
    public enum NodeMessageAdornerType
    {
        Error,
        Warning,
        Notification,

        /// <summary>
        /// The same value as <see cref="Notification"/>.
        /// </summary>
        Information = Notification,

        /// <summary>
        /// A message about the region as a whole, placed beside its left part.
        /// </summary>
        AttachedToLeftNode,

        /// <summary>
        /// A message that stays shown on the region.
        /// </summary>
        Static,
    }
}
