/*
 * Base view model for an input control that passes most of its properties through to the model. On
 * construction it subscribes to the model's PropertyChanged and routes those events to an
 * overridable handler, which does nothing at this level. IsEnabled and FontSize raise change
 * notifications when set. IsDirty and IsInitializeComponent write to the model without raising
 * any.
 */
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.EquationEditor.Tree;
using System.ComponentModel;
using System.Windows.Controls;
using Valbeza.Controls.InputControls;

namespace Valbeza.Controls
{
    public class InputControlViewModel : ViewModelBase, IInputControlViewModel
    {
        protected IInputControlModel _model;

        public InputControlViewModel(IInputControlModel model)
        {
            _model = model;
            // Subclasses react to model changes by overriding HandleModelPropertyChanged; this is
            // the only subscription made.
            _model.PropertyChanged += HandleModelPropertyChanged;
        }

        public IInputControlModel Model
        {get => _model;}

        public bool IsDirty {
            get => Model.IsDirty;
            set => Model.IsDirty = value;
        }

        public bool IsEnabled {
            get => Model.IsEnabled;
            set {
                Model.IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public bool IsInitializeComponent {
          get => Model.IsInitializeComponent;
          set => Model.IsInitializeComponent = value;
        }

        public virtual void InitializeComponent()
        {
        }

        public bool IsFunctionalityEnabled => _model.IsFunctionalityEnabled;

        /// <summary>
        /// Kept on the view model only, unlike the other properties, which are stored in the model.
        /// </summary>
        public bool HasKeyboard { get; set; }

        public CalculatableState State {
            get => Model.State;
            set {
                // The setter only has an effect when the model supports inputs; for any other
                // model the assignment is ignored.
                if(Model is IInputScriptableControlModelWithInputs caller)
                    caller.SetState(value, false);
            }
        }
        
        protected virtual void HandleModelPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
        }

        public virtual double FontSize {
            get => Model.FontSize;
            set {
                Model.FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }
    }
}
