namespace Valbeza.Controls.InputControls
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// CheckBox properties editor viewmodel class
    /// </summary>
    internal class CheckBoxPropertiesEditorViewModel : InputControlEditorViewModel
    {
        #region Fields

        /// <summary>
        /// Gets the model
        /// </summary>
        private ICheckBoxPropertiesEditorModel Model
        {
            get { return (ICheckBoxPropertiesEditorModel)_model; }
        }

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxPropertiesEditorViewModel"/> class.
        /// CheckBox properties editor viewmodel class
        /// </summary>
        /// <param name="model">The model</param>
        public CheckBoxPropertiesEditorViewModel(IInputControlEditorModel model) :
            base(model)
        {
        }

        #endregion Constructors

        #region InputControlEditorViewModel Members

        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The model exposes FlowDirection while this editor binds to the boolean
                // RightToLeft, so the name is translated.
                case "FlowDirection":
                    OnPropertyChanged("RightToLeft");
                    return;
                // Only these names pass through unchanged; all other model changes are dropped
                // here.
                case "RightToLeft":
                case "Text":
                    break;

                default:
                    return;
            }

            OnPropertyChanged(e.PropertyName);
        }

        #endregion InputControlEditorViewModel Members

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the checkbox is to be shown RightToLeft.
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                // Any direction other than RightToLeft, including Inherit, reads as false.
                return Model.FlowDirection == FlowDirection.RightToLeft ? true : false;
            }
            set
            {
                if (value)
                {
                    Model.FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    Model.FlowDirection = FlowDirection.LeftToRight;
                }

                // The model setter already raises FlowDirection, which is mapped to RightToLeft,
                // so this second notification is redundant but harmless.
                OnPropertyChanged("RightToLeft");
            }
        }

        /// <summary>
        /// Gets or sets the text rendered next to the CheckBox.
        /// </summary>
        public string Text
        {
            get { return Model.Text; }
            set
            {
                Model.Text = value;
                OnPropertyChanged("Text");
            }
        }

        #endregion Properties
    }
}
