/*
 * This adorner sits over a ComboBoxControl and shows an editable table inside a border as its
 * single visual child. OpenEditingMode adds the adorner and disables the combo box. When the table
 * raises RequestCloseEditingMode, CloseEditingMode removes the adorner, re-enables the combo box,
 * refocuses it if asked and reports completion. Table content changes are passed on to the combo
 * box. Layout sizes the adorner to the border's desired size.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.InputControls
{
    public class ComboBoxControlWidget : VisualAdorner
    {
        readonly EditableComboBoxTableBorder _editableComboBoxTableBorder;
        readonly ComboBoxControl _comboBox;

        public ComboBoxControlWidget(
            ComboBoxControl comboBox,
            EditableComboBoxTableCellsFontFormats cellsFontFormats,
            ExtendedFont operatorFormat
        ) : base(comboBox, false)
        {
            _comboBox = comboBox;

            // The table is built from the combo box's editable view model. Its two events are how
            // editing ends and how edits reach the combo box.
            var table = new EditableComboBoxVisualTable(comboBox.CreatedEditableViewModel(), cellsFontFormats, operatorFormat);
            table.RequestCloseEditingMode += CloseEditingMode;
            table.ContentChanged += OnEditableComboBoxContentChanged;
            _editableComboBoxTableBorder = new EditableComboBoxTableBorder(table);

            AddVisualChild(_editableComboBoxTableBorder);
            IsHitTestVisible = true;
        }

        private void OnEditableComboBoxContentChanged()
        {
            _comboBox.OnEditableComboBoxContentChanged();
        }

        public void Refresh(EditableComboBoxTableCellsFontFormats cellsFontFormats, ExtendedFont operatorFormat)
        {
            _editableComboBoxTableBorder.Refresh(cellsFontFormats, operatorFormat);
        }

        public void OpenEditingMode()
        {
            // Editing mode is expected to open only while the combo box or one of its children
            // holds keyboard focus.
            DebugTools.DevAssert(_comboBox.IsFocused || _comboBox.IsKeyboardFocusWithin);
            Add();
            EnableOrDisableComboBox(false);
        }

        void CloseEditingMode(bool shouldKeepFocus)
        {
            // The combo box is re-enabled before Focus() is called, because a disabled WPF element
            // cannot take focus.
            Remove();
            EnableOrDisableComboBox(true);
            if (shouldKeepFocus)
            {
                _comboBox.Focus();
            }
            _comboBox.EditingCompleted(shouldKeepFocus);
        }

        private void EnableOrDisableComboBox(bool shouldEnable)
        {
            _comboBox.IsEnabled = shouldEnable; // this is required to catch the focus and prevent automatically adding another editing mode
            _comboBox.IsHitTestVisible = shouldEnable; // this is required to catch mouse inputs and prevent add another editing mode by mouse press
        }

        /// <summary>
        /// While no table border exists, the adorner is never added.
        /// </summary>
        protected override void Add()
        {
            if (_editableComboBoxTableBorder == null)
                return;
            base.Add();
        }

        /// <summary>
        /// This override only fires the added notification through FireAdornerAdded.
        /// </summary>
        protected override void AddToAdornerLayer()
        {
            FireAdornerAdded();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (DebugTools.AssertNotNull(_editableComboBoxTableBorder).Failed)
                return base.MeasureOverride(constraint);
            _editableComboBoxTableBorder.Measure(constraint);
            return _editableComboBoxTableBorder.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (DebugTools.AssertNotNull(_editableComboBoxTableBorder).Failed)
                return base.ArrangeOverride(finalSize);
            // The border is placed at the origin at its desired size, whatever finalSize is.
            _editableComboBoxTableBorder.Arrange(new Rect(new Point(0, 0), _editableComboBoxTableBorder.DesiredSize));
            return _editableComboBoxTableBorder.RenderSize;
        }

        public bool IsEditModeActive => _editableComboBoxTableBorder.IsEditModeActive;

        public IEditableComboBoxVisualTable EditableComboBoxVisualTable => _editableComboBoxTableBorder.EditableTable;
    }
}
