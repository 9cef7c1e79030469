/*
 * Shows a button properties editor whose bindings target a view model wrapping the supplied editor
 * model.
 */
using Valbeza.EquationEditor.Tree;
using System.Windows.Controls;


namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Interaction logic for ButtonPropertiesEditor.xaml
    /// </summary>
    public partial class ButtonPropertiesEditor : UserControl
    {
        public ButtonPropertiesEditor(IInputControlEditorModel model)
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model.
            DataContext = new ButtonPropertiesEditorViewModel(model);

            InitializeComponent();
        }
    }
}
