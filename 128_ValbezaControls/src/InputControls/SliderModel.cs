using System.Collections;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Holds slider state in the control data and applies the property table that scripts return.
    /// </summary>
    internal class SliderModel : InputScriptableControlModelWithInputs, ISliderPropertiesEditorModel
    {
        #region C&Tor
        public SliderModel(IInputControlDataCalculatedValue data) : base(new InputSliderEngineFactory(), data)
        {
        }

        #endregion

        #region Override

        public override object SelectedValue
        {
            // The selected value is the numeric slider position, not a calculated result.
            get { return Data.SelectedValueIndex; }
        }

        public override bool Apply(string userScript, out object resultObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Missing inputs are filled from the stored input results first; if those are absent
            // too, the labels parsed from the input field expression are used.
            if (inputs == null)
            {
                inputs = Data.InputsResultValue;
                if (inputs == null)
                {
                    var labelArr = scriptableEngine.GetLabelsFromSExpresstion(Data.InputFieldSExpression);
                    inputs = labelArr?.Select(label => (object)label)?.ToArray();
                }
            }

            // Default parameters are flagged IsApply so the engine can tell a plain apply from an
            // interactive change.
            if (engineParams == null)
            {
                engineParams = new ScriptEngineParams(Data);
                ((ScriptEngineParams)engineParams).IsApply = true;
            }
            return base.Apply(userScript, out resultObject, out exception, inputs, engineParams);
        }

        protected override void HandlePostInputFieldResultChanged(ref object valueIndex, object scriptObject, string errorException, bool isRecalculate = false)
        {
            // Only a Hashtable result with no error is applied; any other result leaves every
            // property as it is.
            var sliderProperties = scriptObject as Hashtable;
            if (sliderProperties != null && errorException == null)
            {
                double d;
                // Each key is optional and is skipped when its value does not parse, so the script
                // can set any subset of properties.
                if (sliderProperties.ContainsKey("orientation") && double.TryParse(sliderProperties["orientation"].ToString(), out d))
                    Orientation = (d == 0) ? Orientation.Horizontal : Orientation.Vertical;
                if (sliderProperties.ContainsKey("pagesize") && double.TryParse(sliderProperties["pagesize"].ToString(), out d))
                    LargeChange = d;
                if (sliderProperties.ContainsKey("linesize") && double.TryParse(sliderProperties["linesize"].ToString(), out d))
                    SmallChange = d;
                if (sliderProperties.ContainsKey("minrange") && double.TryParse(sliderProperties["minrange"].ToString(), out d))
                    Minimum = d;
                if (sliderProperties.ContainsKey("maxrange") && double.TryParse(sliderProperties["maxrange"].ToString(), out d))
                    Maximum = d;
                bool b;
                if (sliderProperties.ContainsKey("showminmax") && bool.TryParse(sliderProperties["showminmax"].ToString(), out b))
                    ShowMinMax = b;
                if (sliderProperties.ContainsKey("invert") && bool.TryParse(sliderProperties["invert"].ToString(), out b))
                    Invert = b;
                if (sliderProperties.ContainsKey("border") && bool.TryParse(sliderProperties["border"].ToString(), out b))
                    Border = b;
                // Whenever "ticks" is present, ticks start cleared, so a false or unparsable value
                // removes them.
                if (sliderProperties.ContainsKey("ticks"))
                {
                    TickPlacement = TickPlacement.None;
                    if (bool.TryParse(sliderProperties["ticks"].ToString(), out b) && b)
                    {
                        TickPlacement = TickPlacement.Both;
                        int p;
                        // "point" 1 gives TopLeft, 2 gives BottomRight; any other value keeps
                        // ticks on both sides.
                        if (sliderProperties.ContainsKey("point") && int.TryParse(sliderProperties["point"].ToString(), out p))
                        {
                            if (p == 1) TickPlacement = TickPlacement.TopLeft;
                            else if (p == 2) TickPlacement = TickPlacement.BottomRight;
                        }
                    }
                }
                if (sliderProperties.ContainsKey("autoticks") && bool.TryParse(sliderProperties["autoticks"].ToString(), out b))
                    IsSnapToTickEnabled = b;
                if (sliderProperties.ContainsKey("tickfrequency") && double.TryParse(sliderProperties["tickfrequency"].ToString(), out d))
                    TickFrequency = d;
                // Position is applied last, after range and ticks are set.
                if (sliderProperties.ContainsKey("position") && double.TryParse(sliderProperties["position"].ToString(), out d))
                {
                    Data.SelectedValueIndex = d;
                    valueIndex = d;
                    // A script-driven change marks the model dirty unless it came from a
                    // recalculation.
                    IsDirty = !isRecalculate;
                    OnPropertyChanged("Position");
                }
            }
        }

        public override string DefaultScript(InputControlEngineTypes engineType)
        {
            return ((IInputControlScriptingEngine)_engineFactory.CreateEngine(engineType)).Script;
        }

        #endregion

        #region Private Proeprties

        /// <summary>
        /// Hides the base Data with a cast to slider data; the cast throws if the data is of
        /// another type.
        /// </summary>
        new private SliderScriptableControlData Data
        {
            get { return (SliderScriptableControlData)_data; }
        }
        #endregion

        #region Public Proeprties

        /// <summary>
        /// Get/Set the Position of the Slider
        /// </summary>
        public double Position
        {
            get { return Data.SelectedValueIndex; }
            set
            {
                // The new position is stored before the script runs, and recalculation is switched
                // off so the stored value is not recalculated on top of this change.
                Data.SelectedValueIndex = value;
                Data.IsNeedsCalculate = false;
                string exception = null;
                object newActualValue = Data.SelectedValueIndex;
                object scriptObject;
                // IsInteractChanged tells the engine this run comes from the user moving the
                // thumb.
                _data.SelectedCalculatedValue = scriptableEngine.GetCalculatedValue(Script, ref newActualValue, out scriptObject, out exception, Data.InputsResultValue, new ScriptEngineParams(Data) { IsInteractChanged = true });
                // The script result may change properties, including the position itself, before
                // the value is committed.
                HandlePostInputFieldResultChanged(ref newActualValue, scriptObject, exception);
                // When the script fails, the error is shown and nothing is committed, but the
                // stored position stays at the new value.
                if (exception != null)
                {
                    EngineError = exception;
                    OnPropertyChanged("EngineError");
                }
                else
                {
                    // The error notification is raised only when an earlier error is actually
                    // cleared.
                    if (EngineError != null)
                    {
                        EngineError = null;
                        OnPropertyChanged("EngineError");
                    }
                    // The committed value is read back from Data because the script result may
                    // have replaced the position.
                    HandelValueIndexChangedAndCommit(Data.SelectedValueIndex);
                }
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Represents the area of the control that has the tick mark, if the ticks are not shown, this value has no real effect.
        /// </summary>
        public double TickFrequency
        {
            get { return Data.TickFrequency; }
            set { Data.TickFrequency = value; OnPropertyChanged("TickFrequency"); }
        }

        /// <summary>
        /// Gets or sets a value that determines where tick-marks are drawn in relation to the control's viewable range.
        /// </summary>
        public TickPlacement TickPlacement
        {
            get { return Data.TickPlacement; }
            set { Data.TickPlacement = value; OnPropertyChanged("TickPlacement"); }
        }

        /// <summary>
        /// Gets or sets the amount of change of a small step of the slider.
        /// </summary>
        public double SmallChange
        {
            get { return Data.SmallChange; }
            set { Data.SmallChange = value; OnPropertyChanged("SmallChange"); }
        }

        /// <summary>
        /// Gets or sets the amount of change will be added/subtmitted when left mouse button click the slider
        /// </summary>
        public double LargeChange
        {
            get { return Data.LargeChange; }
            set { Data.LargeChange = value; OnPropertyChanged("LargeChange"); }
        }

        /// <summary>
        /// Gets or sets the minimum value for the slider.
        /// </summary>
        public double Minimum
        {
            get { return Data.Minimum; }
            set { Data.Minimum = value; OnPropertyChanged("Minimum"); }
        }

        /// <summary>
        /// Gets or sets the maximum value for the slider.
        /// </summary>
        public double Maximum
        {
            get { return Data.Maximum; }
            set { Data.Maximum = value; OnPropertyChanged("Maximum"); }
        }

        /// <summary>
        /// Gets or sets a flag whether the minimum and maximum values of the slider are shown.
        /// </summary>
        public bool ShowMinMax
        {
            get { return Data.ShowMinMax; }
            set { Data.ShowMinMax = value; OnPropertyChanged("ShowMinMax"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to flip the position of maximum and minimum index on the slider
        /// </summary>
        public bool Invert
        {
            get { return Data.Invert; }
            set { Data.Invert = value; OnPropertyChanged("Invert"); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the slider automatically moves the thumb to the closest tick mark value, based on the TickFrequency value.
        /// </summary>
        public bool IsSnapToTickEnabled
        {
            get { return Data.IsSnapToTickEnabled; }
            set { Data.IsSnapToTickEnabled = value; OnPropertyChanged("IsSnapToTickEnabled"); }
        }


        /// <summary>
        /// Gets or sets a flag if a border will be displayed on the slider
        /// </summary>
        public bool Border
        {
            get { return Data.Border; }
            set { Data.Border = value; OnPropertyChanged("Border"); }
        }

        /// <summary>
        /// Gets or sets the interval(in millisec) between value changes arrive on repeat state when left mouse button pressed on the slider
        /// </summary>
        public int Interval
        {
            get { return Data.Interval; }
            set { Data.Interval = value; OnPropertyChanged("Interval"); }
        }

        /// <summary>
        /// Gets or sets the orientation of the slider
        /// </summary>
        public Orientation Orientation
        {
            get { return Data.Orientation; }
            // The notification is raised only when the value really changes, because listeners
            // swap width and height on each one.
            set { if (Data.Orientation != value) { Data.Orientation = value; OnPropertyChanged("Orientation"); } }
        }

        #endregion
    }
}
