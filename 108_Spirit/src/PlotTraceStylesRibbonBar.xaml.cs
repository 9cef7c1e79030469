/*
 * Ribbon bar for plot trace styles that loads its XAML and then wires two color pickers to
 * commands. A brush picked in the trace picker runs the change-trace-color command, and one picked
 * in the surface picker runs the surface-color command.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using Spirit.Controls;
using DevComponents.WpfRibbon;
using System.Windows.Controls.Primitives;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Plots.Plot3D.ViewModel;

namespace Spirit
{
  /// <summary>
  /// Interaction logic for PlotTraceStylesRibbonBar.xaml
  /// </summary>
  public partial class PlotTraceStylesRibbonBar : RibbonBar
  {
    /// <summary>
    /// Instantiates a new instance of this class
    /// </summary>
    public PlotTraceStylesRibbonBar()
    {
      this.InitializeComponent();
      // InitializeComponent must run first because it creates the picker fields. Each command gets
      // its own picker as the command target.
      RibbonTarget.OnColorPicked(TraceColorPicker, brush => PlotControlBase.ChangeTraceColorCommand.Execute(brush, TraceColorPicker));
      RibbonTarget.OnColorPicked(SurfaceColorPicker, brush => PlotViewModel3D.SurfaceColorCommand.Execute(brush, SurfaceColorPicker));
    }

  }
}
