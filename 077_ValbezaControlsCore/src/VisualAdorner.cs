/*
 * Adorner that holds any number of child elements and shows them as its own visual children. It
 * adds itself to the adorner layer while it is being constructed. It also listens for the adorned
 * element losing focus until Remove detaches it.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valbeza.Controls.Core
{
    [ContentProperty("VisualChildren")]
    public abstract class VisualAdorner : VisualAdornerBase
    {
        private readonly UIElementCollection _visualChildren;
        protected VisualAdorner(UIElement adornedElement, bool trackVisibility = false)
            : base(adornedElement, trackVisibility)
        {
            // This will re-route the inheriting adorner's children through our primary containment.
            _visualChildren = new UIElementCollection(this, this);
            Hookup();
        }

        protected virtual void OnLostFocus(object sender, RoutedEventArgs eventArgs)
        {

        }

        protected void Hookup()
        {
            // Registers with the adorner layer and subscribes to load and layout events in the
            // base class before the input settings below are applied.
            Add();
            Focusable = false;
            // The overlay ignores mouse hits, so clicks pass through to whatever lies beneath.
            IsHitTestVisible = false;
            AdornedElement.LostFocus += OnLostFocus;

            // Keep the inheriting adorner from drawing a focus rectangle around the adorner view.
            if(AdornedFrameworkElement != null)
            {
                AdornedFrameworkElement.FocusVisualStyle = null;
            }
        }

        public UIElementCollection VisualChildren
        {
            get { return _visualChildren; }
        }

        /// <summary>
        /// WPF builds the rendered tree from this count and GetVisualChild, so the adorner draws
        /// exactly the elements in the collection.
        /// </summary>
        protected override int VisualChildrenCount
        {
            [DebuggerStepThrough]
            get { return _visualChildren.Count; }
        }

        [DebuggerStepThrough]
        protected override Visual GetVisualChild(int index)
        {
            return _visualChildren[index];
        }

        [DebuggerStepThrough]
        protected void AddVisualChild(Visual child)
        {
            _visualChildren.Add((UIElement)child);
        }

        public override void Remove()
        {
            base.Remove();
            // The focus handler is unsubscribed only after the base has left the layer, which
            // undoes the subscription made in Hookup.
            AdornedElement.LostFocus -= OnLostFocus;
        }
    }
}
