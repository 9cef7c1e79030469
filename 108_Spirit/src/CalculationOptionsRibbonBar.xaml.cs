/*
 * Code-behind for the calculation options ribbon bar; its controls are declared in XAML and
 * created by the constructor.
 */
using DevComponents.WpfRibbon;
using System.Windows;
using System.Windows.Controls;


namespace Spirit
{
    /// <summary>
    /// Interaction logic for CalculationOptionsRibbonBar.xaml
    /// </summary>
    public partial class CalculationOptionsRibbonBar 
    {
      public CalculationOptionsRibbonBar()
        {
            InitializeComponent();
        }
    }
}
