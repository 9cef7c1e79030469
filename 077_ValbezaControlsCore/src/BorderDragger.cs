using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// BorderDragger is a <see cref="System.Windows.Controls.Control"/> which implements resizing logic on its own (<see cref="DragResizeContainer.HandleMouseMove(SizingAdorner.Signal,IInputElement,MouseEventArgs)"/>
    /// handles drags whose origins are within this object).
    /// Unlike Thumb, BorderDragger can be big (more than 1.4 mm in actual PCB) and mouse movements won't be limited to BorderDragger area during dragging (mouse pointer can go faster than dragged outline of PCB area)
    /// To enable user to resize areas precisely, resizing drag's own behavior is used.
    /// Individual border draggers are BorderDragger instances
    /// </summary>
    public class BorderDragger : Control
    {
        private static readonly System.Type _typeOfThis;

        static BorderDragger()
        {
            _typeOfThis = typeof(BorderDragger);
            // The default style key is this type, so a theme style targeting BorderDragger must
            // exist, or the control has no template and draws nothing.
            DefaultStyleKeyProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(_typeOfThis));
        }
    }
}
