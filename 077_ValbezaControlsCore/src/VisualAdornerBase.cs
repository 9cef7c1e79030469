/*
 * Base adorner that manages its own place in an adorner layer and keeps its render transform
 * wrapped in a private TransformGroup. Add places it in the layer, either right away or when the
 * adorned element loads. It then re-adds itself after each later load and pushes arrange requests
 * to the layer on layout changes. Remove undoes these subscriptions and takes it out of the layer.
 * A static helper places any adorner into a chosen decorator's layer using the same rules.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
    public abstract class VisualAdornerBase : VisibilityAwareAdorner
    {
        /// <summary>
        /// Set by Remove so that a Loaded event already in flight cannot put the adorner back.
        /// </summary>
        private bool _removed;
        /// <summary>
        /// Always the effective RenderTransform, holding at most one child: the last transform
        /// assigned.
        /// </summary>
        private readonly TransformGroup _renderTransformGroup = new TransformGroup();

        private static readonly Type _typeOfThis;

        static VisualAdornerBase()
        {
            _typeOfThis = typeof (VisualAdornerBase);
            AdornerAddedEvent = EventManager.RegisterRoutedEvent("AdornerAdded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), _typeOfThis);
            // Coercion turns every transform assigned to RenderTransform into the shared group.
            RenderTransformProperty.OverrideMetadata(_typeOfThis, new PropertyMetadata(RenderTransformProperty.DefaultMetadata.DefaultValue, null, CoerceRenderTransformPropertyValue));
        }

        /// <summary>
        /// A null value or a non-Transform value passes through unchanged; only real transforms are
        /// wrapped.
        /// </summary>
        private static object CoerceRenderTransformPropertyValue(DependencyObject d, object basevalue)
        {
            if(d is VisualAdornerBase adorner && basevalue is Transform transform)
            {
                return adorner.UpdateRenderTransformGroup(transform);
            }

            return basevalue;
        }

        public static readonly RoutedEvent AdornerAddedEvent;

        protected VisualAdornerBase(UIElement adornedElement, bool trackVisibility)
            : base(adornedElement, trackVisibility)
        {
            // make sure the render transform is the TransformGroup
            RenderTransform = UpdateRenderTransformGroup(RenderTransform);
        }

        private Transform UpdateRenderTransformGroup(Transform transform)
        {
            // Setting the group itself would otherwise clear it and then add it to its own
            // children.
            if(ReferenceEquals(transform, _renderTransformGroup))
            {
                return transform;
            }

            // For example, assigning a TranslateTransform of 5 units replaces whatever child was
            // there, so the group then holds only that translation.
            _renderTransformGroup.Children.Clear();
            _renderTransformGroup.Children.Add(transform);
            return _renderTransformGroup;
        }

        protected void FireAdornerAdded()
        {
            // The event is raised on the adorned element, with this adorner as the source, and
            // bubbles up from there.
            AdornedElement.RaiseEvent(new RoutedEventArgs(AdornerAddedEvent, this));
        }

        public virtual void Remove()
        {
            _removed = true;
            if(AdornedFrameworkElement != null)
            {
                AdornedFrameworkElement.Loaded -= AdornedElementLoadedHandler;
            }
            LayoutUpdated -= OnLayoutUpdated;

            if(ParentAdornerLayer != null)
            {
                ParentAdornerLayer.Remove(this);
            }
        }

        protected virtual void Add()
        {
            // A non-framework element has no Loaded event, so it is added at once; a loaded
            // framework element is added now, and an unloaded one waits for its Loaded event.
            if(AdornedFrameworkElement == null || AdornedFrameworkElement.IsLoaded)
            {
                AddToAdornerLayer();
            }
            if(AdornedFrameworkElement != null)
            {
                // Stays subscribed after the first load, so each time the element is loaded again
                // the adorner is put back in the right layer.
                AdornedFrameworkElement.Loaded += AdornedElementLoadedHandler;
            }
            LayoutUpdated += OnLayoutUpdated;
        }

        protected virtual void AddToAdornerLayer()
        {
            // This finds the nearest adorner layer above the adorned element; it is null when
            // there is none, for example when the element is not in a visual tree.
            var adornerLayer = AdornedElementAdornerLayer;

            // If the adorner is already in the correct layer, nothing changes, so calling this
            // repeatedly does no harm.
            if (adornerLayer == null || adornerLayer == ParentAdornerLayer)
            {
                return;
            }

            // if for whatever reason the adorner has been moved in the adorner layer
            // remove it
            if (ParentAdornerLayer != null)
            {
                ParentAdornerLayer.Remove(this);
            }

            adornerLayer.Add(this);
        }

        private void AdornedElementLoadedHandler(object sender, RoutedEventArgs e)
        {
            if(_removed)
            {
                return;
            }

            AddToAdornerLayer();
        }

        private void OnLayoutUpdated(object sender, EventArgs args)
        {
            // When the adorner's arrange has become invalid, the parent layer is asked to arrange
            // again so the adorner keeps its position next to its element.
            if (IsVisible && !IsArrangeValid && DebugTools.AssertNotNull(ParentAdornerLayer).Passed)
            {
                ParentAdornerLayer.InvalidateArrange();
            }
        }

        protected AdornerLayer AdornedElementAdornerLayer
        {
            get { return AdornerLayer.GetAdornerLayer(AdornedElement); }
        }

        protected AdornerLayer ParentAdornerLayer
        {
            get { return VisualParent as AdornerLayer; }
        }

        protected FrameworkElement AdornedFrameworkElement
        {
            get { return AdornedElement as FrameworkElement; }
        }

        /// <summary>
        /// Uses the decorator's own layer rather than searching up from an adorned element, and
        /// applies the same keep, move or add rules to any adorner.
        /// </summary>
        public static void AddToAdornerLayer(AdornerDecorator adornerDecorator, Adorner adorner)
        {
            var adornerLayer = adornerDecorator.AdornerLayer;

            if (adornerLayer == null)
            {
                return;
            }

            // The parent is read from the visual tree because a general Adorner lacks the
            // ParentAdornerLayer helper.
            if (VisualTreeHelper.GetParent(adorner) is AdornerLayer parentLayer)
            {
                if (ReferenceEquals(parentLayer, adornerLayer))
                {
                    // The valid adorner is on the current adorner layer, but not currently painting - so just return.
                    // This happens, for example, when a worksheet is hidden and later shown.
                    return;
                }

                // Any other condition could lead to a visual tree that can never paint, so remove it from the old layer and re-add it to the correct layer.
                parentLayer.Remove(adorner);
            }

            adornerLayer.Add(adorner);
        }
    }
}
