/*
 * Code-behind for a ribbon bar that only loads its markup.
 */
using DevComponents.WpfRibbon;

namespace Spirit
{
	public partial class LinksRibbonBar : RibbonBar
	{
		public LinksRibbonBar()
		{
			InitializeComponent();
		}
	}
}
