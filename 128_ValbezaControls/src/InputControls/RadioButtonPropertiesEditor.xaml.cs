/*
 * Code-behind for the radio button properties editor. It builds its view model from the control
 * model before loading the XAML and forwards finished row edits in the buttons grid to that view
 * model.
 */
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Interaction logic for RadioButtonPropertiesEditor.xaml
    /// </summary>
    public partial class RadioButtonPropertiesEditor
    {
        public RadioButtonPropertiesEditor(IInputControlEditorModel controlModel)
        {
            // The DataContext is set before InitializeComponent, so bindings find the view model
            // as the markup loads.
            DataContext = new RadioButtonPropertiesEditorViewModel(controlModel);
            InitializeComponent();
        }

        private RadioButtonPropertiesEditorViewModel RadioButtonViewModel => (RadioButtonPropertiesEditorViewModel)DataContext;

        private void DataGrid_OnRowEditEnding(object sender, System.Windows.Controls.DataGridRowEditEndingEventArgs e)
        {
            RadioButtonViewModel.HandleButtonsChanged();
        }

        private void DataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Pressing Space also forwards the button rows; the event args are passed as null
                // because the handler doesn't read them.
                DataGrid_OnRowEditEnding(sender, null);
            }
        }
    }
}
