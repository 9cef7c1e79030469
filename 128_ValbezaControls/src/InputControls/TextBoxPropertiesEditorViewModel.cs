/*
 * Exposes an editor model's text box settings as bindable properties: setters write through to the
 * model and raise notifications, and matching model change events are raised again.
 */
using System.ComponentModel;

namespace Valbeza.Controls.InputControls
{
	internal class TextBoxPropertiesEditorViewModel : InputControlEditorViewModel
	{
		/// <summary>
		/// The cast throws if the supplied model does not also implement
		/// ITextBoxPropertiesEditorModel.
		/// </summary>
		private ITextBoxPropertiesEditorModel Model => (ITextBoxPropertiesEditorModel)_model;

    public TextBoxPropertiesEditorViewModel(IInputControlEditorModel model) : base(model)
		{
			_model = model;
		}

		protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these four names are raised again; any other property name is ignored here.
			switch(e.PropertyName)
			{
				case nameof(Model.AcceptsReturn):
				case nameof(Model.IsReadOnly):
				case nameof(Model.TextAlignment):
				case nameof(Model.Text):
					OnPropertyChanged(e.PropertyName);
					break;
			} 
		}

		public string Text
		{
			get => Model.Text;
			set
			{
				Model.Text = value;
				OnPropertyChanged(nameof(Text));
			}
		}

    public bool AcceptsReturn
    {
        get => Model.AcceptsReturn;
			set
      {
        Model.AcceptsReturn = value;
				OnPropertyChanged(nameof(AcceptsReturn));
			}
    }

    public bool IsReadOnly
		{
			get => Model.IsReadOnly;
			set
			{
				Model.IsReadOnly = value;
				OnPropertyChanged(nameof(IsReadOnly));
			}
		}

		public TextAlignmentOptions TextAlignment
		{
			// Plain enum casts map by numeric value, so TextAlignmentOptions members must share
			// values with System.Windows.TextAlignment.
			get => (TextAlignmentOptions)Model.TextAlignment;
			set
			{
				Model.TextAlignment = (System.Windows.TextAlignment)value;
				OnPropertyChanged(nameof(TextAlignment));
			}
		}
	}
}
