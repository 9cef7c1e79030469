using JetBrains.Annotations;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Represent common value item for all kind of values. This interface required because you can get all 
    /// values of input & outputs in one method but you don't know the type of result or even that result type
    /// can be one type for one specified region and different for one other specified region.
    /// </summary>
    public interface ICommonValueItem : IItemAlias
    {
        /// <summary>
        /// Return not null if item is scalar type
        /// </summary>        
        IUnitedScalarState ScalarState { get; }

        /// <summary>
        /// Return not null if item is matrix type
        /// </summary>        
        IUnitedMatrixState MatrixState { get; }


        /// <summary>
        /// Gets the value of the item according to input/output type and state of value (original/overriden)
        /// </summary>        
        IStringState StringState { get; }

        /// <summary>
        /// Error state of the value; check ErrorCode before reading Value or Units.
        /// </summary>
        IErrorState ErrorState { get; }
    }
}
