using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Turns model changes into the bindings the slider view needs, including ones it derives
    /// itself.
    /// </summary>
    internal class SliderViewModel : InputScriptableControlViewModelWithInputs
    {
        #region C&Tor
        public SliderViewModel(IInputControlDataCalculatedValue data) : base(new SliderModel(data))
        {
        }
        #endregion
        #region Prvate Methods
        new private SliderModel Model { get { return (SliderModel)_model; } }
        #endregion

        #region Protected Methods
        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FlowDirection":
                case "TickFrequency":
                case "TickPlacement":
                case "VerticalAlignment":
                case "HorizontalAlignment":
                case "Maximum":
                case "Minimum":
                case "ShowMinMax":
                case "SmallChange":
                case "LargeChange":
                case "Position":
                    OnPropertyChanged(e.PropertyName);
                    break;
                case "Border":
                    // The view binds to a thickness, so a Border change is raised as a
                    // BorderThickness change.
                    OnPropertyChanged("BorderThickness");
                    break;
                case "Orientation":
                    OnPropertyChanged(e.PropertyName);
                    OnPropertyChanged("VerticalAlignment");
                    OnPropertyChanged("HorizontalAlignment");
                    // Changing orientation swaps width and height, so the footprint stays the same
                    // when the slider turns.
                    SwapDimensions();
                    break;
                case "Invert":
                    OnPropertyChanged(e.PropertyName);
                    // Invert also raises an event, for listeners that must rebuild the display
                    // rather than just rebind.
                    InvertSliderChanged?.Invoke(this, EventArgs.Empty);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Try Layer Display

        public event EventHandler InvertSliderChanged;
        #endregion
        #region Public Proeprties
        /// <summary>
        /// Position of the thumb on the slider
        /// </summary>
        public double Position
        {
            get { return Model.Position; }
            set { Model.Position = value; }
        }
        /// <summary>
        /// Vertical alignment of the slider
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            // Horizontal sliders are pinned to the top; vertical ones stretch to fill the height.
            get { if (Orientation == System.Windows.Controls.Orientation.Horizontal) { return VerticalAlignment.Top; } else { return VerticalAlignment.Stretch; } }
        }
        /// <summary>
        /// Horizontal alignment of the slider
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get { if (Orientation == System.Windows.Controls.Orientation.Horizontal) { return HorizontalAlignment.Stretch; } else { return HorizontalAlignment.Left; } }
        }
        /// <summary>
        /// Orientation of the slider (Horizontal/Vertical)
        /// </summary>
        public Orientation Orientation
        {
            get { return Model.Orientation; }
            set { Model.Orientation = value; }
        }
        /// <summary>
        /// Determines where tick-marks are drawn in relation to the control's viewable range.
        /// </summary>
        public TickPlacement TickPlacement
        {
            get { return Model.TickPlacement; }
            set { Model.TickPlacement = value; }
        }
        /// <summary>
        /// Represents the area of the control that has the tick mark, if the ticks are not shown, this value has no real effect.
        /// </summary>
        public double TickFrequency
        {
            get { return Model.TickFrequency; }
        }
        /// <summary>
        /// Represents the amount of decimal differences the user sees after clicking on the control
        /// </summary>
        public double SmallChange
        {
            get { return Model.SmallChange; }
        }
        /// <summary>
        /// Represents the amount of decimal differences the user sees at interval, after pressing and holding the slder
        /// </summary>
        public double LargeChange
        {
            get { return Model.LargeChange; }
        }
        /// <summary>
        /// Minimum range of hte slider
        /// </summary>
        public double Minimum
        {
            get { return Model.Minimum; }
            set { Model.Minimum = value; }
        }
        /// <summary>
        /// Border of the slider
        /// </summary>
        public Thickness BorderThickness
        {
            // Border on gives a thickness of 1, off gives 0.
            get { if (!Model.Border) { return new Thickness(0); } else { return new Thickness(1); } }
        }
        /// <summary>
        /// Maximum range of the slider
        /// </summary>
        public double Maximum
        {
            get { return Model.Maximum; }
            set { Model.Maximum = value; }
        }
        /// <summary>
        /// Whether the mininmum and maximum values of the slider are displayed.
        /// </summary>
        public bool ShowMinMax
        {
            get { return Model.ShowMinMax; }
            set { Model.ShowMinMax = value; }
        }
        /// <summary>
        /// Controls the invertion of the range to the slider
        /// </summary>
        public bool Invert
        {
            get { return Model.Invert; }
            set { Model.Invert = value; }
        }
        /// <summary>
        /// Indicates whether the slider automatically moves the thumb to the closest tick mark value, based on the TickFrequency value.
        /// </summary>
        public bool IsSnapToTickEnabled
        {
            get { return Model.IsSnapToTickEnabled; }
        }
        /// <summary>
        /// Interval between repeated value changes while pressing and holding the slder
        /// </summary>
        public int Interval
        {
            get { return Model.Interval; }
        }
        #endregion

        #region Private Methods

        protected void SwapDimensions()
        {
            // Both dimensions are read before either is written; otherwise the second write would
            // copy the value that was just set.
            double width = Model.Width;
            double height = Model.Height;
            Model.Height = width;
            Model.Width = height;
            OnPropertyChanged("Height");
            OnPropertyChanged("Width");
        }
        #endregion
    }
}
