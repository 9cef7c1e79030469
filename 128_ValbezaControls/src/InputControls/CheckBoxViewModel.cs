namespace Valbeza.Controls.InputControls
{
    using System.ComponentModel;
    using System.Windows.Controls;
    using Valbeza.EquationEditor.Tree;
    using System.Windows;

    /// <summary>
    /// View Model for the CheckBox control.
    /// </summary>
    internal class CheckBoxViewModel : InputScriptableControlViewModelWithInputs
    {
        CheckBoxModel Model => (CheckBoxModel)_model;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxViewModel"/> class.
        /// Constructs new instance of CheckBoxViewModel given an instance of CheckBox as a model.
        /// </summary>
        /// <param name="data">The UI.</param>
        public CheckBoxViewModel(IInputControlDataCalculatedValue data)
            : base(new CheckBoxModel(data))
        {
        }

        /// <summary>
        /// Only the three properties shown by the control are forwarded; ImagePath changes from the
        /// model do not reach the view here.
        /// </summary>
        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsChecked":
                case "Text":
                case "FlowDirection":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        /// <summary>
        /// Gets or sets whether the CheckBox is checked.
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
                // Raised again after the model setter, which may already have raised IsChecked
                // through the forwarded event.
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Gets or sets the image path.
        /// </summary>
        /// <value>The image path.</value>
        public string ImagePath
        {
            get
            {
                return Model.ImagePath;
            }
            set
            {
                Model.ImagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        /// <summary>
        /// Gets or sets the text rendered to the left/right of the CheckBox.
        /// </summary>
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
        /// Gets or sets a value for whether the CheckBox should be right-to-left
        /// </summary>
        public FlowDirection FlowDirection
        {
            get
            {
                return Model.FlowDirection;
            }
            set
            {
                // No notification is raised here; the update reaches the view through the model's
                // FlowDirection event, which HandleModelPropertyChanged forwards.
                Model.FlowDirection = value;
            }
        }
    }
}
