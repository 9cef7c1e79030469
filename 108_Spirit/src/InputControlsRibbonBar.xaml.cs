/*
 * Code-behind for a ribbon bar whose contents come from its XAML markup, loaded through
 * InitializeComponent.
 */
using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for InputControlsRibbonBar.xaml
    /// </summary>
    public partial class InputControlsRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        public InputControlsRibbonBar() : base()
        {
            InitializeComponent();
        }
    }
}
