/*
 * Mirrors the view model's item collection into the Canvas's Children. The constructor adds the
 * items that are already there and subscribes to RangeChanged, and each change action then adds or
 * removes the matching elements. Items that are not UIElements are skipped throughout. Add first
 * detaches an element from any other Panel, because WPF allows an element only one parent.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// Shows a whiteboard's items: its children are the view model's items, kept in step with the
    /// item collection, each placed by its Canvas.Left/Top (the item manager writes them).
    /// </summary>
    public class WhiteboardCanvas : Canvas
    {
        readonly IWhiteboardViewModel _viewModel;

        public WhiteboardCanvas(IWhiteboardViewModel viewModel)
        {
            _viewModel = viewModel;
            // With no view model the canvas stays empty and nothing is subscribed, so
            // HandleItemsChanged, which reads _viewModel, can never run with it null.
            if (viewModel == null)
                return;
            viewModel.WhiteboardItems.OfType<UIElement>().ToList().ForEach(Add);
            viewModel.WhiteboardItems.RangeChanged += HandleItemsChanged;
        }

        void Add(UIElement element)
        {
            // WPF throws when an element that still has another parent is added to Children, so a
            // panel that holds the element is made to release it first.
            if (element.GetParentOf() is Panel oldPanel && !ReferenceEquals(oldPanel, this))
                oldPanel.Children.Remove(element);
            // The Contains check keeps an element that is already on this canvas, for example one
            // re-added by a Replace, from being added twice.
            if (!Children.Contains(element))
                Children.Add(element);
        }

        void HandleItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<UIElement>().ToList().ForEach(Add);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<UIElement>().ToList().ForEach(Children.Remove);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    e.OldItems.OfType<UIElement>().ToList().ForEach(Children.Remove);
                    e.NewItems.OfType<UIElement>().ToList().ForEach(Add);
                    break;
                // A Reset event carries no item lists, so the children are rebuilt from the
                // collection's current contents.
                case NotifyCollectionChangedAction.Reset:
                    Children.Clear();
                    _viewModel.WhiteboardItems.OfType<UIElement>().ToList().ForEach(Add);
                    break;
            }
        }
    }

    internal static class WhiteboardCanvasExtensions
    {
        /// <summary>The logical or visual parent of the element.</summary>
        public static DependencyObject GetParentOf(this UIElement element) =>
            LogicalTreeHelper.GetParent(element) ?? System.Windows.Media.VisualTreeHelper.GetParent(element);
    }
}
