using System.Collections.Generic;
using System.ComponentModel;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.ViewModel
{
    /// <summary>
    /// What an axis view drawn from a view model (the 3-D axes) reads: its range and tick values.
    /// </summary>
    public interface IAxisViewModel : INotifyPropertyChanged
    {
        double Start { get; }
        double End { get; }
        IList<double> TickValues { get; }
    }

    /// <summary>
    /// The legend of a plot as its view binds it: shown or not, bordered or not, and where.
    /// </summary>
    public class PlotLegendViewModel : ViewModelBase, View.IPlotItemWithToggleableBorder
    {
        public PlotLegendViewModel(IPlotLegendModel model)
        {
            Model = model;
            Model.PropertyChanged += ModelPropertyChangedInner;
        }

        public IPlotLegendModel Model { get; }

        public bool ShowPlotLegend
        {
            get => Model.ShowPlotLegend;
            set => Model.ShowPlotLegend = value;
        }

        public bool ShowBorder
        {
            get => Model.ShowBorder;
            set => Model.ShowBorder = value;
        }

        public LegendPositions.PlotLegendPosition Position
        {
            get => Model.Position;
            set => Model.Position = value;
        }
    }

    /// <summary>
    /// A plot or axis title as its view binds it.
    /// </summary>
    public class PlotTitleViewModel : ViewModelBase, View.IPlotItemWithToggleableBorder
    {
        public PlotTitleViewModel(IPlotTitleModel model)
        {
            Model = model;
            Model.PropertyChanged += ModelPropertyChangedInner;
        }

        public IPlotTitleModel Model { get; }

        public bool ShowTitle
        {
            get => Model.ShowTitle;
            set => Model.ShowTitle = value;
        }

        public bool ShowBorder
        {
            get => Model.ShowBorder;
            set => Model.ShowBorder = value;
        }

        public bool IsVertical
        {
            get => Model.IsVertical;
            set => Model.IsVertical = value;
        }

        public LegendPositions.PlotTitlePosition Position
        {
            get => Model.Position;
            set => Model.Position = value;
        }
    }
}
