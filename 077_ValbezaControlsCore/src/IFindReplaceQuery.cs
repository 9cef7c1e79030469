using System.Collections.Generic;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A find (and replace) request: the texts, the options, the subscript parts of the texts and
    /// the status of the last search.
    /// </summary>
    public interface IFindReplaceQuery
    {
        FindOptions FindReplaceOption { get; }

        string ValueToFind { get; }

        string ValueToReplaceWith { get; }

        List<Pair<int, int>> FindSubscriptPositions { get; }

        List<Pair<int, int>> ReplaceSubscriptPositions { get; }

        bool IsFindContainSubscript { get; }

        bool FindIsFullySubscript { get; }

        bool IsReplaceContainSubscript { get; }

        bool ReplaceIsFullySubscript { get; }

        FindReplaceStatus? Status { get; set; }
    }
}
