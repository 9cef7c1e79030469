using System.ComponentModel;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// The view model of an input control's editor: the script the user edits and applies to the
    /// control's model (an apply that fails keeps the script and shows the engine's error), and
    /// the properties that the control's own editor tab adds.
    /// </summary>
    public class InputControlEditorViewModel : ViewModelBase, IInputControlEditorViewModel
    {
        protected IInputControlEditorModel _model;

        private string _inputScript;
        private string _validationError;
        private bool _isApplyEnabled;
        private bool _isInfoMsgHide;
        private bool _canRedo;
        private bool _canUndo;

        public InputControlEditorViewModel(IInputControlEditorModel model)
        {
            _model = model;
            _inputScript = (model as IInputControlEditorScriptableModel)?.Script;
            _model.PropertyChanged += HandleModelPropertyChanged;
        }

        private IInputControlEditorScriptableModel ScriptableModel => _model as IInputControlEditorScriptableModel;

        protected virtual void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public string InputScript
        {
            get => _inputScript;
            set
            {
                _inputScript = value;
                OnPropertyChanged();
            }
        }

        public string ValidationError
        {
            get => _validationError;
            set
            {
                _validationError = value;
                OnPropertyChanged();
            }
        }

        public InputControlScriptingLanguageTypes SelectedScriptingLanguage
        {
            get
            {
                switch (_model.EngineType)
                {
                    case InputControlEngineTypes.VBScript:
                        return InputControlScriptingLanguageTypes.VBScript;
                    case InputControlEngineTypes.Python:
                        return InputControlScriptingLanguageTypes.Python;
                    default:
                        return InputControlScriptingLanguageTypes.JScript;
                }
            }
        }

        /// <summary>
        /// Applies the edited script to the control; the engine's error, if any, is the
        /// validation error and is posted to the model.
        /// </summary>
        public virtual void ApplyScript()
        {
            var model = ScriptableModel;
            if (model == null)
            {
                return;
            }
            model.Apply(InputScript, out _, out string exception, null);
            ValidationError = exception;
            model.HandlePostError(exception);
        }

        /// <summary>
        /// Drops the edits: the script is the model's again.
        /// </summary>
        public void CancelScript()
        {
            InputScript = ScriptableModel?.Script;
            ValidationError = null;
            IsApplyEnabled = false;
        }

        public bool IsApplyEnabled
        {
            get => _isApplyEnabled;
            set
            {
                _isApplyEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool IsApplyVisibility => ScriptableModel != null;

        public bool IsInfoMsgHide
        {
            get => _isInfoMsgHide;
            set
            {
                _isInfoMsgHide = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A key typed in the script makes it differ from the applied one.
        /// </summary>
        public void OnPreviewKeyDown(object sender, InputEventArgs e)
        {
            IsApplyEnabled = true;
        }

        public bool CanRedo
        {
            get => _canRedo;
            set
            {
                _canRedo = value;
                OnPropertyChanged();
            }
        }

        public bool CanUndo
        {
            get => _canUndo;
            set
            {
                _canUndo = value;
                OnPropertyChanged();
            }
        }

        public bool IsEnabled => _model.IsEnabled;

        public bool AutoRecalculate
        {
            get => _model.AutoRecalculate;
            set
            {
                _model.AutoRecalculate = value;
                OnPropertyChanged();
            }
        }

        public bool IsReadOnlyScript => !_model.IsEnabled;
    }
}
