using System;
using System.Windows.Input;
using DevComponents.WpfRibbon;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for StylesAndLabelsFormatRibbonBar.xaml
    /// </summary>
    public partial class StylesAndLabelsFormatRibbonBar : RibbonBar
    {
        public StylesAndLabelsFormatRibbonBar()
        {
            InitializeComponent();
        }
        
        // Everytime a list item is selected the keyboard should lose focus to ensure shortcut keys work.
        private void OnDropDownClosedLabelSelection(object sender, EventArgs e)
        {
            // Focus is cleared on every close, including a close without a new pick.
            Keyboard.Focus(null);
        }
    }
}
