using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// View model of a spreadsheet component region.
    /// </summary>
    public interface IExcelComponentViewModel : IOleBaseComponentViewModel
    {
    }
}
