using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;
using System.Windows.Controls.Primitives;

namespace Spirit
{
  /// <summary>
  /// Interaction logic for PlotCreationRibbonBar.xaml
  /// </summary>
  public partial class PlotCreationRibbonBar : RibbonBar
  {
    /// <summary>
    /// Instantiates a new instance of this class
    /// </summary>
    public PlotCreationRibbonBar()
    {
      // InitializeComponent builds the named buttons and the points dropdown; the plotting
      // listeners find them by those names, so renaming any breaks the wiring.
      this.InitializeComponent();
    }
  }
}
