/*
 * Code-behind for a ribbon bar defined entirely in XAML; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// MathRegionsRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathRegionsRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        public MathRegionsRibbonBar()
        {
            InitializeComponent();
        }
    }
}
