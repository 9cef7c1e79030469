namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    ///  Represent a nonmatrix item.
    ///  Alias is S-Expression identifier
    /// </summary>
    public interface IScalarItem : IItemAlias
    {
        /// <summary>
        /// Scalar value with its units and error state.
        /// </summary>
        IUnitedScalarState ScalarState { get; }
    }
}
