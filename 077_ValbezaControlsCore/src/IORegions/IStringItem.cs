namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    ///  Represent string item.
    ///  Alias is S-Expression identifier
    /// </summary>
    public interface IStringItem : IItemAlias
    {
        /// <summary>
        /// String value with its error state.
        /// </summary>
        IStringState StringState { get; }
    }
}
