using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Helpers for WPF elements, units, colors and the dispatcher.
    /// </summary>
    public static class WpfUtils
    {
        private const double DipsPerInch = 96.0;
        private const double PointsPerInch = 72.0;
        private const double CmPerInch = 2.54;
        private const double HimetricPerInch = 2540.0;

        public static readonly Size SizeInfinity = new Size(double.PositiveInfinity, double.PositiveInfinity);

        /// <summary>
        /// The product name of the running program.
        /// </summary>
        public static string ApplicationFullName
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                return assembly?.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly?.GetName().Name;
            }
        }

        /// <summary>
        /// The product name under a licence type: the resource "Application.FullName.&lt;type&gt;"
        /// found from <paramref name="resourcesElement"/>, else <see cref="ApplicationFullName"/>.
        /// </summary>
        public static string GetApplicationFullName(Enum licenseType, FrameworkElement resourcesElement)
        {
            return resourcesElement?.TryFindResource("Application.FullName." + licenseType) as string ?? ApplicationFullName;
        }

        #region Units

        public static double InchesToDips(double inches) => inches * DipsPerInch;

        public static double DipsToInches(double dips) => dips / DipsPerInch;

        public static double CmToDips(double cm) => cm / CmPerInch * DipsPerInch;

        public static double DipsToCm(double dips) => dips / DipsPerInch * CmPerInch;

        public static double DipsToPoints(this double dips) => dips / DipsPerInch * PointsPerInch;

        public static double PointsToDips(this double points) => points / PointsPerInch * DipsPerInch;

        public static double DipsToHIMETRIC(this double dips) => dips / DipsPerInch * HimetricPerInch;

        #endregion

        #region Colors and brushes

        public static Color GdiToWpf(this System.Drawing.Color color) => Color.FromArgb(color.A, color.R, color.G, color.B);

        public static System.Drawing.Color WpfToGdi(this Color color) => System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

        /// <summary>
        /// The color of a name ("Red") or of a "#AARRGGBB" text.
        /// </summary>
        public static Color WpfColorFromName(this string colorName) => (Color)ColorConverter.ConvertFromString(colorName);

        public static SolidColorBrush CreateSolidWpfBrush(this Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        public static SolidColorBrush CreateSolidWpfBrush(this System.Drawing.Color color) => color.GdiToWpf().CreateSolidWpfBrush();

        /// <summary>
        /// The brush itself when it already is a solid brush of that color, else a new solid brush.
        /// </summary>
        public static Brush ChangeBrushColor(this Brush brush, Color color)
        {
            if (brush is SolidColorBrush solid && solid.Color == color)
            {
                return brush;
            }
            return color.CreateSolidWpfBrush();
        }

        public static Brush ChangeBrushColor(this Brush brush, System.Drawing.Color color) => brush.ChangeBrushColor(color.GdiToWpf());

        #endregion

        #region Tree

        /// <summary>
        /// Clears the property's local value; a property set by a binding keeps the binding and
        /// takes the given value instead.
        /// </summary>
        public static void ClearValuePreserveBinding(this DependencyObject dependencyObject, DependencyProperty property, object value)
        {
            if (BindingOperations.IsDataBound(dependencyObject, property))
            {
                dependencyObject.SetCurrentValue(property, value);
            }
            else
            {
                dependencyObject.ClearValue(property);
            }
        }

        public static bool HasLocalValue(this DependencyObject dependencyObject, DependencyProperty property)
        {
            return dependencyObject.ReadLocalValue(property) != DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// The first visual ancestor of type <typeparamref name="T"/>, the object itself first when
        /// <paramref name="includeSelf"/> is set; null when there is none.
        /// </summary>
        public static T TryFindVisualAncestor<T>(this DependencyObject dependencyObject, bool includeSelf = false) where T : class
        {
            return Ancestors(dependencyObject, includeSelf).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first visual ancestor of type <typeparamref name="T"/> below the first ancestor of
        /// type <typeparamref name="TLimit"/>; null when there is none before the limit.
        /// </summary>
        public static T TryFindVisualAncestorLimited<T, TLimit>(this DependencyObject dependencyObject) where T : class where TLimit : class
        {
            return Ancestors(dependencyObject, false).TakeWhile(ancestor => !(ancestor is TLimit)).OfType<T>().FirstOrDefault();
        }

        public static T TryFindAncestorIncludingSelf<T>(this DependencyObject dependencyObject, bool includeSelf = true) where T : class
        {
            return Ancestors(dependencyObject, includeSelf).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The nearest logical-tree ancestor of the type; null when there is none.
        /// </summary>
        public static T FindLogicalAncestor<T>(this DependencyObject dependencyObject) where T : class
        {
            for (var parent = dependencyObject == null ? null : LogicalTreeHelper.GetParent(dependencyObject); parent != null; parent = LogicalTreeHelper.GetParent(parent))
            {
                if (parent is T match)
                {
                    return match;
                }
            }
            return null;
        }

        public static T GetParent<T>(DependencyObject dependencyObject) where T : class
        {
            return Ancestors(dependencyObject, false).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first ancestor whose type has the given name.
        /// </summary>
        public static DependencyObject TryFindVisualAncestorByString(string typeName, DependencyObject dependencyObject)
        {
            return Ancestors(dependencyObject, false).FirstOrDefault(a => a.GetType().Name == typeName || a.GetType().FullName == typeName);
        }

        public static bool IsAncestorOf(DependencyObject ancestor, DependencyObject descendant)
        {
            return descendant != null && Ancestors(descendant, false).Contains(ancestor);
        }

        /// <summary>
        /// The adorners placed on the element and on its visual descendants.
        /// </summary>
        public static IEnumerable<Adorner> GetAdornersOfDescendants(UIElement element)
        {
            var result = new List<Adorner>();
            var pending = new Stack<DependencyObject>();
            pending.Push(element);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                if (current is UIElement uiElement)
                {
                    var adorners = AdornerLayer.GetAdornerLayer(uiElement)?.GetAdorners(uiElement);
                    if (adorners != null)
                    {
                        result.AddRange(adorners);
                    }
                }
                if (current is Visual)
                {
                    for (var i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                    {
                        pending.Push(VisualTreeHelper.GetChild(current, i));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Removes all the elements of the panel's collection.
        /// </summary>
        public static void RemoveAll(this System.Windows.Controls.UIElementCollection elements)
        {
            elements.Clear();
        }

        /// <summary>
        /// The visual parent; null for the root or an object that is not a visual.
        /// </summary>
        public static DependencyObject GetVisualParent(this DependencyObject dependencyObject)
        {
            return dependencyObject is Visual || dependencyObject is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(dependencyObject)
                : null;
        }

        /// <summary>
        /// The direct visual children; none for an object that is not a visual.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject dependencyObject)
        {
            if (!(dependencyObject is Visual || dependencyObject is System.Windows.Media.Media3D.Visual3D))
            {
                yield break;
            }
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                yield return VisualTreeHelper.GetChild(dependencyObject, i);
            }
        }

        /// <summary>
        /// The visual descendants of type <typeparamref name="T"/>, in tree order. The search stops
        /// at each one found unless <paramref name="searchInsideMatches"/> is set.
        /// </summary>
        public static IEnumerable<T> GetDescendantsOfType<T>(this DependencyObject dependencyObject, bool searchInsideMatches = false) where T : class
        {
            foreach (var child in dependencyObject.GetVisualChildren())
            {
                var match = child as T;
                if (match != null)
                {
                    yield return match;
                    if (!searchInsideMatches)
                    {
                        continue;
                    }
                }
                foreach (var descendant in child.GetDescendantsOfType<T>(searchInsideMatches))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The first visual descendant of type <typeparamref name="T"/> named
        /// <paramref name="name"/>, or null. With <paramref name="applyTemplate"/> the element's
        /// template is applied first, so that the parts it creates are found too.
        /// </summary>
        public static T GetNamedDescendant<T>(this DependencyObject element, string name, bool applyTemplate) where T : FrameworkElement
        {
            if (applyTemplate)
            {
                (element as FrameworkElement)?.ApplyTemplate();
            }
            return element.GetDescendantsOfType<T>(true).FirstOrDefault(descendant => descendant.Name == name);
        }

        /// <summary>
        /// True when a visual descendant of type <typeparamref name="T"/> meets the condition;
        /// <paramref name="child"/> is the first such descendant, in tree order.
        /// </summary>
        public static bool AtLeastOneChildSatisfyPassedCondition<T>(this DependencyObject element, Func<T, bool> condition, out T child) where T : class
        {
            child = element == null ? null : element.GetDescendantsOfType<T>(true).FirstOrDefault(condition);
            return child != null;
        }

        /// <summary>
        /// The ancestors, nearest first: the visual parent where there is one, else the logical one.
        /// </summary>
        public static IEnumerable<DependencyObject> Ancestors(DependencyObject dependencyObject, bool includeSelf)
        {
            var current = includeSelf ? dependencyObject : ParentOf(dependencyObject);
            while (current != null)
            {
                yield return current;
                current = ParentOf(current);
            }
        }

        private static DependencyObject ParentOf(DependencyObject dependencyObject)
        {
            if (dependencyObject is Visual || dependencyObject is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(dependencyObject) ?? LogicalTreeHelper.GetParent(dependencyObject);
            }
            return dependencyObject == null ? null : LogicalTreeHelper.GetParent(dependencyObject);
        }

        #endregion

        #region Focus and input

        /// <summary>
        /// The element that has focus in the focus scope of <paramref name="element"/>.
        /// </summary>
        public static IInputElement GetFocusedElementInSameScope(this DependencyObject element)
        {
            var scope = FocusManager.GetFocusScope(element);
            return scope == null ? null : FocusManager.GetFocusedElement(scope);
        }

        /// <summary>
        /// Binds the handlers to the preview phase of the command on the element, so that they
        /// run before the element's own class handling of the command.
        /// </summary>
        /// <param name="markHandled">When set, the command is marked handled after <paramref name="executed"/> ran.</param>
        /// <param name="previewEventToo">When set, the handlers are bound to the bubbling phase as well.</param>
        public static void AddPreemptiveCommandBinding(this UIElement element, ICommand command,
            ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute = null, bool markHandled = false, bool previewEventToo = false)
        {
            var binding = new CommandBinding(command);
            if (previewEventToo)
            {
                element.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
            }
            if (executed != null)
            {
                binding.PreviewExecuted += markHandled
                    ? (sender, args) =>
                    {
                        executed(sender, args);
                        args.Handled = true;
                    }
                    : executed;
            }
            if (canExecute != null)
            {
                binding.PreviewCanExecute += canExecute;
            }
            element.CommandBindings.Add(binding);
        }

        /// <summary>
        /// Makes the keyboard the most recent input device, as after a key press, so that a context
        /// menu opened with the mouse still shows its keyboard cues. Nothing happens while no
        /// window has the keyboard.
        /// </summary>
        public static void SetMostRecentInputDeviceToKeyboardDevice()
        {
            var keyboard = Keyboard.PrimaryDevice;
            var source = keyboard.ActiveSource;
            if (source == null)
                return;
            InputManager.Current.ProcessInput(new KeyEventArgs(keyboard, source, Environment.TickCount, Key.None) { RoutedEvent = Keyboard.PreviewKeyUpEvent });
        }

        /// <summary>
        /// True when the mouse moved far enough from <paramref name="start"/> to start a drag.
        /// </summary>
        public static bool IsSignificantMouseMove(Point start, Point current)
        {
            return Math.Abs(current.X - start.X) >= SystemParameters.MinimumHorizontalDragDistance
                || Math.Abs(current.Y - start.Y) >= SystemParameters.MinimumVerticalDragDistance;
        }

        /// <summary>
        /// True when the current input language uses an input method editor (East Asian languages).
        /// </summary>
        public static bool ShouldSuspendInputMethod()
        {
            var language = InputLanguageManager.Current?.CurrentInputLanguage ?? CultureInfo.CurrentUICulture;
            switch (language.TwoLetterISOLanguageName)
            {
                case "ja":
                case "zh":
                case "ko":
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Bindings and notification

        /// <summary>
        /// Binds <paramref name="property"/> of <paramref name="target"/> to the setting named
        /// <paramref name="settingName"/> of <paramref name="settings"/>.
        /// </summary>
        public static BindingExpressionBase BindToSetting(this object settings, DependencyObject target, DependencyProperty property, string settingName)
        {
            var binding = new Binding(settingName) { Source = settings, Mode = BindingMode.OneWay };
            return BindingOperations.SetBinding(target, property, binding);
        }

        /// <summary>
        /// The same binding, called on the target.
        /// </summary>
        public static BindingExpressionBase BindToSetting(this DependencyObject target, INotifyPropertyChanged settings, DependencyProperty property, string settingName)
        {
            return BindToSetting(settings, target, property, settingName);
        }

        /// <summary>
        /// Sets the field and raises <paramref name="handler"/> when the value changes.
        /// </summary>
        public static void SetPropertyAndNotify<T>(ref T field, T value, object sender, PropertyChangedEventHandler handler, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Transforms and animation

        /// <summary>
        /// The transforms applied one after the other (null ones left out), as one frozen
        /// transform.
        /// </summary>
        public static GeneralTransform GroupTransformsAsFrozen(params GeneralTransform[] transforms)
        {
            var group = new GeneralTransformGroup();
            foreach (var transform in transforms)
            {
                if (transform != null)
                {
                    group.Children.Add(transform);
                }
            }
            group.Freeze();
            return group;
        }

        public static Transform GroupTransformsAsFrozen(params Transform[] transforms)
        {
            var group = new TransformGroup();
            foreach (var transform in transforms)
            {
                if (transform != null)
                {
                    group.Children.Add(transform);
                }
            }
            group.Freeze();
            return group;
        }

        /// <summary>
        /// Makes the element blink: shown for half the period, hidden for the other half. A
        /// period of 0 stops the blinking.
        /// </summary>
        public static void Blink(IEnumerable<UIElement> elements, int periodMilliseconds)
        {
            foreach (var element in elements)
            {
                element.Blink(periodMilliseconds);
            }
        }

        public static void Blink(this UIElement element, int periodMilliseconds)
        {
            if (periodMilliseconds <= 0)
            {
                element.BeginAnimation(UIElement.OpacityProperty, null);
                return;
            }
            var animation = new DoubleAnimationUsingKeyFrames
            {
                Duration = TimeSpan.FromMilliseconds(periodMilliseconds),
                RepeatBehavior = RepeatBehavior.Forever
            };
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.Zero)));
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(periodMilliseconds / 2.0))));
            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        #endregion

        #region Dispatcher

        public static void DoWork(Action work)
        {
            work();
        }

        /// <summary>
        /// Runs the element's action once it is loaded. When it already is, the action runs now,
        /// or (without <paramref name="executeNowIfLoaded"/>) from the dispatcher at Loaded
        /// priority.
        /// </summary>
        public static void ExecuteOnLoad(this FrameworkElement element, Action action, bool executeNowIfLoaded = true)
        {
            if (element.IsLoaded)
            {
                if (executeNowIfLoaded)
                {
                    action();
                }
                else
                {
                    element.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, action);
                }
                return;
            }
            RoutedEventHandler handler = null;
            handler = (sender, args) =>
            {
                element.Loaded -= handler;
                action();
            };
            element.Loaded += handler;
        }

        /// <summary>
        /// Runs the action after the element's next layout pass.
        /// </summary>
        public static void ExecuteOnLayoutUpdated(this UIElement element, Action action)
        {
            EventHandler handler = null;
            handler = (sender, args) =>
            {
                element.LayoutUpdated -= handler;
                action();
            };
            element.LayoutUpdated += handler;
        }

        /// <summary>
        /// Measures, arranges and lays out the element at the given size now, though it is not
        /// shown, so that its visual tree is built.
        /// </summary>
        public static void ForceRendering(this UIElement element, Size size)
        {
            element.Measure(size);
            element.Arrange(new Rect(size));
            element.UpdateLayout();
        }

        /// <summary>
        /// Processes the dispatcher's pending work down to background priority.
        /// </summary>
        public static void DoEvents()
        {
            Dispatcher.CurrentDispatcher.DoEvents();
        }

        /// <summary>
        /// Processes the dispatcher's pending work down to the given priority.
        /// </summary>
        public static void DoEvents(this Dispatcher dispatcher, DispatcherPriority priority = DispatcherPriority.Background)
        {
            var frame = new DispatcherFrame();
            dispatcher.BeginInvoke(priority, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Waits until the dispatcher of <paramref name="thread"/> has nothing left to do;
        /// false when the timeout passed first.
        /// </summary>
        public static bool WaitForIdle(Thread thread, TimeSpan? timeout = null)
        {
            var dispatcher = Dispatcher.FromThread(thread);
            if (dispatcher == null)
            {
                return true;
            }
            if (dispatcher.CheckAccess())
            {
                var frame = new DispatcherFrame();
                dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                return true;
            }
            var operation = dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { }));
            return operation.Wait(timeout ?? TimeSpan.FromMilliseconds(-1)) == DispatcherOperationStatus.Completed;
        }

        #endregion
    }
}
