using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls.Plots;
using DevComponents.WpfRibbon;
using System.Windows.Controls.Primitives;

namespace Spirit
{
  /// <summary>
  /// Interaction logic for PlotLabelsRibbonBar.xaml
  /// </summary>
  public partial class PlotLabelsRibbonBar : RibbonBar
  {
    /// <summary>
    /// Instantiates a new instance of this class
    /// </summary>
    public PlotLabelsRibbonBar()
    {
      // Builds the title toggles and marker dropdowns; the listeners locate them by name, so keep
      // the Part_ names unchanged.
      this.InitializeComponent();
    }
  }
}
