/*
 * Contract for a legend entry that links a source trace to a rich-text label and converts that
 * label to and from a textType object through serialization providers.
 */
using Valbeza.Controls.Text;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Plots.Presenter
{
    public interface IPlotLegendItem
    {
        IPlotTrace SourceTrace { get; set; }
        RichTextTitle LegendLabel { get; set; }
        textType GetDataObject(IS11NProvider s11NProvider);
        void SetDataObject(IDeS11NProvider d11NProvider, textType label);
    }
}
