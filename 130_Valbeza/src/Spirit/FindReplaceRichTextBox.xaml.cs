/*
 * A single-line rich text box capped at MaxCharactersLimit characters that handles pasting itself.
 * Clipboard text carrying an S-expression has its label, ID and superscript wrappers stripped and
 * is split into normal and subscript runs. XAML or RTF is loaded with its formatting cleared and
 * its hyperlinks unwrapped, and text with embedded items goes in as one plain run. Every paste
 * ends by dropping paragraphs after the first and then truncating to the limit. Typed input that
 * would pass the limit is rejected whole, IsSubscript is recomputed after selection and text
 * changes, and Replace always reports No.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.Wpf;
using Key = System.Windows.Input.Key;
using Paragraph = System.Windows.Documents.Paragraph;

namespace Spirit
{
    using Pair = Pair<int, int>;
    public class FindReplaceRichTextBox : RichTextBase
    {
        /// <summary>
        /// The count ignores leading and trailing CR/LF. It is checked before typing in
        /// OnPreviewTextInput and after pasting in TruncateTextIfNeeded.
        /// </summary>
        private const int MaxCharactersLimit = 100;
        // Recognized subscripted variables will have following patterns:
        // Pattern 1: a (@SUB b), (c)(@SUB d), e(@SUB f)(@SUB g), (h)(@SUB i)(@SUB j), k(@SUB l)(@SUB m)
        // Pattern 2: n(@ID o p), (q)(@ID r s), or any @ID where the visible ID should be extracted out
        // Pattern 3: (v ^(w)), (v ^(w)(x)), which should be varValue ^ superValue
        // Pattern 4: (@LABEL constant ^(v ^ w)), (@LABEL VARIABLE(x ^(y ^ z))), which the outer @LABEL should be removed
        private Regex _constantRegex = new Regex(@"^\(@LABEL CONSTANT\s+(?<content>.*)\)");
        private Regex _unitRegex = new Regex(@"^\(@LABEL UNIT\s+(?<content>.*)\)");
        private Regex _variableRegex = new Regex(@"^\(@LABEL VARIABLE\s+(?<content>.*)\)");
        /// <summary>
        /// Matches only when the whole string is one "(^ v w)" form. varValue holds no whitespace
        /// or ')'. The two values are concatenated, so "(^ x 2)" becomes "x2".
        /// </summary>
        private Regex _variableSuperscriptRegex = new Regex(@"^\(\^\s+(?<varValue>[^\s\)]+)\s+(?<superValue>.*?)\)$");
        private Regex _variableIDRegex = new Regex(@"\(@ID\s+(?<content>.*?)\)$");
        private Regex _variableSubscriptRegex = new Regex(@"\s*(?<varValue>.*?)\s*\(@SUB (?<subValue>.*?)\)");

        /// <summary>
        /// The command handlers must be bound before pasting can be intercepted. The wide page then
        /// keeps the content on one line.
        /// </summary>
        public FindReplaceRichTextBox()
        {
            AddCommandsHandler();
            PreventTextWrapping();
        }

        /// <summary>
        /// Backing field for IsSubscript, written only through its setter.
        /// </summary>
        private bool _isSubscript;

        /// <summary>
        /// True while the text at the caret is subscripted, so that what is typed there is too; each
        /// change is told through PropertyChanged ("IsSubscript").
        /// </summary>
        public bool IsSubscript
        {
            get => _isSubscript;
            private set
            {
                // Returning early here makes PropertyChanged fire only on a real change.
                if (_isSubscript == value)
                    return;
                _isSubscript = value;
                FirePropertyChanged(nameof(IsSubscript));
            }
        }

        /// <summary>
        /// Subscript is true when the selection starts inside a SubscriptRun or when the whole
        /// selection has a Subscript baseline. For a mixed selection, GetPropertyValue returns
        /// UnsetValue, the Equals test fails, and the result is false.
        /// </summary>
        private void UpdateIsSubscript()
        {
            IsSubscript = Selection.Start.Parent is SubscriptRun
                          || Equals(Selection.GetPropertyValue(Inline.BaselineAlignmentProperty), BaselineAlignment.Subscript);
        }

        protected override void HandleSelectionChanged(object sender, EventArgs args)
        {
            // The base handling runs first, so the subscript state reads the selection after it
            // has been updated.
            base.HandleSelectionChanged(sender, args);
            UpdateIsSubscript();
        }


        /// <summary>
        /// Ctrl+Shift+= (toggle superscript) is swallowed, so superscript can't be applied from the
        /// keyboard. Paste first clears the cached insertion state, then runs HandlePaste. It is
        /// marked handled whether or not HandlePaste inserted anything.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void AddCommandsHandler()
        {
            // Suppress Ctrl+Shift+=
            WpfUtils.AddPreemptiveCommandBinding(this, ToggleSuperscriptCommand,
                (sender, e) => { e.Handled = true; }, null);

            WpfUtils.AddPreemptiveCommandBinding(this, ApplicationCommands.Paste,
                (sender, e) =>
                {
                    PrePasting();
                    HandlePaste();
                    e.Handled = true;
                },
                null);
        }

        private void PreventTextWrapping()
        {
            // A page 1000 device-independent pixels wide keeps lines from wrapping at the box's
            // own width.
            Document.PageWidth = 1000;
        }

        private void HandlePaste()
        {
            try
            {
                var dp = Clipboard.GetDataObject();
                // Nothing is pasted when the clipboard data reports embedded items. A missing data
                // object counts as None.
                if ((dp?.GetTextWithEmbeddedItemsInfo() ?? RichTextEmbeddedItemsInfo.None) != RichTextEmbeddedItemsInfo.None) return;

                // Inside the change block, the deletes, inserts, paragraph removal and truncation
                // are grouped, so TextChanged is raised for them together when the block ends.
                using (DeclareChangeBlock())
                {
                    var clipboard = WpfClipboard.Current;
                    var formattedText = clipboard.GetFormattedText(out var dataFormat, out var includeEmbeddedItems);
                    // With a selection, text goes in at its start, which is also where the
                    // selection is deleted before inserting.
                    var insertPosition = Selection.IsEmpty ? CaretPosition : Selection.Start;

                    // We need to delete excessive powers in materials CAS-26368
                    if (clipboard.HasSExpression())
                    {
                        ConvertSExpressionAndPasteText(formattedText, insertPosition);
                    }
                    else if (includeEmbeddedItems)
                    {
                        InsertPlainText(formattedText, insertPosition);
                    }
                    else
                    {
                        PasteFormattedContent(formattedText, dataFormat);
                    }
                    // The extra paragraphs are removed before truncating, so the length check
                    // counts only what stays in the first paragraph.
                    RemoveAdditionalParagraphs();
                    TruncateTextIfNeeded();
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported as an assertion and the paste is dropped. The Paste
                // command is still marked handled.
                DebugTools.FailAssertion(ex.Message);
            }
        }

        /// <summary>
        /// For example, with 105 characters after trimming CR/LF, the position at offset 100 is
        /// found and everything from there to the end is deleted. The caret then moves to the new
        /// end. If no such position is found, nothing is removed.
        /// </summary>
        private void TruncateTextIfNeeded()
        {
            var originalText = (Text?.Trim(new[] { '\r', '\n' }) ?? string.Empty);
            if (originalText.Length <= MaxCharactersLimit)
                return;

            var newEnd = GetPositionAtTextOffset(TextRange.Start, MaxCharactersLimit);
            if (newEnd != null)
            {
                var truncatedRange = new TextRange(newEnd, TextRange.End);
                truncatedRange.Text = string.Empty;
                CaretPosition = TextRange.End;
            }
        }

        private void InsertPlainText(string formattedText, TextPointer insertPosition)
        {
            // The selection is cleared first, so the pasted run replaces it rather than sitting
            // beside it.
            Selection.Text = string.Empty;
            var run = new Run(formattedText, insertPosition);
            CaretPosition = run.ContentEnd;
        }

        /// <summary>
        /// The segments are inserted in order, each run placed at the end of the one before it.
        /// Plain segments become Run and subscript segments become SubscriptRun, and the caret is
        /// left after the last one.
        /// </summary>
        private void ConvertSExpressionAndPasteText(string formattedText, TextPointer insertPosition)
        {
            var segments = ParseFormattedTextToTextSegments(formattedText);
            Selection.Text = string.Empty;
            Run run = null;
            foreach (var segment in segments)
            {
                if (segment.Item1)
                {
                    run = new Run(segment.Item2, insertPosition);
                }
                else
                {
                    run = new SubscriptRun(segment.Item2, insertPosition);
                }
                insertPosition = run.ContentEnd;
            }
            CaretPosition = insertPosition;
        }

        private List<(bool, string)> ParseFormattedTextToTextSegments(string formattedText)
        {
            // In each tuple, true means normal text and false means subscript text.
            var segments = new List<(bool, string)>();
            string text = string.Empty;
            foreach (Match match in ExtractSubscriptMatchesAndText(formattedText, out text))
            {
                var varValue = match.Groups["varValue"].Value;
                var subValue = match.Groups["subValue"].Value;

                // Each subscript match adds a pair: its base as normal text, then its subscript.
                // For "a(@SUB b)c" this gives (true,"a"), (false,"b"), and then (true,"c") from
                // the leftover text.
                segments.Add((true, varValue));
                segments.Add((false, subValue));
            }
            // Text left after removing the matches is always added last, even when empty, so it
            // follows every subscript pair.
            segments.Add((true, text));

            return segments;
        }

        private MatchCollection ExtractSubscriptMatchesAndText(string formattedText, out string text)
        {
            // We need to remove all @LABEL CONSTANT {}
            formattedText = _constantRegex.Replace(formattedText, m =>
            {
                return m.Groups["content"].Value;
            });
            // We need to remove all @LABEL UNIT {}
            formattedText = _unitRegex.Replace(formattedText, m =>
            {
                return m.Groups["content"].Value;
            });
            // We need to remove all @LABEL VARIABLE {}
            formattedText = _variableRegex.Replace(formattedText, m =>
            {
                return m.Groups["content"].Value;
            });
            // We need to merge all superscript run that will generate "{(v ^(w))}, {(v ^ (w)(x))}"
            formattedText = _variableSuperscriptRegex.Replace(formattedText, m =>
            {
                return m.Groups["varValue"].Value + m.Groups["superValue"].Value;
            });
            // We need to remove all @ID {}
            formattedText = _variableIDRegex.Replace(formattedText, m =>
            {
                return m.Groups["content"].Value;
            });

            // The matches are taken before the same pattern deletes them. The deleted string is
            // the leftover normal text.
            var matches = _variableSubscriptRegex.Matches(formattedText);
            formattedText = _variableSubscriptRegex.Replace(formattedText, string.Empty);
            // When a subscript was found, one leading space is dropped. For example, "a(@SUB b) c"
            // leaves " c", which becomes "c".
            if (matches.Count > 0 && formattedText.StartsWith(" "))
            {
                formattedText = formattedText.Substring(1);
            }
            text = formattedText;
            return matches;
        }

        private void PasteFormattedContent(string formattedText, string dataFormat)
        {
            // Only XAML and RTF are pasted here. Any other format inserts nothing.
            if (dataFormat == DataFormats.Xaml || dataFormat == DataFormats.Rtf)
            {
                SetFormattedContent(formattedText, dataFormat, CurrentProofingLanguage);
                // We need to remove script formatting.
                foreach (var run in TextRange.EnumerateRunsInRange().OfType<SuperscriptRun>())
                {
                    CustomScriptRunBase.ToggleRangeText(new TextRange(run.ContentStart, run.ContentEnd), ScriptState.None, double.NaN);
                }
            }
        }

        /// <summary>
        /// The selection is deleted and the content is loaded at the insertion point. Imported
        /// hyperlinks are then fixed, the proofing language and current runs updated, and
        /// hyperlinks unwrapped. Format properties are cleared in every block and sub/superscript
        /// runs recovered, and finally the caret moves to the range end.
        /// </summary>
        public override void SetFormattedContent(string content, string dataFormat,
            XmlLanguage proofingLanguage, TextFormat textFormat = null)
        {
            //
            // Insert the formatted text into the rich text box.
            //
            var insertPosition = Selection.IsEmpty ? CaretPosition : Selection.Start;
            Selection.Text = string.Empty;
            var richTextRange = new TextRange(insertPosition, CaretPosition);

            _textFormatInitialization = textFormat;
            using (var stream = new MemoryStream())
            {
                using (var writer = new StreamWriter(stream))
                {
                    // Null content is written as an empty string, so Load still gets a stream.
                    writer.Write(content ?? string.Empty);
                    writer.Flush();
                    // Writing leaves the stream position at its end. Rewinding lets Load read the
                    // content from the start.
                    stream.Seek(0, SeekOrigin.Begin);
                    richTextRange.Load(stream, dataFormat);
                }
            }

            richTextRange.FixAndCleanImportedHyperlinksData(FixHyperlinkEmptyRuns);

            // The document language is set only when a proofing language is given. A null one is
            // reported as an assertion.
            if (DebugTools.AssertNotNull(proofingLanguage).Passed)
                Document.Language = proofingLanguage;
                
            UpdateCurrentProofingLanguage(Selection);
            UpdateCurrentRuns(Selection, true, false);
            RemoveHyperlinksIfNeeded(richTextRange);
            // The predicate accepts everything, so every property in ClearFormatPropsList is
            // cleared in all blocks of the document.
            Document.Blocks.Each(block => block.ClearTextFormatPropsRecursively(x => true, TextFormat.ClearFormatPropsList));

            // Recover sub/superscript runs
            CustomScriptRunBase.RecoverSubSuperscriptRunsInRange(richTextRange);

            CaretPosition = richTextRange.End;
        }

        private void RemoveHyperlinksIfNeeded(TextRange range)
        {
            // The hyperlinks are copied into a list first, because the loop changes the document
            // while walking them.
            foreach(var hyperlink in range.EnumerateHyperlinksInRange(false).ToList())
            {
                var parent = hyperlink.Parent as Paragraph;
                // Each inline is moved out of the hyperlink to just before it in the paragraph,
                // which keeps their order. The emptied hyperlink is then removed.
                foreach(Inline inline in hyperlink.Inlines.ToList())
                {
                    hyperlink.Inlines.Remove(inline);
                    parent?.Inlines.InsertBefore(hyperlink, inline);
                }
                parent?.Inlines.Remove(hyperlink);
            }
        }

        /// <summary>
        /// With CurrentInsertionScriptState null, HandleTextChanged skips script-state toggling for
        /// the text change the paste makes.
        /// </summary>
        protected override void PrePasting()
        {
            ClearInsertionPointsCache();
            CurrentInsertionScriptState = null;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            var originalText = (Text?.Trim(new[] { '\r', '\n' }) ?? string.Empty);

            if (!string.IsNullOrEmpty(e.Text))
            {
                // For example, 98 characters plus typed "abc" gives 101, over the limit, so the
                // whole input is rejected rather than cut down. Empty input always passes.
                if (originalText.Length + e.Text.Length > MaxCharactersLimit)
                {
                    e.Handled = true;
                    return;
                }
            }

            base.OnPreviewTextInput(e);
        }

        protected override void HandleTextChanged(object sender, TextChangedEventArgs args)
        {
            // The cached baseline and insertion points are dropped on every change, before the
            // loaded check, so no stale positions survive.
            _cachedBaseline = null;
            ClearInsertionPointsCache();

            RaiseEvent(new RoutedEventArgs(ContentChangedEvent));
            if (IsLoaded)
            {
                // Update table formats
                var selection = Selection;
                // The second argument is true only for a Create undo action with at least one
                // change. The third is true when the first change removed text.
                UpdateCurrentRuns(selection,
                    args.UndoAction == UndoAction.Create && args.Changes?.Count > 0,
                    args.Changes?.FirstOrDefault()?.RemovedLength > 0);

                CurrentTextFormat = SelectionTextFormat;


                // Script toggling runs only while an insertion script state is pending.
                // _changeLevel is raised around the toggling and restored afterwards.
                if (CurrentInsertionScriptState != null)
                {
                    // When formatting sub/superscript inside a math region, word will re-format the things
                    // outside the boundaries of the inserted run. Add this extra processing to fix the
                    // inconsistency problem.
                    _changeLevel++;
                    ToggleRunElementAccordingToScriptState(args);
                    _changeLevel--;
                }
                UpdateIsSubscript();
            }
        }

        protected override void HandleReplace(object sender, ExecutedRoutedEventArgs e)
        {
            // Replace never changes the text. It always reports the status as No.
            DebugTools.DevAssert(!Selection.IsEmpty);
            ((FindReplaceQuery)e.Parameter).Status = FindReplaceStatus.No;
        }

        public void GetSubscriptPositions(List<Pair> subscriptPositions)
        {
            // The caller's list is cleared first, so it holds only the pairs built for the whole
            // TextRange.
            subscriptPositions.Clear();
            BuildSubscriptPositions(TextRange, subscriptPositions);
        }

        private void RemoveAdditionalParagraphs()
        {
            if (Document == null) { return; }

            // With one block there is nothing to remove. When the first block is not a Paragraph,
            // nothing is removed either.
            if (Document.Blocks.Count > 1)
            {
                if (Document.Blocks.FirstBlock as Paragraph == null)
                {
                    return;
                }

                // CAS-30134: Remove other added Paragraphs after the one we inserted.
                var paragraphList = Document.Blocks.Skip(1).OfType<Paragraph>().ToList();
                foreach (var block in paragraphList)
                {
                    Document.Blocks.Remove(block);
                }
            }
        }
    }
}
