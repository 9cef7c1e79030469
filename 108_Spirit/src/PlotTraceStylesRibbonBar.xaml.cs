using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using Spirit.Controls;
using DevComponents.WpfRibbon;
using System.Windows.Controls.Primitives;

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
      // Creates the color pickers and background and camera toggles from XAML; listeners bind to
      // them by these exact names.
      this.InitializeComponent();
    }

  }
}
