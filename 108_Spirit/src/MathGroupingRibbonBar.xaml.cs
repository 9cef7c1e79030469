/*
 * Code-behind for a ribbon bar whose grouping controls are all defined in XAML; the constructor
 * only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// MathGroupingRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathGroupingRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        public MathGroupingRibbonBar()
        {
            InitializeComponent();
        }
    }
}
