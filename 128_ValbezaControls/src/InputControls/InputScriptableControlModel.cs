/*
 * Adds a user script to the resizable input model, kept as plain text in memory and
 * GZip-compressed in the data object. Apply stores a new script and rebuilds the engine if its
 * type no longer matches the data. It then runs the script and, on success, asks the engine for
 * the calculated value, calling the post-result hook before and after that call. Switching
 * EngineType replaces the script with the new engine's own script.
 */
using System.Xml.Serialization;
using Valbeza.Calculation.Core;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    public class InputScriptableControlModel : InputResizableControlModel, IInputScriptableControlModel
    {
        #region ---[ Fields ]---

        protected string _script;

        /// <summary>
        /// Hides the base Data with a cast of the same field, and is null if the data does not
        /// implement the scriptable interface.
        /// </summary>
        protected IInputScriptableControlData Data
        {
            get
            {
                return _data as IInputScriptableControlData;
            }
        }

        /// <summary>
        /// Null when there is no engine or the engine is not a scripting engine, so callers depend
        /// on CreateEngine having produced a scripting engine.
        /// </summary>
        protected IInputControlScriptingEngine scriptableEngine
        {
            get { return InputEngine as IInputControlScriptingEngine; }
        }
        #endregion

        #region ---[ constructor ]---
        public InputScriptableControlModel(IInputControlEngineFactory factory,
            IInputControlDataCalculatedValue data) : base(factory, data)
        {
            // Init is virtual and called from the constructor, so an override runs before the body
            // of the deriving class's constructor.
            Init();
        }
        #endregion

        #region ---[ Methods ]---

        protected virtual void Init()
        {
            // Decompresses the stored script into _script; after this, the Script setter keeps the
            // two in step.
            _script = StringCompressor.DecompressString(Data.Script, Valbeza.CompressStringAlgorithmTypes.GZip);
        }

        public virtual string DefaultScript(InputControlEngineTypes engineType)
        {
            return "";
        }

        ~InputScriptableControlModel()
        {
            // Finalization also routes to Dispose.
            Dispose();
        }

        public virtual object SelectedValue
        {
            get;
        }

        public virtual bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            Script = userScript;
            // Storing the script marks the model dirty even when the engine does not run.
            IsDirty = true;

            // This clears the AutoRecalculate flag, which maps to the same data field.
            Data.IsNeedsCalculate = false;

            scriptObject = null;
            exception = null;

            var isGetValueSucceed = false;

            if (IsEnabled && IsFunctionalityEnabled)
            {
                // The engine is rebuilt when it is absent or when its type no longer matches
                // Data.EngineType.
                if ((InputEngine == null) || Data.EngineType != InputEngine.EngineType)
                {
                    CreateEngine(EngineType);
                }

                isGetValueSucceed = scriptableEngine.Apply(userScript, out scriptObject, out exception, inputs, engineParams);
                if (isGetValueSucceed)
                {
                    // The hook runs with the current selection before calculation, and again with
                    // the index the engine may have moved through ref.
                    object valueIndex = SelectedValue;
                    HandlePostInputFieldResultChanged(ref valueIndex, scriptObject, exception);
                    _data.SelectedCalculatedValue = scriptableEngine.GetCalculatedValue(userScript, ref valueIndex, out scriptObject, out exception, inputs, engineParams);
                    HandlePostInputFieldResultChanged(ref valueIndex, scriptObject, exception);
                }
            }

            // True only when the engine succeeded and reported no exception. With the model or the
            // functionality disabled, this is always false.
            return !(!isGetValueSucceed || exception != null);
        }

        #endregion

        #region ---[ Properties ]---
        public string Script
        {
            get
            {
                return _script;
            }
            set
            {
                _script = value;

                // Every assignment recompresses into the data object, so the serialized form
                // follows the in-memory script.
                Data.Script = StringCompressor.CompressString(value, Valbeza.CompressStringAlgorithmTypes.GZip); ;
            }
        }

        public override InputControlEngineTypes EngineType
        {
            get { return  base.EngineType; }

            set
            {
                base.EngineType = value;
                // The base setter must run first so that scriptableEngine is the new engine whose
                // script is copied. This discards the previous user script.
                Script = scriptableEngine.Script; 
            }
        }

        public override bool AutoRecalculate
        {
            get
            {
                return Data.IsNeedsCalculate;
            }
            set
            {
                Data.IsNeedsCalculate = value;
            }
        }

        public void HandlePostError(string error)
        {
            // A null error clears the stored one; the notification fires either way.
            EngineError = error;

            OnPropertyChanged("EngineError");
        }
        #endregion
    }
}
