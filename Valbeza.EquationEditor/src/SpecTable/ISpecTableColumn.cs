namespace Valbeza.EquationEditor.SpecTable.Model
{
    /// <summary>
    /// A column of a spec table: its header, its scaling and its data, each math as an
    /// s-expression.
    /// </summary>
    public interface ISpecTableColumn
    {
        string SExpression { get; }

        /// <summary>
        /// The number of data cells, without the header and scaling cells.
        /// </summary>
        int DataCellCount { get; }

        string GetHeaderSExpression();

        string GetScaleSExpression();

        string GetDataSExpression();
    }
}
