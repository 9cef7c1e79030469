namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Indicates whether you can search for the given region
    /// </summary>
    public interface IFindRestrictor
    {
        /// <summary>
        /// Whether this region takes part in search.
        /// </summary>
        bool CanSearch { get; }
        /// <summary>
        /// The region searched when CanSearch is true.
        /// </summary>
        ISearchableRegion SearchableRegion { get; }
    }
}
