using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// MathFormatRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathFormatRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        /// <summary>
        /// Builds the font size, font color, highlight and clear-format controls declared in the
        /// XAML.
        /// </summary>
        public MathFormatRibbonBar()
        {
            InitializeComponent();
        }
    }
}
