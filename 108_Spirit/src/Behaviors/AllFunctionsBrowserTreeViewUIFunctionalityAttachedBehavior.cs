using Valbeza;
using Valbeza.Controls;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using static Valbeza.DebugTools;

namespace Spirit.Behaviors
{
    /// <summary>
    /// Locks function-browser category nodes whose functions all share one licence key, and blocks
    /// expanding them while locked.
    /// </summary>
    public class AllFunctionsBrowserTreeViewUIFunctionalityAttachedBehavior : BaseUIFunctionalityAttachedBehavior
    {
        /// <summary>
        /// Filled once on load and only read afterwards, so categories that appear later are not in
        /// it and their lookups assert and leave them unchanged.
        /// </summary>
        private readonly Dictionary<string, EnumFunctionalityKey> _treeViewCategoryItemsNamesToFunctionalityKeysDictionary = new Dictionary<string, EnumFunctionalityKey>();

        #region Overrides

        protected override void OnLoaded()
        {
            base.OnLoaded();

            //Getting FunctionsView view model and adding handler to changes event (will be categorized by CategoryKey when view filter fits):
            if (AssociatedObject.TryFindResource(FunctionBrowser.FunctionViewByCategory) is CollectionViewSource functionViewByCategoryCollectionViewSource)
            {
                //Update each category item:
                var updateCategoryItemBehavior = new Action<TreeViewItem>(
                    treeViewCategoryItem =>
                    {
                        // The key is computed from the functions under the category, so the node
                        // must already have its items when this runs.
                        var categoryFunctionalityKey = GetCategoryFunctionalityKeyForTreeViewItem(treeViewCategoryItem.Items);
                        if (TryGetTreeViewCategoryItemName(treeViewCategoryItem, out var categoryName))
                        {
                            // Add throws if two categories share a name; names are assumed unique.
                            _treeViewCategoryItemsNamesToFunctionalityKeysDictionary.Add(categoryName, categoryFunctionalityKey);

                            // Init category behavior:
                            InitilizeTreeViewCategoryItemBehavior(treeViewCategoryItem, categoryFunctionalityKey);
                        }
                    });

                PerformActionForEachTreeViewCategoryItem(updateCategoryItemBehavior);

                // Subscribed only when the collection view source is found, so without it licence
                // changes never reach this tree.
                FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged += OnFunctionalityServicePropertyChanged;

                //Subscribe to functions view by category collection view changed event:
                functionViewByCategoryCollectionViewSource.View.CollectionChanged += FunctionBrowserFunctionViewByCategoryViewRefreshed;
            }
            else
            {
                DevAssert(false, "Could not get the FunctionViewByCategory CollectionViewSource View.");
            }
        }
        #endregion

        #region Event Handlers

        //The function view items (categories) have changed the view might have new/removed items (new/removed categories):
        private void FunctionBrowserFunctionViewByCategoryViewRefreshed(object sender, NotifyCollectionChangedEventArgs e)
        {
            var updateCategoryItemBehavior = new Action<TreeViewItem>(
                treeViewCategoryItem =>
                {
                    // Try to get functionality key:
                    if (TryGetTreeViewCategoryFunctionalityKeyFromDictionary(treeViewCategoryItem, out var categoryFunctionalityKey))
                    {
                        // Init category behavior:
                        InitilizeTreeViewCategoryItemBehavior(treeViewCategoryItem, categoryFunctionalityKey);
                    }
                });

            PerformActionForEachTreeViewCategoryItem(updateCategoryItemBehavior);
        }

        //Init tree view cateory item.
        private void InitilizeTreeViewCategoryItemBehavior(TreeViewItem treeViewCategoryItem, EnumFunctionalityKey categoryFunctionalityKey)
        {
            //Setting the UIElement behavior key:
            SetUIFunctionalityBehaviorKey(treeViewCategoryItem, FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(categoryFunctionalityKey));

            // Each time the view refreshes this runs again on the same container, so the handler
            // may be attached more than once and then runs once per attachment.
            treeViewCategoryItem.Expanded += OnTreeViewItemExpanded;
        }

