/*
 * Page ribbon bar code-behind; the A1/A2 page size item is reconfigured on each left mouse press.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevComponents.WpfRibbon;
using Valbeza.Services;

namespace Spirit
{

    /// <summary>
    /// Interaction logic for PageRibbonBar.xaml
    /// </summary>
    public partial class PageRibbonBar : RibbonBar
    {


        public PageRibbonBar()
        {
            InitializeComponent();
        }

        private void A1A2PageSize_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This local holds the negated service result: when the functionality is disabled, the
            // item joins the "AllTheSame" option group and becomes checkable; otherwise its group
            // is cleared and it is not checkable.
            var isFunctionalityEnabled = !FunctionalityService.Instance.IsFunctionalityEnabled(Valbeza.FunctionalitiesLimitation.EnumFunctionalityKey.PageStandalonePlanePageSizeTabProperty);
            if (sender is DropDownSelectorItem btnDropdown)
            {
                btnDropdown.OptionGroup = isFunctionalityEnabled ? string.Empty : "AllTheSame";
                btnDropdown.IsCheckable = !isFunctionalityEnabled;
            }
        }
    }
}
