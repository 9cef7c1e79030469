/*
 * View model for a scriptable control that can show an inputs area, adding toggle and visibility
 * state on top of the scriptable base. Model casts the stored model back to the with-inputs
 * interface, and the constructor's parameter type keeps that cast valid; Data casts the model's
 * data object. The visibility properties are computed from Data on every read. The setters raise
 * change events for the dependent names, so bound views refresh.
 */
using System;
using System.Windows;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Controls.Core;
using Valbeza.Controls.InputControls;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls
{
    public class InputScriptableControlViewModelWithInputs : InputScriptableControlViewModel, IInputScriptableControlViewModelWithInputs 
    {
        bool _isMathRegionActive;

        IInputScriptableControlModelWithInputs Model => (IInputScriptableControlModelWithInputs)_model;

        IInputScriptableControlDataWithInputs Data => (IInputScriptableControlDataWithInputs)_model.Data;

        public InputScriptableControlViewModelWithInputs(IInputScriptableControlModelWithInputs model)
            : base(model)
        {
        }

        /// <summary>
        /// The label is treated as left-hand when the output field has zero height.
        /// </summary>
        public bool IsLhsLabel => Model.OutputFieldSize.Height == 0;
 
        /// <summary>
        /// The toggle is visible only when inputs exist and the math region is active. For example,
        /// it stays collapsed if inputs exist but the region is inactive.
        /// </summary>
        public Visibility ToggleVisibility =>
           Data.IsInputsExists == true && IsMathRegionActive == true ? Visibility.Visible : Visibility.Collapsed;
        
        public bool IsToggleChecked { 
            get => Data.IsInputsAreaShown; 
            set {
                Data.IsInputsAreaShown = value;
                OnPropertyChanged("InputFieldVisibility");
            }
        }

        public Visibility InputFieldVisibility =>
            Data.IsInputsAreaShown ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Enabling inputs also shows the area and turns a null expression into an empty one,
        /// giving it something to edit. Either value marks the math region active. Disabling hides
        /// the area but keeps any existing expression.
        /// </summary>
        public bool IsInputEnabled {
            get => Data.IsInputsExists; 
            set {
                Data.IsInputsAreaShown = value;
                _isMathRegionActive = true;
                Data.IsInputsExists = value;
                if (value && Data.InputFieldSExpression == null)
                    Data.InputFieldSExpression = String.Empty;
                OnPropertyChanged("InputFieldVisibility");
                OnPropertyChanged("ToggleVisibility");
                OnPropertyChanged("IsToggleChecked");
            }
        }

        public bool IsMathRegionActive {
            get => _isMathRegionActive;
            set {
                _isMathRegionActive = value;
                OnPropertyChanged("ToggleVisibility");
            }
        }
        
        /// <summary>
        /// Passes the equation control straight to the model, which handles the change.
        /// </summary>
        public void HandleSExpressionChanged(IEquationControl eq)
        {
            Model.HandleSExpressionChanged(eq);
        }
    }
}
