/*
 * Makes a WPF RichTextBox act as a worksheet region. The static constructor binds the class
 * commands once, and the instance constructor attaches the text, selection, paste and copy
 * handlers, so every box shares one command routing. Selection and style changes rebuild a cached
 * TextFormat and announce CurrentTextFormat. Text changes clear the insertion-point cache and
 * announce IsEmpty. Loads, undo, redo and highlights run inside RunInternally, which raises
 * IsChangingTextInternally for their span. Saving and loading pass the FlowDocument through a
 * XamlPackage copy, and find and highlight scan the document's text runs one at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Undo;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// The rich-text box of the worksheet's text regions, titles and find/replace boxes: a region
    /// (whiteboard item) whose document is saved as text data, with text formats and styles, undoable
    /// edits, paste and copy hooks, find and highlight, spell check, and caret/selection offsets.
    /// </summary>
    public abstract partial class RichTextBase : RichTextBox, IRichTextBase, IWhiteboardItem, ITextFormatOwner,
        ICurrentTextFormatProperty, IPersistentDataProvider, IWorksheetPropertiesTarget
    {
        /// <summary>
        /// Owner type for the commands, the routed event and the class command bindings, so
        /// subclasses inherit all of them.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(RichTextBase);

        #region Commands and events

        /// <summary>
        /// The static constructor binds this to HandleClearTextFormat, and it can always execute.
        /// </summary>
        public static readonly RoutedUICommand ClearTextFormatCommand =
            new RoutedUICommand("Clear Text Format", "ClearTextFormat", _typeOfThis);

        public static readonly RoutedUICommand AddToDictionaryCommand =
            new RoutedUICommand("Add to Dictionary", "AddToDictionary", _typeOfThis);

        public static readonly RoutedUICommand TextStyleCreateFromCommand =
            new RoutedUICommand("Create Style From Selection", "TextStyleCreateFrom", _typeOfThis);

        public static readonly RoutedUICommand SetCurrentProofingLanguageCommand =
            new RoutedUICommand("Set Proofing Language", "SetCurrentProofingLanguage", _typeOfThis);

        /// <summary>
        /// Takes a TextStyleData or a plain style key string as its parameter; see
        /// ApplyTextStyleCanExecute.
        /// </summary>
        public static readonly RoutedUICommand ApplyTextStyleCommand =
            new RoutedUICommand("Apply Text Style", "ApplyTextStyle", _typeOfThis);

        /// <summary>
        /// Subscript and superscript both go through ToggleScript, so pressing the same command
        /// twice returns the text to Baseline.
        /// </summary>
        public static readonly RoutedUICommand ToggleSubscriptCommand =
            new RoutedUICommand("Subscript", "ToggleSubscript", _typeOfThis);

        public static readonly RoutedUICommand ToggleSuperscriptCommand =
            new RoutedUICommand("Superscript", "ToggleSuperscript", _typeOfThis);

        /// <summary>
        /// Raised when the caret is moved past the first or last line, so that the worksheet moves it
        /// into the region above or below.
        /// </summary>
        public static readonly RoutedEvent CaretLeavesTextAreaEvent = CommonRoutedEvents.CaretLeavesTextAreaEvent.AddOwner(_typeOfThis);

        /// <summary>
        /// Two runs of one format: same font family, size, weight, style, foreground and decorations.
        /// </summary>
        public static readonly Func<Run, Run, bool> compareRuns = (first, second) =>
            Equals(first.FontFamily, second.FontFamily) &&
            first.FontSize.Equals(second.FontSize) &&
            first.FontWeight == second.FontWeight &&
            first.FontStyle == second.FontStyle &&
            Equals(first.Foreground?.ToString(), second.Foreground?.ToString()) &&
            Equals(first.TextDecorations?.Count ?? 0, second.TextDecorations?.Count ?? 0);

        /// <summary>
        /// Raised through FirePropertyChanged, here for IsEmpty and CurrentTextFormat.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by Activate(true) after Focus(), so listeners see the box already focused.
        /// </summary>
        public event Action<IWhiteboardItem> OnGotFocusEvent;

        /// <summary>
        /// Raised only through FireRequestRemove, which passes the direction on unchanged.
        /// </summary>
        public event Action<IWhiteboardItem, Direction> RequestRemove;

        #endregion

        #region State

        /// <summary>
        /// The command scope that groups the edits of one paste; subclasses open it in PrePasting
        /// and close it in PostPasting.
        /// </summary>
        protected CommandScope _pastingCommandScope;

        /// <summary>
        /// Readonly, so SplitFontSizeData always exposes this same queue; DequeueSplitFontSizeData
        /// takes items first in, first out.
        /// </summary>
        private readonly Queue<double> _splitFontSizeData = new Queue<double>();

        /// <summary>
        /// Stays null until the CurrentTextFormat getter or UpdateCurrentFormats first fills it.
        /// </summary>
        private TextFormat _currentTextFormat;

        /// <summary>
        /// True while the text changes by undo or redo, or by a change this box makes itself: such
        /// changes make no undo command.
        /// </summary>
        protected bool IsChangingTextInternally { get; set; }

        #endregion

        /// <summary>
        /// Class bindings apply to every instance, subclasses included; each lambda casts the
        /// sender back to RichTextBase to reach the instance handler.
        /// </summary>
        static RichTextBase()
        {
            CommandManager.RegisterClassCommandBinding(_typeOfThis,
                new CommandBinding(ClearTextFormatCommand, (s, e) => ((RichTextBase)s).HandleClearTextFormat(), (s, e) => e.CanExecute = true));
            // Can execute only for a TextStyleData or a string parameter; subclasses may narrow
            // this by overriding ApplyTextStyleCanExecute.
            CommandManager.RegisterClassCommandBinding(_typeOfThis,
                new CommandBinding(ApplyTextStyleCommand, (s, e) => ((RichTextBase)s).HandleApplyTextStyle(e.Parameter), (s, e) => e.CanExecute = ((RichTextBase)s).ApplyTextStyleCanExecute(e.Parameter)));
            CommandManager.RegisterClassCommandBinding(_typeOfThis,
                new CommandBinding(ToggleSubscriptCommand, (s, e) => ((RichTextBase)s).ToggleScript(BaselineAlignment.Subscript), (s, e) => e.CanExecute = ((RichTextBase)s).ToggleSubSuperscriptCommandCanExecute(e.Parameter)));
            CommandManager.RegisterClassCommandBinding(_typeOfThis,
                new CommandBinding(ToggleSuperscriptCommand, (s, e) => ((RichTextBase)s).ToggleScript(BaselineAlignment.Superscript), (s, e) => e.CanExecute = ((RichTextBase)s).ToggleSubSuperscriptCommandCanExecute(e.Parameter)));
            // Disabled while the selection is empty; HandleReplace checks again and reports a
            // failure status in that case.
            CommandManager.RegisterClassCommandBinding(_typeOfThis,
                new CommandBinding(RegionCommands.Replace, (s, e) => ((RichTextBase)s).HandleReplace(s, e), (s, e) => e.CanExecute = !((RichTextBase)s).Selection.IsEmpty));
        }

        protected RichTextBase()
        {
            // With AcceptsTab, Tab inserts a tab character instead of moving focus to the next
            // control.
            AcceptsTab = true;
            // Lets embedded UI elements and hyperlinks in the document take input instead of
            // acting as inert content.
            IsDocumentEnabled = true;
            // The handlers are virtual, so a subclass override takes effect from construction on.
            TextChanged += HandleTextChanged;
            SelectionChanged += HandleSelectionChanged;
            // Pasting and copying handlers attached through DataObject run before the default
            // paste or copy is carried out.
            DataObject.AddPastingHandler(this, PastingHandler);
            DataObject.AddCopyingHandler(this, CopyingHandler);
        }

        protected void FirePropertyChanged(PropertyChangedEventArgs args)
        {
            // Null-conditional invoke: with no subscribers nothing happens.
            PropertyChanged?.Invoke(this, args);
        }

        protected void FirePropertyChanged(string propertyName)
        {
            FirePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void FireGotFocusEvent()
        {
            OnGotFocusEvent?.Invoke(this);
        }

        protected void FireRequestRemove(Direction direction)
        {
            RequestRemove?.Invoke(this, direction);
        }

        #region Capabilities

        /// <summary>
        /// Defaults to true; a subclass returns false to turn lists off.
        /// </summary>
        protected virtual bool SupportsLists => true;

        protected virtual bool SupportsIndentation => true;

        /// <summary>
        /// Spell checking runs while the box is shown on a visible page and the worksheet asks for it.
        /// </summary>
        protected virtual bool CanEnableSpellCheck => IsVisible && this.GetIsOnVisiblePage() && this.GetWorksheetProperties().SpellCheckEnabled;

        protected virtual bool ApplyTextStyleCanExecute(object parameter) => parameter is TextStyleData || parameter is string;

        /// <summary>
        /// Always true here; subclasses can restrict the script toggles.
        /// </summary>
        protected virtual bool ToggleSubSuperscriptCommandCanExecute(object argsParameter) => true;

        #endregion

        #region Text changes and undo

        /// <summary>
        /// Tells listeners that the text (and so possibly emptiness) changed; subclasses decide
        /// which changes become undo steps (<see cref="CreateTextChangedCommand"/>).
        /// </summary>
        protected virtual void HandleTextChanged(object sender, TextChangedEventArgs args)
        {
            // Cleared first, because insertion points cached before the edit no longer match the
            // changed document.
            ClearInsertionPointsCache();
            // Announced on every change, even when emptiness did not change.
            FirePropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// The undo step of a change the box has already made: executing it changes nothing more;
        /// undo and redo go through the box's own undo.
        /// </summary>
        protected virtual IUndoableCommand CreateTextChangedCommand(TextChangedEventArgs args)
        {
            // The do action only returns true, because the edit is already in the document. Undo
            // and redo call the RichTextBox's own Undo/Redo inside RunInternally, so the
            // TextChanged they raise is flagged internal.
            return new UndoableCommand("Text changed",
                () => true,
                () => RunInternally(() => Undo()),
                () => RunInternally(() => Redo()));
        }

        /// <summary>
        /// Saves the previous flag and restores it in finally. In nested calls the outer call's
        /// true survives the inner one, and an exception cannot leave the flag stuck on.
        /// </summary>
        protected void RunInternally(Action action)
        {
            bool wasInternal = IsChangingTextInternally;
            IsChangingTextInternally = true;
            try
            {
                action();
            }
            finally
            {
                IsChangingTextInternally = wasInternal;
            }
        }

        protected virtual void HandleSelectionChanged(object sender, EventArgs args)
        {
            // Every caret move or selection change rebuilds the current format, so toolbars bound
            // to CurrentTextFormat follow the caret.
            UpdateCurrentFormats();
        }

        /// <summary>
        /// Reads the format of the selection (or of the caret's position) into CurrentTextFormat.
        /// </summary>
        protected virtual void UpdateCurrentFormats()
        {
            // A fresh TextFormat replaces the cached one each time; listeners are then told
            // through PropertyChanged.
            _currentTextFormat = new TextFormat(Selection, true);
            FirePropertyChanged(nameof(CurrentTextFormat));
        }

        #endregion

        #region Paste and copy

        /// <summary>
        /// Empty by default; pairs with PostPasting around each paste.
        /// </summary>
        protected virtual void PrePasting()
        {
        }

        protected virtual void PostPasting()
        {
        }

        /// <summary>
        /// Runs before the paste is inserted. It records where the selection starts and calls
        /// PrePasting synchronously. PostPasting is queued on the dispatcher, so it runs after the
        /// current paste handling has finished and the pasted content is in the document.
        /// </summary>
        protected virtual void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            PasteStartPositionOffset = GetInsertionPointAtPointer(Selection.Start);
            PrePasting();
            Dispatcher.BeginInvoke(new Action(PostPasting));
        }

        /// <summary>
        /// Empty by default; subclasses can change the copied data here.
        /// </summary>
        protected virtual void CopyingHandler(object sender, DataObjectCopyingEventArgs e)
        {
        }

        #endregion

        #region Styles and formats

        /// <summary>
        /// A changed style set can change the resolved format at the caret, so the cached format is
        /// rebuilt.
        /// </summary>
        protected virtual void OnStyleChanged(ICollection<TextStyleData> textStyles)
        {
            UpdateCurrentFormats();
        }

        /// <summary>
        /// The key comes from TextStyleData.StyleKey or from a plain string parameter. When neither
        /// gives a key, nothing changes and no scope opens.
        /// </summary>
        private void HandleApplyTextStyle(object parameter)
        {
            var style = parameter as TextStyleData;
            var key = style?.StyleKey ?? parameter as string;
            if (key == null)
                return;
            // Style changes run inside one CommandScope named "Apply text style", the same
            // mechanism _pastingCommandScope uses for pastes.
            using (new CommandScope("Apply text style"))
            {
                // A paragraph qualifies when it overlaps or touches the selection. A collapsed
                // caret inside one paragraph picks that paragraph alone. Only paragraphs directly
                // in Document.Blocks are visited, not paragraphs nested inside a List or Section.
                foreach (var paragraph in Document.Blocks.OfType<System.Windows.Documents.Paragraph>()
                             .Where(p => Selection.Start.CompareTo(p.ContentEnd) <= 0 && Selection.End.CompareTo(p.ContentStart) >= 0))
                {
                    // A resource reference resolves the style by key through resource lookup, so
                    // the paragraph follows later changes to that resource.
                    paragraph.SetResourceReference(StyleProperty, key);
                }
            }
        }

        private void HandleClearTextFormat()
        {
            // Block, Paragraph and List properties are skipped, so only character-level properties
            // are reset to their TextElement default value.
            foreach (var property in TextFormat.ClearFormatPropsList)
            {
                if (property.OwnerType == typeof(Block) || property.OwnerType == typeof(System.Windows.Documents.Paragraph) || property.OwnerType == typeof(List))
                    continue;
                Selection.ApplyPropertyValue(property, property.GetMetadata(typeof(TextElement)).DefaultValue);
            }
            // Refreshed by hand after the properties are applied, so CurrentTextFormat reflects
            // the cleared selection.
            UpdateCurrentFormats();
        }

        private void ToggleScript(BaselineAlignment alignment)
        {
            // A selection with mixed alignments gives DependencyProperty.UnsetValue, which fails
            // the pattern match below.
            var current = Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
            // Example: an all-subscript selection with the Subscript toggle goes back to Baseline.
            // A superscript or mixed selection becomes Subscript.
            Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty,
                current is BaselineAlignment value && value == alignment ? BaselineAlignment.Baseline : alignment);
        }

        public virtual TextFormat CurrentTextFormat
        {
            get
            {
                // Lazy fill covers reads that come before any selection change.
                if (_currentTextFormat == null)
                    _currentTextFormat = new TextFormat(Selection, true);
                return _currentTextFormat;
            }
            set
            {
                // A null value is ignored, and the format stays as it was.
                if (value == null)
                    return;
                Selection.ApplyTextFormatValues(value);
                // Caches the requested format itself rather than re-reading the selection
                // afterwards.
                _currentTextFormat = value;
                FirePropertyChanged(nameof(CurrentTextFormat));
            }
        }

        public void SetTextFormatPropertyValue(DependencyProperty property, object value, bool isPending)
        {
            // With an empty selection the value goes to the whole document, not to the caret's
            // next typed text.
            var range = Selection.IsEmpty ? new TextRange(Document.ContentStart, Document.ContentEnd) : Selection;
            range.ApplyPropertyValue(property, value);
            UpdateCurrentFormats();
        }

        public TextFormat GetTextFormatForWholeDocument()
        {
            // Reads the format over the entire content, independent of the selection.
            return new TextFormat(new TextRange(Document.ContentStart, Document.ContentEnd), true);
        }

        #endregion

        #region IRichTextBase

        /// <summary>
        /// A new range over the full content on each read.
        /// </summary>
        public TextRangeExtended TextRange => new TextRangeExtended(Document.ContentStart, Document.ContentEnd);

        public virtual int CaretOffset
        {
            // Offsets count WPF symbols from ContentStart, and element start and end edges count
            // as symbols, so an offset is not a plain character index.
            get { return Document.ContentStart.GetOffsetToPosition(CaretPosition); }
            set
            {
                // GetPositionAtOffset returns null for offsets outside the document, so both 10000
                // on a short document and -1 put the caret at the end.
                var position = Document.ContentStart.GetPositionAtOffset(value) ?? Document.ContentEnd;
                CaretPosition = position;
            }
        }

        public int SelectionStart => Document.ContentStart.GetOffsetToPosition(Selection.Start);

        public int SelectionEnd => Document.ContentStart.GetOffsetToPosition(Selection.End);

        public void SetCaretOffsetAtContentEnd()
        {
            // ContentEnd is not itself a caret stop; the backward search finds the last insertion
            // position, and the fallback applies if none exists.
            CaretPosition = Document.ContentEnd.GetInsertionPosition(LogicalDirection.Backward) ?? Document.ContentEnd;
        }

        /// <summary>
        /// Loads the text in the given data format (Xaml, Rtf, Text...); the proofing language goes
        /// on the document and a text format, when given, on all of its text.
        /// </summary>
        public virtual void SetFormattedContent(string content, string dataFormat, XmlLanguage proofingLanguage, TextFormat textFormat = null)
        {
            // Runs internally, so the load makes no undo step. Null content loads as an empty
            // string.
            RunInternally(() =>
            {
                var range = new TextRange(Document.ContentStart, Document.ContentEnd);
                // The content is encoded as UTF-8 bytes; dataFormat must be a format
                // TextRange.Load accepts, or Load throws.
                using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content ?? "")))
                {
                    range.Load(stream, dataFormat);
                }
                // The document language is only replaced when one is given.
                if (proofingLanguage != null)
                    Document.Language = proofingLanguage;
                // Applied after the load, so this format overrides the formatting just loaded,
                // across the whole content.
                if (textFormat != null)
                    range.ApplyTextFormatValues(textFormat);
            });
        }

        public virtual void SetSelection(int fromOffset, int toOffset)
        {
            // Either offset outside the document maps to ContentEnd, as in CaretOffset.
            var from = Document.ContentStart.GetPositionAtOffset(fromOffset) ?? Document.ContentEnd;
            var to = Document.ContentStart.GetPositionAtOffset(toOffset) ?? Document.ContentEnd;
            Selection.Select(from, to);
        }

        public virtual void SelectTo(int toOffset)
        {
            var to = Document.ContentStart.GetPositionAtOffset(toOffset) ?? Document.ContentEnd;
            // Selection.Start is the earlier edge of the selection, whichever way the user
            // dragged; it stays fixed here.
            Selection.Select(Selection.Start, to);
        }

        public void SaveWholeTextToRtf(Stream rtfStream)
        {
            // Always writes the whole content as RTF, whatever the selection.
            new TextRange(Document.ContentStart, Document.ContentEnd).Save(rtfStream, DataFormats.Rtf);
        }

        /// <summary>
        /// True while a drop puts its text in.
        /// </summary>
        public bool IsOnDrop { get; private set; }

        protected override void OnDrop(System.Windows.DragEventArgs e)
        {
            // True only while the base drop runs, so TextChanged raised by the dropped text sees
            // it; finally resets it even if the drop throws.
            IsOnDrop = true;
            try
            {
                base.OnDrop(e);
            }
            finally
            {
                IsOnDrop = false;
            }
        }

        /// <summary>
        /// The font sizes of paragraphs waiting to be split into pages, in the order they were read.
        /// </summary>
        protected Queue<double> SplitFontSizeData => _splitFontSizeData;

        public double? DequeueSplitFontSizeData()
        {
            // Returns null on an empty queue instead of throwing as Queue.Dequeue would.
            return _splitFontSizeData.Count > 0 ? _splitFontSizeData.Dequeue() : null;
        }

        /// <summary>
        /// The embedded objects (UI elements of inline and block containers) in a range.
        /// </summary>
        public virtual IEnumerable<object> EnumerateEmbeddedObjectsInRange(TextRange range)
        {
            // Steps through context positions from the range start up to its end. It yields the
            // element at each EmbeddedElement position and runs lazily, as the caller enumerates.
            for (var current = range.Start; current != null && current.CompareTo(range.End) < 0; current = current.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (current.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.EmbeddedElement)
                    yield return current.GetAdjacentElement(LogicalDirection.Forward);
            }
        }

        #endregion

        #region Find and replace

        /// <summary>
        /// Selects the next occurrence of the text from the caret (or from the start), in the given
        /// direction; subscript positions are not matched in plain text.
        /// </summary>
        public virtual bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            // MatchCase chooses an ordinal comparison, and its absence chooses an ordinal
            // case-insensitive one.
            var comparison = (options & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // Every call rescans the whole document and then picks one match relative to the
            // selection.
            var matches = FindAll(text, options, comparison);
            if (matches.Count == 0)
                return false;
            TextRange found;
            if (direction == LogicalDirection.Forward)
            {
                var from = startFromCaret ? Selection.End : Document.ContentStart;
                // The match must start at or after the selection end, so repeated forward calls
                // step past the current hit. Example: in "ab ab" with the first "ab" selected, the
                // second is chosen; a third call finds nothing and returns false, with no
                // wraparound.
                found = matches.FirstOrDefault(m => m.Start.CompareTo(from) >= 0);
            }
            else
            {
                var from = startFromCaret ? Selection.Start : Document.ContentEnd;
                // Backward picks the last match ending at or before the selection start, mirroring
                // the forward case.
                found = matches.LastOrDefault(m => m.End.CompareTo(from) <= 0);
            }
            if (found == null)
                return false;
            Selection.Select(found.Start, found.End);
            return true;
        }

        /// <summary>
        /// Marks every occurrence with the highlight background; false when there is none.
        /// </summary>
        public bool HighlightAll(string text, FindOptions options)
        {
            // Uses the same match rules as FindOncePrivate; null or empty text finds nothing and
            // returns false.
            var comparison = (options & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var matches = FindAll(text, options, comparison);
            // Applied internally, so highlighting makes no undo step; existing highlight
            // backgrounds are not removed here.
            RunInternally(() =>
            {
                foreach (var match in matches)
                    match.ApplyPropertyValue(TextElement.BackgroundProperty, SystemColors.HighlightBrush);
            });
            return matches.Count > 0;
        }

        private List<TextRange> FindAll(string text, FindOptions options, StringComparison comparison)
        {
            var result = new List<TextRange>();
            // Null or empty text gives an empty list, avoiding a zero-length IndexOf loop.
            if (string.IsNullOrEmpty(text))
                return result;
            bool wholeWord = (options & FindOptions.WholeWordOnly) != 0;
            for (var position = Document.ContentStart; position != null; position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
                    continue;
                // Each text run is searched on its own, so text split across runs by a formatting
                // change inside it is not matched.
                string run = position.GetTextInRun(LogicalDirection.Forward);
                // The next search starts after the whole match, so matches never overlap: "aa" in
                // "aaa" matches only at index 0.
                for (int index = run.IndexOf(text, comparison); index >= 0; index = run.IndexOf(text, index + text.Length, comparison))
                {
                    // Whole-word test: a letter or digit right before or after the hit within the
                    // same run rejects it. Run edges count as word boundaries.
                    if (wholeWord && ((index > 0 && char.IsLetterOrDigit(run[index - 1])) ||
                                      (index + text.Length < run.Length && char.IsLetterOrDigit(run[index + text.Length]))))
                        continue;
                    // Inside a text run each character is one symbol, so the character index maps
                    // directly to a position offset.
                    result.Add(new TextRange(position.GetPositionAtOffset(index), position.GetPositionAtOffset(index + text.Length)));
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the selected occurrence with the query's replacement text.
        /// </summary>
        protected virtual void HandleReplace(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a FindReplaceQuery is ignored, and no status is set.
            if (!(e.Parameter is FindReplaceQuery query))
                return;
            if (Selection.IsEmpty)
            {
                query.Status = FindReplaceStatus.ExecuteReplaceFailed;
                return;
            }
            // Replaces whatever is selected, without checking it against the search text; a null
            // replacement deletes the selection.
            Selection.Text = query.ValueToReplaceWith ?? "";
            query.Status = FindReplaceStatus.Empty;
        }

        #endregion

        #region Spell check

        /// <summary>
        /// True only when the caret sits on a spelling error whose range has text.
        /// </summary>
        public bool CanAddToDictionary() => GetWordToAddToDictionary() != null;

        /// <summary>
        /// The misspelled word at the caret, or null.
        /// </summary>
        public string GetWordToAddToDictionary()
        {
            // GetSpellingError gives null when there is no error at the caret, so no range lookup
            // is made.
            var error = GetSpellingError(CaretPosition);
            if (error == null)
                return null;
            var range = GetSpellingErrorRange(CaretPosition);
            return range?.Text;
        }

        public void RefreshDictionary()
        {
            // Turning spell checking off and on again makes the spell checker re-evaluate the
            // text; it only comes back on when CanEnableSpellCheck holds.
            SpellCheck.SetIsEnabled(this, false);
            SpellCheck.SetIsEnabled(this, CanEnableSpellCheck);
        }

        public void DisableSpellCheck()
        {
            SpellCheck.SetIsEnabled(this, false);
        }

        #endregion

        #region Region

        /// <summary>
        /// Zero here; subclasses supply their own offset.
        /// </summary>
        public virtual double VerticalAlignmentOffset => 0;

        /// <summary>
        /// The area of the document inside the box: the box without its border and padding.
        /// </summary>
        public Rect FlowDocumentRect
        {
            get
            {
                // Example: ActualWidth 200, borders 1 and padding 4 on each side give left 5 and
                // width 190.
                double left = BorderThickness.Left + Padding.Left, top = BorderThickness.Top + Padding.Top;
                double width = ActualWidth - left - BorderThickness.Right - Padding.Right;
                double height = ActualHeight - top - BorderThickness.Bottom - Padding.Bottom;
                // Max(0, …) keeps the size from going negative when the box is smaller than its
                // borders and padding, for instance before layout, since Rect rejects negative
                // sizes.
                return new Rect(left, top, Math.Max(0, width), Math.Max(0, height));
            }
        }

        /// <summary>
        /// Whitespace-only text counts as empty, but an embedded object such as an image makes it
        /// non-empty; each read walks the whole document.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(new TextRange(Document.ContentStart, Document.ContentEnd).Text) &&
                               !EnumerateEmbeddedObjectsInRange(new TextRange(Document.ContentStart, Document.ContentEnd)).Any();

        public virtual void Activate(bool isActive)
        {
            // Activate(false) does nothing here.
            if (isActive)
            {
                Focus();
                FireGotFocusEvent();
            }
        }

        /// <summary>
        /// Entering from above puts the caret at the start, from below at the end; the region takes
        /// the caret where it stands and asks for no move.
        /// </summary>
        public Vector? NavigateIntoItem(Direction direction)
        {
            Activate(true);
            // Left is handled like Up and puts the caret at the end; every other direction puts it
            // at the start.
            if (direction == Direction.Up || direction == Direction.Left)
                SetCaretOffsetAtContentEnd();
            else
                CaretPosition = Document.ContentStart;
            return null;
        }

        public void SimulateMouseClick(Point location, int numberOfClicks)
        {
            Activate(true);
            // With snapping on, a point beside the text still yields the nearest position. A null
            // position leaves the caret where it was, though the box is still focused.
            var position = GetPositionFromPoint(location, true);
            if (position != null)
                CaretPosition = position;
        }

        /// <summary>
        /// Default help context for text regions; subclasses override it.
        /// </summary>
        public virtual string GetHelpContext() => "TextRegion";

        public virtual void OnWorksheetPropertiesChanged(string[] propertyNames, IWorksheetProperties oldProperties, IWorksheetProperties newProperties)
        {
            // Only a change to SpellCheckEnabled matters here; other worksheet property changes
            // are ignored.
            if (propertyNames.Contains(nameof(IWorksheetProperties.SpellCheckEnabled)))
                RefreshDictionary();
        }

        #endregion

        #region Printing, copying and saving states

        protected virtual void OnIsInPrintingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Spell checking is switched off while printing, and on again afterwards only if
            // CanEnableSpellCheck holds.
            SpellCheck.SetIsEnabled(this, !(bool)args.NewValue && CanEnableSpellCheck);
        }

        protected virtual void OnIsInCopyPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void OnIsInSavingCLRPropertyChanged(bool newValue)
        {
            // Mirrors the saving state into IsInSaving while GetRegionPersistentData runs.
            IsInSaving = newValue;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The text data of the region: a copy of its document.
        /// </summary>
        protected virtual textType DoGetRegionPersistentDataInternal(IS11NProvider s11NProvider)
        {
            var data = new textType { S11NProvider = s11NProvider };
            // Saved as a copy, so later edits in the box do not change the returned data.
            data.Document = CopyDocument(Document);
            return data;
        }

        public virtual object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // The saving state is set for the whole call; finally clears it even if the subclass
            // throws.
            OnIsInSavingCLRPropertyChanged(true);
            try
            {
                return DoGetRegionPersistentDataInternal(s11NProvider);
            }
            finally
            {
                OnIsInSavingCLRPropertyChanged(false);
            }
        }

        /// <summary>
        /// Takes the document of text data; no sub-region fails here.
        /// </summary>
        public virtual IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            // Data of any other type is ignored, and null is returned either way.
            if (data is textType text)
            {
                text.DeS11NProvider = d11NProvider;
                // Loading runs internally, so it makes no undo step. The box gets its own copy,
                // not the data's document.
                RunInternally(() => Document = CopyDocument(text.Document));
            }
            return null;
        }

        protected static FlowDocument CopyDocument(FlowDocument source)
        {
            var copy = new FlowDocument();
            var from = new TextRange(source.ContentStart, source.ContentEnd);
            // A XamlPackage round trip copies the content, including embedded images.
            using (var stream = new MemoryStream())
            {
                from.Save(stream, DataFormats.XamlPackage);
                // Save leaves the stream at its end, so it is rewound; without this Load would
                // read nothing.
                stream.Position = 0;
                new TextRange(copy.ContentStart, copy.ContentEnd).Load(stream, DataFormats.XamlPackage);
            }
            // The language is set on the document itself, so it is copied separately from the
            // loaded content.
            copy.Language = source.Language;
            return copy;
        }

        #endregion
    }
}
