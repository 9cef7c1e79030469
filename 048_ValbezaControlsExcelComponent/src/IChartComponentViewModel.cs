using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// View model of a chart component region.
    /// </summary>
    public interface IChartComponentViewModel : IOleBaseComponentViewModel
    {
    }
}
