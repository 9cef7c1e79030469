// Stand-in for the docking controls of the commercial DevComponents.WpfDock library, which no
// package registry serves. It holds only what the program calls: a dock site that docks,
// floats and detaches windows, tab groups of dock windows, and a split panel. Built into
// 044_DevComponentsWpfDock's assembly together with the library's interfaces from that part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DevComponents.WpfDock
{
    public enum eDockSide
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// A window that can be docked in a <see cref="DockSite"/>, shown as a tab of a
    /// <see cref="DockWindowGroup"/>, or floated.
    /// </summary>
    public class DockWindow : HeaderedContentControl
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register(nameof(Image), typeof(object), typeof(DockWindow));

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register(nameof(ImageSource), typeof(string), typeof(DockWindow));

        public object Image
        {
            get => GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        /// <summary>
        /// The tab's image as a path or URI (the program hands in its documents' tab icon path).
        /// </summary>
        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public bool CanDockAsDocument { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        public bool CanTearOff { get; set; } = true;

        /// <summary>
        /// Where and how large the window is when it floats; empty for its own size.
        /// </summary>
        public Rect FloatingRect { get; set; } = Rect.Empty;

        /// <summary>
        /// This stand-in has no auto-hide side bars: a window is never auto-hidden.
        /// </summary>
        public bool IsAutoHide => false;

        public bool AutoHideOpen { get; set; }

        public event EventHandler Closed;

        /// <summary>
        /// Shows the window where it is placed and selects it in its group.
        /// </summary>
        public void Open()
        {
            Visibility = Visibility.Visible;
            if (Parent is DockWindowGroup group)
            {
                group.SelectedWindow = this;
            }
            Window.GetWindow(this)?.Show();
        }

        /// <summary>
        /// Called when the window becomes the selected one of its group.
        /// </summary>
        protected internal virtual void OnActivated(RoutedEventArgs args)
        {
        }

        /// <summary>
        /// Called when another window of its group is selected instead.
        /// </summary>
        protected internal virtual void OnDeactivated(RoutedEventArgs args)
        {
        }

        /// <summary>
        /// Hides the window and tells <see cref="Closed"/>.
        /// </summary>
        public void Close()
        {
            Visibility = Visibility.Collapsed;
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Dock windows shown as tabs, one of them selected.
    /// </summary>
    public class DockWindowGroup : TabControl, IDockWindowGroup
    {
        public IEnumerable<DockWindow> WindowItems => Items.OfType<DockWindow>();

        public int WindowsCount => Items.Count;

        public DockWindow SelectedWindow
        {
            get => SelectedItem as DockWindow;
            set => SelectedItem = value;
        }

        public DockWindow SelectedDockWindow => SelectedWindow;

        public void AddDockWindow(DockWindow wnd)
        {
            Items.Add(wnd);
            SelectedWindow = wnd;
        }

        public void RemoveDockWindow(DockWindow wnd)
        {
            Items.Remove(wnd);
        }

        public void MoveCurrentTabToIndex(int index)
        {
            var current = SelectedWindow;
            if (current == null || index < 0 || index >= Items.Count)
            {
                return;
            }
            Items.Remove(current);
            Items.Insert(index, current);
            SelectedWindow = current;
        }

        public int GetTabIndexForWindow(DockWindow wnd)
        {
            return Items.IndexOf(wnd);
        }

        /// <summary>
        /// Selects the tab after the selected one (the one before, when it is the last).
        /// </summary>
        public void SelectDifferentTab()
        {
            if (Items.Count < 2)
            {
                return;
            }
            var index = SelectedIndex;
            SelectedIndex = index < Items.Count - 1 ? index + 1 : index - 1;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            foreach (var window in e.RemovedItems.OfType<DockWindow>())
            {
                window.OnDeactivated(new RoutedEventArgs());
            }
            foreach (var window in e.AddedItems.OfType<DockWindow>())
            {
                window.OnActivated(new RoutedEventArgs());
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is TabItem tab && item is DockWindow window)
            {
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(DockWindow.Header)) { Source = window });
                tab.SetBinding(FrameworkElement.ContextMenuProperty, new Binding(nameof(DockWindow.ContextMenu)) { Source = window });
            }
        }
    }

    /// <summary>
    /// Lays its children side by side in equal parts.
    /// </summary>
    public class SplitPanel : UniformGrid
    {
        public SplitPanel()
        {
            Rows = 1;
        }
    }

    public class DockRoutedEventArgs : RoutedEventArgs
    {
        public DockRoutedEventArgs(RoutedEvent routedEvent, object dockControl) : base(routedEvent)
        {
            DockControl = dockControl;
        }

        /// <summary>
        /// The control docked: a <see cref="DockWindowGroup"/> or a <see cref="DockWindow"/>.
        /// </summary>
        public object DockControl { get; }
    }

    public class BeforeDockedRoutedEventArgs : DockRoutedEventArgs
    {
        public BeforeDockedRoutedEventArgs(RoutedEvent routedEvent, object dockControl) : base(routedEvent, dockControl)
        {
        }
    }

    public delegate void DockRoutedEventHandler(object sender, DockRoutedEventArgs args);

    public delegate void BeforeDockedRoutedEventHandler(object sender, BeforeDockedRoutedEventArgs args);

    /// <summary>
    /// The area that windows dock to: its last child fills the middle; docked windows take a
    /// side each in a group of their own, sized by <see cref="SetDockSize"/>.
    /// </summary>
    public class DockSite : DockPanel
    {
        public static readonly DependencyProperty DockSizeProperty =
            DependencyProperty.RegisterAttached("DockSize", typeof(double), typeof(DockSite), new PropertyMetadata(double.NaN));

        public static readonly RoutedEvent BeforeDockedEvent = EventManager.RegisterRoutedEvent(
            nameof(BeforeDocked), RoutingStrategy.Bubble, typeof(BeforeDockedRoutedEventHandler), typeof(DockSite));

        public static readonly RoutedEvent AfterDockedEvent = EventManager.RegisterRoutedEvent(
            nameof(AfterDocked), RoutingStrategy.Bubble, typeof(DockRoutedEventHandler), typeof(DockSite));

        private readonly Dictionary<DockWindow, Window> _floatingHosts = new Dictionary<DockWindow, Window>();

        public DockSite()
        {
            LastChildFill = true;
        }

        public event BeforeDockedRoutedEventHandler BeforeDocked
        {
            add => AddHandler(BeforeDockedEvent, value);
            remove => RemoveHandler(BeforeDockedEvent, value);
        }

        public event DockRoutedEventHandler AfterDocked
        {
            add => AddHandler(AfterDockedEvent, value);
            remove => RemoveHandler(AfterDockedEvent, value);
        }

        public static void SetDockSize(DependencyObject element, double size)
        {
            element.SetValue(DockSizeProperty, size);
        }

        public static double GetDockSize(DependencyObject element)
        {
            return (double)element.GetValue(DockSizeProperty);
        }

        /// <summary>
        /// Docks the window at the side, in a new group of its own.
        /// </summary>
        public void DockWindow(DockWindow window, eDockSide side)
        {
            Detach(window);
            var group = new DockWindowGroup();
            RaiseEvent(new BeforeDockedRoutedEventArgs(BeforeDockedEvent, group));
            group.AddDockWindow(window);
            SetDock(group, ToDock(side));
            var size = GetDockSize(group);
            if (!double.IsNaN(size))
            {
                if (side == eDockSide.Left || side == eDockSide.Right)
                {
                    group.Width = size;
                }
                else
                {
                    group.Height = size;
                }
            }
            // Inserted before the filling last child, so that child keeps the middle.
            Children.Insert(0, group);
            RaiseEvent(new DockRoutedEventArgs(AfterDockedEvent, group));
        }

        /// <summary>
        /// Shows the window in a window of its own, above the site's window.
        /// </summary>
        public void FloatWindow(DockWindow window)
        {
            Detach(window);
            var host = new Window
            {
                Content = window,
                Owner = Window.GetWindow(this),
                ShowInTaskbar = false,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            if (!window.FloatingRect.IsEmpty)
            {
                host.SizeToContent = SizeToContent.Manual;
                host.WindowStartupLocation = WindowStartupLocation.Manual;
                host.Left = window.FloatingRect.Left;
                host.Top = window.FloatingRect.Top;
                host.Width = window.FloatingRect.Width;
                host.Height = window.FloatingRect.Height;
            }
            host.SetBinding(Window.TitleProperty, new Binding(nameof(window.Header)) { Source = window });
            _floatingHosts[window] = host;
            host.Show();
            RaiseEvent(new DockRoutedEventArgs(AfterDockedEvent, window));
        }

        /// <summary>
        /// Takes the window out of its group or floating window; an emptied group goes too.
        /// </summary>
        public void Detach(DockWindow window)
        {
            if (_floatingHosts.TryGetValue(window, out var host))
            {
                _floatingHosts.Remove(window);
                host.Content = null;
                host.Close();
            }
            if (window.Parent is DockWindowGroup group)
            {
                group.RemoveDockWindow(window);
                if (group.WindowsCount == 0 && Children.Contains(group))
                {
                    Children.Remove(group);
                }
            }
        }

        private static Dock ToDock(eDockSide side)
        {
            switch (side)
            {
                case eDockSide.Left:
                    return Dock.Left;
                case eDockSide.Top:
                    return Dock.Top;
                case eDockSide.Bottom:
                    return Dock.Bottom;
                default:
                    return Dock.Right;
            }
        }
    }
}
