namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Represent a nonmatrix item that contains origianl state & state for one specific unit
    /// Alias is S-Expression identifier
    /// </summary>
    public interface IScalarItemWithOriginalState : IScalarItem, IItemAlias
    {
        /// <summary>
        /// Original scalar state from which the modified state is derived.        
        /// </summary>
        IUnitedScalarState OriginalScalarState { get; }
    }
}
