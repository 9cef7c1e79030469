/*
 * Code-behind for a ribbon bar, whose constructor only loads its XAML.
 */
namespace Spirit
{
    using DevComponents.WpfRibbon;

    public partial class DocumentViewRibbonBar : RibbonBar
    {
        public DocumentViewRibbonBar()
        {
            this.InitializeComponent();
        }
    }
}
