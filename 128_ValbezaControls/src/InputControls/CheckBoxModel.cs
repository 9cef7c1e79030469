namespace Valbeza.Controls.InputControls
{
    using Valbeza.EquationEditor.Tree;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// InputControlEditorModel to handle a CheckBox using IInputControlScriptingEngine.
    /// </summary>
    internal class CheckBoxModel : InputScriptableControlModelWithInputs, ICheckBoxPropertiesEditorModel, IInputControlEditorScriptableModel, IInputControlEditorModel, INotifyPropertyChanged
    {
        /// <summary>
        /// The _image path
        /// </summary>
        string _imagePath;

        /// <summary>
        /// Returns the CheckBox data object.
        /// </summary>
        CheckBoxScriptableControlData Data => (CheckBoxScriptableControlData)_data;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxModel"/> class.
        /// Constructs a new CheckBoxModel for the specified data object.
        /// </summary>
        /// <param name="data">The UI.</param>
        public CheckBoxModel(IInputControlDataCalculatedValue data)
            : base(new InputCheckBoxEngineFactory(), data)
        {
            // Text reads and writes Values[0], so an empty collection would throw there; a single
            // empty string keeps that index valid.
            if (Data.Values.Count == 0)
            {
                Data.Values = new System.Collections.ObjectModel.Collection<string> { "" };
            }
        }

        /// <summary>
        /// Gets the selected value. If it is a "Checkbox", it will be same as SelectedLogicalValue. This
        /// Index determines which calculated value will get resulted with.
        /// </summary>
        public override object SelectedValue
        {
            get
            {
                // The index is exposed as is: 0 for unchecked, 1 for checked, or whatever number a
                // script's "check" entry stored.
                return Data.SelectedValueIndex;
            }
        }

        /// <summary>
        /// Applies the specified user script.
        /// </summary>
        /// <param name="userScript">The user script.</param>
        /// <param name="resultObject">The result object.(Returned by Interact function of this control).</param>
        /// <param name="exception">The exception.</param>
        /// <param name="inputs">The inputs (Used only for Apply() script).</param>
        /// <returns>False, in case of error. Else True.</returns>
        public override bool Apply(string userScript, out object resultObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Engines doesn't know about all inputs available in the tree. So, we have to provide list of inputs!
            var allInputs = inputs; // Use them "as is", if they are specified for tests!

            // Inputs passed in explicitly are used unchanged; only a null array falls back to the
            // data's evaluated inputs and then to the labels parsed from the input field
            // S-expression.
            if (inputs == null)
            {
                allInputs = Data.InputsResultValue;

                if (allInputs == null)
                {
                    // Use inputs filter options of engine to pass on applicable inputs only!
                    var labels = scriptableEngine.GetLabelsFromSExpresstion(Data.InputFieldSExpression);

                    // With no labels the engine receives null inputs rather than an empty array.
                    if (labels == null)
                    {
                        allInputs = null;
                    }
                    else
                    {
                        // IEnumerable<string> to object[]!
                        allInputs = labels.ToArray<object>();
                    }
                }
            }

            var savedEngineParams = engineParams;

            // Without caller parameters the call is marked IsApply, so the engine can tell an
            // Apply run from an interaction change.
            if (engineParams == null)
            {
                savedEngineParams = new Valbeza.Controls.InputControls.ScriptEngineParams(Data) { IsApply = true };
            }

            // Pass down the engine params to the base apply.
            return base.Apply(userScript, out resultObject, out exception, allInputs, savedEngineParams);
        }

        /// <summary>
        /// Gets/Sets whether the CheckBox should be rendered left or right to the text.
        /// </summary>
        public FlowDirection FlowDirection
        {
            get
            {
                return Data.FlowDirection;
            }
            set
            {
                Data.FlowDirection = value;
                OnPropertyChanged("FlowDirection");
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
                return _imagePath;
            }
            set
            {
                _imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        /// <summary>
        /// Gets/Sets whether the CheckBox is checked.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                // Any nonzero index counts as checked, including values like 2 or 0.5 set through
                // a script's "check" entry.
                return Data.SelectedValueIndex == 0 ? false : true;
            }
            set
            {
                if (value)
                {
                    Data.SelectedValueIndex = 1;
                }
                else
                {
                    Data.SelectedValueIndex = 0;
                }
                string exception;
                object valueIndex = Data.SelectedValueIndex;
                object scriptObject;
                // The script runs with IsInteractChanged set and the new index passed by ref, so
                // it can replace both the calculated value and the index before the result is
                // handled.
                _data.SelectedCalculatedValue = scriptableEngine.GetCalculatedValue(Script, ref valueIndex, out scriptObject, out exception, Data.InputsResultValue, new ScriptEngineParams(Data)
                {
                    IsInteractChanged = true
                });
                // Handling runs before the error check, but HandlePostInputFieldResultChanged
                // ignores the table when an exception is present, so a failed script changes no
                // text, direction or check state.
                HandlePostInputFieldResultChanged(ref valueIndex, scriptObject, exception, false);

                // On failure the calculated value from the script is kept, but nothing is
                // committed.
                if (exception != null)
                {
                    EngineError = exception;
                    OnPropertyChanged("EngineError");
                }
                else
                {
                    // EngineError is raised only when it actually changes, to avoid redundant
                    // notifications on repeated successful toggles.
                    if (EngineError != null)
                    {
                        EngineError = null;
                        OnPropertyChanged("EngineError");
                    }

                    // Commits the index as it stands after the script ran, which may differ from
                    // the value the user clicked.
                    HandelValueIndexChangedAndCommit(Data.SelectedValueIndex);
                }
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Handles after result of  "Input Field" script has been fully evaluated and available as scriptObject.
        /// Individual controls would have different "resultObject" values. Hence their handling per object would
        /// be different.
        /// </summary>
        /// <param name="valueIndex">Index of the value.</param>
        /// <param name="scriptObject">The script object. (Interact function output of control).</param>
        /// <param name="errorException">The error exception.(If any).</param>
        /// <param name="isRecalculate">if set to <c>true</c> [is recalculate].</param>
        protected override void HandlePostInputFieldResultChanged(ref object valueIndex, object scriptObject, string errorException, bool isRecalculate = false)
        {
            // Handle Input Field output.
            var scriptOutputTable = scriptObject as Hashtable;

            // Output that is not a Hashtable, or any output that comes with an error, is ignored.
            if (scriptOutputTable != null && errorException == null)
            {
                // Checkbox supports only update of "text", "leftText" and "check" property from script.
                if (scriptOutputTable.ContainsKey("text"))
                {
                    _data.Values = new System.Collections.ObjectModel.Collection<string> { scriptOutputTable["text"].ToString() };
                    // The whole Values collection is replaced with one item, so list-style values
                    // are discarded.
                    OnPropertyChanged("Text");
                }

                bool flowDirection_RightToLeft;
                if (scriptOutputTable.ContainsKey("leftText"))
                {
                    // Only strings that bool.TryParse accepts ("true"/"false", any case) change
                    // the direction; other values leave it unchanged.
                    if (bool.TryParse(scriptOutputTable["leftText"].ToString(), out flowDirection_RightToLeft))
                    {
                        FlowDirection = flowDirection_RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    }
                }

                double isChecked_Directly;
                if (scriptOutputTable.ContainsKey("check"))
                {
                    // The value is parsed with the current culture, so a decimal such as "1.5" may
                    // parse differently under other locales.
                    if (double.TryParse(scriptOutputTable["check"].ToString(), out isChecked_Directly))
                    {
                        Data.SelectedValueIndex = isChecked_Directly;
                        valueIndex = isChecked_Directly;
                        // Writing "check" here does not go through the IsChecked setter, so it
                        // neither reruns the script nor commits.
                        IsDirty = isRecalculate ? false : true; // If a recalculate causes a CheckBox value update, then don't set dirty flag!
                        OnPropertyChanged("IsChecked");
                    }
                }
            }
        }

        /// <summary>
        /// The Default Script method
        /// </summary>
        /// <param name="engineType">Type of the engine.</param>
        /// <returns>The String.</returns>
        public override string DefaultScript(InputControlEngineTypes engineType)
        {
            // Creates a fresh engine just to read its built-in script text.
            return ((IInputControlScriptingEngine)_engineFactory.CreateEngine(engineType)).Script;
        }

        /// <summary>
        /// Gets/Sets the text that is rendered to the right or left of the CheckBox.
        /// </summary>
        public string Text
        {
            get
            {
                // Relies on the constructor having ensured Values holds at least one entry.
                return Data.Values[0];
            }
            set
            {
                Data.Values[0] = value;
                OnPropertyChanged("Text");
            }
        }
    }
}