        // For a categorty TreeViewItem items we need a conditional SelectMany (CollectionView items):
        private static EnumFunctionalityKey GetCategoryFunctionalityKeyForTreeViewItem(ItemCollection treeViewCategoryItems)
        {
            // The category key is the one key common to all its functions, e.g. functions with
            // {A,B} and {A} give A; with {A} and {B} nothing is common and GlobalCategory is used.
            var treeViewCategoryFunctionalityKeys = new List<EnumFunctionalityKey>();

            //Get the first item categories functionality keys:
            int numberOfMatches = 0;
            // An empty category returns GlobalCategory.
            if (DevAssert(treeViewCategoryItems.Count > 0, "No function elements inside category.").Passed)
            {
                treeViewCategoryFunctionalityKeys.AddRange(GetItemCategoriesFunctionalityKeys(treeViewCategoryItems[0]));
                numberOfMatches = treeViewCategoryFunctionalityKeys.Count();
                for (var itemIndex = 1; itemIndex < treeViewCategoryItems.Count; itemIndex++)
                {
                    //Get the item categories functionality keys and perform an intersect with the category functionality keys:
                    var functionalityKeys = GetItemCategoriesFunctionalityKeys(treeViewCategoryItems[itemIndex]);
                    treeViewCategoryFunctionalityKeys = treeViewCategoryFunctionalityKeys.Intersect(functionalityKeys).ToList();
                    numberOfMatches = treeViewCategoryFunctionalityKeys.Count();

                    //If functionality key exists for an item only once there is no use checking the rest of the items (if there are zero than there are no common functionality keys throughout the item categories):
                    if ((numberOfMatches == 0) || (numberOfMatches == 1))
                    {
                        // With one or no common key left, further intersections cannot give a
                        // different result.
                        break;
                    }
                }
            }

            DevAssert(numberOfMatches == 0 || numberOfMatches == 1, "More than one functionality key was found for category.");
            // The first remaining key is used even when the assert above found several.
            return (treeViewCategoryFunctionalityKeys.Count() > 0) ? treeViewCategoryFunctionalityKeys.ElementAt(0) : EnumFunctionalityKey.GlobalCategory;
        }

        /// <summary>
        /// Only DictionaryEntry items whose Value is a VisualFunctionDescriptor are read; anything
        /// else gives an empty list and therefore an unlocked category.
        /// </summary>
        private static IList<EnumFunctionalityKey> GetItemCategoriesFunctionalityKeys(object functionItem) // Can be an object that inherits from SymbolDescriptor.
        {
            IList<EnumFunctionalityKey> itemCategoriesFunctionalityKeys = new List<EnumFunctionalityKey>();

            if (functionItem is DictionaryEntry && ((DictionaryEntry)functionItem).Value is VisualFunctionDescriptor functionViewModel)
            {
                // GlobalCategory marks an empty category slot and is left out, so it never takes
                // part in the intersection.
                if (functionViewModel.CategoryFunctionalityKey != EnumFunctionalityKey.GlobalCategory)
                {
                    itemCategoriesFunctionalityKeys.Add(functionViewModel.CategoryFunctionalityKey);
                }
                if (functionViewModel.Category2FunctionalityKey != EnumFunctionalityKey.GlobalCategory)
                {
                    itemCategoriesFunctionalityKeys.Add(functionViewModel.Category2FunctionalityKey);
                }
                if (functionViewModel.Category3FunctionalityKey != EnumFunctionalityKey.GlobalCategory)
                {
                    itemCategoriesFunctionalityKeys.Add(functionViewModel.Category3FunctionalityKey);
                }
            }
            else
            {
                DevAssert(false, "TreeViewItem (function inside category) is not valid.");
            }

            return itemCategoriesFunctionalityKeys;
        }

        private void OnFunctionalityServicePropertyChanged(object sender, EventArgs eventArgs)
        {
            UpdateElementBehavior();
            // Collapsing runs after every node has its new key, since it reads the key set by
            // UpdateElementBehavior.
            CollapseAllLockedCategories();
        }
        private void UpdateElementBehavior()
        {
            //Update each category item:
            var updateCategoryItemBehavior = new Action<TreeViewItem>(
                treeViewCategoryItem =>
                {
                    if (TryGetTreeViewCategoryFunctionalityKeyFromDictionary(treeViewCategoryItem, out var categoryFunctionalityKey))
                    {
                        //Setting the UIElement behavior key:
                        SetUIFunctionalityBehaviorKey(treeViewCategoryItem, FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(categoryFunctionalityKey));
                    }
                });
            
            PerformActionForEachTreeViewCategoryItem(updateCategoryItemBehavior);
        }

