using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.InputControls;
using Valbeza.Wpf;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal;

/// <summary>
/// Visual element for editing <see cref="IComboBoxControlNode"/>
/// </summary>
internal class VisualComboBoxControlNode : VisualInputControlNode, IVisualComboBoxControlNode, ICanBlockFocus
{
    /// <summary>
    /// Type of this class to register handled events.
    /// </summary>
    private static readonly Type TypeOfThis = typeof(VisualComboBoxControlNode);

    /// <summary>
    /// Associated data adapter
    /// </summary>
    protected IComboBoxInputControlDataAdapter _dataAdapter;

    /// <summary>
    /// Bubbles up so a parent equation can perform the navigation command named in the args.
    /// </summary>
    public static readonly RoutedEvent RequestNavigateOutOfInputControlNodeEvent =
        EventManager.RegisterRoutedEvent("RequestNavigateOutOfInputControlNode",
            RoutingStrategy.Bubble,
            typeof(RequestNavigateOutOfInputControlNodeHandler), TypeOfThis);

    /// <summary>
    /// Bubbles up so the containing equation can be activated for this node.
    /// </summary>
    public static readonly RoutedEvent RequestActivateEquationForComboBoxNodeEvent =
        EventManager.RegisterRoutedEvent("RequestActivateEquationForComboBoxNode", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), TypeOfThis);

    /// <summary>
    /// Handler of the <see cref="RequestNavigateOutOfInputControlNodeEvent"/> event.
    /// </summary>
    public delegate void RequestNavigateOutOfInputControlNodeHandler(object sender, CustomRoutedEventArgs<RoutedUICommand> args);

    /// <summary>
    /// Represents an asynchronous action that is scheduled if the <see cref="VisualComboBoxControlNode.ComboBoxControl"/> is not visible.
    /// </summary>
    private enum DelayedAction
    {
        /// <summary>
        /// At most one delayed action is pending at a time. A second request while one is pending
        /// fails an assertion.
        /// </summary>
        None = 0,
        
        // Once the combo is visible then `this.Focus()` will be called
        Focus,
        
        // Once the combo is visible then `this.Focus()` and confirm button will be pressed.
        FocusAndEdit
    };

    /// <summary>
    /// True when view model was busy and data may have been changed
    /// </summary>
    private bool _updateNeeded = false;

    /// <summary>
    /// Holds the action to run when the combo becomes visible. It is reset to None before that
    /// action runs.
    /// </summary>
    private DelayedAction _delayedAction = DelayedAction.None;
    
    private ComboBoxControl ComboBoxControl => (ComboBoxControl)_inputControl;

    /// <summary>
    /// Constructor.
    /// </summary>
    internal VisualComboBoxControlNode()
        : base(nameof(ComboBoxControl), null)
    {
        // The adapter is created once from the view model and read again each time data is saved.
        _dataAdapter = ComboBoxControl.ViewModel.CreateDataAdapter();

        // event raised when Enter or Esc key is pressed while the drop-down portion is open, 
        // or when the user clicks elsewhere on the page such that the drop-down portion automatically closes.
        ComboBoxControl.DropDownClosed += (sender, args) => RequestRestoreInsertionPointOrActivateEquation();

        ComboBoxControl.ViewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    /// <inheritdoc/>
    protected override void OnContextMenuClosing(ContextMenuEventArgs e)
    {
        base.OnContextMenuClosing(e);

        // context menu can be closed without receiving focus
        if (!IsDropDownOpen)
        {
            // An open drop-down restores the insertion point itself on DropDownClosed, so this
            // only runs when it is closed.
            RequestRestoreInsertionPointOrActivateEquation();
        }
    }

    /// <summary>
    /// Handles event when mouse button was pressed.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e"><see cref="RoutedEventArgs"/></param>
    protected override void HandleMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Clicks outside the border are expected to be handled already
        if (e.OriginalSource != _border && DebugTools.DevAssert(e.Handled).Failed)
            e.Handled = true;
    }
    
    /// <summary>
    /// Handles event when GotFocus or lost focus on the body of adorner.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e"><see cref="RoutedEventArgs"/></param>
    protected override void HandleGotFocusOrLostFocus(object sender, RoutedEventArgs e)
    {
        DebugTools.DevAssert(!e.Handled);
        e.Handled = true;
    }

    /// <summary>
    /// Handles the command opening the editing mode of the combo box
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="routedEventArgs"><see cref="RoutedEventArgs"/></param>
    protected override void HandleOpenEditingMode(object sender, ExecutedRoutedEventArgs routedEventArgs)
    {
        // The equation is activated before editing mode opens, so the routed request reaches it
        // first.
        RaiseEvent(new RoutedEventArgs(RequestActivateEquationForComboBoxNodeEvent, this));


        EditableComboBoxTableCellsFontFormats unitLabelFontFormats =
            new EditableComboBoxTableCellsFontFormats(MathFormat, GetUnitLabelFormatValues(this));

        ComboBoxControl.OpenEditingMode(unitLabelFontFormats, CreateOperatorExtendedFont(MathFormat));

        routedEventArgs.Handled = true;
    }

    protected void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ComboBoxControl.ViewModel.DataItems):
            case nameof(ComboBoxControl.ViewModel.SelectedRowIndex):
                // During a refresh, changes are only recorded. They are saved once when
                // RefreshInProgress turns false, so one refresh gives at most one commit.
                if (ComboBoxControl.ViewModel.RefreshInProgress)
                {
                    _updateNeeded = true;
                }
                else
                {
                    OnControlLostKeyboardFocusOrDataChanged();
                }
                break;
            case nameof(ComboBoxControl.ViewModel.RefreshInProgress):
            {
                if (ComboBoxControl.ViewModel.RefreshInProgress) // The operation was starting
                {
                    DebugTools.DevAssert(!_updateNeeded); // Can not start 2 refreshing at the same time
                } 
                else if (_updateNeeded) 
                {
                    OnControlLostKeyboardFocusOrDataChanged();
                }
                // The flag is cleared on both edges of a refresh, so changes made before a refresh
                // starts are not carried past it.
                _updateNeeded = false;
                break;
            }
        }
    }
    
    private void RequestRestoreInsertionPointOrActivateEquation()
    {
      // The insertion point request goes through the node info. It is unhandled when the equation
      // is outside an active document.
      RequestRestoreInsertionPointEventArgs requestArgs = 
        new RequestRestoreInsertionPointEventArgs(this);
      ((INodeInfoNotifyModel)ComboBoxControlInfo).DelegateRequestRestoreInsertionPoint(requestArgs);
      
      // RequestRestoreInsertionPoint can be unhandled when the control isn't in active document, for example if the equation isn't a part of document block and doesn't fire request
      if (IsKeyboardFocusWithin &&
          DebugTools.DevAssert(requestArgs.RequestHandled).Failed)
      {
        // fire the event anyway
        RaiseEvent(new RoutedEventArgs(RequestActivateEquationForComboBoxNodeEvent, this));
      }
    }

    /// <inheritdoc/>
    protected override void OnControlLostKeyboardFocusOrDataChanged()
    {
        if (NodeInfo is IComboBoxControlNodeInfo comboboxInfo)
        {
            ComboBoxInputControlData data = new ComboBoxInputControlData(_dataAdapter);
            // Only valid data that differs from the stored value is written and committed. Equal
            // data skips the commit, so no-op edits create no undo step.
            if (DebugTools.DevAssert(data.IsValid()).Passed && !comboboxInfo.Value.IsEquivalentTo(data))
            {
                comboboxInfo.Value = data;
                RequestRestoreInsertionPointOrActivateEquation();
                
                // The insertion point is restored before the commit, so the commit runs with the
                // equation active.
                EquationCommands.Commit.Execute(new EquationCommands.CommitCommandParameter(true), this);
            }
            // In the case there are no changes made, it must prevent data commit mechanism execution
        }
        else
        {
            // The connected node type is invalid
            DebugTools.FailAssertion(NodeInfo?.GetType().Name);
        }
    }

    /// <inheritdoc/>
    public override bool NavigateInto(Direction direction)
    {
        // Left and Right always report success even when focus is deferred. Up and Down return
        // false so the caller can move elsewhere, and None counts as success.
        bool result = true;

        if (direction == Direction.Left || direction == Direction.Right)
        {

            if (ComboBoxControl.IsVisible)
            {
                // Get the input focus if visible..
                ComboBoxControl.Focus(); 
                // ..or put it in pending and perform after it's visible
            } 
            else if (_delayedAction == DelayedAction.None)
            {
                _delayedAction = DelayedAction.Focus;
                // A hidden control cannot take focus, so focusing waits for IsVisibleChanged.
                ComboBoxControl.IsVisibleChanged += OnIsVisibleChanged;
            } else
            {
                DebugTools.FailAssertion($"{_delayedAction}");
            }
        }
        else if (direction != Direction.None)
        {
            result = false;
        }

        return result;
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
        if (DebugTools.DevAssert(ComboBoxControl.IsVisible).Passed && DebugTools.DevAssert(_delayedAction != DelayedAction.None).Passed)
        {
            // The action is copied and cleared before focusing, in case focusing or opening
            // editing mode starts another deferred request.
            DelayedAction action = _delayedAction;
            _delayedAction = DelayedAction.None;
            ComboBoxControl.Focus();
            if (action == DelayedAction.FocusAndEdit)
            {
                EditableComboBoxCommands.OpenEditingMode.Execute(null, this);
            }
        }
        // The handler is always detached, even when an assertion failed, so it runs at most once
        // per request.
        ComboBoxControl.IsVisibleChanged -= OnIsVisibleChanged;
    }

    public void OpenEditingOnComboBoxIsVisible()
    {
        if (ComboBoxControl.IsVisible)
        {
            EditableComboBoxCommands.OpenEditingMode.Execute(null, this);
        }
        else if (DebugTools.DevAssert(_delayedAction == DelayedAction.Focus).Passed)
        {
            _delayedAction = DelayedAction.FocusAndEdit;
        }
        else
        {
            DebugTools.FailAssertion();
        }
    }

    bool ICanBlockFocus.IsAdornerFocused => IsEditModeActive;

    public bool IsDropDownOpen
    {
        get => ComboBoxControl.IsDropDownOpen;
        set => ComboBoxControl.IsDropDownOpen = value;
    }
    
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Alt combinations are left to the native combo box, for example Alt+Down to open the
        // list.
        if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Alt))
            return;

        // While the list is open, the arrow, Home and End keys move within the list and do not
        // leave it.
        if (ComboBoxControl.IsDropDownOpen)
            return;

        RoutedUICommand command = null;

        switch (e.Key)
        {
            // The native ComboBox is swallowing all keys to navigate between values
            // so it's necessary to navigate through similar to ValueControl native behaviour.
            case Key.End:       command = EquationCommands.NavigateToEquationEnd; break;
            case Key.Right:     command = EquationCommands.NavigateRight; break;
            case Key.Home:      command = EquationCommands.NavigateToEquationStart; break;
            case Key.Left:      command = EquationCommands.NavigateLeft; break;
        }

        if (command != null) 
        {
              RaiseEvent(new CustomRoutedEventArgs<RoutedUICommand>
                (RequestNavigateOutOfInputControlNodeEvent, command));
              // Handled in preview, so the native combo box never sees the key and cannot change
              // the selection.
              e.Handled = true;
        }
        else
        { 
            base.OnPreviewKeyDown(e);
        }
    }

    /// <summary>
    /// Returns the element that bounds the mouse click at a given point.
    /// </summary>
    internal override HitTestResult GetNodeAtPoint(Point hitPoint)
    {
        // hittest point transformation from VisualMathEditControl coordinate system to ComboBox's
        var localHitPoint = TransformToDescendant(ComboBoxControl).Transform(hitPoint);

        // direction which must be used   
        var direction = Direction.None;

        // define direction
        if(localHitPoint.X.IsLessThan(0))
        {
            // A hit left of the combo box places the caret before this node, and a hit right of it
            // places the caret after.
            direction = Direction.Left;
        }
        else if (localHitPoint.X.IsGreaterThan(ComboBoxControl.RenderSize.Width))
        {
            direction = Direction.Right;
        }

        // The original point is passed on, not the local point.
        return new VisualMathNodeHitTestResult(this, direction, Direction.None, hitPoint);
    }

    /// <inheritdoc/>
    public new IComboBoxControlNodeInfo ComboBoxControlInfo => NodeInfo as IComboBoxControlNodeInfo;

    /// <inheritdoc cref="IVisualComboBoxControlNode.ComboBoxData"/>
    public ComboBoxInputControlData ComboBoxData => ComboBoxControlInfo?.Value.Clone();

    /// <inheritdoc cref="IVisualComboBoxControlNode.NodeInfo"/>
    public override INodeInfo NodeInfo
    {
        get => base.NodeInfo;
        set
        {
            // This node doesn't support the information notifications, something wrong
            DebugTools.DevAssert(value is INodeInfoNotifyModel);

            base.NodeInfo = value;
            if (value is IComboBoxControlNodeInfo comboControlNodeInfo)
            {
                // The view model reloads from the node value every time NodeInfo is assigned.
                ComboBoxControl.ViewModel.LoadFrom(comboControlNodeInfo.Value);
            } 
            else
            {
                // The connected node type is invalid
                DebugTools.FailAssertion(value?.GetType().Name);
            }
        }
    }

    /// <inheritdoc cref="IVisualComboBoxControlNode.GetSelectedDisplayedText"/>
    public string GetSelectedDisplayedText => ComboBoxControl.SelectedItemValue;

    /// <inheritdoc cref="IVisualComboBoxControlNode.IsEditModeActive"/>
    public bool IsEditModeActive => ComboBoxControl.IsEditModeActive;

    /// <inheritdoc cref="IVisualComboBoxControlNode.EditableComboBoxTable"/>
    public IEditableComboBoxVisualTable EditableComboBoxTable => ComboBoxControl.EditableComboBoxVisualTable;

    /// <inheritdoc cref="IVisualComboBoxControlNode.SetSelectedIndex"/>
    public void SetSelectedIndex(int index)
    {
        // A disabled control ignores selection changes and does not throw.
        if (!ComboBoxControl.IsEnabled)
        {
            return;
        }

        ComboBoxControl.SetSelectedIndex(index);
    }

    /// <summary>
    /// Creates operator extended font Font Style
    /// </summary>
    /// <param name="mathFormat"><see cref="IMathFormat"/></param>
    /// <returns>Operator extended font</returns>
    private static ExtendedFont CreateOperatorExtendedFont(IMathFormat mathFormat)
    {
        // Override values with operatorFontStyle, using previously retrieved from resources the values
        MathFormatValues operatorFontStyle = new MathFormatValues();

        // The font starts as a copy of the equation format, and the operator properties then
        // overwrite it.
        operatorFontStyle.SetPropertiesFrom(mathFormat);
        SetOperatorFontProperties(operatorFontStyle);

        return FontManager.GetFont(operatorFontStyle);
    }

    /// <summary>
    /// Get expression Unit Label style
    /// </summary>
    /// <param name="element">The visual element<see cref="VisualInputControlNode"/></param>
    /// <returns><see cref="IMathFormat"/></returns>
    private static IMathFormat GetUnitLabelFormatValues(DependencyObject element)
    {
        // The format values should be hold in AttachedProperty.LabeledIdFormatProperty
        MathFormatValues format = new MathFormatValues();
        if (element.GetValue(AttachedProperties.LabeledIdFormatProperty) is
                Dictionary<IdLabels, ExtendedFont> labeledIdFormats &&
            labeledIdFormats.TryGetValue(IdLabels.Unit, out ExtendedFont extendedFont))
        {
            // Only bold, italic, underline and a solid color are taken from the unit label font. A
            // non-solid brush gives a null color. Without a stored label font, default values are
            // returned.
            format.IsBold = extendedFont.FontWeight == FontWeights.Bold;
            format.IsItalic = extendedFont.FontStyle == FontStyles.Italic;
            format.IsUnderline = extendedFont.TextDecorations.SequenceEqual(TextDecorations.Underline);
            format.FontColor = (extendedFont.Foreground as SolidColorBrush)?.Color;
        }
        else
        {
            DebugTools.FailAssertion();
        }

        return format;
    }
}
