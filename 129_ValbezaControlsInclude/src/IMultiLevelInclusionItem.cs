using Valbeza.Controls.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

// This is an interface meant to be implemented by any control responsible for including another file.
// There can exist nested levels of inclusion which need to be cascaded.
namespace Valbeza.Controls.Include
{
    /// <summary>
    /// Each nesting level implements this, so reloads, errors, warnings and calculation settings
    /// can be passed from parent to child and back up.
    /// </summary>
    public interface IMultiLevelInclusionItem
    {
        // Events used to pass errors and warnings to the parent item.
        event Action<string, ErrorsList>? ErrorsUpdated;
        /// <summary>
        /// The string argument travels with each list, so a parent receiving these events can tell
        /// which child's errors or warnings arrived.
        /// </summary>
        event Action<string, WarningsList>? WarningsUpdated;

        // Checks whether the included content needs to be reloaded.
        bool CheckIfNeedReloadAndUpdateIncluded(out bool canReload);

        // When true, prevent a child reload by this item or any sub-children (to avoid circular references)
        bool CircularInclusion { get; set; }

        // True if the cache was corrupted in the last load
        bool CacheCorrupted { get; }

        // If a cached region has become invalid then mark as false
        bool CacheValid { get; set; }

        // Marked when item was not included but cached content was used (original missing).
        bool OriginalMissingCacheUsed { get; set; }

        // File names of the parent items.
        List<string> ParentFileNames { set; }

        // Indexes of the path leading to this child.
        string PathIndexes { set; }

        // Marks whether the parent data was updated
        bool IsParentDataUpdated { set; }

        // Reloads content target if any reload conditions are fulfilled
        void ReloadIfNeeded();

        // Updates the Parent Engineering Doc calculation options for this object to match newOptions
        void UpdateEngineeringDocCalculationOptions(CalculationOptions newOptions);

        // Updates the Parent Engineering Doc's Calculation Variables for this object to match newVariables
        void UpdateEngineeringDocCalculationVariables(CalculationVariables newVariables);

        // True if the cache of this item or any of its children is corrupted.
        bool CacheCorruptedForAnyChildren();

        // Propagates the parent data to this item
        void PropagateParentData();

        // Removes the parent data from this item
        void RemoveParentData();

        // Executes the action on the child items, recursively if requested
        void UpdateChildren(Action<IMultiLevelInclusionItem> action, bool recursely, bool fromTop);

        // Clears any warnings
        void ClearWarnings();
        // Clears errors
        void ClearErrors();

        // Resets regions etc.
        void ResetData();
    }
    /// <summary>
    /// Lets an object expose its inclusion item, or null when it has none, so callers can walk
    /// nested inclusions without knowing the control type.
    /// </summary>
    public interface IMultiLevelInclusionProvider
    {
        // Reference to the IMultiLevelInclusionItem for this object
        IMultiLevelInclusionItem? MultiLevelInclusionItem { get; }
    }

    public static class IncludeWorksheetConstants
    {
        // HelpContext
        public const string IncludeWorksheetHelpContext = "IncludeWorksheetControl";
    }
}
