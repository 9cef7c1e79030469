/*
 * Code-behind for a ribbon bar whose controls are all declared in its XAML; the constructor only
 * builds that markup.
 */
using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for CalculationErrorTracingRibbonBar.xaml
    /// </summary>
    public partial class CalculationErrorTracingRibbonBar
    {
      public CalculationErrorTracingRibbonBar()
        {
            InitializeComponent();
        }
    }
}
