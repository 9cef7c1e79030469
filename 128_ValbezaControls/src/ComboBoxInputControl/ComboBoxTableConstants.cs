/*
 * Lower bounds of two rows and two columns for a combo box table.
 */
namespace Valbeza.Controls.ComboBoxInputControl
{
    public static class ComboBoxTableConstants
    {
        public const int MinimumRowsNum = 2;
        public const int MinimumColumnsNum = 2;
    }
}
