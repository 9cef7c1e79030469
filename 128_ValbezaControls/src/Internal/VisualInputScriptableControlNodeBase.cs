using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.InputControls;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// A scriptable input control (button, check box, list box, radio buttons, slider, text box)
    /// standing in the math as one node. The node hosts the control in its scroll viewer and, when
    /// the control takes inputs, the equation of its inputs above it (the toggle shows or hides
    /// it). When the control's model asks for a commit, the node tells the equation its content
    /// changed; the editing commands of the control (edit its script, add or remove the inputs)
    /// are bound here.
    /// </summary>
    internal class VisualInputScriptableControlNodeBase : VisualMathNode
    {
        /// <summary>
        /// Raised (bubbling) when the control's value changed and the equation must commit.
        /// </summary>
        public static RoutedEvent ContentChangedEvent;

        protected Control _inputControl;
        protected ScrollViewer _scrollViewer;
        protected Grid _grid;
        protected ToggleButton _toggle;
        protected Border _border;

        private EquationControl _inputsEquation;
        private VisualMathRegionNode _region;

        public InputScriptableControlViewModelWithInputs ViewModel =>
            (InputScriptableControlViewModelWithInputs)((IInputControl)_inputControl)?.ViewModel;

        /// <summary>
        /// The control for the node: the kinds are named as in the worksheet's XML
        /// ("ScriptableControl", "ComboBoxControl").
        /// </summary>
        protected Control InitInputControl(string mathNodeName, MathNode mathNode)
        {
            var info = new InputControlNodeInfo(mathNode);
            NodeInfo = info;
            return VisualInputControlFactory.CreateVisualInputControl(mathNode.Descriptor.XmlName ?? mathNodeName, info);
        }

        /// <summary>
        /// Puts the control in the scroll viewer and, for a control with inputs, the equation of
        /// its inputs in the grid's first row.
        /// </summary>
        protected void init(string mathNodeName, MathNode mathNode, VisualMathRegionNode region)
        {
            _region = region;
            _scrollViewer.Content = _inputControl;
            _scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            _scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            Grid.SetRow(_scrollViewer, 1);
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _toggle.HorizontalAlignment = HorizontalAlignment.Left;
            _toggle.VerticalAlignment = VerticalAlignment.Top;
            _toggle.Width = 10;
            _toggle.Height = 10;
            _toggle.SetBinding(UIElement.VisibilityProperty, "ToggleVisibility");
            _toggle.SetBinding(ToggleButton.IsCheckedProperty, "IsToggleChecked");

            var model = ViewModel?.Model as IInputScriptableControlModelWithInputs;
            if (model != null)
            {
                _inputsEquation = new EquationControl { EquationSExpression = model.InputFieldSExpression ?? string.Empty, Margin = new Thickness(12, 0, 0, 2) };
                _inputsEquation.SetBinding(UIElement.VisibilityProperty, "InputFieldVisibility");
                _inputsEquation.SExpressionChanging += _ => ViewModel.HandleSExpressionChanged(_inputsEquation);
                _grid.Children.Add(_inputsEquation);
            }
            if (region != null)
            {
                region.Deactivated += () =>
                {
                    if (ViewModel != null)
                    {
                        ViewModel.IsMathRegionActive = false;
                    }
                };
            }
        }

        protected void BindCommands()
        {
            CommandBindings.Add(new CommandBinding(InputScriptingControlCommands.OpenEditingMode, (s, e) => OpenEditor(),
                (s, e) => e.CanExecute = ViewModel != null && ViewModel.IsEnabled));
            CommandBindings.Add(new CommandBinding(InputScriptingControlWithInputCommands.AddScriptingInputField,
                (s, e) => ViewModel.IsInputEnabled = true, (s, e) => e.CanExecute = ViewModel != null && !ViewModel.IsInputEnabled));
            CommandBindings.Add(new CommandBinding(InputScriptingControlWithInputCommands.RemoveScriptingInputField,
                (s, e) => ViewModel.IsInputEnabled = false, (s, e) => e.CanExecute = ViewModel != null && ViewModel.IsInputEnabled));
        }

        /// <summary>
        /// Opens the control's script and properties editor.
        /// </summary>
        private void OpenEditor()
        {
            var info = (IInputControlNodeInfo)NodeInfo;
            var editor = VisualInputControlFactory.CreateInputControlEditor(info.InputControlType, ViewModel);
            if (editor != null)
            {
                editor.Owner = Window.GetWindow(this);
                editor.ShowDialog();
            }
        }

        protected void HandleCommitNeeded()
        {
            RaiseEvent(new RoutedEventArgs(ContentChangedEvent, this));
        }

        protected void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "EngineError":
                    ToolTip = ((IInputControlModel)sender).EngineError;
                    break;
                case "Width":
                case "Height":
                    InvalidateMeasure();
                    break;
            }
        }

        protected void HandleMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.IsMathRegionActive = true;
            }
        }

        protected void HandleGotFocus(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.IsMathRegionActive = true;
            }
        }

        protected void HandleLostFocus(object sender, RoutedEventArgs e)
        {
            if (!IsKeyboardFocusWithin && ViewModel != null && _region != null && !_region.IsFocused)
            {
                ViewModel.IsMathRegionActive = false;
            }
        }

        /// <summary>
        /// The user drags the control's border: its size follows, within its minimum.
        /// </summary>
        public void UpdateOnBorderResize(Vector offset, bool changeWidth, bool changeHeight, UIElementCollection uiElementCollection = null)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }
            if (changeWidth)
            {
                viewModel.Width = Math.Max(1, viewModel.Width + offset.X);
            }
            if (changeHeight)
            {
                viewModel.Height = Math.Max(1, viewModel.Height + offset.Y);
            }
            InvalidateMeasure();
        }

        public override double TextBaselineY => DesiredSize.Height / 2;

        public override double EffectiveBaselineY => DesiredSize.Height / 2;

        public override double EffectiveScriptBaselineY => 0;

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            _border?.Measure(availableSize);
            return _border?.DesiredSize ?? new Size();
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            _border?.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// The control is one node: a click on it selects the node, on the side of the click.
        /// </summary>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            var side = hitPoint.X < ActualWidth / 2 ? Direction.Left : Direction.Right;
            return new VisualMathNodeHitTestResult(this, side, side, hitPoint);
        }
    }
}
