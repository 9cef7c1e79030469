/*
 * View model for a push button that wraps a new ButtonModel built from the control data and
 * exposes its caption, its checked state and a background color setting. A click toggles the
 * model's IsChecked, which runs the script before committing, and the model's "Text" and
 * "IsChecked" notifications are rebroadcast to the view.
 */
using System.ComponentModel;
using System.Reflection;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    internal class ButtonViewModel : InputScriptableControlViewModelWithInputs
    {
        #region Fields
        private PropertyInfo _backgroundColor;
        private bool _isChecked;
        #endregion

        #region C'tor, d'tor

        public ButtonViewModel(IInputControlDataCalculatedValue data)
            : base(new ButtonModel(data))
        {
        }

        #endregion

        #region Methods

        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Text":
                case "IsChecked":
                {
                    OnPropertyChanged(e.PropertyName);
                    break;
                }
            }
        }

        #endregion

        #region Properties

        public PropertyInfo BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        public string Text
        {
            get
            {
                return Model.Text;
            }
            set
            {
                Model.Text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// The setter raises no notification itself and relies on an "IsChecked" notice from the
        /// model being relayed by HandleModelPropertyChanged.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return Model.IsChecked;
            }
            set
            {
                Model.IsChecked = value;
            }
        }

        /// <summary>
        /// Toggles from the model's current state: a nonzero index asks for 0 and a zero index asks
        /// for 1, each going through the script first.
        /// </summary>
        internal void OnClick()
        {
            Model.IsChecked = !Model.IsChecked;
        }

        private ButtonModel Model
        {
            get { return (ButtonModel)_model; }
        }

        #endregion
    }
}
