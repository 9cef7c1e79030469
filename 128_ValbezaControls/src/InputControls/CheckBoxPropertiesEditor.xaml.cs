/*
 * Hosts a checkbox-properties editor whose view model wraps the given editor model and becomes the
 * data context before the XAML loads.
 */
using System.Windows.Controls;

namespace Valbeza.Controls.InputControls
{
    public partial class CheckBoxPropertiesEditor : UserControl
    {
        private CheckBoxPropertiesEditorViewModel CheckBoxViewModel
        {
            // The cast throws if DataContext is later set to an object of another type.
            get => (CheckBoxPropertiesEditorViewModel)DataContext;
        }

        public CheckBoxPropertiesEditor(IInputControlEditorModel model)
        {
            DataContext = new CheckBoxPropertiesEditorViewModel(model);
            InitializeComponent();
        }
    }
}
