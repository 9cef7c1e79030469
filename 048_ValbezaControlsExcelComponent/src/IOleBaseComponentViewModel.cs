using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// View model of an OLE component region.
    /// </summary>
    public interface IOleBaseComponentViewModel : IAggregateMathboardViewModel
    {
    }
}
