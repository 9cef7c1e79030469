/*
 * Code-behind for a ribbon bar whose controls come entirely from its XAML; the constructor does
 * nothing beyond loading that markup.
 */
using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls.Worksheet;

namespace Spirit
{
    /// <summary>
    /// MathcadWorksheetsRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathcadWorksheetsRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        public MathcadWorksheetsRibbonBar()
        {
            InitializeComponent();
        }
    }
}
