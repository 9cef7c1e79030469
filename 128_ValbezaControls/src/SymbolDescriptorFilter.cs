using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Data;
using Valbeza.Wpf;

namespace Valbeza.Controls
{
    /// <summary>
    /// A helper class that provides static methods for filtering symboldescriptors in symbol grids from
    /// the symboldescriptors collection of a symboltable. The symboldescriptors collection of a
    /// symboltable (HashTable) is used as the <c>ItemsSource</c> of the <c>SymbolGrid</c>. This collection
    /// can now be filtered by applying one of the provided static mathods
    /// <see cref="SymbolDescriptorFilter.FilterByCategoryKey"/> or
    /// <see cref="SymbolDescriptorFilter.FilterExcludingCategoryKey"/> to filter the symboldescriptors of
    /// the collection either by specifying a category key or by excluding symboldescriptors of this category key.
    /// The filtered items are used as <c>ViewSource</c> of a particular grid depending on the grid's usage.
    /// </summary>
    public static class SymbolDescriptorFilter
    {
        /// <summary>
        /// Filters the symboldescriptors in the symbol grid by specifying a category key.
        /// </summary>
        /// <param name="e">The <c>ViewSource.Filter</c> event handler containing the <c>FilterEventArgs</c>.</param>
        /// <param name="categoryKey">The filter's category key a the <c>string</c> containing the category key.</param>
        public static void FilterByCategoryKey(FilterEventArgs e, string categoryKey)
        {
            // The key is looked up in the shared categories dictionary and the stored value is
            // compared, not the key itself; a key that is missing or maps to a non-string value
            // fails here or in the trim below.
            string category = (string)(VisualCategoriesDictionary.Instance[categoryKey]);
            // Items of the view source are hashtable entries, so the descriptor sits in Value; any
            // other item type throws on this cast.
            DictionaryEntry entry = (DictionaryEntry)e.Item;
            e.Accepted = MatchCategory(entry.Value as SymbolDescriptor, category);
        }

        /// <summary>
        /// Filters the symboldescriptors in the symbol grid by excluding a category key.
        /// </summary>
        /// <param name="e">The <c>ViewSource.Filter</c> event handler containing the <c>FilterEventArgs</c>.</param>
        /// <param name="categoryKey">The filter's category key a the <c>string</c> containing the category key.</param>
        public static void FilterExcludingCategoryKey(FilterEventArgs e, string categoryKey)
        {
            string category = (string)(VisualCategoriesDictionary.Instance[categoryKey]);
            DictionaryEntry entry = (DictionaryEntry)e.Item;
            SymbolDescriptor symbolDescriptor = entry.Value as SymbolDescriptor;
            // Entries without a descriptor or without categories are rejected here, because
            // MatchCategory would return false for them and the negation would otherwise let them
            // through.
            if (symbolDescriptor == null || symbolDescriptor.Categories == null)
            {
                e.Accepted = false;
                return;
            }
            // Everything that has categories but none equal to the looked-up one is shown.
            e.Accepted = !MatchCategory(symbolDescriptor, category);
        }

        /// <summary>
        /// Filters the symboldescriptors in the symbol grid by visual descriptor collection.
        /// </summary>
        /// <param name="e">The <c>ViewSource.Filter</c> event handler containing the <c>FilterEventArgs</c>.</param>
        /// <param name="visualOperatorDescriptors">The filter's visual descriptor collection.</param>
        public static void FilterByCanonicalName(FilterEventArgs e, object[] visualOperatorDescriptors)
        {
            // Items that are not operator descriptors end up with a null and are rejected.
            DictionaryEntry entry = (DictionaryEntry)e.Item;
            e.Accepted = MatchCanonicalName(entry.Value as VisualOperatorDescriptor, visualOperatorDescriptors);
        }
        #region Helpers

        private static bool MatchCategory(SymbolDescriptor item, string category)
        {
            if (item == null || item.Categories == null)
            {
                return false;
            }
            // Both sides are trimmed so padding in either the dictionary value or a descriptor's
            // category list does not matter; comparison stays case sensitive.
            category = category.Trim();
            foreach (string category1 in item.Categories)
            {
                // An entry listing several categories matches if any one of them equals the wanted
                // category.
                if (category1.Trim().CompareTo(category) == 0) return true;
            }
            return false;
        }

        private static bool MatchCanonicalName(VisualOperatorDescriptor item, object[] visualDescriptors)
        {
            if (item == null) return false;
            // The list may mix types; only operator descriptors take part, and a match is by
            // canonical name alone, so two different descriptors with the same name count as
            // equal.
            foreach (object descriptor in visualDescriptors)
            {
                VisualOperatorDescriptor operatorDescriptor = descriptor as VisualOperatorDescriptor;
                if (operatorDescriptor != null)
                {
                    if (operatorDescriptor.CanonicalName == item.CanonicalName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
