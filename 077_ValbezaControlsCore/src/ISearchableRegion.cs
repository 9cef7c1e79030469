using System.Collections.Generic;
using System.Windows.Documents;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Represents searchable region.
    /// </summary>
    public interface ISearchableRegion
    {
        /// <summary>
        /// Highlights the all.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="options">The options.</param>
        /// <returns></returns>
        bool HighlightAll(string text, FindOptions options);

        /// <summary>
        /// Finds one match from the caret or the document edge in the given direction;
        /// subscriptPositions carries pairs of integer offsets for subscripted text.
        /// </summary>
        bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions);
    }
}
