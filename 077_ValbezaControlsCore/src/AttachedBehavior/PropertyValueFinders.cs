/*
 * Two behaviours that pass values from a parent element to its descendants through resources. On
 * Loaded, ParentPropertyValueKeepers binds every keeper to the element and merges itself into the
 * element's resources, and it undoes both on Unloaded. On Loaded, ChildPropertyValueFinders has
 * every finder copy the value found under its own key into the element.
 */
using System.Collections;
using System.Windows;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class ParentPropertyValueKeepers : PropertyValueCollection
    {
        protected override void OnLoaded(FrameworkElement element)
        {
            ForEachDictionary(dictionary =>
            {
                // The foreach cast throws InvalidCastException if any value is not a
                // PropertyValueKeeper.
                foreach (PropertyValueKeeper keeper in dictionary.Values)
                {
                    keeper.SetBinding(element);
                }
            });
            AddValuesToResources(element);
        }

        protected override void OnUnloaded(FrameworkElement element)
        {
            ForEachDictionary(dictionary =>
            {
                foreach (PropertyValueKeeper keeper in dictionary.Values)
                {
                    keeper.RemoveBinding(element);
                }
            });
            RemoveValuesFromResources(element);
        }
    }

    public class ChildPropertyValueFinders : PropertyValueCollection
    {
        protected override void OnLoaded(FrameworkElement element)
        {
            ForEachDictionary(dictionary => InitializeValues(element, dictionary));
        }

        private static void InitializeValues(FrameworkElement element, ResourceDictionary dictionary)
        {
            foreach (DictionaryEntry finder in dictionary)
            {
                var valueFinder = finder.Value as PropertyValueFinder;

                if (valueFinder != null)
                {
                    // The entry key is the resource key that the finder looks up, so it must match
                    // a keeper's key in an ancestor.
                    valueFinder.InitializeValue(element, finder.Key);
                }
                else
                {
                    DebugTools.DevAssert(false, string.Format("ChildPropertyValueFinders contains an object that is not PropertyValueFinder but {0}", finder.Value == null ? "null" : finder.Value.GetType().Name));
                }
            }
        }
    }
}
