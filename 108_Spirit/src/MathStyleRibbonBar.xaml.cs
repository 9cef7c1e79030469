/*
 * Code-behind for a ribbon bar defined entirely in XAML; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// MathStyleRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathStyleRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        public MathStyleRibbonBar()
        {
            InitializeComponent();
        }
    }
}
