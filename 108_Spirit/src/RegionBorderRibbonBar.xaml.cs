using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevComponents.WpfRibbon;
using Valbeza.Controls.Core;
using Valbeza.Services;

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

    /// <summary>
    /// The active region, or the selected ones, show or hide their border as one undoable step:
    /// the region collection's dispatch toggles them (no command of the regions runs first).
    /// </summary>
    private void ToggleRegionBorder(object sender, RoutedEventArgs e)
    {
      var current = (Window.GetWindow(this) as SpiritMainWindow)?.ActiveEngineeringDoc?.Worksheet.CurrentElement;
      var regions = current as IRegionCollectionWithProperty
        ?? (current is IWhiteboardItem region ? AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>().CreateRegionCollection(new[] { region }) : null);
      regions?.DispatchCommand(ApplicationCommands.NotACommand, null, PropertiesForUpdate.RegionBorderVisibility);
    }
  }
}
