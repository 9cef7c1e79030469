/*
 * Base adorner that can follow the visibility of the element it decorates, hiding itself whenever
 * that element is not visible.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
    public abstract class VisibilityAwareAdorner : Adorner
    {
        protected VisibilityAwareAdorner(UIElement adornedElement, bool trackVisibility) : base(adornedElement)
        {
            if(trackVisibility)
            {
                // IsVisible false becomes Collapsed through the converter, so the adorner hides as
                // soon as the adorned element leaves view.
                var visibilityBinding = new Binding
                {
                    Path       = new PropertyPath(UIElement.IsVisibleProperty),
                    Source     = AdornedElement,
                    Converter  = new BooleanToVisibilityConverter()
                };

                SetBinding(VisibilityProperty, visibilityBinding);
            }
        }
    }
}
