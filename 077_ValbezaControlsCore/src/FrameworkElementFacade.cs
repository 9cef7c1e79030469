/*
 * Forwards layout, naming, lifetime and attached-property requests from objects passed as plain
 * object to WPF FrameworkElements, extending the UIElement-level facade. Most members first
 * convert the object with GetFrameworkElement, which throws for anything else. Size and max-size
 * requests go through GetResizableElement, so an element implementing IResizableElementInfo can
 * send them to a nominated sub-element instead. Width and height setters then raise
 * ContentChangedEvent from the element that was resized. A separate static accessor caches one
 * registered IFrameworkElementFacade and asks the service registry for it again whenever the
 * cached instance is missing or no longer connected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using JetBrains.Annotations;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Provides an abstract/virtual layer between the LogicalTree item and the framework specific element (FrameworkElement).
    /// </summary>
    public class FrameworkElementFacade : UIElementFacade, IFrameworkElementFacade
    {
        #region IItemLoadService members

        public bool IsItemLoaded(object obj)
        {
            return GetFrameworkElement(obj).IsLoaded;
        }

        #endregion

        #region IItemResizeService members

        /// <summary>
        /// Sets both dimensions on the resizable element, which may be a sub-element rather than
        /// obj itself, and then raises ContentChangedEvent from that element. dragMode is passed
        /// through so the full-size check in GetResizableElement applies only when it is
        /// DragMode.None.
        /// </summary>
        public void SetSize(object obj, Size size, DragMode dragMode)
        {
            var elem = GetResizableElement(obj, dragMode);
            elem.Width = size.Width;
            elem.Height = size.Height;
            elem.RaiseEvent(new RoutedEventArgs(CommonRoutedEvents.ContentChangedEvent));
        }

        /// <summary>
        /// Instance shortcut over the static overload that drops the aspect-ratio flag. It defaults
        /// to DragMode.None, so callers that give no mode also get the full-size debug assertion.
        /// </summary>
        private FrameworkElement GetResizableElement(object obj, DragMode dragMode = DragMode.None)
        {
            bool preserveAspectRatio;
            return GetResizableElement(GetFrameworkElement(obj), dragMode, out preserveAspectRatio);
        }

        /// <summary>
        /// Reads the explicitly set Width and Height, not the rendered size, so an element whose
        /// size was never set returns NaN values.
        /// </summary>
        public Size GetSize(object obj)
        {
            var elem = GetResizableElement(obj);
            return new Size(elem.Width, elem.Height);
        }

        public void SetHeight(object obj, double height)
        {
            var elem = GetResizableElement(obj);
            elem.Height = height;
            elem.RaiseEvent(new RoutedEventArgs(CommonRoutedEvents.ContentChangedEvent));
        }

        public void SetWidth(object obj, double width)
        {
            var elem = GetResizableElement(obj);
            elem.Width = width;
            elem.RaiseEvent(new RoutedEventArgs(CommonRoutedEvents.ContentChangedEvent));
        }

        /// <summary>
        /// Sets the limits on the resizable element but, unlike the width and height setters,
        /// raises no ContentChangedEvent.
        /// </summary>
        public void SetMaxSize(object obj, Size maxSize)
        {
            var elem = GetResizableElement(obj);
            elem.MaxWidth = maxSize.Width;
            elem.MaxHeight = maxSize.Height;
        }

        /// <summary>
        /// Passes PositiveInfinity, the WPF default for MaxWidth and MaxHeight, to
        /// ClearValuePreserveBinding for both properties.
        /// </summary>
        public void ClearMaxSize(object obj)
        {
            var elem = GetResizableElement(obj);
            elem.ClearValuePreserveBinding(FrameworkElement.MaxWidthProperty, Double.PositiveInfinity);
            elem.ClearValuePreserveBinding(FrameworkElement.MaxHeightProperty, Double.PositiveInfinity);
        }

        #endregion

        #region IFrameworkElementFacade members

        public void SetItemName(object item, string name)
        {
            GetFrameworkElement(item).Name = name;
        }

        public string GetItemName(object item)
        {
            return GetFrameworkElement(item).Name;
        }

        public void ExecuteOnLoad(object obj, Action action)
        {
            GetFrameworkElement(obj).ExecuteOnLoad(action, false);
        }

        /// <summary>
        /// The handler is declared as null first so that the lambda can refer to itself and detach
        /// after its first run, which makes the action run at most once. An element that is not
        /// loaded when this is called gets the action at once on the calling thread, with no
        /// handler attached.
        /// </summary>
        public void ExecuteOnUnload(object obj, Action action)
        {
            var element = GetFrameworkElement(obj);
            RoutedEventHandler handler = null;
            handler = (d, e) =>
            {
                action();
                element.Unloaded -= handler;
            };

            if (element.IsLoaded)
            {
                element.Unloaded += handler;
            }
            else
            {
                action();
            }
        }
        # endregion

        #region Public Members
        
        /// <summary>
        /// With no WPF Application the action runs synchronously on the caller's thread. Otherwise
        /// it is queued on the application dispatcher at Background priority: with asynch set,
        /// BeginInvoke returns immediately; otherwise Invoke blocks the caller until the action has
        /// run.
        /// </summary>
        public void ExecuteInBackground(Action action, bool asynch = false)
        {
            if (Application.Current == null)
            {
                action();
                return;  
            }
            if (asynch)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, action);
            }
        }
        #endregion

        #region Internal Members

        /// <summary>
        /// Null fails the type test too, so both null and non-FrameworkElement objects raise
        /// ApplicationException rather than returning null.
        /// </summary>
        protected static FrameworkElement GetFrameworkElement(object obj)
        {
            var result = obj as FrameworkElement;
            if (!(obj is FrameworkElement))
            {
                throw new ApplicationException("Logic error! Item should be a framework element!");
            }

            return result;
        }

        #endregion

        #region IParentElementProvider Members

        /// <summary>
        /// FrameworkElement.Parent is the logical parent, not the visual one.
        /// </summary>
        public object GetParent([NotNull] object control)
        {
            return GetFrameworkElement(control).Parent;
        }

        #endregion

        #region MathFormatAttachedProperties
        /// <summary>
        /// Needs only a DependencyObject, not a FrameworkElement. For anything else the not-null
        /// assertion reports failure and the attached property is left untouched.
        /// </summary>
        public void SetHandleChangesEnabled(object item, bool value) 
        {
            var dep = item as DependencyObject;
            if (!DebugTools.AssertNotNull(dep).Failed)
            {
                MathFormatAttachedProperties.SetHandleChangesEnabled(dep, value);
            }
        }

        public void ClearHandleChangesEnabled(object item) 
        {
            var dep = item as DependencyObject;
            if (!DebugTools.AssertNotNull(dep).Failed)
            {
                MathFormatAttachedProperties.ClearHandleChangesEnabled(dep);
            }
        } 
        #endregion

        #region user vizualization storage

        /// <summary>
        /// Elements that implement IResizableElementInfo report their aspect-ratio flag, and if
        /// they name sub-element data, that sub-element becomes the target. For example, a
        /// container whose SubElementToResizeData points at an inner element returns the inner
        /// element. Outside a drag (DragMode.None), that sub-element is asserted to be full size.
        /// Plain elements come back unchanged, with preserveAspectRatio set to false.
        /// </summary>
        public static FrameworkElement GetResizableElement(
            FrameworkElement elem, DragMode dragMode, 
            out bool preserveAspectRatio)
        {
            var ri = elem as IResizableElementInfo;
            if (ri != null)
            {
                preserveAspectRatio = ri.PreserveAspectRatio;
                var subRg = ri.SubElementToResizeData;
                if (subRg != null)
                {
                    elem = subRg.Element;
                    if (dragMode == DragMode.None)
                    {
                        DebugTools.DevAssert(subRg.IsFullSize);
                    }
                }
            }
            else
            {
                preserveAspectRatio = false;
            }
            return elem;
        }
        #endregion

        #region PrintOutFormat

        public void SetOverrideLabelColor(object item, bool overideLabelColor)
        {
            var dep = item as DependencyObject;
            if (!DebugTools.AssertNotNull(dep).Failed)
            {
                MathFormatAttachedProperties.SetOverrideLabelColor(dep, overideLabelColor);
            }
        }

        /// <summary>
        /// Stores the value as given. GetLabeledIdFormatProperty later casts it to
        /// IDictionary&lt;IdLabels, ExtendedFont&gt;, so it must be of that type or null.
        /// </summary>
        public void SetLabeledIdFormatProperty(object item, object labelIdFormatDictionary)
        {
            var dep = item as DependencyObject;
            if (!DebugTools.AssertNotNull(dep).Failed)
            {
                dep.SetValue(AttachedProperties.LabeledIdFormatProperty, labelIdFormatDictionary);
            }
        }


        public bool GetOverrideLabelColor(object equationVisualElement)
        {
            return MathFormatAttachedProperties.GetOverrideLabelColor(GetFrameworkElement(equationVisualElement));
        }

        /// <summary>
        /// A stored value of another type throws InvalidCastException at this cast; an unset or
        /// null value comes back as null.
        /// </summary>
        public IDictionary<IdLabels, ExtendedFont> GetLabeledIdFormatProperty(object equationVisualElement)
        {
            var result = GetFrameworkElement(equationVisualElement).GetValue(AttachedProperties.LabeledIdFormatProperty);
            return (IDictionary<IdLabels, ExtendedFont>)result;
        }

        #endregion
    }

    /// <summary>
    /// The facade is held in one static field shared by all callers.
    /// </summary>
    public static class HasUIElementArrangeInfoProviderExtension
    {
        private static IFrameworkElementFacade _facade = null;
        public static IUIElementArrangeInfoProvider ArrangeInfoProvider
        {
            get
            {
                // Asks the registry again when nothing is cached yet or when the cached facade
                // reports IsConnected as false.
                if (!(_facade?.IsConnected ?? false))
                {
                    _facade = AppServiceRegistry.GetService<IFrameworkElementFacade>();
                }
                return _facade;
            }
        }
    }
}
