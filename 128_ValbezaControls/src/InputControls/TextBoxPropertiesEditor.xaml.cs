/*
 * Wraps the given editor model in a view model and uses it as the view's DataContext.
 */
using System.Windows;
using DevComponents.WpfRibbon;
using Valbeza.Controls;
using System.Windows.Controls;
using System.ComponentModel.Design;


namespace Valbeza.Controls.InputControls
{
	public partial class TextBoxPropertiesEditor
	{
		public TextBoxPropertiesEditor(IInputControlEditorModel model)
		{
			// This is set before InitializeComponent so that bindings find it as the XAML loads.
			this.DataContext = new TextBoxPropertiesEditorViewModel(model);

			InitializeComponent();
		}
	}
}
