/*
 * Code-behind for a ribbon bar whose content comes entirely from its XAML markup.
 */
using DevComponents.WpfRibbon;
using System.Windows;
using System.Windows.Controls;

namespace Spirit;
/// <summary>
/// Interaction logic for ExperimentalCalculationRibbonBar.xaml
/// </summary>
public partial class ExperimentalCalculationRibbonBar : RibbonBar
{
    public ExperimentalCalculationRibbonBar()
    {
        // Must run before any element named in the markup is used.
        InitializeComponent();
    }
}
