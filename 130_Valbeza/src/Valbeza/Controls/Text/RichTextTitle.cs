/*
 * Edits a centred title held in a FlowDocument. Every text change marks the title dirty. It then
 * removes the formatting a title does not support: lists become plain paragraphs, hyperlinks
 * become plain text, embedded UI is removed, and indents and margins are set to zero. Finally it
 * sets Width to the widest measured paragraph plus fixed padding. The initial text fills a blank
 * document at construction and comes back on ResetText. Focus changes set read-only mode and the
 * active state, and a routed command forwards orientation toggling to a callback the host sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Serialization;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Wpf;
using Paragraph = System.Windows.Documents.Paragraph;

namespace Valbeza.Controls.Text
{
    public class RichTextTitle : RichTextBase
    {
        /// <summary>
        /// Padding added to the measured content width, so content 120 wide gives a Width of 150.
        /// </summary>
        private const int InnerSpacing = 30;

        /// <summary>
        /// Gated by a functionality key; both constructors register its class command binding.
        /// </summary>
        public static readonly RoutedUICommand ToggleOrientation = new RoutedUICommandWithFunctionalityKey(
            "Toggle Orientation", "ToggleOrientation", typeof(RichTextTitle), EnumFunctionalityKey.BeginFrameDropdown);

        /// <summary>
        /// Type names matched by string against visual ancestors to decide how spell checking is
        /// enabled.
        /// </summary>
        private const string XYPlotControl = "XYPlotControl";
        private const string PolarPlotControl = "PolarPlotControl";
        /// <summary>
        /// Set true on every text change and on non-null persisted data; cleared by ResetText, and
        /// by SetInitialTitleText when it writes the initial text, after SetText, so any dirty mark
        /// from the change handler is undone.
        /// </summary>
        public bool IsDirty;
        /// <summary>
        /// Re-entrancy guard: the removals made while sanitizing change the document and can lead
        /// back into SanitizeUnsupportedFormatting, which then returns at once.
        /// </summary>
        private bool _isSanitizing;

        public string InitialTitleText { get; set; }

        private ITextStyleChangedHandler _textStyleChangedHandler;
        public ITextStyleChangedHandler TextStyleChangedHandler
        {
            get { return _textStyleChangedHandler; }
            // Moves the OnStyleChanged subscription from the old handler to the new one, so only
            // the current handler drives style updates; null just detaches.
            set
            {
                if(_textStyleChangedHandler != null)
                {
                    _textStyleChangedHandler.StyleChanged -= OnStyleChanged;
                }
                
                _textStyleChangedHandler = value;
                
                if(_textStyleChangedHandler != null)
                {
                    _textStyleChangedHandler.StyleChanged += OnStyleChanged;
                }
            }
        }

        protected override bool SupportsLists => false;

        protected override bool SupportsIndentation => false;

        /// <summary>
        /// Callback that performs the orientation toggle. While it is not set,
        /// the "Toggle Orientation" command is disabled.
        /// </summary>
        public Action ToggleOrientationRequest { get; set; }

        /// <summary>
        /// Enabled only when the sender is a RichTextTitle that has a ToggleOrientationRequest
        /// callback.
        /// </summary>
        private static void ToggleOrientationCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var richTextTitle = sender as RichTextTitle;
            e.CanExecute = richTextTitle?.ToggleOrientationRequest != null;
        }

        /// <summary>
        /// Without a callback the event is left unhandled and keeps routing; otherwise the callback
        /// runs and the event is marked handled.
        /// </summary>
        private static void HandleToggleOrientationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var richTextTitle = sender as RichTextTitle;
            if (richTextTitle?.ToggleOrientationRequest == null) return;

            richTextTitle.ToggleOrientationRequest();
            e.Handled = true;
        }

        public RichTextTitle()
        {
            // This constructor also registers the ToggleOrientation class binding, as the string
            // constructor does.
            SetInitialTitleText();
            SetParagraphMarginToZero();
            CommandManager.RegisterClassCommandBinding(typeof (RichTextTitle), new CommandBinding(ToggleOrientation, HandleToggleOrientationExecuted, ToggleOrientationCanExecute));
        }

        /// <summary>
        /// Opens a command scope for the paste; PostPasting disposes it without a null check, so it
        /// relies on PrePasting having run first.
        /// </summary>
        protected override void PrePasting()
        {
            base.PrePasting();
            MathFormatForPaste.SetDefault();
            _pastingCommandScope = new CommandScope("Paste RichTextTitle.");
        }

        /// <summary>
        /// The finally block releases the scope and the math paste format even if base.PostPasting
        /// throws.
        /// </summary>
        protected override void PostPasting()
        {
            try
            {
                base.PostPasting();
            }
            finally
            {
                _pastingCommandScope.Dispose();
                _pastingCommandScope = null;
                MathFormatForPaste.Instance?.Dispose();
            }
        }

        /// <summary>
        /// InitialTitleText is stored before SetInitialTitleText so that a blank document receives
        /// it.
        /// </summary>
        public RichTextTitle(string initialTitleText)
        {
            InitialTitleText = initialTitleText;
            SetInitialTitleText();
            SetParagraphMarginToZero();
            CommandManager.RegisterClassCommandBinding(typeof (RichTextTitle), new CommandBinding(ToggleOrientation, HandleToggleOrientationExecuted, ToggleOrientationCanExecute));
        }

        /// <summary>
        /// Inside a plot control, found by type name, spell check needs the title to be visible, on
        /// a visible page and enabled in the worksheet properties; elsewhere the base rule applies.
        /// </summary>
        protected override bool CanEnableSpellCheck
        {
            get
            {
                DependencyObject visualAncestor =
                    WpfUtils.TryFindVisualAncestorByString(XYPlotControl, this) ??
                    WpfUtils.TryFindVisualAncestorByString(PolarPlotControl, this);

                var controlParent = visualAncestor as UIElement;
                if (controlParent != null)
                    return IsVisible && 
                        controlParent.GetIsOnVisiblePage() && 
                        this.GetWorksheetProperties().SpellCheckEnabled;


                return base.CanEnableSpellCheck;
            }
        }

        /// <summary>
        /// An implicit Paragraph style in this control's resources gives zero margin to paragraphs
        /// without a local margin; the sanitizer also clears local margins.
        /// </summary>
        private void SetParagraphMarginToZero()
        {
            var style = new Style(typeof(System.Windows.Documents.Paragraph));
            style.Setters.Add(new Setter(System.Windows.Documents.Paragraph.MarginProperty, new Thickness(0)));
            Resources.Add(typeof(System.Windows.Documents.Paragraph), style);
        }

        /// <summary>
        /// Applies a default TextFormat first, then replaces the content only when the current text
        /// is empty or whitespace, so existing content is kept.
        /// </summary>
        private void SetInitialTitleText()
        {
            TextRange textRange = new TextRange(Document.ContentStart, Document.ContentEnd);
            Document.ApplyTextFormatValues(new TextFormat());

            if (!string.IsNullOrWhiteSpace(textRange.Text))
            {
                return;
            }

            SetText(InitialTitleText);
            IsDirty = false;
        }

        /// <summary>
        /// Replaces every block with one centred paragraph holding a single run.
        /// </summary>
        public void SetText(string text)
        {
            System.Windows.Documents.Paragraph paragraph = new System.Windows.Documents.Paragraph(new Run(text));
            paragraph.TextAlignment = TextAlignment.Center;
            System.Windows.Documents.Paragraph par = paragraph;

            Document.Blocks.Clear();
            Document.Blocks.Add(par);
        }

        public void ResetText()
        {
            SetText(InitialTitleText);
            IsDirty = false;
        }

        /// <summary>
        /// A null format is ignored; otherwise the format goes to the first block, and sanitizing
        /// and width are recomputed because the font size may have changed.
        /// </summary>
        public void ApplyInitialTextFormat(TextFormat textFormat)
        {
            if (textFormat == null) return;
            textFormat.ApplyAllTextFormatValuesToControl(this, Document.Blocks.FirstBlock);
            ChangeTextRegionAccordingToRules();
        }

        /// <summary>
        /// Removes paragraph, line and cell separators so a multi-line title reads as one string;
        /// "A\r\nB" becomes "AB".
        /// </summary>
        public string GetText()
        {
            TextRange allTextRange = new TextRange(Document.ContentStart, Document.ContentEnd);
            // The TextRange.Text property returns a string where the line separators are \n, paragraph separators are \r, 
            // and \t is a cell separator within table rows.
            string text = allTextRange.Text;
            return text.Replace("\r", "").Replace("\n", "").Replace("\t", "");
        }

        protected override void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            base.HandleTextChanged(sender, e);
            IsDirty = true;
            ChangeTextRegionAccordingToRules();
        }

        /// <summary>
        /// Sanitizes before measuring so removed embedded content does not count toward the width;
        /// alignment is then set back to centred.
        /// </summary>
        private void ChangeTextRegionAccordingToRules()
        {
            SanitizeUnsupportedFormatting();
            Width = MeasureContentWidth() + InnerSpacing;
            Document.TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// Measures only top-level paragraphs; an empty document gives 0, so Width becomes 30. A
        /// NaN width makes the final comparison false and also yields 0.
        /// </summary>
        private double MeasureContentWidth()
        {
            double maxWidth = 0;
            foreach (Block block in Document.Blocks)
            {
                if (block is System.Windows.Documents.Paragraph paragraph)
                {
                    double paragraphWidth = MeasureParagraphWidth(paragraph);
                    maxWidth = Math.Max(maxWidth, paragraphWidth);
                }
            }
            return maxWidth > 0 ? maxWidth : 0;
        }

        /// <summary>
        /// Adds up the widths of all inlines as if they were on one line; a LineBreak measures 0,
        /// so text after it adds to the same total.
        /// </summary>
        private double MeasureParagraphWidth(System.Windows.Documents.Paragraph paragraph)
        {
            double width = 0;
            foreach (Inline inline in paragraph.Inlines)
            {
                width += MeasureInlineWidth(inline);
            }
            return width;
        }

        /// <summary>
        /// Hyperlink derives from Span, so it is measured by recursion; an embedded element reports
        /// ActualWidth once laid out and its declared Width before that.
        /// </summary>
        private double MeasureInlineWidth(Inline inline)
        {
            switch (inline)
            {
                case Run run:
                    return MeasureRunWidth(run);
                case Span span:
                    double spanWidth = 0;
                    foreach (Inline spanInline in span.Inlines)
                    {
                        spanWidth += MeasureInlineWidth(spanInline);
                    }
                    return spanWidth;
                case InlineUIContainer container when container.Child is FrameworkElement frameworkElement:
                    return frameworkElement.ActualWidth > 0 ? frameworkElement.ActualWidth : frameworkElement.Width;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Uses the run's own font family, style, weight, stretch and size in the current culture;
        /// the brush does not affect width. Trailing spaces are counted, so they widen the title.
        /// </summary>
        private double MeasureRunWidth(Run run)
        {
            if (string.IsNullOrEmpty(run.Text))
            {
                return 0;
            }

            var typeface = new Typeface(run.FontFamily, run.FontStyle, run.FontWeight, run.FontStretch);

            var formattedText = new FormattedText(
                run.Text,
                CultureInfo.CurrentCulture,
                run.FlowDirection,
                typeface,
                run.FontSize,
                Brushes.Black,
                new NumberSubstitution(),
                TextFormattingMode.Display);

            return formattedText.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// Null data returns null without marking the title dirty; any other data marks it dirty
        /// before the base applies it.
        /// </summary>
        public override IList<Serialization.IRegionPersistentData> SetRegionPersistentData(
            IDeS11NProvider d11NProvider, object data)
        {
            if (data == null) return null;

            IsDirty = true;

            return base.SetRegionPersistentData(d11NProvider, data);
        }

        /// <summary>
        /// Invoked through the TextStyleChangedHandler subscription; it applies the styles to this
        /// title.
        /// </summary>
        protected override void OnStyleChanged(ICollection<TextStyleData> textStyles)
        {
            SetStyleFromTextStyles(textStyles);
        }

        /// <summary>
        /// Styles apply only while the title is active, selected or focused, and only for a
        /// TextStyleData parameter.
        /// </summary>
        protected override bool ApplyTextStyleCanExecute(object parameter)
        {
            return (IsActive || IsSelected || IsKeyboardFocusWithin) && parameter is TextStyleData;
        }

        /// <summary>
        /// An empty selection toggles the format for typing; a non-empty selection must contain
        /// text.
        /// </summary>
        protected override bool ToggleSubSuperscriptCommandCanExecute(object argsParameter)
        {
            return SupportsSubscriptSuperscript && (IsActive || IsSelected || IsKeyboardFocusWithin) &&
                   (Selection.IsEmpty || (Selection.Text.Length > 0));
        }

        /// <summary>
        /// Collects first and changes the document afterwards, because removing elements while
        /// walking their collections would break the enumeration.
        /// </summary>
        private void SanitizeUnsupportedFormatting()
        {
            if (_isSanitizing) return;
            _isSanitizing = true;
            try
            {
                var lists = new List<List>();
                var hyperlinks = new List<Hyperlink>();
                var embeddedContent = new List<InlineUIContainer>();
                var blockContainers = new List<BlockUIContainer>();

                CollectUnsupportedBlocks(Document.Blocks, lists, hyperlinks, embeddedContent, blockContainers);

                // Order of repair: lists become paragraphs, hyperlinks are replaced by their text,
                // embedded inline UI is removed, then block containers are removed from the
                // top-level blocks.
                foreach (var flatList in lists)
                {
                    ConvertListToParagraphs(flatList);
                }

                foreach (var hyperlink in hyperlinks)
                {
                    RemoveHyperlinkPreservingText(hyperlink);
                }

                foreach (var container in embeddedContent)
                {
                    container.SiblingInlines?.Remove(container);
                }

                foreach (var container in blockContainers)
                {
                    Document.Blocks.Remove(container);
                }
            }
            finally
            {
                _isSanitizing = false;
            }
        }


        /// <summary>
        /// Walks sections recursively over snapshot copies. Paragraph indents and margins are reset
        /// right away and only when they differ, which avoids needless property changes; list
        /// contents are not walked.
        /// </summary>
        private static void CollectUnsupportedBlocks(BlockCollection blocks, List<List> lists, List<Hyperlink> hyperlinks,
            List<InlineUIContainer> embeddedContent, List<BlockUIContainer> blockContainers)
        {
            foreach (var block in blocks.ToList())
            {
                switch (block)
                {
                    case List list:
                        lists.Add(list);
                        break;
                    case BlockUIContainer blockUIContainer:
                        blockContainers.Add(blockUIContainer);
                        break;
                    case Section section:
                        CollectUnsupportedBlocks(section.Blocks, lists, hyperlinks, embeddedContent, blockContainers);
                        break;
                    case System.Windows.Documents.Paragraph paragraph:
                        if (paragraph.TextIndent != 0)
                        {
                            paragraph.TextIndent = 0;
                        }
                        if (paragraph.Margin != new Thickness(0))
                        {
                            paragraph.Margin = new Thickness(0);
                        }
                        CollectUnsupportedInlines(paragraph.Inlines, hyperlinks, embeddedContent);
                        break;
                }
            }
        }

        private static void CollectUnsupportedInlines(InlineCollection inlines, List<Hyperlink> hyperlinks, 
            List<InlineUIContainer> embeddedContent)
        {
            foreach (var inline in inlines.ToList())
            {
                switch (inline)
                {
                    // Hyperlink must be matched before Span, since it derives from Span and would
                    // otherwise only be recursed into.
                    case Hyperlink hyperlink:
                        hyperlinks.Add(hyperlink);
                        break;
                    case InlineUIContainer container:
                        embeddedContent.Add(container);
                        break;
                    case Span span:
                        CollectUnsupportedInlines(span.Inlines, hyperlinks, embeddedContent);
                        break;
                }
            }
        }

        /// <summary>
        /// Captures the text and the element start before removing the hyperlink, then inserts the
        /// text as a plain run at that position; empty text inserts nothing.
        /// </summary>
        private static void RemoveHyperlinkPreservingText(Hyperlink hyperlink)
        {
            string text = new TextRange(hyperlink.ContentStart, hyperlink.ContentEnd).Text;
            TextPointer anchor = hyperlink.ElementStart;

            hyperlink.SiblingInlines?.Remove(hyperlink);

            if (!string.IsNullOrEmpty(text))
            {
                anchor?.InsertTextInRun(text);
            }
        }

        /// <summary>
        /// Only converts lists whose parent is the document itself; any other list returns
        /// unchanged. The next block is read before the list is removed so the new paragraphs take
        /// the list's place.
        /// </summary>
        private void ConvertListToParagraphs(List list)
        {
            Block nextBlock = list.NextBlock;
            FlowDocument document = list.Parent as FlowDocument;
            if (document == null) return;

            List<System.Windows.Documents.Paragraph> newParagraphs = new List<System.Windows.Documents.Paragraph>();

            foreach (ListItem listItem in list.ListItems.ToList())
            {
                foreach (Block block in listItem.Blocks.ToList())
                {
                    // Inlines are moved, not copied, into new zero-margin paragraphs; list item
                    // blocks that are not paragraphs are dropped with the list.
                    if (block is System.Windows.Documents.Paragraph itemPar)
                    {
                        System.Windows.Documents.Paragraph newPar = new System.Windows.Documents.Paragraph();
                        newPar.Margin = new Thickness(0);

                        while (itemPar.Inlines.FirstInline != null)
                        {
                            Inline next = itemPar.Inlines.FirstInline;
                            itemPar.Inlines.Remove(next);
                            newPar.Inlines.Add(next);
                        }
                        newParagraphs.Add(newPar);
                    }
                }
            }

            document.Blocks.Remove(list);

            // Inserting each paragraph before the same next block keeps item order: for items A
            // and B before block X, the result is A, B, X.
            foreach (System.Windows.Documents.Paragraph newPar in newParagraphs)
            {
                if (nextBlock != null)
                    document.Blocks.InsertBefore(nextBlock, newPar);
                else
                    document.Blocks.Add(newPar);
            }
        }

        /// <summary>
        /// Editing is allowed only while the functionality service enables this key.
        /// </summary>
        private static bool IsEditingAllowed
        {
            get { return FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.ToggleFractionForParentheses); }
        }

        /// <summary>
        /// Read-only mode is set again on each focus, before base handling, so a change to the
        /// functionality takes effect on the next focus.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            IsReadOnly = !IsEditingAllowed;
            
            this.SetIsActive(true);

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            this.SetIsActive(false);

            // Collapses the selection to the start so no highlighted range stays visible after
            // focus leaves.
            Selection.Select(Document.ContentStart, Document.ContentStart);

            base.OnLostFocus(e);
        }        
        
        /// <summary>
        /// Empty override: the base reaction to printing changes does not run for titles.
        /// </summary>
        protected override void OnIsInPrintingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }
    }
}
