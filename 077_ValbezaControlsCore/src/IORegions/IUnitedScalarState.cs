namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Interface that represents value state that can have different units.
    /// </summary>
    public interface IUnitedScalarState : IErrorState
    {        
        /// <summary>
        /// Valid only when ErrorCode is NoError; expressed in Units.
        /// </summary>
        double Value { get; }
        string Units { get; }
    }
}
