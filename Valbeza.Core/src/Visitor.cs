namespace Valbeza
{
    /// <summary>
    /// Marker of the visitor side of the Visitor pattern; each family of visitors adds its own
    /// Visit overloads (result nodes, saved region data).
    /// </summary>
    public interface IVisitor
    {
    }

    /// <summary>
    /// An element that hands itself to the visitor's overload for its own kind.
    /// </summary>
    public interface IVisitable<in TVisitor> where TVisitor : IVisitor
    {
        void Accept(TVisitor visitor);
    }
}
