using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Base class for <see cref="ICustomSplitItem"/> that according to their content and style,
    /// specifically their line/paragraph height and spacing may split at custom offsets, as
    /// reported by GetValidSplitOffset rather then the default logic in DocumentPaginator, which
    /// is unaware of the specific content.
    /// </summary>
    public class CustomSplitRichTextWithEmbeddedItem : RichTextWithEmbeddedItem, ICustomSplitItem
    {
        #region State Variables

        /// <summary>
        /// Cached line geometry, reset on every text or size change because line positions then
        /// move.
        /// </summary>
        private FlowDocumentSplitData _splitData;

        #endregion State Variables

        #region Constructors
        internal CustomSplitRichTextWithEmbeddedItem() : base()
        {
        }
        
        #endregion Constructors

        #region Methods

        protected override void HandleTextChanged(object sender, TextChangedEventArgs args)
        {
            base.HandleTextChanged(sender, args);
            _splitData = null;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            _splitData = null;
        }

        /// <summary>
        /// Check if the item is allowed to split at the given offset, or if instead to move the
        /// split offset according to its own logic and requirements, and return a different offset
        /// acceptable to the item.
        /// </summary>
        /// <param name="originalOffset">The DocumentPaginator's offset relative to the item</param>
        /// <param name="pageHeight">The target page height in the DocumentPaginator</param>
        /// <param name="lineNumberHint">A hint of the line number through which the original offset
        /// and corrected offset pass. The offset passed in can be far, we jump a bit and check the
        /// new intersection, which updates this index, so we can continue passing it until the
        /// offset crosses the correct page.</param>
        /// <returns>The corrected offset that avoids colliding with text lines</returns>
        public double GetValidSplitOffset(double originalOffset, double pageHeight,
            ref int lineNumberHint)
        {
            // Moves the split to the top of the line when the line fits on one page; a line taller
            // than the page keeps the original offset.
            Func<Rect, double> getCorrectedSplitOffset = rect => rect.Height <= pageHeight
                ? rect.Top
                : originalOffset; // can't escape - shouldn't really get here

            if (_splitData == null)
                _splitData = new FlowDocumentSplitData(Document);

            // First check the special cases that do not require processing all lines
            Rect firstLineRect = _splitData.FirstLineRect;
            // Offsets before the first line or exactly at its bottom need no change.
            if (originalOffset <= firstLineRect.Top || firstLineRect.Bottom == originalOffset)
                return originalOffset; // start of page/block or start of 1st line

            if (firstLineRect.Bottom > originalOffset)
                return getCorrectedSplitOffset(firstLineRect); // Page goes through the first line, pop to start

            Rect lastLineRect = _splitData.LastLineRect;
            // Offsets at the last line's top or at or past its bottom need no change; with one
            // line, last and first are the same.
            if (originalOffset == lastLineRect.Top || lastLineRect.Bottom <= originalOffset)
                return originalOffset; // Last line is the first line or page starts at end of last line

            if (lastLineRect.Top < originalOffset)
                return getCorrectedSplitOffset(lastLineRect); // Page goes through the last line, pop to start

            // We know that the offset is between firstRect and lastRect, now examine each line
            int lineCount = _splitData.EnsureLines();
            if (DebugTools.DevAssert(lineCount > 1).Failed)
                return originalOffset; // just 1 line - can't split it from itself

            // does not need to happen in the loop
            if (lineNumberHint <= -1 || lineNumberHint >= lineCount)
            {
                DebugTools.DevAssert(lineNumberHint > -1 && lineNumberHint < lineCount);
                lineNumberHint = 0; // search from scratch
            }

            // Search all lines while narrowing the search by skipping lines that are found to be
            // lower or higher than the offset, and terminate when we find the correct line.
            int iMin = 0;
            int iMax = lineCount - 1;
            // With 9 lines and no hint, the search starts at line 4.
            int iLine = lineNumberHint == 0
                ? (lineCount - 1) / 2
                : lineNumberHint; // start in the middle unless we got a line hint (should be if called from paginator)
            double? correctedOffset = null;

            // Guard against N > log2(lineCount) against a poorly behaving dataset - it's not really
            // a binary search because we can't really trust our measurements: if the line height
            // is irregular (because of styles or embedded objects), and we also have a fragesimal
            // pageHeight (because we want a dynamic page height or because we want to make it
            // larger by a fraction of a percent), then the original offsets can be so close to
            // another line that we should really check every line, or there may be more than one
            // corrected offset that fits - we simply take the first one we find (e.g. pos A-B fits,
            // B-E doesn't but C-F does by adjusting to C).
            for (int searchCount = 0; searchCount < lineCount; ++searchCount)
            {
                if (correctedOffset != null || iMin >= iMax)
                    break; // search terminates when found, or if iMin and iMax meet and give no hit

                Rect intersectedRect = _splitData.GetLineRect(iLine);

                if (originalOffset < intersectedRect.Top) // is index too high?
                {
                    // When the line just below iMin is already past the offset, the offset lies in
                    // the gap between lines and stays unchanged.
                    if (iMin + 1 == iLine)
                        correctedOffset = originalOffset;
                    else
                        iMax = iLine; // may try to split in the last 2 lines of a page, 1st check should prevent (relative to page height)
                }
                else if (intersectedRect.Top == originalOffset ||
                         intersectedRect.Bottom == originalOffset) // is possibly out of page?
                {
                    return originalOffset; // start or end of line - could be end of paragraph/page - no adjustment
                }
                else if (intersectedRect.Top < originalOffset &&
                         originalOffset < intersectedRect.Bottom) // page bounds through this line directly
                {
                    correctedOffset = getCorrectedSplitOffset(intersectedRect);
                }
                else if (originalOffset > intersectedRect.Bottom) // is index too low?
                {
                    if (iMax - 1 == iLine)
                        correctedOffset = originalOffset;
                    else
                        iMin = iLine; // page end is in which line?
                }

                // Passes the last probed line back, so the next call for a later page starts near
                // it.
                lineNumberHint = iLine;
                iLine = (iMin + iMax) / 2; // try and intersect the next line
            }

            // No match within the loop falls back to the original offset.
            if (DebugTools.AssertNotNull(correctedOffset).Failed)
                return originalOffset;

            return correctedOffset.Value;
        }


        /// <summary>
        /// Get the first non valid layout TextPointer, which is useful for understanding under what
        /// conditions the TextPointer.IsAtLineStartPosition fails.
        /// </summary>
        protected TextPointer GetInvalidPointer()
        {
            if (!Document.ContentStart.HasValidLayout)
                return Document.ContentStart;

            if (!Document.ContentEnd.HasValidLayout)
                return Document.ContentEnd;

            if (Selection.IsEmpty)
                return CaretPosition.HasValidLayout ? null : CaretPosition;

            if (!Selection.Start.HasValidLayout)
                return Selection.Start;

            if (!Selection.End.HasValidLayout)
                return Selection.End;

            return null;
        }

        /// <summary>
        /// Validate the TextPointer layout, requiring them all to return a valid RichText.IsAtLineStartPosition
        /// without any exception (invalid layout will throw InvalidOperationException.)
        /// </summary>
        public void ValidateLayout()
        {
            TextPointer invalidPointer = GetInvalidPointer();
            if (invalidPointer == null) return;

            try
            {
                // ensure no exception
                 bool ignoreResult = invalidPointer.IsAtLineStartPosition;
            }
            catch (Exception e)
            {
                DebugTools.FailAssertion($"{e.Message}");
            }

            DebugTools.DevAssert(GetInvalidPointer() == null, "Text pointer layout validation failed!");
        }

        #endregion Methods

        #region Events

        public event Action<ICustomSplitItem> SplitItemIfNeeded;

        protected void FireSplitItemIfNeeded()
        {
            SplitItemIfNeeded?.Invoke(this);
        }

        #endregion Events

        protected class FlowDocumentSplitData
        {
            public FlowDocumentSplitData(FlowDocument doc)
            {
                _firstLinePtr = GetFirstLine(doc);
                TextPointer secondLinePtr = GetNextLine(_firstLinePtr);
                _firstLineRect = GetLineRect(_firstLinePtr, secondLinePtr);
                // Small negative tops are clamped to 0 so an offset of 0 still counts as being at
                // the start of the first line.
                if(_firstLineRect.Top < 0)
                {
                    DebugTools.DevAssert(_firstLineRect.Top > -0.1);
                    _firstLineRect.Y = 0;
                }

                if (secondLinePtr == null) // only 1 line, set last = 1st
                {
                    _lastLinePtr = _firstLinePtr;
                    _lastLineRect = _firstLineRect;
                }
                else // 2+ lines
                {
                    _lastLinePtr = GetLastLine(doc);
                    _lastLineRect = GetLineRect(_lastLinePtr, null);
                }
            }

            private readonly TextPointer _firstLinePtr;
            private readonly TextPointer _lastLinePtr;
            private readonly Rect _firstLineRect;
            private readonly Rect _lastLineRect;
            private IList<LineData> _lines;

            // caller should call EnsureLines to get all line rects
            public Rect FirstLineRect => _firstLineRect;

            public Rect LastLineRect => _lastLineRect;

            public Rect GetLineRect(int iLine)
            {
                if (DebugTools.DevAssert(
                    _lines.IsNotEmpty() && iLine > -1 && iLine < _lines.Count).Failed)
                    return Rect.Empty;

                LineData ld = _lines[iLine];
                // Rects not yet cached are measured each time they are requested; only the first
                // and last line rects are stored.
                return ld.LineRect ?? GetLineRect(ld.TextPtr,
                    (iLine + 1) < _lines.Count ? _lines[iLine + 1].TextPtr : null);
            }

            public int EnsureLines()
            {
                // Builds the line list once, on the first call; later calls return the cached
                // count.
                if (_lines.IsNullOrEmpty()) // initial list
                {
                    _lines = new List<LineData> { new LineData { TextPtr = _firstLinePtr, LineRect = _firstLineRect } };
                    // add up each line rect
                    TextPointer nextLine;
                    for (TextPointer textPtr = _firstLinePtr;
                        textPtr != null;
                        textPtr = nextLine)
                    {
                        nextLine = GetNextLine(textPtr);
                        TextPointer scrollTo = textPtr;
                        // When the next-line pointer does not move, steps forward one insertion
                        // position and retries, so the walk always advances.
                        while (nextLine != null && textPtr.CompareTo(nextLine) == 0)
                        {
                            scrollTo = scrollTo.GetNextInsertionPosition(LogicalDirection.Forward);
                            nextLine = GetNextLine(scrollTo);
                        }

                        if (nextLine != null)
                            _lines.Add(new LineData { TextPtr = nextLine });
                    }

                    // lazily assign last line rect if not set by now
                    LineData lastLine = _lines[_lines.Count - 1];
                    // The final line found is expected to match the last line from the
                    // constructor, and only then receives its stored rect.
                    if (DebugTools.DevAssert(lastLine.TextPtr.CompareTo(_lastLinePtr) == 0).Passed)
                        lastLine.LineRect = _lastLineRect;
                }

                return _lines.Count;
            }

            private static Rect GetLineRect(TextPointer line, TextPointer nextLine)
            {
                if (DebugTools.AssertNotNull(line).Failed)
                    return Rect.Empty;

                // The line rect is the union of the character rects from the line start up to the
                // next line's start, or to the document end.
                Rect rect = line.GetCharacterRect(LogicalDirection.Forward);

                TextPointer limit = (nextLine != null ? nextLine : line.DocumentEnd)
                    .GetInsertionPosition(LogicalDirection.Backward);

                for (TextPointer textPtr = line.GetNextInsertionPosition(LogicalDirection.Forward);
                    textPtr != null && textPtr.CompareTo(limit) < 0;
                    textPtr = textPtr.GetNextInsertionPosition(LogicalDirection.Forward))
                {
                    rect.Union(textPtr.GetCharacterRect(LogicalDirection.Forward));
                }

                return rect;
            }

            //Store TextPointer to each logical line of the document
            public class LineData
            {
                public TextPointer TextPtr { get; set; }
                public Rect? LineRect { get; set; }
            }
        }
    }
}
