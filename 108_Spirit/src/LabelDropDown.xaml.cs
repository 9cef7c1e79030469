using System.Windows;

namespace Spirit
{
    /// <summary>
    /// A three-way menu for choosing the displayed label type for a given region or 
    /// the global defaults for labels on given IO types.
    /// </summary>
    public partial class LabelDropDown
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelDropDown"/> class.
        /// </summary>
        public LabelDropDown()
        {
            InitializeComponent();

            // A ButtonEx is always present (autoMenuItem), so this starting value is always
            // replaced.
            double maxMenuItemWidth = -1;

            // Find the widest label menu item and make all the drop-down menu items the same size, for aesthetic purposes.
            // If we find it's too much of a performance hit, this doesn't really need to happen the cosntructor.  It
            // could be done on the first time this dropdown is opened.
            var unboundedSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (var menuItem in labelsDropDown.Items)
            {
                if (menuItem is DevComponents.WpfRibbon.ButtonEx buttonExItem)
                {
                    // Every ButtonEx, including the Automatic one, refreshes the header when
                    // checked.
                    buttonExItem.Checked += HandleButtonExChecked;
                    buttonExItem.Measure(unboundedSize);
                    double buttonExItemWidth = buttonExItem.DesiredSize.Width;
                    if (buttonExItemWidth > maxMenuItemWidth)
                        maxMenuItemWidth = buttonExItemWidth;
                }
            }

            // Make all the drop-down menu items the same (minimum) size, for aesthetic purposes.
            labelsDropDown.MinWidth = maxMenuItemWidth;

            UpdateDropdownHeader();
        }

        #region top-level properties

        /// <summary>
        /// The type of the currently selected label.
        /// </summary>
        public object CurrentDisplayLabel
        {
            get { return GetValue(CurrentDisplayLabelProperty); }
            set { SetValue(CurrentDisplayLabelProperty, value); }
        }

        public static readonly DependencyProperty CurrentDisplayLabelProperty =
            DependencyProperty.Register("CurrentDisplayLabel", typeof(object), typeof(LabelDropDown), new FrameworkPropertyMetadata(HandleCurrentValueChange));

        public object CurrentLabel
        {
            get { return GetValue(CurrentLabelProperty); }
            set { SetValue(CurrentLabelProperty, value); }
        }

        public static readonly DependencyProperty CurrentLabelProperty =
            DependencyProperty.Register("CurrentLabel", typeof(object), typeof(LabelDropDown), new FrameworkPropertyMetadata(HandleCurrentValueChange));

        #endregion top-level properties

        #region event handlers
        /// <summary>
        /// When a radio button in the drop-down menu is checked, update the drop-down's text with that menu item's information.
        /// </summary>
        private void HandleButtonExChecked(object sender, RoutedEventArgs e)
        {
            UpdateDropdownHeader();
        }

        /// <summary>
        /// When the backing value for the current item(s) displayed changes via binding, update the drop-down header text.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        protected static void HandleCurrentValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelDropDown me)
            {
                me.UpdateDropdownHeader();
            }
        }
        #endregion event handlers

        /// <summary>
        /// Update the drop-down text with the current label type.
        /// </summary>
        private void UpdateDropdownHeader()
        {
            var checkedMenuItem = FindCheckedMenuItem();

            // If we don't have a menu item that is checked, this is a mixed selection.
            object headerValue = checkedMenuItem != null && CurrentDisplayLabel != null
                ? checkedMenuItem.Header
                : " - ";

            // A null CurrentLabel wraps the header in parentheses, e.g. " - " becomes "( - )".
            if (CurrentLabel == null)
                headerValue = string.Format("({0})", headerValue);

            labelsDropDown.Header = headerValue;
        }

        /// <summary>
        /// Finds the menu item that is currently checked.
        /// </summary>
        private DevComponents.WpfRibbon.ButtonEx FindCheckedMenuItem()
        {
            foreach (var menuItem in labelsDropDown.Items)
            {
                // Items are matched by Name, and the first checked item in item order wins.
                if (menuItem is DevComponents.WpfRibbon.ButtonEx buttonExItem &&
                    autoMenuItem.Name != buttonExItem.Name && // skip the "Automatic" menu item, which is a helper method to auto-choose the labels to display
                    buttonExItem.IsChecked)
                    return buttonExItem;
            }

            return null;
        }
    }
}
