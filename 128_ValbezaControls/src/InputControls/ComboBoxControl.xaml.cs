using Valbeza.Controls.Core;
using Valbeza.Controls.InputControls.EditableComboBox;
using Valbeza.Controls.InputControls.EditableComboBox.UserInterface;
using static Valbeza.DebugTools;
using Valbeza.EquationEditor.View;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;
using Valbeza.Wpf;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Interaction logic for ComboBoxControl.xaml
    /// </summary>
    public partial class ComboBoxControl : System.Windows.Controls.ComboBox, IInputControlBase
    {
        private readonly ComboBoxViewModel _viewModel;

        private ComboBoxControlWidget? _comboBoxWidget;

        public static readonly Type TypeOfThis = typeof(ComboBoxControl);
        /// <summary>
        /// Raised when editing completes and keyboard focus is no longer inside this control.
        /// </summary>
        public static readonly RoutedEvent ComboBoxEditingModeLostFocusEvent = EventManager.RegisterRoutedEvent("ComboBoxEditingModeLostFocus", RoutingStrategy.Bubble, typeof(RoutedEventHandler), TypeOfThis);

        /// <summary>
        /// A command to close the ComboBox Drop down menu.
        /// </summary>
        public static readonly RoutedUICommand CloseComboBoxDropDownCommand = new RoutedUICommand();

        /// <summary>
        /// Shares CommonRoutedEvents.ContentChangedEvent, so ancestors listening for that event
        /// also receive this control's changes.
        /// </summary>
        public static readonly RoutedEvent ContentChangedEvent = CommonRoutedEvents.ContentChangedEvent.AddOwner(TypeOfThis);

        /// <summary>
        /// The view model is set as DataContext before InitializeComponent so that XAML bindings
        /// resolve against it.
        /// </summary>
        public ComboBoxControl()
        {
            _viewModel = new ComboBoxViewModel();
            DataContext = _viewModel;

            InitializeComponent();

            CommandBindings.Add(
                new CommandBinding(
                    CloseComboBoxDropDownCommand,
                    OnCloseComboBoxDropDown));
        }

        private void OnCloseComboBoxDropDown(object sender, ExecutedRoutedEventArgs e)
        {
            IsDropDownOpen = false;
        }

        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Handle the event to prevent the ComboBox's routed events to be used by its parent elements,
            // eg. RowContainer of the AssembledEquation. 
            e.Handled = true;

            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// The widget is created on first use and refreshed with the new formats afterwards, so one
        /// widget serves every editing session. Nothing happens while the control is disabled.
        /// </summary>
        public void OpenEditingMode(
            EditableComboBoxTableCellsFontFormats cellsFontFormats,
            ExtendedFont operatorFormat)
        {
            // Editing is allowed only while the Combo box is enabled
            if (DevAssert(IsEnabled).Passed)
            {
                if (_comboBoxWidget is null)
                    _comboBoxWidget = new ComboBoxControlWidget(this, cellsFontFormats, operatorFormat);
                else
                    _comboBoxWidget.Refresh(cellsFontFormats, operatorFormat);

                _comboBoxWidget.OpenEditingMode();
            }
        }
        /// <summary>
        /// Callers must pass the actual focus state; RefreshItems asserts that it matches
        /// IsKeyboardFocusWithin.
        /// </summary>
        public void EditingCompleted(bool shouldKeepFocus)
        {
            RefreshItems(shouldKeepFocus);

            if (!IsKeyboardFocusWithin)
                RaiseEvent(new RoutedEventArgs(ComboBoxEditingModeLostFocusEvent, this));
        }

        /// <summary>
        /// ContentChangedEvent is always raised. Items are reloaded only outside edit mode, because
        /// during editing the UI already holds the edits.
        /// </summary>
        public void OnEditableComboBoxContentChanged()
        {
            RaiseEvent(new RoutedEventArgs(ContentChangedEvent));

            // The presenter uses events to be aware when the UserInterface changes.
            // since editing is done on UI, only changes in presenter need to be refreshed
            // to be considered further
            if (!IsEditModeActive)
            {
                // Update Items
                RefreshItems(shouldKeepFocus: false);
            }
        }

        public ComboBoxViewModel ViewModel { get { return _viewModel; } }

        public string SelectedItemValue
        {
            // Fails an assertion and returns null whenever SelectedValue is not a string, e.g.
            // before items are loaded.
            get
            {
                // Don't allow iniailizing the selected item before we have
                // names and values initialized. 
                if (SelectedValue is string value)
                    return value;
                else
                {
                    FailAssertion();

                    return null;
                }
            }
        }

        public bool IsEditModeActive
        {
            get
            {
                return _comboBoxWidget?.IsEditModeActive ?? false;
            }
        }

        /// <summary>
        /// It returns the current table that is visialized and being used when in editing mode.
        /// </summary>
        public IEditableComboBoxVisualTable EditableComboBoxVisualTable { get => _comboBoxWidget!.EditableComboBoxVisualTable; }

        /// <summary>
        /// The call is ignored when selection changes are disabled. An out-of-range index or a
        /// disabled control also fails the assertion and is ignored.
        /// </summary>
        internal void SetSelectedIndex(int index)
        {
            if (IsChangeSelectionFunctionalityEnabled && DevAssert(0 <= index && index < Items.Count && IsEnabled).Passed)
            {
                SelectedIndex = index;
            }
        }

        public EditableComboBoxViewModel CreatedEditableViewModel()
        {
            return _viewModel.CreatedEditableViewModel();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            // Mark as handled whenever the focus belongs to this ComboBox, 
            // so the ComboBox itself does not get this event ( would be an error for the ComboBox ),
            // but the parent container may get this event if the ComboBox is not within any edited cell!
            if (e.NewFocus == this)
                e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Handle the key only to prevent the ComboBox's key event to be used by its parent elements.
            if (this.IsDropDownOpen)
                e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Handle the key only to prevent the ComboBox's key event to be used by its parent elements.
            if (this.IsDropDownOpen)
                e.Handled = true;
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);

            // Handle the key only to prevent the ComboBox's key event to be used by its parent elements.
            if (this.IsDropDownOpen)
                e.Handled = true;
        }
        /// <summary>
        /// Up, Down, PageUp and PageDown would change the selection. When that functionality is
        /// disabled they are swallowed and the prompt is shown instead. All other keys pass
        /// through.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!IsChangeSelectionFunctionalityEnabled &&
                (e.Key == Key.Up ||
                e.Key == Key.Down ||
                e.Key == Key.PageDown ||
                e.Key == Key.PageUp))//These are the keys that can change the current selection
            {
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(
                    new DisplayFreemiumAboutBoxCommandParameter(this, EnumFunctionalityKey.EquilibriumEditSystemOfEqnsComboBoxSelection),
                    null/*Focused input control*/);
                e.Handled = true;
                return;
            }
            else
            {
                base.OnPreviewKeyDown(e);
            }
        }

        /// <summary>
        /// A blocked click shows the prompt, forwards the original mouse args through
        /// BlockedPreviewMouseDownEvent, and is marked handled so the dropdown does not open.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs mouseEventArgs)
        {
            if (!IsChangeSelectionFunctionalityEnabled)
            {
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(
                        new DisplayFreemiumAboutBoxCommandParameter(this, EnumFunctionalityKey.EquilibriumEditSystemOfEqnsComboBoxSelection),
                        null/*Focused input control*/);

                //Raise an event and let its parent handle the event
                RaiseEvent(new CustomRoutedEventArgs<MouseButtonEventArgs>(CommonRoutedEvents.BlockedPreviewMouseDownEvent, mouseEventArgs));
                mouseEventArgs.Handled = true;

                return;
            }
            else
            {
                base.OnPreviewMouseLeftButtonDown(mouseEventArgs);
            }
        }

        private void RefreshItems(bool shouldKeepFocus)
        {
            DevAssert(shouldKeepFocus == IsKeyboardFocusWithin);

            _viewModel.RefreshDataItems();
        }

        /// <summary>
        /// Evaluated on every access, so a change in the enabled functionalities takes effect
        /// without recreating the control.
        /// </summary>
        private bool IsChangeSelectionFunctionalityEnabled =>
            FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.EquilibriumEditSystemOfEqnsComboBoxSelection);

        #region IInputControlBase Explicit implementations

        /// <summary>
        /// These explicit members only forward to the control's own WPF properties and events.
        /// </summary>
        Brush IInputControlBase.Background { get => this.Background; set => this.Background = value; }
        bool IInputControlBase.IsVisible => this.IsVisible;
        bool IInputControlBase.IsHitTestVisible { get => this.IsHitTestVisible; set => this.IsHitTestVisible = value; }
        bool IInputControlBase.IsFocused => this.IsFocused;
        bool IInputControlBase.IsEnabled { set => this.IsEnabled = value; }
        event DependencyPropertyChangedEventHandler? IInputControlBase.IsVisibleChanged
        {
            add => this.IsVisibleChanged += value;
            remove => this.IsVisibleChanged -= value;
        }
        Size IInputControlBase.RenderSize => this.RenderSize;

        #endregion
    }
}
