using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Model of a spreadsheet component region.
    /// </summary>
    public interface IExcelComponentModel : IOleBaseComponentModel
    {
    }
}
