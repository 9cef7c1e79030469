namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Interface that represents state for the unit scalar value.
    /// </summary>
    public interface IUnitedMatrixState : IErrorState
    {
        /// <summary>
        /// Jagged array of the matrix value, indexed [row][column], in Units.
        /// </summary>
        double[][] Value { get; }
        string Units { get; }
    }
}
