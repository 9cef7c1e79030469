/*
 * Plot axes ribbon bar code-behind; after loading its XAML it registers a callback with
 * RibbonTarget.OnColorPicked that executes PlotControl.ChangeGridLineColor with the brush, using
 * GridLineColorPicker as the target.
 */
using Valbeza.Controls.Plots.View;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;
using Valbeza.Controls;
using Valbeza.Controls.Plots;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for PlotAxesRibbonBar.xaml
    /// </summary>
    public partial class PlotAxesRibbonBar : RibbonBar
    {
        public PlotAxesRibbonBar()
        {
            InitializeComponent();
            RibbonTarget.OnColorPicked(GridLineColorPicker, brush => PlotControl.ChangeGridLineColor.Execute(brush, GridLineColorPicker));
        }
    }
}
