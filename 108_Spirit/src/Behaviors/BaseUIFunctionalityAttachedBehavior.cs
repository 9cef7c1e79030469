using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;
using Valbeza.FunctionalitiesLimitation;

namespace Spirit.Behaviors
{
    /// <summary>
    /// Licence-based locking attached to a UI element: set as the element's
    /// <see cref="BehaviorProperty"/>, it learns its <see cref="AssociatedObject"/> and runs
    /// <see cref="OnLoaded"/> once the element is loaded. The behaviour key each element is locked
    /// with is kept on the element (<see cref="UIFunctionalityBehaviorKeyProperty"/>); a locked
    /// element shows its images dimmed and a tooltip telling that it needs a premium licence.
    /// </summary>
    public abstract class BaseUIFunctionalityAttachedBehavior : DependencyObject
    {
        private const double LockedImageOpacity = 0.5;
        private const string LockedToolTipResourceKey = "Freemium.LockedFunctionalityToolTip";

        public static readonly DependencyProperty BehaviorProperty = DependencyProperty.RegisterAttached(
            "Behavior", typeof(BaseUIFunctionalityAttachedBehavior), typeof(BaseUIFunctionalityAttachedBehavior),
            new PropertyMetadata(null, OnBehaviorChanged));

        public static readonly DependencyProperty UIFunctionalityBehaviorKeyProperty = DependencyProperty.RegisterAttached(
            "UIFunctionalityBehaviorKey", typeof(EnumFunctionalityBehaviorKey), typeof(BaseUIFunctionalityAttachedBehavior),
            new PropertyMetadata(EnumFunctionalityBehaviorKey.Enabled));

        private static readonly DependencyProperty UnlockedToolTipProperty = DependencyProperty.RegisterAttached(
            "UnlockedToolTip", typeof(object), typeof(BaseUIFunctionalityAttachedBehavior));

        public static BaseUIFunctionalityAttachedBehavior GetBehavior(DependencyObject element)
            => (BaseUIFunctionalityAttachedBehavior)element.GetValue(BehaviorProperty);

        public static void SetBehavior(DependencyObject element, BaseUIFunctionalityAttachedBehavior value)
            => element.SetValue(BehaviorProperty, value);

        public static EnumFunctionalityBehaviorKey GetUIFunctionalityBehaviorKey(DependencyObject element)
            => (EnumFunctionalityBehaviorKey)element.GetValue(UIFunctionalityBehaviorKeyProperty);

        public static void SetUIFunctionalityBehaviorKey(DependencyObject element, EnumFunctionalityBehaviorKey value)
            => element.SetValue(UIFunctionalityBehaviorKeyProperty, value);

        /// <summary>
        /// The element this behaviour is attached to.
        /// </summary>
        protected FrameworkElement AssociatedObject { get; private set; }

        /// <summary>
        /// Runs once, when the associated element is loaded.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        private static void OnBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is BaseUIFunctionalityAttachedBehavior behavior && d is FrameworkElement element)
            {
                behavior.AssociatedObject = element;
                if (element.IsLoaded)
                {
                    behavior.OnLoaded();
                    return;
                }

                RoutedEventHandler onLoaded = null;
                onLoaded = (sender, args) =>
                {
                    element.Loaded -= onLoaded;
                    behavior.OnLoaded();
                };
                element.Loaded += onLoaded;
            }
        }

        /// <summary>
        /// Dims the button's images (large, small, and a header that is an element) while locked.
        /// </summary>
        protected static void UpdateUIElementImageForButtonDropDown(object image, object imageSmall, object header, EnumFunctionalityBehaviorKey behaviorKey)
        {
            var opacity = behaviorKey == EnumFunctionalityBehaviorKey.DisabledWithPopup ? LockedImageOpacity : 1.0;
            foreach (var part in new[] { image, imageSmall, header })
            {
                if (part is UIElement element)
                {
                    element.Opacity = opacity;
                }
            }
        }

        /// <summary>
        /// While locked the element's tooltip tells that it needs a premium licence; unlocked, its
        /// own tooltip comes back.
        /// </summary>
        protected static void UpdateUIToolTip(FrameworkElement element, EnumFunctionalityBehaviorKey behaviorKey)
        {
            var lockedToolTip = element.TryFindResource(LockedToolTipResourceKey);
            if (behaviorKey == EnumFunctionalityBehaviorKey.DisabledWithPopup)
            {
                if (lockedToolTip != null && !Equals(element.ToolTip, lockedToolTip))
                {
                    element.SetValue(UnlockedToolTipProperty, element.ToolTip);
                    element.ToolTip = lockedToolTip;
                }
            }
            else if (lockedToolTip != null && Equals(element.ToolTip, lockedToolTip))
            {
                element.ToolTip = element.GetValue(UnlockedToolTipProperty);
            }
        }
    }
}
