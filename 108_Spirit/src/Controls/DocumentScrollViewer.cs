/*
 * Exposes the template's vertical scroll bar and reads or writes the text of a ToolTip object
 * placed on it.
 */
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;

namespace Spirit.Controls;

public class DocumentScrollViewer : ScrollViewer
{
    private const string PartVerticalScrollBar = "PART_VerticalScrollBar";
    private ScrollBar _verticalScrollBar;

    public ScrollBar VerticalScrollBar => _verticalScrollBar;

    public override void OnApplyTemplate()
    {
        // Stays null until the template applies, or if the part is missing or not a ScrollBar.
        _verticalScrollBar = GetTemplateChild(PartVerticalScrollBar) as ScrollBar;
        base.OnApplyTemplate();
    }


    public string TooltipText
    {
        get { return (_verticalScrollBar?.ToolTip as ToolTip)?.Content as string; }
        set
        {
            // Only an existing ToolTip object is updated; otherwise the value is dropped.
            if ((_verticalScrollBar?.ToolTip as ToolTip) is { } tooltip)
            {
                tooltip.Content = value;
            }
        }
    }
}
