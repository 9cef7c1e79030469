/*
 * Exposes the slider settings of an editor model for binding, forwarding each property to the
 * model cast as ISliderPropertiesEditorModel. It re-raises the model's change notifications for
 * the listed names. It also keeps a boolean Ticks flag that mirrors whether TickPlacement is
 * anything other than None. Ticks and TickPlacement update each other: switching Ticks on or off
 * rewrites the placement, and reading or clearing the placement refreshes the flag.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Valbeza.Controls.InputControls
{
    internal class SliderPropertiesEditorViewModel : InputControlEditorViewModel
    {
        #region Private Members
        /// <summary>
        /// Local mirror of "ticks shown". It is set in the constructor, cleared by the
        /// TickPlacement setter, and switched on lazily by the TickPlacement getter.
        /// </summary>
        private bool _ticks;
        #endregion
        #region C&Tor
        public SliderPropertiesEditorViewModel(IInputControlEditorModel model) : base(model)
        {
            // Seeds the flag from the model's current placement. The field otherwise starts false.
            if (Model.TickPlacement != System.Windows.Controls.Primitives.TickPlacement.None)
            {
                _ticks = true;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Throws InvalidCastException on first use if the supplied model does not implement
        /// ISliderPropertiesEditorModel.
        /// </summary>
        new private ISliderPropertiesEditorModel Model { get { return (ISliderPropertiesEditorModel)base._model; } }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Only the listed names are forwarded. Any other model change, such as Position, raises
        /// nothing here.
        /// </summary>
        protected override void HandleModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Minimum":
                case "Maximum":
                case "ShowMinMax":
                case "Invert":
                case "Border":
                case "SmallChange":
                case "LargeChange":
                case "Orientation":
                case "TickPlacement":
                case "TickFrequency":
                case "Ticks":
                    OnPropertyChanged(e.PropertyName);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Public Properties
        public Orientation Orientation
        {
            get { return Model.Orientation; }
            set { Model.Orientation = value; }
        }
        public bool Border
        {
            get { return Model.Border; }
            set { Model.Border = value; }
        }
        public double SmallChange
        {
            get { return Model.SmallChange; }
            set { Model.SmallChange = value; }
        }
        public double LargeChange
        {
            get { return Model.LargeChange; }
            set { Model.LargeChange = value; }
        }
        public TickPlacement TickPlacement
        {
            get
            {
                // If the model's placement became non-None without going through this view model,
                // reading the property turns the flag on and raises Ticks. A read can therefore
                // fire a notification.
                if ((Model.TickPlacement != System.Windows.Controls.Primitives.TickPlacement.None) && (!_ticks))
                {
                    _ticks = true;
                    OnPropertyChanged("Ticks");
                }
                return Model.TickPlacement;
            }
            set
            {
                Model.TickPlacement = value;
                OnPropertyChanged("TickPlacement");
                // Only None clears the flag. Setting a non-None value leaves _ticks as it was
                // until the next read of the getter.
                if (value == System.Windows.Controls.Primitives.TickPlacement.None)
                {
                    _ticks = false;
                    OnPropertyChanged("Ticks");
                }
            }
        }
        public bool Ticks
        {
            get { return _ticks; }
            set
            {
                _ticks = value;
                if (_ticks)
                {
                    // Turning Ticks on always selects Both, so an earlier TopLeft or BottomRight
                    // choice is replaced.
                    TickPlacement = System.Windows.Controls.Primitives.TickPlacement.Both;
                }
                else
                {
                    // Going through the TickPlacement setter clears _ticks and raises Ticks once.
                    // The line below raises Ticks a second time.
                    TickPlacement = System.Windows.Controls.Primitives.TickPlacement.None;
                }
                OnPropertyChanged("Ticks");
            }
        }
        public double TickFrequency
        {
            get { return Model.TickFrequency; }
            set { Model.TickFrequency = value; }
        }
        public double Minimum
        {
            get { return Model.Minimum; }
            set { Model.Minimum = value; }
        }
        public double Maximum
        {
            get { return Model.Maximum; }
            set { Model.Maximum = value; }
        }
        public bool ShowMinMax
        {
            get { return Model.ShowMinMax; }
            set { Model.ShowMinMax = value; }
        }
        public bool Invert
        {
            get { return Model.Invert; }
            set { Model.Invert = value; }
        }
        #endregion
    }
}
