/*
 * Keeps an observable list of IO items for one direction, inputs or outputs, built from regions
 * tagged for that direction, together with a manager that keeps each alias unique within the
 * collection. The tagged-region handlers add a region's items, remove them along with their
 * aliases, or rebuild them when the region's s-expression list no longer matches. When items are
 * built, each s-expression reuses the alias stored on the region if that alias is still free, and
 * otherwise gets a generated name. The rebuilt s-expression-to-alias map is then written back to
 * the region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core.IORegions;
using Valbeza.EquationEditor.Tree;
using JetBrains.Annotations;
using Valbeza.Wpf;

namespace Valbeza.Controls.IO
{
    internal class IOItemCollection : ObservableRangeCollection<IIOItem>, IIOItemCollection
    {
        /// <summary>
        /// Chooses input or output tags, s-expression lists and alias maps throughout the class.
        /// </summary>
        private readonly bool _isInp;
        private readonly IOItemsAliasManager _aliasManager;

        public event Action AliasChanged;

        void FireAliasChanged()
        {
            AliasChanged?.Invoke();
        }

        internal IOItemCollection(bool isInp)
        {
            _isInp = isInp;
            _aliasManager = new IOItemsAliasManager();
        }

        public IIOItem GetItem(string alias, bool compareAliasCaseInsensitively)
        {
            return _aliasManager.GetItem(alias, compareAliasCaseInsensitively);
        }

        /// <summary>
        /// Updates only this collection's alias lookup and raises AliasChanged. The region's stored
        /// alias map is not changed here.
        /// </summary>
        public void ResetAlias(IIOItem item, string oldAlias, string newAlias)
        {
            _aliasManager.Remove(oldAlias);
            _aliasManager.Add(newAlias, item);
            FireAliasChanged();
        }

        internal void HandleTaggedRegionAdded(DependencyObject region)
        {
            CreateIOItems(region);
        }

        internal void HandleTaggedRegionRemoved(DependencyObject region)
        {
            CleanAliasesOfRegion(region, false);
            RemoveIOItems(region);
        }

        internal void HandleTaggedRegionChanged(DependencyObject region)
        {
            if (RegionSExpresionListChanged(region))
            {
                // this should not happen
                DebugTools.FailAssertion();
                // Passing false keeps the region's alias map, so the rebuild below can give
                // existing s-expressions their previous aliases again.
                CleanAliasesOfRegion(region, false);
                RemoveIOItems(region);
                CreateIOItems(region);
            }
        }

        /// <summary>
        /// Tries the plain name first, then adds an increasing suffix. For example, if x and x_0
        /// are both taken, the loop tries x, then x_0, then x_1, and returns x_1.
        /// </summary>
        private string CreateDefaultAlias(string name)
        {
            var alias = name;
            var increment = 0;
            while (_aliasManager.IsExist(alias))
            {
                alias = $"{name}_{increment}";
                increment++;
            }
            return alias;
        }

        private bool IsValidItem(DependencyObject region)
        {
            if (_isInp)
                return IOTag.HasInputTag(region);
            return IOTag.HasOutputTag(region);
        }

        private void CleanAliasesOfRegion(DependencyObject region, bool removeMap)
        {
            // Regions not tagged for this direction, or with no alias list, are left alone.
            if (!IsValidItem(region) || DebugTools.AssertNotNull(IOItemsAliasManager.GetAliases(region, _isInp)).Failed)
                return;

            foreach (var alias in IOItemsAliasManager.GetAliases(region, _isInp))
                _aliasManager.Remove(alias);

            if (removeMap)
                IOItemsAliasManager.ClearIOAliasMap(region, _isInp);
        }

        private IEnumerable<IOItem> CreateIOItemsAndResetAliases(DependencyObject region, IEnumerable<string> idSExpr, bool isInp)
        {
            var item = new List<IOItem>();
            var oldAliases = IOItemsAliasManager.GetIOAliasMap(region, isInp);
            var newAliases = new Dictionary<String, String>();
            foreach (var x in idSExpr)
            {
                // Repeated s-expressions are skipped, so each one gets exactly one item and one
                // alias.
                if (!newAliases.ContainsKey(x))
                {
                    // we might have a duplicated alias (picked by user from context menu) that for some reason 
                    // turned out to be a duplicate, in which case we will revert to a default alias.
                    var idName = SExpressionHelperUtilites.ExtractIdOrFunctionDefinitionName(x);
                    var newItem = new IOItem(region, x, isInp);
                    item.Add(newItem);
                    var desiredAlias = oldAliases != null && oldAliases.ContainsKey(x) ? oldAliases[x] : null;
                    // A stored alias is kept only if no other item already holds it. Otherwise a
                    // default is generated from the identifier or function-definition name.
                    var selectedAlias = desiredAlias != null && !_aliasManager.IsExist(desiredAlias) ? desiredAlias : CreateDefaultAlias(idName);
                    _aliasManager.Add(selectedAlias, newItem);
                    newAliases.Add(x, selectedAlias);
                }
            }
            // Replaces the region's alias map, so entries for s-expressions that no longer exist
            // are dropped.
            IOItemsAliasManager.SetIOAliasMap(region, newAliases, isInp);
            return item;
        }

        private IEnumerable<IIOItem> CreateRegionIOItems(DependencyObject region)
        {
            // Untagged regions contribute no items.
            return IsValidItem(region) ? CreateIOItemsAndResetAliases(region, IOItemsAliasManager.GetSExpressionsList(region, _isInp ? ItemOptions.Inputs : ItemOptions.Outputs), _isInp) : Enumerable.Empty<IOItem>();
        }

        public IEnumerable<IIOItem> GetRegionIOItems(DependencyObject region)
        {
            return this.Where(item => item.Region.Equals(region));
        }

        private bool RegionSExpresionListChanged(DependencyObject region)
        {
            var regionSExprList = IOItemsAliasManager.GetSExpressionsList(region, _isInp ? ItemOptions.Inputs : ItemOptions.Outputs);
            var collectionSExprList = GetSExpresionsListOfExistingIOItems(region);
            // Compares the two lists as sets plus a count check, so order changes alone do not
            // count as a change. For example, region [a, b] against items [a, c] leaves b after
            // Except, so the result is true.
            return regionSExprList.Count != collectionSExprList.Count || regionSExprList.Except(collectionSExprList).Any();
        }

        private IList<string> GetSExpresionsListOfExistingIOItems(DependencyObject region)
        {
            return GetRegionIOItems(region).Select(item => item.IdSexp).ToList();
        }

        private void CreateIOItems(DependencyObject region)
        {
            AddRange(CreateRegionIOItems(region));
        }

        private void RemoveIOItems(DependencyObject region)
        {
            RemoveRange(GetRegionIOItems(region));
        }
    }
}
