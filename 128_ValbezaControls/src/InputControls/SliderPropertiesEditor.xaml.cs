/*
 * Slider property editor panel that wraps the given model in a SliderPropertiesEditorViewModel and
 * sets it as DataContext before loading its XAML.
 */
using System.Windows.Controls;

namespace Valbeza.Controls.InputControls
{
    public partial class SliderPropertiesEditor : UserControl
    {
        #region C&Tor
        public SliderPropertiesEditor(IInputControlEditorModel model)
        {
            DataContext = new SliderPropertiesEditorViewModel(model);
            InitializeComponent();
        }
        #endregion
    }
}
