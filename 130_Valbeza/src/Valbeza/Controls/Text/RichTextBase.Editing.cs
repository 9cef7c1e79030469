using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Caret, text offsets and searching of the rich-text box.
    /// </summary>
    public abstract partial class RichTextBase
    {
        /// <summary>
        /// Removes the empty runs an RTF import leaves inside a hyperlink, which would otherwise
        /// hold the caret in a link without text.
        /// </summary>
        protected static void FixHyperlinkEmptyRuns(Hyperlink link)
        {
            foreach (var run in link.Inlines.OfType<Run>().Where(run => string.IsNullOrEmpty(run.Text)).ToList())
                link.Inlines.Remove(run);
        }

        /// <summary>
        /// Raised (bubbling) when the text changes, for hosts that follow the content.
        /// </summary>
        public static readonly RoutedEvent ContentChangedEvent = CommonRoutedEvents.ContentChangedEvent.AddOwner(_typeOfThis);

        private List<TextPointer> _insertionPoints;

        /// <summary>
        /// The horizontal position kept while the caret moves up and down; NaN when the next move
        /// takes it from where the caret stands.
        /// </summary>
        private double _suggestedX = double.NaN;

        /// <summary>
        /// How deep the box is in changes it makes to its own runs (script toggling).
        /// </summary>
        protected int _changeLevel;

        protected double? _cachedBaseline;

        /// <summary>
        /// The format given with the last content set; new text takes it while no current format
        /// is known.
        /// </summary>
        protected TextFormat _textFormatInitialization;

        #region State

        public bool IsActive => WhiteboardDependencyProperties.GetIsActive(this);

        public bool IsSelected => WhiteboardDependencyProperties.GetIsSelected(this);

        protected void SetIsActive(bool value)
        {
            WhiteboardDependencyProperties.SetIsActive(this, value);
        }

        public bool IsInPrinting => DocumentAttachedProperties.GetIsInPrinting(this);

        public bool IsInCopy => DocumentAttachedProperties.GetIsInCopyNonSerializable(this);

        public bool IsInSaving { get; private set; }

        protected virtual bool SupportsSubscriptSuperscript => true;

        /// <summary>
        /// The script (sub/superscript) that typed text takes; null for the one of the caret's run.
        /// </summary>
        protected ScriptState? CurrentInsertionScriptState { get; set; }

        /// <summary>
        /// The insertion-point offset where the last paste began.
        /// </summary>
        protected int PasteStartPositionOffset { get; set; }

        /// <summary>
        /// The whole text, paragraphs separated by line breaks.
        /// </summary>
        public string Text => new TextRange(Document.ContentStart, Document.ContentEnd).Text;

        /// <summary>
        /// The language spelling is checked in at the caret (the document's when the text gives none).
        /// </summary>
        public XmlLanguage CurrentProofingLanguage { get; protected set; }

        /// <summary>
        /// The language of the whole range; null when its parts are in different languages.
        /// </summary>
        internal XmlLanguage ComputeProofingLanguage(TextRange range)
        {
            return range.GetPropertyValue(FrameworkElement.LanguageProperty) as XmlLanguage;
        }

        /// <summary>
        /// The spelling error at a position or, when there is none, just before it (the caret
        /// after a misspelled word); the position then moves there.
        /// </summary>
        internal System.Windows.Controls.SpellingError GetSpellingErrorInPosition(ref TextPointer position)
        {
            var error = GetSpellingError(position);
            var before = position.GetNextInsertionPosition(LogicalDirection.Backward);
            if (error == null && before != null && (error = GetSpellingError(before)) != null)
            {
                position = before;
            }
            return error;
        }

        protected void UpdateCurrentProofingLanguage(TextRange range)
        {
            var value = range.GetPropertyValue(FrameworkElement.LanguageProperty);
            CurrentProofingLanguage = value as XmlLanguage ?? Document.Language;
        }

        /// <summary>
        /// The format of the selection, or of the caret's run when nothing is selected.
        /// </summary>
        protected TextFormat SelectionTextFormat => new TextFormat(Selection, true);

        /// <summary>
        /// Reads the runs at the selection again after a change: the insertion script follows the
        /// caret's run unless the change was typing, and the current format follows the selection.
        /// </summary>
        protected void UpdateCurrentRuns(TextRange selection, bool isTyping, bool isDeleting)
        {
            if (!isTyping || isDeleting)
                CurrentInsertionScriptState = ScriptStateOf(selection.Start.Parent as Run);
            ClearInsertionPointsCache();
        }

        private static ScriptState ScriptStateOf(Run run)
        {
            return run is SubscriptRun ? ScriptState.Subscript : run is SuperscriptRun ? ScriptState.Superscript : ScriptState.None;
        }

        /// <summary>
        /// Typed text goes into a run of the insertion script: a run of another script around the
        /// typed text is split so that the text gets the wanted one.
        /// </summary>
        protected void ToggleRunElementAccordingToScriptState(System.Windows.Controls.TextChangedEventArgs args)
        {
            if (CurrentInsertionScriptState == null)
                return;
            foreach (var change in args.Changes.Where(c => c.AddedLength > 0))
            {
                var start = Document.ContentStart.GetPositionAtOffset(change.Offset);
                var end = start?.GetPositionAtOffset(change.AddedLength);
                if (start == null || end == null)
                    continue;
                var state = CurrentInsertionScriptState.Value;
                if (ScriptStateOf(start.Parent as Run) == state)
                    continue;
                var range = new TextRange(start, end);
                string text = range.Text;
                range.Text = string.Empty;
                Run run = state == ScriptState.Subscript ? new SubscriptRun(text, range.Start)
                        : state == ScriptState.Superscript ? new SuperscriptRun(text, range.Start)
                        : new Run(text, range.Start);
                CaretPosition = run.ContentEnd;
            }
        }

        protected void SetStyleFromTextStyles(ICollection<TextStyleData> textStyles)
        {
            if (textStyles == null)
                return;
            foreach (var style in textStyles.Where(s => s.Style != null && s.StyleKey != null))
            {
                Resources[style.StyleKey] = style.Style;
            }
        }

        #endregion

        #region Caret

        protected void SetCaretPositionAndClearSuggestedX(TextPointer position)
        {
            if (position == null)
                return;
            CaretPosition = position;
            _suggestedX = double.NaN;
        }

        /// <summary>
        /// At the first line going up, the last line going down, the start going left or the end
        /// going right, the caret leaves the text: the host is told and true is returned.
        /// </summary>
        protected bool CaretShouldLeaveTextRegionInDirection(CommonRoutedEvents.CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection direction)
        {
            bool leaves;
            switch (direction)
            {
                case CommonRoutedEvents.CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Up:
                    leaves = CaretPosition.GetLineStartPosition(-1) == null;
                    break;
                case CommonRoutedEvents.CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Down:
                    leaves = CaretPosition.GetLineStartPosition(1) == null;
                    break;
                case CommonRoutedEvents.CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Left:
                    leaves = CaretPosition.GetNextInsertionPosition(LogicalDirection.Backward) == null;
                    break;
                default:
                    leaves = CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward) == null;
                    break;
            }
            if (!leaves)
                return false;
            RaiseEvent(new CommonRoutedEvents.CaretLeavesTextRegionEventArgs(CaretLeavesTextAreaEvent) { LeavingDirection = direction });
            return true;
        }

        #endregion

        #region Insertion points and offsets

        /// <summary>
        /// The caret positions of the text in order (cached until the text changes).
        /// </summary>
        protected IEnumerable<TextPointer> InsertionPoints
        {
            get
            {
                if (_insertionPoints == null)
                {
                    _insertionPoints = new List<TextPointer>();
                    var position = Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
                    while (position != null)
                    {
                        _insertionPoints.Add(position);
                        position = position.GetNextInsertionPosition(LogicalDirection.Forward);
                    }
                }
                return _insertionPoints;
            }
        }

        protected void ClearInsertionPointsCache()
        {
            _insertionPoints = null;
        }

        /// <summary>
        /// The index of the insertion point at (or just before) a position.
        /// </summary>
        internal int GetInsertionPointAtPointer(ref TextPointer pointer)
        {
            return GetInsertionPointAtPointer(pointer);
        }

        protected int GetInsertionPointAtPointer(TextPointer pointer)
        {
            int index = 0, result = 0;
            foreach (var point in InsertionPoints)
            {
                if (point.CompareTo(pointer) > 0)
                    break;
                result = index++;
            }
            return result;
        }

        /// <summary>
        /// The position of an insertion-point index; past the last one, the end of the text.
        /// </summary>
        protected TextPointer GetPointerToInsertionPoint(int insertionPoint)
        {
            return InsertionPoints.Skip(insertionPoint).FirstOrDefault() ?? Document.ContentEnd;
        }

        /// <summary>
        /// The position so many characters of text after a start; null past the end.
        /// </summary>
        protected TextPointer GetPositionAtTextOffset(TextPointer start, int characterOffset)
        {
            var position = start;
            int remaining = characterOffset;
            while (position != null)
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int length = position.GetTextRunLength(LogicalDirection.Forward);
                    if (remaining <= length)
                        return position.GetPositionAtOffset(remaining);
                    remaining -= length;
                }
                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }
            return remaining == 0 ? Document.ContentEnd : null;
        }

        /// <summary>
        /// The text of the runs of a range, without embedded objects.
        /// </summary>
        protected static string GetTextOnlyFromRuns(TextRange range)
        {
            var text = new System.Text.StringBuilder();
            for (var position = range.Start; position != null && position.CompareTo(range.End) < 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
                    continue;
                string run = position.GetTextInRun(LogicalDirection.Forward);
                int available = position.GetOffsetToPosition(range.End);
                text.Append(available < run.Length ? run.Substring(0, Math.Max(0, available)) : run);
            }
            return text.ToString();
        }

        #endregion

        #region Words

        private static bool IsStop(char c, TextFromRunsStops stops)
        {
            return ((stops & TextFromRunsStops.StopOnWhitespace) != 0 && char.IsWhiteSpace(c)) ||
                   ((stops & TextFromRunsStops.StopOnPunctuation) != 0 && char.IsPunctuation(c));
        }

        /// <summary>
        /// Walks from the caret in a direction, within the limit (the whole text when none), up to
        /// the first stop character; returns where it stopped and the text walked over, in reading
        /// order.
        /// </summary>
        public TextPointer GetTextBoundary(LogicalDirection direction, out string text, TextFromRunsStops stops, TextRange limit = null)
        {
            var start = limit?.Start ?? Document.ContentStart;
            var end = limit?.End ?? Document.ContentEnd;
            var from = direction == LogicalDirection.Backward ? (limit != null ? end : CaretPosition) : CaretPosition;
            var collected = new System.Text.StringBuilder();
            var position = from;
            while (true)
            {
                if (direction == LogicalDirection.Backward ? position.CompareTo(start) <= 0 : position.CompareTo(end) >= 0)
                    break;
                if (position.GetPointerContext(direction) != TextPointerContext.Text)
                    break;
                string run = position.GetTextInRun(direction);
                if (run.Length == 0)
                    break;
                char c = direction == LogicalDirection.Backward ? run[run.Length - 1] : run[0];
                if (IsStop(c, stops))
                    break;
                if (direction == LogicalDirection.Backward)
                    collected.Insert(0, c);
                else
                    collected.Append(c);
                position = position.GetPositionAtOffset(direction == LogicalDirection.Backward ? -1 : 1);
                if (position == null)
                    break;
            }
            text = collected.ToString();
            return position;
        }

        /// <summary>
        /// The word around the caret between stop characters; empty when the caret is not in one.
        /// With selectWord the word is also selected.
        /// </summary>
        protected internal TextRange GetWordRangeAtCaretPosition(out string word, TextFromRunsStops stops, bool selectWord)
        {
            var wordStart = GetTextBoundary(LogicalDirection.Backward, out string before, stops, new TextRange(Document.ContentStart, CaretPosition));
            var wordEnd = GetTextBoundary(LogicalDirection.Forward, out string after, stops);
            word = before + after;
            var range = new TextRange(wordStart, wordEnd);
            if (selectWord)
                Selection.Select(wordStart, wordEnd);
            return range;
        }

        #endregion

        #region Find

        /// <summary>
        /// Selects the next occurrence of the text between two positions, searching in the
        /// direction given; false when there is none.
        /// </summary>
        protected bool FindInRange(TextPointer start, TextPointer end, string text, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            var comparison = (options & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var matches = FindAll(text, options, comparison)
                .Where(m => m.Start.CompareTo(start) >= 0 && m.End.CompareTo(end) <= 0)
                .ToList();
            if (matches.Count == 0)
                return false;
            var found = direction == LogicalDirection.Forward ? matches.First() : matches.Last();
            Selection.Select(found.Start, found.End);
            return true;
        }

        /// <summary>
        /// The character ranges (start, length) of the subscripted text of a range.
        /// </summary>
        protected static void BuildSubscriptPositions(TextRange range, List<Pair<int, int>> subscriptPositions)
        {
            int offset = 0;
            for (var position = range.Start; position != null && position.CompareTo(range.End) < 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
                    continue;
                int length = position.GetTextRunLength(LogicalDirection.Forward);
                if (position.Parent is SubscriptRun)
                    subscriptPositions.Add(new Pair<int, int>(offset, length));
                offset += length;
            }
        }

        #endregion
    }
}
