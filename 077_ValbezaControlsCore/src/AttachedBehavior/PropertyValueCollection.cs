/*
 * A resource dictionary that works as an attached behaviour by forwarding its element's Loaded and
 * Unloaded events to virtual hooks, which subclasses fill in. Attach and Detach also run the
 * matching hook at once if the element is already loaded. A behaviour set on a live element
 * therefore takes effect immediately and is undone when removed.
 */
using System;
using System.Windows;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class PropertyValueCollection : ResourceDictionary, IAttachedBehavior
    {
        public void Attach(FrameworkElement element)
        {
            element.Loaded += OnLoaded;
            element.Unloaded += OnUnloaded;
            if (element.IsLoaded)
            {
                OnLoaded(element);
            }
        }

        public void Detach(FrameworkElement element)
        {
            element.Loaded -= OnLoaded;
            element.Unloaded -= OnUnloaded;
            if (element.IsLoaded)
            {
                OnUnloaded(element);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnLoaded(sender as FrameworkElement);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded(sender as FrameworkElement);
        }

        protected virtual void OnLoaded(FrameworkElement element)
        {
        }

        protected virtual void OnUnloaded(FrameworkElement element)
        {
        }

        protected void AddValuesToResources(FrameworkElement element)
        {
            element.Resources.MergedDictionaries.Add(this);
        }

        protected void RemoveValuesFromResources(FrameworkElement element)
        {
            element.Resources.MergedDictionaries.Remove(this);
        }

        /// <summary>
        /// Visits this dictionary and its direct merged dictionaries only. Deeper nesting is
        /// asserted against, and its contents are not visited.
        /// </summary>
        protected void ForEachDictionary(Action<ResourceDictionary> action)
        {
            action(this);
            foreach (var dict in MergedDictionaries)
            {
                action(dict);
                DebugTools.DevAssert(dict.MergedDictionaries.IsNullOrEmpty());
            }
        }
    }
}
