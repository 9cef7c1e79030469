/*
 * Code-behind for a ribbon bar whose buttons and layout come from its XAML markup.
 */
using DevComponents.WpfRibbon;
using System.Windows;
using System.Windows.Controls;

namespace Spirit;


public partial class DocumentRegionsRibbonBar : RibbonBar
{
    public DocumentRegionsRibbonBar()
    {
        this.InitializeComponent();
    }
}
