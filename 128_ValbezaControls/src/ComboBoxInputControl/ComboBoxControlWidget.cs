/*
 * Shows the editable table of a combo box control as an adorner over that control and switches the
 * control in and out of editing mode. The constructor builds the visual table from the control's
 * editable view model and wraps it in a border that is the adorner's only visual child. The
 * table's close request and content-change events are routed back to the control. Opening adds the
 * adorner and disables the control; closing removes it, re-enables the control and reports
 * completion to it.
 */
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using System.Windows;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public class ComboBoxControlWidget : VisualAdorner
    {
        private readonly EditableComboBoxTableBorder _editableComboBoxTableBorder;

        private readonly ComboBoxControl _comboBox;

        public ComboBoxControlWidget(ComboBoxControl comboBox, EditableComboBoxTableCellsFontFormats cellsFontFormats, ExtendedFont operatorFormat)
            : base(comboBox)
        {
            _comboBox = comboBox;

            var table = new EditableComboBoxVisualTable(comboBox.CreatedEditableViewModel(), cellsFontFormats, operatorFormat);
            // These subscriptions tie closing and content changes inside the table back to this
            // widget and, through it, to the control.
            table.RequestCloseEditingMode += CloseEditingMode;
            table.ContentChanged += OnEditableComboBoxContentChanged;

            _editableComboBoxTableBorder = new EditableComboBoxTableBorder(table);
            AddVisualChild(_editableComboBoxTableBorder);
            IsHitTestVisible = true;
        }

        private void OnEditableComboBoxContentChanged() => _comboBox.OnEditableComboBoxContentChanged();

        public void Refresh(EditableComboBoxTableCellsFontFormats cellsFontFormats, ExtendedFont operatorFormat) => _editableComboBoxTableBorder.Refresh(cellsFontFormats, operatorFormat);

        public void OpenEditingMode()
        {
            // Opening is expected while the control has keyboard focus; the assertion only flags
            // the other case and does not stop the open.
            DebugTools.DevAssert(_comboBox.IsFocused || _comboBox.IsKeyboardFocusWithin);
            Add();
            EnableOrDisableComboBox(false);
        }

        private void CloseEditingMode(bool shouldKeepFocus)
        {
            Remove();
            // The control is re-enabled before Focus is called because WPF does not give focus to
            // a disabled element.
            EnableOrDisableComboBox(true);
            if (shouldKeepFocus)
            {
                _comboBox.Focus();
            }
            _comboBox.EditingCompleted(shouldKeepFocus);
        }

        private void EnableOrDisableComboBox(bool shouldEnable)
        {
            // Both flags are switched so the disabled control neither looks active nor takes mouse
            // input while the table lies over it.
            _comboBox.IsEnabled = shouldEnable;
            _comboBox.IsHitTestVisible = shouldEnable;
        }

        protected override void Add()
        {
            if (_editableComboBoxTableBorder == null)
            {
                return;
            }
            base.Add();
        }

        protected override void AddToAdornerLayer()
        {
            // Only raises the added notification; this override does not insert the adorner into a
            // layer itself.
            FireAdornerAdded();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (DebugTools.AssertNotNull(_editableComboBoxTableBorder).Failed)
            {
                return base.MeasureOverride(constraint);
            }

            _editableComboBoxTableBorder.Measure(constraint);
            return _editableComboBoxTableBorder.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (DebugTools.AssertNotNull(_editableComboBoxTableBorder).Failed)
            {
                return base.ArrangeOverride(finalSize);
            }

            // The border is placed at the adorner's origin at its measured size, and its render
            // size is what the adorner reports.
            _editableComboBoxTableBorder.Arrange(new Rect(new Point(), _editableComboBoxTableBorder.DesiredSize));
            return _editableComboBoxTableBorder.RenderSize;
        }

        public bool IsEditModeActive => _editableComboBoxTableBorder.IsEditModeActive;

        public IEditableComboBoxVisualTable EditableComboBoxVisualTable => _editableComboBoxTableBorder.EditableTable;
    }
}
