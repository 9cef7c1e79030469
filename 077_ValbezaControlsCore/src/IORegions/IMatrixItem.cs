namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    ///  Represent matrix item.
    ///  Alias is S-Expression identifier
    /// </summary>
    public interface IMatrixItem : IItemAlias
    {
        /// <summary>
        /// Matrix value with its units and error state.
        /// </summary>
        IUnitedMatrixState MatrixState { get; }
    }
}
