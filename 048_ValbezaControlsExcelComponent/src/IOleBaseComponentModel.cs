using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Model of an OLE component region: a mathboard of input and output items calculated as one aggregate.
    /// </summary>
    public interface IOleBaseComponentModel : IAggregateMathboardModel
    {
    }
}
