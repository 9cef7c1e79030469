/*
 * Collects warnings and errors in four lists, general ones and ones tied to an item alias, and
 * AppendLists merges another collector's lists into this one.
 */
#region using

using System.Collections.Generic;

#endregion

#region namespace

namespace Valbeza.Controls.IO
{
    /// <exclude />
    public interface IInputOutputItemsConflicts
    {
        void AddGeneralWarning(string warning);
        void AddGeneralError(string error);
        void AddItemWarning(string alias, string warning);
        void AddItemError(string alias, string error);

        IEnumerable<GeneralIssue> GeneralWarnings { get; }
        IEnumerable<GeneralIssue> GeneralErrors { get; }
        IEnumerable<ItemIssue> ItemWarnings { get; }
        IEnumerable<ItemIssue> ItemErrors { get; }

        void AppendLists(IInputOutputItemsConflicts source);
    }
}

#endregion
