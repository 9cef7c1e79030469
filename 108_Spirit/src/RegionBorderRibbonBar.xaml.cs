using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;

namespace Spirit
{
  /// <summary>
  /// Interaction logic for RegionBorderRibbonBar.xaml
  /// </summary>
  public partial class RegionBorderRibbonBar : RibbonBar
  {
    /// <summary>
    /// Instantiates a new instance of this class
    /// </summary>
    public RegionBorderRibbonBar()
    {
      // Creates the border and solve-block label toggles; callers find them by their Part_ names.
      this.InitializeComponent();
    }
  }
}
