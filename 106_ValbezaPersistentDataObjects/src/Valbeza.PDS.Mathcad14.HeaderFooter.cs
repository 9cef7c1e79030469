/*
 * Lists the twelve header and footer slots, with implicit values numbered 0 through 11.
 */
namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Header or footer location enum.
    /// </summary>
    public enum Mathcad14HeaderFooterType
    {
        HeaderLeft,
        HeaderCenter,
        HeaderRight,
        FooterLeft,
        FooterCenter,
        FooterRight,
        /// <summary>
        /// Repeats the first six slots in the same order, so FirstHeaderLeft is 6.
        /// </summary>
        FirstHeaderLeft,
        FirstHeaderCenter,
        FirstHeaderRight,
        FirstFooterLeft,
        FirstFooterCenter,
        FirstFooterRight,
    }
}
