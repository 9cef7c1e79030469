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
    }
}
