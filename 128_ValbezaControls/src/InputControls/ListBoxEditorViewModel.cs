namespace Valbeza.Controls.InputControls
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Listbox properties editor viewmodel class
    /// </summary>
    internal class ListBoxEditorViewModel : InputControlEditorViewModel
    {
        #region Fields
        /// <summary>
        /// Gets the model
        /// </summary>
        private IListBoxPropertiesEditorModel Model
        {
            get { return (IListBoxPropertiesEditorModel)_model; }
        }

        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ListBoxEditorViewModel"/> class.
        /// Listbox properties editor viewmodel class
        /// </summary>
        /// <param name="model">The model</param>
        public ListBoxEditorViewModel(IInputControlEditorModel model) :
            base(model)
        {
        }

        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // FlowDirection changes surface only as RightToLeft, the property this editor
                // exposes.
                case "FlowDirection":
                    OnPropertyChanged("RightToLeft");
                    return;

                // IsSort is forwarded under the same name; every other model change is ignored.
                case "IsSort":
                    break;

                default:
                    return;
            }
            OnPropertyChanged(e.PropertyName);
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the items are to be sorted
        /// </summary>
        public bool IsSort
        {
            get { return Model.IsSort; }
            // No notification is raised here; the update reaches the view only if the model raises
            // IsSort.
            set { Model.IsSort = value; }
        }

        /// <summary>
        /// Gets a value indicating whether listbox is to be shown RightToLeft.
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                // Inherit and LeftToRight both read as false.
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

                OnPropertyChanged("RightToLeft");
            }
        }
        #endregion Properties
    }
}
