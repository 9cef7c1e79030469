using System;
using System.Windows.Input;
using DevComponents.WpfRibbon;
using System.Windows.Controls;
using Valbeza.Controls;
using Valbeza.Controls.Core;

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
            RibbonTarget.OnColorPicked(LabelFontColorPicker, brush => MathFormat.ChangeFontColorCommand.Execute(brush.Color, LabelFontColorPicker));
        }

        private void OnSelectionChangedLabelSelection(object sender, SelectionChangedEventArgs e)
        {
            if (LabelSelectionComboBox.SelectedItem is IdLabels label)
                EquationCommands.SetIdLabel.Execute(label, LabelSelectionComboBox);
        }
        
        // Everytime a list item is selected the keyboard should lose focus to ensure shortcut keys work.
        private void OnDropDownClosedLabelSelection(object sender, EventArgs e)
        {
            // Focus is cleared on every close, including a close without a new pick.
            Keyboard.Focus(null);
        }
    }
}
