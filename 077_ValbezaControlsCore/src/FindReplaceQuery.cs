/*
 * Holds one find/replace request: the text to find, the text to replace it with, the options, and
 * optional lists of subscript ranges for each text. The constructor computes, once, whether each
 * text has any subscript range and whether one range covers it completely. Everything except
 * Status and the PostReplaceAndFindNext callback is fixed after construction.
 */
namespace Valbeza.Controls.Core
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    public class FindReplaceQuery : IFindReplaceQuery
    {
        #region Constructor
        public FindReplaceQuery(string oldValue, string newValue, FindOptions options,
            List<Pair<int, int>> findSubscriptPositions = null, List<Pair<int, int>> replaceSubscriptPositions = null)
        {
            this.ValueToFind = oldValue;
            this.ValueToReplaceWith = newValue;
            this.FindReplaceOption = options;
            this.FindSubscriptPositions = findSubscriptPositions;
            this.ReplaceSubscriptPositions = replaceSubscriptPositions;

            // A null list gives a null int?, and comparing null with 0 gives false, so a missing
            // list counts as "no subscript".
            this.IsFindContainSubscript = this.FindSubscriptPositions?.Count > 0;
            this.FindIsFullySubscript = this.IsFullySubscript(findSubscriptPositions, this.ValueToFind);
            this.IsReplaceContainSubscript = this.ReplaceSubscriptPositions?.Count > 0;
            this.ReplaceIsFullySubscript = this.IsFullySubscript(replaceSubscriptPositions, this.ValueToReplaceWith);
        }
        #endregion

        #region Properties

        public Action<bool> PostReplaceAndFindNext;

        public FindOptions FindReplaceOption { get; }

        public string ValueToFind { get; }
        public string ValueToReplaceWith { get; }
        
        public List<Pair<int, int>> FindSubscriptPositions { get; }
        public List<Pair<int, int>> ReplaceSubscriptPositions { get; }

        public bool IsFindContainSubscript { get; }
        public bool FindIsFullySubscript { get; }
        public bool IsReplaceContainSubscript { get; }
        public bool ReplaceIsFullySubscript { get; }

        /// <summary>
        /// Each pair is an inclusive start and end index. For "H2O" (length 3), a single pair (0,
        /// 2) is fully subscript, but (0, 1) or two pairs are not. A null list fails the first
        /// test, so the text is not read.
        /// </summary>
        private bool IsFullySubscript(List<Pair<int, int>> subscriptPositions, string text)
            => subscriptPositions?.Count == 1
               && subscriptPositions[0].First == 0
               && subscriptPositions[0].Second == text.Length - 1;
        #endregion

        /// <summary>
        /// Nullable, so callers may clear it to null. A new query starts as Empty.
        /// </summary>
        public FindReplaceStatus? Status { get; set; } = FindReplaceStatus.Empty;
    }
}
