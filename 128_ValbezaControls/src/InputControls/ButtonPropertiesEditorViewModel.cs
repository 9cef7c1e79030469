/*
 * Exposes the button caption to a properties editor, reading and writing it through the model cast
 * to IButtonPropertiesEditorModel, and relays the model's "Text" notifications while ignoring
 * every other property name.
 */
using System.ComponentModel;

namespace Valbeza.Controls.InputControls
{
    internal class ButtonPropertiesEditorViewModel : InputControlEditorViewModel
    {
        private IButtonPropertiesEditorModel Model
        {
            get { return (IButtonPropertiesEditorModel)_model; }
        }

        #region C'tor, d'tor

        public ButtonPropertiesEditorViewModel(IInputControlEditorModel model)
            : base(model)
        {
        }

        #endregion

        #region Methods

        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Text":
                    {
                        OnPropertyChanged(e.PropertyName);
                        break;
                    }
            }
        }

        #endregion

        #region Properties

        public string Text
        {
            get
            {
                return Model.Text;
            }
            set
            {
                Model.Text = value;
                // If the model also raises "Text", listeners can receive the notice twice, once
                // from here and once through HandleModelPropertyChanged.
                OnPropertyChanged("Text");
            }
        }

        #endregion
    }
}
