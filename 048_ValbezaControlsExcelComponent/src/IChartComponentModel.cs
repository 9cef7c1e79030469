using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Model of a chart component region.
    /// </summary>
    public interface IChartComponentModel : IOleBaseComponentModel
    {
    }
}
