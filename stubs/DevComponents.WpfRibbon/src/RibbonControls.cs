// Stand-in for the ribbon controls of the commercial DevComponents.WpfRibbon library, which no
// package registry serves. It holds only what the program's code and XAML use, on the plain WPF
// controls: a window that finds its ribbon, a ribbon of tabs with an application menu and a quick
// access toolbar, bars, drop-down buttons (menu items), buttons with a checked state, a gallery,
// and the command registry the program connects its command extenders to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace DevComponents.WpfRibbon
{
    /// <summary>
    /// What a drop-down button does: opens its items (DropDown), acts as a plain button (Button),
    /// or neither updates its checked item nor opens by itself (None).
    /// </summary>
    public enum eButtonRole
    {
        None,
        Button,
        DropDown
    }

    /// <summary>
    /// The command parameter a button passes when it has none of its own: the button itself.
    /// </summary>
    public interface IButtonCommandParameter
    {
        object Source { get; }
    }

    public class ButtonCommandParameter : IButtonCommandParameter
    {
        public ButtonCommandParameter(object source)
        {
            Source = source;
        }

        public object Source { get; private set; }
    }

    /// <summary>
    /// Extra behaviour of the drop-down buttons bound to a command.
    /// </summary>
    public interface IButtonDropDownCommandExtender
    {
    }

    /// <summary>
    /// The extenders connected to commands.
    /// </summary>
    public static class RibbonCommandManager
    {
        private static readonly Dictionary<ICommand, IButtonDropDownCommandExtender> _extenders =
            new Dictionary<ICommand, IButtonDropDownCommandExtender>();

        public static void Connect(ICommand command, IButtonDropDownCommandExtender extender)
        {
            _extenders[command] = extender;
        }
    }

    /// <summary>
    /// A button of the ribbon that opens a drop-down of items (a menu item with submenu items).
    /// </summary>
    public class ButtonDropDown : MenuItem
    {
        public static readonly RoutedEvent PopupOpenedEvent = EventManager.RegisterRoutedEvent(
            nameof(PopupOpened), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonDropDown));

        public static readonly RoutedEvent PreviewOpenPopupEvent = EventManager.RegisterRoutedEvent(
            nameof(PreviewOpenPopup), RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(ButtonDropDown));

        public static readonly RoutedEvent PreviewClickEvent = EventManager.RegisterRoutedEvent(
            nameof(PreviewClick), RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(ButtonDropDown));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register(nameof(Image), typeof(object), typeof(ButtonDropDown));

        public static readonly DependencyProperty ImageSmallProperty =
            DependencyProperty.Register(nameof(ImageSmall), typeof(object), typeof(ButtonDropDown));

        public static readonly new DependencyProperty RoleProperty =
            DependencyProperty.Register(nameof(Role), typeof(eButtonRole?), typeof(ButtonDropDown));

        public static readonly DependencyProperty OptionGroupProperty =
            DependencyProperty.Register(nameof(OptionGroup), typeof(string), typeof(ButtonDropDown));

        public event RoutedEventHandler PopupOpened
        {
            add => AddHandler(PopupOpenedEvent, value);
            remove => RemoveHandler(PopupOpenedEvent, value);
        }

        /// <summary>
        /// Raised before the drop-down opens; a handler that marks it handled keeps it closed.
        /// </summary>
        public event RoutedEventHandler PreviewOpenPopup
        {
            add => AddHandler(PreviewOpenPopupEvent, value);
            remove => RemoveHandler(PreviewOpenPopupEvent, value);
        }

        /// <summary>
        /// Raised before a click acts; a handler that marks it handled cancels the click.
        /// </summary>
        public event RoutedEventHandler PreviewClick
        {
            add => AddHandler(PreviewClickEvent, value);
            remove => RemoveHandler(PreviewClickEvent, value);
        }

        public object Image
        {
            get => GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public object ImageSmall
        {
            get => GetValue(ImageSmallProperty);
            set => SetValue(ImageSmallProperty, value);
        }

        /// <summary>
        /// Unless set, a button with items is a drop-down and one without is a plain button.
        /// </summary>
        public new eButtonRole Role
        {
            get => (eButtonRole?)GetValue(RoleProperty) ?? (HasItems ? eButtonRole.DropDown : eButtonRole.Button);
            set => SetValue(RoleProperty, value);
        }

        /// <summary>
        /// Name of the group of buttons of which only one is checked at a time.
        /// </summary>
        public string OptionGroup
        {
            get => (string)GetValue(OptionGroupProperty);
            set => SetValue(OptionGroupProperty, value);
        }

        /// <summary>
        /// The pop-up that shows the items (the menu item's template part).
        /// </summary>
        public Popup Popup => GetTemplateChild("PART_Popup") as Popup;

        protected override void OnSubmenuOpened(RoutedEventArgs e)
        {
            var preview = new RoutedEventArgs(PreviewOpenPopupEvent, this);
            RaiseEvent(preview);
            if (preview.Handled)
            {
                IsSubmenuOpen = false;
                return;
            }
            base.OnSubmenuOpened(e);
            RaiseEvent(new RoutedEventArgs(PopupOpenedEvent, this));
        }

        /// <summary>
        /// A drop-down with a command of its own is a split button: a click on it runs the command
        /// and closes the menus it is in (its items open when the pointer rests on it).
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (!HasItems || Command == null)
            {
                base.OnMouseLeftButtonUp(e);
                return;
            }
            e.Handled = true;
            for (DependencyObject item = this; item is MenuItem menuItem; item = ItemsControl.ItemsControlFromItemContainer(menuItem))
            {
                menuItem.IsSubmenuOpen = false;
            }
            OnClick();
        }

        /// <summary>
        /// A command without a parameter of the button's own gets a <see cref="ButtonCommandParameter"/>.
        /// </summary>
        protected override void OnClick()
        {
            var preview = new RoutedEventArgs(PreviewClickEvent, this);
            RaiseEvent(preview);
            if (preview.Handled)
            {
                return;
            }
            if (Command == null || CommandParameter != null)
            {
                base.OnClick();
                return;
            }
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            var parameter = new ButtonCommandParameter(this);
            if (Command is RoutedCommand routed)
            {
                routed.Execute(parameter, CommandTarget ?? this);
            }
            else
            {
                Command.Execute(parameter);
            }
        }
    }

    /// <summary>
    /// A ribbon button with a header and a checked state of its own.
    /// </summary>
    public class ButtonEx : Button
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(object), typeof(ButtonEx));

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool), typeof(ButtonEx),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsCheckedChanged));

        public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent(
            nameof(Checked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonEx));

        public static readonly RoutedEvent UncheckedEvent = EventManager.RegisterRoutedEvent(
            nameof(Unchecked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonEx));

        public static readonly DependencyProperty IsCheckableProperty =
            DependencyProperty.Register(nameof(IsCheckable), typeof(bool), typeof(ButtonEx));

        public static readonly DependencyProperty OptionGroupProperty =
            DependencyProperty.Register(nameof(OptionGroup), typeof(string), typeof(ButtonEx));

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// A checkable button toggles its checked state when clicked.
        /// </summary>
        public bool IsCheckable
        {
            get => (bool)GetValue(IsCheckableProperty);
            set => SetValue(IsCheckableProperty, value);
        }

        /// <summary>
        /// Checkable buttons of one parent with the same option group are checked one at a time.
        /// </summary>
        public string OptionGroup
        {
            get => (string)GetValue(OptionGroupProperty);
            set => SetValue(OptionGroupProperty, value);
        }

        protected override void OnClick()
        {
            if (IsCheckable)
            {
                if (string.IsNullOrEmpty(OptionGroup))
                {
                    IsChecked = !IsChecked;
                }
                else
                {
                    var parent = System.Windows.Media.VisualTreeHelper.GetParent(this) ?? LogicalTreeHelper.GetParent(this);
                    if (parent != null)
                    {
                        foreach (var sibling in LogicalTreeHelper.GetChildren(parent).OfType<ButtonEx>())
                        {
                            if (sibling != this && sibling.OptionGroup == OptionGroup)
                            {
                                sibling.IsChecked = false;
                            }
                        }
                    }
                    IsChecked = true;
                }
            }
            base.OnClick();
        }

        public event RoutedEventHandler Checked
        {
            add => AddHandler(CheckedEvent, value);
            remove => RemoveHandler(CheckedEvent, value);
        }

        public event RoutedEventHandler Unchecked
        {
            add => AddHandler(UncheckedEvent, value);
            remove => RemoveHandler(UncheckedEvent, value);
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ButtonEx)d;
            button.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? CheckedEvent : UncheckedEvent, button));
        }
    }

    /// <summary>
    /// The application menu: the drop-down at the start of the ribbon.
    /// </summary>
    public class ApplicationMenu : ButtonDropDown
    {
    }

    /// <summary>
    /// A group of controls on a ribbon tab.
    /// </summary>
    public class RibbonBar : ItemsControl
    {
    }

    /// <summary>
    /// A panel that lays out ribbon bars side by side.
    /// </summary>
    public class RibbonBarPanel : StackPanel
    {
        public RibbonBarPanel()
        {
            Orientation = Orientation.Horizontal;
        }
    }

    /// <summary>
    /// A titled group of controls inside a ribbon bar.
    /// </summary>
    public class GroupPanel : ItemsControl
    {
    }

    public static class GalleryScrollViewerExtensions
    {
        /// <summary>
        /// Scrolls the gallery's items so that the given vertical offset is at the top.
        /// </summary>
        public static void BringIntoView(this ScrollViewer scrollViewer, double verticalOffset)
        {
            scrollViewer?.ScrollToVerticalOffset(verticalOffset);
        }
    }

    /// <summary>
    /// A scrolling list of items drawn through the item template.
    /// </summary>
    public class Gallery : ListBox
    {
        public ScrollViewer GalleryScrollViewer => FindDescendant<ScrollViewer>(this);

        private static T FindDescendant<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindDescendant<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A tab of the ribbon; its content is the bars, side by side.
    /// </summary>
    [ContentProperty(nameof(Bars))]
    public class RibbonTab : TabItem
    {
        private readonly StackPanel _bars = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTab()
        {
            Content = _bars;
        }

        public UIElementCollection Bars => _bars.Children;
    }

    /// <summary>
    /// The quick access toolbar.
    /// </summary>
    public class Qat : ItemsControl
    {
    }

    public class QatOperationAddEventArgs : EventArgs
    {
        public QatOperationAddEventArgs(object itemCopy)
        {
            ItemCopy = itemCopy;
        }

        /// <summary>
        /// The copy of the control that goes onto the quick access toolbar.
        /// </summary>
        public object ItemCopy { get; private set; }
    }

    /// <summary>
    /// The ribbon: its tabs, the application menu and the quick access toolbar, whose layout is
    /// kept as text so that it can be saved with the settings.
    /// </summary>
    public class Ribbon : TabControl
    {
        public static readonly DependencyProperty ApplicationMenuProperty =
            DependencyProperty.Register(nameof(ApplicationMenu), typeof(ApplicationMenu), typeof(Ribbon), new PropertyMetadata(OnPartChanged));

        public static readonly DependencyProperty QuickAccessToolbarProperty =
            DependencyProperty.Register(nameof(QuickAccessToolbar), typeof(Qat), typeof(Ribbon), new PropertyMetadata(OnPartChanged));

        public static readonly DependencyProperty QuickAccessToolbarLayoutProperty =
            DependencyProperty.Register(nameof(QuickAccessToolbarLayout), typeof(string), typeof(Ribbon));

        /// <summary>
        /// A focus scope of its own, as a menu or tool bar is: a command its buttons raise and no
        /// element of the ribbon handles goes on to the element focused in the window (the
        /// document), and from there up to the window.
        /// </summary>
        static Ribbon()
        {
            FocusManager.IsFocusScopeProperty.OverrideMetadata(typeof(Ribbon), new FrameworkPropertyMetadata(true));
        }

        /// <summary>
        /// The application menu and the quick access toolbar before the tab headers, the selected
        /// tab's bars below them.
        /// </summary>
        private static readonly ControlTemplate RibbonTemplate = CreateTemplate();

        public Ribbon()
        {
            Template = RibbonTemplate;
        }

        private static ControlTemplate CreateTemplate()
        {
            var header = new FrameworkElementFactory(typeof(StackPanel));
            header.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            foreach (var part in new[] { ApplicationMenuProperty, QuickAccessToolbarProperty })
            {
                var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
                presenter.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(part));
                header.AppendChild(presenter);
            }
            var tabs = new FrameworkElementFactory(typeof(TabPanel));
            tabs.SetValue(Panel.IsItemsHostProperty, true);
            header.AppendChild(tabs);
            var bars = new FrameworkElementFactory(typeof(ContentPresenter));
            bars.SetValue(ContentPresenter.ContentSourceProperty, "SelectedContent");
            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(header);
            root.AppendChild(bars);
            return new ControlTemplate(typeof(Ribbon)) { VisualTree = root };
        }

        /// <summary>
        /// The application menu and the quick access toolbar are the ribbon's logical children, so
        /// the commands their buttons raise go up through the ribbon to the window.
        /// </summary>
        private static void OnPartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ribbon = (Ribbon)d;
            ribbon.RemoveLogicalChild(e.OldValue);
            ribbon.AddLogicalChild(e.NewValue);
        }

        protected override System.Collections.IEnumerator LogicalChildren
        {
            get
            {
                var items = base.LogicalChildren;
                while (items != null && items.MoveNext())
                {
                    yield return items.Current;
                }
                foreach (var part in new object[] { ApplicationMenu, QuickAccessToolbar }.Where(part => part != null))
                {
                    yield return part;
                }
            }
        }

        public ApplicationMenu ApplicationMenu
        {
            get => (ApplicationMenu)GetValue(ApplicationMenuProperty);
            set => SetValue(ApplicationMenuProperty, value);
        }

        public Qat QuickAccessToolbar
        {
            get => (Qat)GetValue(QuickAccessToolbarProperty);
            set => SetValue(QuickAccessToolbarProperty, value);
        }

        public string QuickAccessToolbarLayout
        {
            get => (string)GetValue(QuickAccessToolbarLayoutProperty);
            set => SetValue(QuickAccessToolbarLayoutProperty, value);
        }

        /// <summary>
        /// Raised with the copy of a control before it is added to the quick access toolbar.
        /// </summary>
        public event EventHandler<QatOperationAddEventArgs> BeforeAddToQat;
    }

    /// <summary>
    /// A window with a ribbon, found among its content.
    /// </summary>
    public class RibbonWindow : Window
    {
        public Ribbon RibbonControl => FindRibbon(Content as DependencyObject);

        private static Ribbon FindRibbon(DependencyObject parent)
        {
            if (parent == null)
            {
                return null;
            }
            if (parent is Ribbon ribbon)
            {
                return ribbon;
            }
            return LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>().Select(FindRibbon).FirstOrDefault(found => found != null);
        }
    }
}