        // Handle locking behavior for tree view category item, on expanded event
        private void OnTreeViewItemExpanded(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem treeViewCategoryItem)
            {
                if (GetUIFunctionalityBehaviorKey(treeViewCategoryItem) == EnumFunctionalityBehaviorKey.DisabledWithPopup)
                {
                    // Use Dispatcher to avoid read-only exception.
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action<TreeViewItem, bool>(SetIsExpandedValue), treeViewCategoryItem, false);
                    // Handled stops the Expanded event from reaching parent handlers; the node
                    // still opens until the queued collapse runs.
                    e.Handled = true;
                    //Display freemium about box command:
                    if (TryGetTreeViewCategoryFunctionalityKeyFromDictionary(treeViewCategoryItem, out var categoryFunctionalityKey))
                    {
                        var commandParameter = new DisplayFreemiumAboutBoxCommandParameter(treeViewCategoryItem, categoryFunctionalityKey);
                        AppCommands.DisplayFreemiumAboutBox.Execute(commandParameter, null);
                    }
                }
            }
        }

        private static void SetIsExpandedValue(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.IsExpanded = value;
        }

        //The functionality service is changed would change the behavior but category items that were set to be collapsed while iterating over them wouldn't stay collapsed, 
        // a refresh attempt would expand the view for a matter of moment:
        private void CollapseAllLockedCategories()
        {
            var collapseLockedCategories = new Action<TreeViewItem>(
                treeViewCategoryItem =>
                {
                    if (GetUIFunctionalityBehaviorKey(treeViewCategoryItem) == EnumFunctionalityBehaviorKey.DisabledWithPopup)
                    {
                        // Only locked nodes are forced closed; nodes that become unlocked keep
                        // whatever expansion they had.
                        treeViewCategoryItem.IsExpanded = false;
                    }
                });

            PerformActionForEachTreeViewCategoryItem(collapseLockedCategories);
        }
        #endregion

        #region Helper functions

        private static bool TryGetTreeViewCategoryItemName(TreeViewItem treeViewCategoryItem, out string categoryName)
        {
            categoryName = null;
            // Category nodes come from grouping, so their header is a CollectionViewGroup whose
            // Name is expected to be a string.
            if (treeViewCategoryItem.Header is CollectionViewGroup && (treeViewCategoryItem.Header as CollectionViewGroup) != null)
            {
                categoryName = (treeViewCategoryItem.Header as CollectionViewGroup).Name as string;
            }

            if (string.IsNullOrEmpty(categoryName))
            {
                DevAssert(false, "Couldn't get string name of the tree view category item.");
                return false;
            }

            return true;
        }

        private bool TryGetTreeViewCategoryFunctionalityKeyFromDictionary(TreeViewItem treeViewCategoryItem, out EnumFunctionalityKey categoryFunctionalityKey)
        {
            // On failure the key stays GlobalCategory.
            categoryFunctionalityKey = EnumFunctionalityKey.GlobalCategory;
            if (TryGetTreeViewCategoryItemName(treeViewCategoryItem, out var categoryName))
            {
                if (_treeViewCategoryItemsNamesToFunctionalityKeysDictionary.ContainsKey(categoryName))
                {
                    categoryFunctionalityKey = _treeViewCategoryItemsNamesToFunctionalityKeysDictionary[categoryName];
                }
                else
                {
                    DevAssert(false, "Could not find item name in the tree view category dictionary.");
                    return false;
                }
            }
            // When the name cannot be read this still returns true with GlobalCategory, so callers
            // treat the node as unlocked.
            return true;
        }

        //Try to get TreeViewItem category (each category is a tree view item, and categories' items are also tree view item children):
        private void PerformActionForEachTreeViewCategoryItem(Action<TreeViewItem> action)
        {
            if ((AssociatedObject as TreeView) is TreeView treeViewCategoryItem && treeViewCategoryItem.ItemContainerGenerator != null)
            {
                // Only top-level items are visited; these are the category nodes, not the
                // functions inside them.
                for (int itemIndex = 0; itemIndex < treeViewCategoryItem.Items.Count; itemIndex++)
                {
                    // ContainerFromIndex returns null for items whose container has not been
                    // generated yet, so those categories are skipped with an assert.
                    if (treeViewCategoryItem.ItemContainerGenerator.ContainerFromIndex(itemIndex) is TreeViewItem && (treeViewCategoryItem.ItemContainerGenerator.ContainerFromIndex(itemIndex) as TreeViewItem) != null)
                    {
                        action((treeViewCategoryItem.ItemContainerGenerator.ContainerFromIndex(itemIndex) as TreeViewItem));
                    }
                    else
                    {
                        DevAssert(false, "Could not get the TreeViewItem.");
                    }
                }
            }
            else
            {
                // Should be a TreeView UI element.
                DevAssert(false, "Not TreeView type or doesn't have item container (UI) generator.");
            }
        }
        #endregion
    }
}
