/*
 * Code-behind for a ribbon bar whose content comes entirely from its XAML; the constructor only
 * loads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// MathClipboardRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathClipboardRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        public MathClipboardRibbonBar()
        {
            InitializeComponent();
        }
    }
}
