/*
 * VirtualEditor defaults MatrixDirection to ColumnMajor, not the zero-valued RowMajor.
 */
namespace Engine.Command
{
    public enum MatrixDirectionName
    {
        RowMajor, ColumnMajor
    }
}
