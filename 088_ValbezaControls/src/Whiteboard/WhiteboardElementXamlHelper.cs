using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;

#nullable enable


namespace Valbeza.Controls.Whiteboard;

/// <summary>
/// Helper functions when generating XAML from a WhiteboardControl.  Note that
/// this class can be applied to a variety of FrameworkElements, not just the
/// WhiteboardControl.
/// </summary>
public class WhiteboardElementXamlHelper : FrameworkElementXamlHelper
{
    /// <summary>
    /// Gets an clone of the view.  This allow you to set properties that only apply to printing/exporting to PDF.
    /// Do not use the view from this function, it will not be the view that the user is interacting with,
    /// it is a special read-only view that can only be used for creating a PDF.
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public override UIElement? GetPrintView(UIElement element)
    {
        // Only whiteboard controls get a special print view; any other element gets the base print view.
        if (element is not IWhiteboardControl)
        {
            return base.GetPrintView(element);
        }

        var dataContext = base.GetPrintView(element);
        if (dataContext is not IWhiteboardControl whiteboardControl)
        {
            return null;
        }

        // Clears selection and other interactive state so it does not appear in the printed copy.
        whiteboardControl.ClearVisualState();

        return dataContext;
    }
}
