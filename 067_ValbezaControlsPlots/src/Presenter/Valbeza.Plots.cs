/*
 * Model contract for plot legend state: its position, plot type, visibility, border, width, dirty
 * flag and ordered legend items. It raises property-change notifications and supports persistence
 * through IPersistentDataProvider. It also carries an XML region node and both serialization and
 * deserialization providers, which legend items need for their data-object calls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Text;
using Valbeza.Controls.Plots.Model;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Plots.Presenter
{
    public interface IPlotLegendModel : INotifyPropertyChanged, IPersistentDataProvider
    {
        LegendPositions.PlotLegendPosition Position { get; set; }
        PlotType PlotType { get; }
        bool IsDirty { get; set; }
        bool ShowPlotLegend { get; set; }
        bool ShowBorder { get; set; }

        IEnumerable<IPlotLegendItem> PlotLegendItems { get; }
        XmlNode RegionXml { get; set; }
        IDeS11NProvider DeS11NProvider { get; set; }
        IS11NProvider S11NProvider { get; set; }
        void AddLegendItem(IPlotLegendItem legendItem, int index);
        void RemoveLegendItem(IPlotLegendItem legendItem);
        double LegendWidth { get; set; }
    }
}
