using System.Collections.Generic;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// Describes a possible alias conflict (a.k.a. name conflicts)
    /// </summary>
    public class ItemIssue
    {
        /// <summary>
        /// Item's alias representing the conflict.
        /// </summary>
        public string Item
        {
            get; set;
        }

        /// <summary>
        /// Conflict description.
        /// </summary>
        public string Issue
        {
            get; set;
        }
    }

    /// <summary>
    /// Describes a not item specific input/output issue.
    /// </summary>
    public class GeneralIssue
    {
        /// <summary>
        /// Issue description.
        /// </summary>
        public string Issue
        {
            get; set;
        }
    }

    /// <summary>
    /// Implements a simple Map of possible IOItems conflicts.
    /// Use AddXXXX methods to build the Conflicts map or use AppendList to append to this instance the conflicts of another <see cref="IInputOutputItemsConflicts"/>.
    /// </summary>
    public class InputOutputItemsConflicts: IInputOutputItemsConflicts
    {
        /// <summary>
        /// Each list keeps insertion order and does not filter duplicates.
        /// </summary>
        private readonly List<GeneralIssue> _generalWarnings;
        private readonly List<GeneralIssue> _generalErrors;
        private readonly List<ItemIssue> _itemWarnings;
        private readonly List<ItemIssue> _itemErrors;

        /// <summary>
        /// Creates a new empty InputOutputItemsConflicts instance.
        /// </summary>
        public InputOutputItemsConflicts()
        {
            _generalWarnings = new List<GeneralIssue>();
            _generalErrors = new List<GeneralIssue>();
            _itemWarnings = new List<ItemIssue>();
            _itemErrors = new List<ItemIssue>();
        }
        public void AddGeneralWarning(string warning)
        {
            _generalWarnings.Add(new GeneralIssue{Issue = warning});
        }
        public void AddGeneralError(string error)
        {
            _generalErrors.Add(new GeneralIssue{Issue = error});
        }
        public void AddItemWarning(string alias, string warning)
        {
            // The alias is not checked, so the same alias can collect several issues.
            _itemWarnings.Add(new ItemIssue { Item = alias, Issue = warning });
        }

        public void AddItemError(string alias, string error)
        {
            _itemErrors.Add(new ItemIssue{Item = alias, Issue = error});
        }

        /// <summary>
        /// Gets the General (not Input/Output item related) warnings.
        /// </summary>
        public IEnumerable<GeneralIssue> GeneralWarnings => _generalWarnings;

        /// <summary>
        /// Gets the General (not Input/Output item related) errors.
        /// </summary>
        public IEnumerable<GeneralIssue> GeneralErrors => _generalErrors;

        /// <summary>
        /// Gets the all item warnings. 
        /// </summary>
        public IEnumerable<ItemIssue> ItemWarnings => _itemWarnings;

        /// <summary>
        /// Gets the all item errors.
        /// </summary>
        public IEnumerable<ItemIssue> ItemErrors => _itemErrors;
        

        /// <summary>
        /// Append the source {IInputOutputIntemsConflicts} item conflicts to this instance.
        /// </summary>
        /// <param name="source">The source.</param>
        public void AppendLists(IInputOutputItemsConflicts source)
        {
            // Copies what the source holds at this moment. Issues added to the source later do not
            // appear here. The source must not be null.
            _generalWarnings.AddRange(source.GeneralWarnings);
            _generalErrors.AddRange(source.GeneralErrors);
            _itemWarnings.AddRange(source.ItemWarnings);
            _itemErrors.AddRange(source.ItemErrors);
        }
    }
}
