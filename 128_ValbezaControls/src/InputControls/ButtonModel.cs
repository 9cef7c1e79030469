/*
 * Models a push button whose checked state is kept as a numeric selected-value index (0 off,
 * nonzero on) and whose caption is the first entry of the data's Values collection. Setting
 * IsChecked runs the user script through the scripting engine to get the calculated value. It then
 * lets a returned property table overwrite the caption, reports or clears engine errors, and
 * commits the new index only if there was no error. Apply fills in any missing inputs and engine
 * parameters before delegating to the base class.
 */
using System.Linq;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    internal class ButtonModel : InputScriptableControlModelWithInputs, IButtonPropertiesEditorModel
    {
        #region Properties

        private ButtonScriptableControlData Data
        {
            get { return ((ButtonScriptableControlData)_data); }
        }

        #endregion

        #region C'tor, d'tor

        public ButtonModel(IInputControlDataCalculatedValue data)
            : base(new InputButtonEngineFactory(), data)
        {
            // At least one value must exist, because Text always reads and writes index 0 and
            // would throw on an empty collection.
            if (Data.Values.Count == 0)
            {
                Data.Values = new System.Collections.ObjectModel.Collection<string> { "" };
            }
        }

        #endregion

        #region Methods

        public override object SelectedValue
        {
            get
            {
                return (Data.SelectedValueIndex);
            }
        }

        /// <summary>
        /// Only a Hashtable result with no error changes the caption; any other script object, or
        /// any error, leaves Text as it was, and valueIndex is not altered here.
        /// </summary>
        protected override void HandlePostInputFieldResultChanged(ref object valueIndex, object scriptObject, string errorException, bool isRecalculate = false)
        {
            var hashtable = scriptObject as System.Collections.Hashtable;
            if (hashtable != null && errorException == null)
            {
                if (hashtable.ContainsKey(InputButtonEnginePython.text))
                {
                    // Replaces the whole collection with one entry, so the caption stays at index
                    // 0.
                    _data.Values = new System.Collections.ObjectModel.Collection<string> { hashtable[InputButtonEnginePython.text].ToString() };
                    OnPropertyChanged("Text");
                }
            }
        }

        public override bool Apply(string userScript, out object resultObject, out string exception, object[] inputs,
            IScriptEngineParams engineParams = null)
        {
            object[] evalInputs = inputs;
            // Inputs are taken from the first available source: the explicit argument, then the
            // stored input results, then the labels parsed from the input field expression; if
            // none exist, evalInputs stays null.
            if (inputs == null)
            {
                evalInputs = Data.InputsResultValue;
                if (evalInputs == null)
                {
                    var labels = scriptableEngine.GetLabelsFromSExpresstion(Data.InputFieldSExpression);
                    evalInputs = labels == null ? null : labels.ToArray<object>();
                }
            }

            IScriptEngineParams evalEngineParams = engineParams;
            if (engineParams == null)
            {
                evalEngineParams = new ScriptEngineParams(Data) { IsApply = true };
            }

            return (base.Apply(userScript, out resultObject, out exception, evalInputs, evalEngineParams));
        }

        public override string DefaultScript(InputControlEngineTypes engineType)
        {
            return ((IInputControlScriptingEngine)_engineFactory.CreateEngine(engineType)).Script;
        }

        #endregion

        #region IButtonPropertiesEditorModel Members

        public string Text
        {
            get
            {
                return Data.Values[0];
            }
            set
            {
                Data.Values[0] = value;
                OnPropertyChanged("Text");
            }
        }

        public bool IsChecked
        {
            get
            {
                // Any nonzero index reads as checked, e.g. 1d gives true and 0d gives false.
                return (Data.SelectedValueIndex != 0d);
            }
            set
            {
                object valueIndex;

                if (value)
                {
                    valueIndex = 1d;
                }
                else
                {
                    valueIndex = 0d;
                }

                string exception;
                object context;

                // The calculated value is stored before the error check, so it changes even when
                // the script reports an exception.
                _data.SelectedCalculatedValue = this.scriptableEngine.GetCalculatedValue(Script, ref valueIndex, out context, out exception, Data.InputsResultValue, new ScriptEngineParams(Data) { IsInteractChanged = true });

                HandlePostInputFieldResultChanged(ref valueIndex, context, exception);

                // On error the new index is never committed, so the checked state stays unchanged.
                if (exception != null)
                {
                    EngineError = exception;
                    OnPropertyChanged("EngineError");
                    return;
                }

                // An earlier error is cleared and announced only after a successful run.
                if (EngineError != null)
                {
                    EngineError = null;
                    OnPropertyChanged("EngineError");
                }

                HandelValueIndexChangedAndCommit(valueIndex);
            }
        }

        #endregion
    }
}
