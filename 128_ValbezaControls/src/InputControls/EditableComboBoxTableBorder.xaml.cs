/*
 * Border that hosts an EditableComboBoxVisualTable and lets the user resize its scroll viewer by
 * dragging. The constructor sets DataContext to the table's view model before InitializeComponent
 * so XAML bindings see it on load. It then inserts the table at index 0 of tableGrid, below later
 * children in z-order. Refresh, IsEditModeActive and EditableTable forward to the wrapped table.
 * Mouse-down events are marked handled so they stop routing to parent elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Size = System.Windows.Size;

namespace Valbeza.Controls.InputControls;

public partial class EditableComboBoxTableBorder
{
    public const double TableValuesSeparatingLineThickness = 0.5;

    public static readonly Size MinimumVisibleEditableTableSize = new(57, 71);
    public static readonly Brush BorderBrushColor = new SolidColorBrush(Color.FromArgb(255, 78, 126, 155));
    public static readonly Thickness EditableComboBoxBorderThickness = new(TableValuesSeparatingLineThickness);

    private readonly EditableComboBoxVisualTable _editableComboBoxView;

    public EditableComboBoxTableBorder(EditableComboBoxVisualTable editableComboBoxView)
    {
        _editableComboBoxView = editableComboBoxView;
        
        DataContext = _editableComboBoxView.ViewModel;
        InitializeComponent();
        
        tableGrid.Children.Insert(0, _editableComboBoxView);
    }

    public void Refresh(EditableComboBoxTableCellsFontFormats cellsFontFormats, ExtendedFont operatorFormat)
    {
        _editableComboBoxView.Refresh(cellsFontFormats, operatorFormat);
    }

    public bool IsEditModeActive => _editableComboBoxView.IsActive;

    public IEditableComboBoxVisualTable EditableTable => _editableComboBoxView;

    private void OnDragDeltaResizeTable(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
    {
        // Adds the drag delta to the current viewport width. Widths at or below the 57 minimum
        // leave MaxWidth unchanged. Otherwise the width is capped at the content extent plus the
        // scrollbar width: viewport 100, drag +30 gives 130; with extent 110 and a 17 scrollbar,
        // MaxWidth becomes 127.
        var preferredTableWidth = ECB_ScrollViewer.ViewportWidth + e.HorizontalChange;

        if (preferredTableWidth.IsGreaterThan(MinimumVisibleEditableTableSize.Width))
        {
            var maxTableWidth = ECB_ScrollViewer.ExtentWidth + SystemParameters.VerticalScrollBarWidth;

            ECB_ScrollViewer.MaxWidth = preferredTableWidth.IsLessThan(maxTableWidth)
                ? preferredTableWidth
                : maxTableWidth;
        }

        // Same rule for height, using the 71 minimum and the horizontal scrollbar height.
        var preferredTableHeight = ECB_ScrollViewer.ViewportHeight + e.VerticalChange;

        if (preferredTableHeight.IsGreaterThan(MinimumVisibleEditableTableSize.Height))
        {
            var maxTableHeight = ECB_ScrollViewer.ExtentHeight + SystemParameters.HorizontalScrollBarHeight;

            ECB_ScrollViewer.MaxHeight = preferredTableHeight.IsLessThan(maxTableHeight)
                ? preferredTableHeight
                : maxTableHeight;
        }
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);

        // Set after the base call so this control still sees the press.
        e.Handled = true;
    }
}
