/*
 * Forwards measuring, arranging, focus, transform and dispatcher-pumping requests from objects
 * passed as plain object to WPF UIElements. GetUIElement uses an "as" cast, so these members do
 * not check the object's type themselves. IsConnected is the flag that
 * HasUIElementArrangeInfoProviderExtension reads to decide whether its cached facade must be
 * fetched again.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using JetBrains.Annotations;
using Valbeza.Calculation;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Provides an abstract/virtual layer between the LogicalTree item and the framework specific element (UIElement).
    /// </summary>
    public class UIElementFacade : IUIElementFacade, IService, IUIElementArrangeInfoProvider
    {
        #region IObjectFacade Members

        public bool SetFocus(object obj)
        {
            return GetUIElement(obj).Focus();
        }
        #endregion

        #region IItemMeasureService Members

        public void Measure(object obj, Size availableSize)
        {
            GetUIElement(obj).Measure(availableSize);
        }

        public void Arrange(object obj, Rect finalRect)
        {
            GetUIElement(obj).Arrange(finalRect);
        }

        /// <summary>
        /// Regions with outer parts report the size of their border instead of their own size.
        /// </summary>
        public Size GetRenderSize(object obj)
        {
            var regionWithOuterParts = obj as IRegionWithOuterParts;
            UIElement outerBorder = regionWithOuterParts != null ? regionWithOuterParts.RegionBorder : null;
            if (outerBorder != null)
            {
                return outerBorder.RenderSize;
            }
            
            var uiElement = GetUIElement(obj);
            Size renderSize = uiElement.RenderSize;
            // On initial drop (not reload) we see RenderSize == (0,0), 
            // but DesiredSize returns valid dimension.
            if (renderSize.Height == 0 && renderSize.Width == 0 &&
                !uiElement.IsVisible && uiElement.IsMeasureValid)
            {
                renderSize = GetDesiredSize(obj);
            }
            return renderSize;
        }

        public Size GetDesiredSize(object obj)
        {
            return GetUIElement(obj).DesiredSize;
        }

        /// <summary>
        /// VisualTreeHelper returns Rect.Empty, whose coordinates and sizes are infinite, when
        /// there is nothing to bound. In that case a zero-sized rectangle at the origin is returned
        /// instead, so callers never get infinite values.
        /// </summary>
        public virtual Rect GetDescendantBounds(object obj)
        {
            var result = VisualTreeHelper.GetDescendantBounds(GetUIElement(obj));
            if (IsRectEmpty(result))
                result = new Rect();
            return result;
        }

        public bool IsItemMeasureValid(object obj)
        {
            return GetUIElement(obj).IsMeasureValid;
        }

        public bool IsItemArrangeValid(object obj)
        {
            return GetUIElement(obj).IsArrangeValid;
        }

        /// <summary>
        /// Rect.Empty has positive infinity for X and Y and negative infinity for Width and Height,
        /// so all four IsInfinity checks are true for it.
        /// </summary>
        private static bool IsRectEmpty(Rect rect)
        {
            return Double.IsInfinity(rect.X) && Double.IsInfinity(rect.Y) && Double.IsInfinity(rect.Width) && Double.IsInfinity(rect.Height);
        }
        #endregion

        #region ITransformableElementProvider

        public void SetRenderTransform(object obj, Transform transform)
        {
            GetUIElement(obj).RenderTransform = transform;
        }

        public Point TranslatePoint(object source, object target, Point sourcePoint)
        {
            return GetUIElement(source).TranslatePoint(sourcePoint, GetUIElement(target));
        }

        /// <summary>
        /// If the transform cannot be computed, for example when ancestor is not actually an
        /// ancestor, the failure is only reported through a debug assertion, and the input bounds
        /// are returned unchanged.
        /// </summary>
        public Rect TransformBoundsToAncestor(object descendant, object ancestor, Rect bounds)
        {
            try
            {
                var descendantUIElement = GetUIElement(descendant);
                var ancestorUIElement = GetUIElement(ancestor);
                var transformToAncestor = descendantUIElement.TransformToAncestor(ancestorUIElement);
                return transformToAncestor.TransformBounds(bounds);
            }
            catch (Exception ex)
            {
                // If there is a well formed region selection happening then WPF might throw exception here but in
                // logic nothing is incorrectly happening - treat this as a warning level for debugging issues.
                DebugTools.FailAssertion(ex);
            }

            return bounds;
        }

        #endregion

        #region IUIThreadService members

        /// <summary>
        /// Both methods run WpfUtils.DoEvents on the current thread's dispatcher; they differ only
        /// in the priority passed, Loaded here and Input below.
        /// </summary>
        public void BlockUntilLoaded()
        {
            WpfUtils.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Loaded);
        }

        public void BlockUntilInput()
        {
            WpfUtils.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Input);
        }

        #endregion 
        
        #region Public Members

        /// <summary>
        /// Gets a value indicating if the current instance is connected.
        /// </summary>
        public bool IsConnected { get; set; }

        #endregion

        #region Internal Members

        /// <summary>
        /// A non-UIElement, or null, yields null here rather than an exception, unlike
        /// GetFrameworkElement in the derived facade.
        /// </summary>
        protected static UIElement GetUIElement(object obj)
        {
            return obj as UIElement;
        }

        #endregion

        #region IUIElementArrangeInfoProvider methods

        /// <summary>
        /// Delegates to the UIElement extension method of the same name on the converted element.
        /// </summary>
        public void ExecuteOnLayoutUpdated(object control, Action action)
        {
            GetUIElement(control).ExecuteOnLayoutUpdated(action);
        }
        #endregion
    }
}
