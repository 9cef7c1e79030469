/*
 * Implements a WPF rich text box whose paragraphs can hold embedded whiteboard items, such as
 * calculatable equations, each sitting inside an InlineUIContainer through a wrapper, alongside
 * hyperlinks that can be edited, opened, copied and auto-created. Text changes flow from
 * HandleTextChanged into CreateTextChangedCommand, which keeps WhiteboardItems in step with the
 * document through undoable add and remove commands; UpdateItemOffsetMap then records each item's
 * offset so a later removal can be undone. ActiveItem holds the one embedded item that has
 * keyboard focus, and the navigation, tab, delete, find and formatting handlers all branch on
 * whether it is set. Copy rewrites the clipboard XAML so embedded items travel with the text, and
 * paste opens a command scope in PrePasting that PostPasting must close. Calculation state, error
 * display, hide-from-calculation toggling and number, matrix and math formats are gathered from
 * the embedded items and passed on to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml;
using System.Text;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using static Valbeza.Controls.Core.CommonRoutedEvents;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Serialization;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Wpf;
using Valbeza.Xml;
using MindTouch.IO;
using DragEventArgs = System.Windows.DragEventArgs;


namespace Valbeza.Controls.Text
{
    public partial class RichTextWithEmbeddedItem : RichTextBase,
                                            IRichTextWithEmbeddedItem,
                                            ISpecialCopyType,
                                            IWhiteboardItemContainer,
                                            IHasRegionsWithConverterAnnotations,
                                            IMaybeHasPointThatSnapsToPixel,
                                            IHasChildArrangeInfoProvider,
                                            ICalculatableContainer,
                                            ICalculationHideableChild,
                                            ICalculationErrorOwner,
                                            IRegionFactoryOwner,
                                            ICloneable,
                                            ICurrentNumberFormatProperty,
                                            ICurrentMatrixFormatProperty,
                                            ICurrentMathFormatProperty,
                                            IMathFormatForDeserialization,
                                            IHideFromCalculationButtonStatus
    {
        /// <summary>
        /// Executed by RequestNavigateHandler with the full path when a link address carries a tag,
        /// so the file opens through whatever handles this command instead of as an external URL.
        /// </summary>
        public static readonly RoutedUICommand OpenFileCommand = new RoutedUICommand();
        /// <summary>
        /// Maps a created hyperlink's hash code to the foregrounds that the inlines in its range
        /// had before the link stripped them, keyed in turn by each inline's hash code.
        /// EditLinkUndoableCommand fills an entry and ReproduceRemovedHyperlinkColors reads and
        /// removes it when the link is taken away.
        /// </summary>
        private readonly IDictionary<int, IDictionary<int, Brush>> _hyperlinkDictionary = 
            new Dictionary<int, IDictionary<int, Brush>>();
        /// <summary>
        /// Cached lazily by the MessageBoxManager property, which fetches it again from the service
        /// registry whenever the cached service reports it is no longer connected.
        /// </summary>
        private static IMessageBoxManager _messageBoxMngr;
        /// <summary>
        /// Schemes passed to UrlUtils.TryOpenUrl as internet addresses; any other resolved scheme,
        /// such as file, is opened with that flag off.
        /// </summary>
        private static readonly string[] _internetURLSchemes = 
        {
            Uri.UriSchemeHttps,
            Uri.UriSchemeHttp,
            Uri.UriSchemeFtp
        };

        /// <summary>
        /// The internet schemes plus file and mailto; ValidateURL reports UnsupportedScheme for any
        /// absolute address whose scheme is not in this list.
        /// </summary>
        private static readonly string[] _supportedURLSchemes = _internetURLSchemes.Concat(
            new[]
            {
                Uri.UriSchemeFile,
                Uri.UriSchemeMailto
            }
        ).ToArray();

        /// <summary>
        /// Set on a PreviewKeyDown for Tab, Enter or Space with no selection and no active item,
        /// and consumed once by the next TryPostChangeHyperlinkInsertion; null means no auto-link
        /// check is pending.
        /// </summary>
        private PreviewKeyDownData? _keyDownData;

        /// <summary>
        /// A NavigateUri whose string starts with this prefix is treated by RequestNavigateHandler
        /// as a link inside the worksheet and left unhandled for other handlers.
        /// </summary>
        internal const string InternalLinkPrefix = "#";

        private static readonly Type _typeOfThis = typeof(RichTextWithEmbeddedItem);

        private ITextStyleChangedHandler _textStyleChangedHandler;

        /// <summary>
        /// Kept in document order by AddItemToList; tab navigation, find, GetWhiteboardItemsInRange
        /// and the clone loop all rely on that order.
        /// </summary>
        private WhiteboardItemsCollection _whiteboardItems = new WhiteboardItemsCollection();

        /// <summary>
        /// Offsets from the document start to each embedded item's container, refreshed after every
        /// text change. ExecuteRemoveItemFromListCommand reads the offset saved before the change
        /// that removed the item, so its undo can find the restored container again.
        /// </summary>
        private IDictionary<IWhiteboardItemInText, int> _itemOffsetMap = new Dictionary<IWhiteboardItemInText, int>();

        private RichTextSerializationStrategy _serializationStrategy;

        private RichTextDeserializationStrategy _deserializationStrategy;

        private string _copyLinkText;

        /// <summary>
        /// Strategy that inserts an item into the text and clones items; CloneContent swaps it for
        /// an image-producing helper while cloning and puts the default back afterwards.
        /// </summary>
        private IRichTextWithEmbededItemCloneHelper _richTextWithEmbededItemCloneHelper;

        public static readonly Thickness EmbeddedMathRootPadding = new Thickness(2, 0, 2, 0);


        /// <summary>
        /// Bubbles out of the control when Tab or Shift+Tab leaves the active embedded item and no
        /// other tab-navigable item lies in that direction, carrying the direction so a parent can
        /// move focus onward.
        /// </summary>
        public static readonly RoutedEvent TabOutOfTextEvent =
            EventManager.RegisterRoutedEvent("TabOutOfText", RoutingStrategy.Bubble, typeof (CustomRoutedEventHandler<FocusNavigationDirection>), _typeOfThis);

        /// <summary>
        /// The class handler catches RequestNavigate from every Hyperlink inside any instance, so
        /// clicks and OpenHyperlink both end up in RequestNavigateHandler.
        /// </summary>
        static RichTextWithEmbeddedItem()
        {
            EventManager.RegisterClassHandler(_typeOfThis, Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(RequestNavigateHandler));
        }
        
        internal RichTextWithEmbeddedItem()
        {
            // Enables live content, so embedded UI elements and hyperlinks react to the mouse
            // instead of being inert document content.
            IsDocumentEnabled = true;

            BindHyperlinkCommands();
            // Most handlers bound here consult ActiveItem or the current selection in their
            // CanExecute, so the same gesture acts on the focused embedded item or on the text
            // depending on state.
            CommandBindings.Add(new CommandBinding(RegionCommands.DeleteRegion, DeleteActiveOrSelectedItems, CanDeleteActiveOrSelectedItems));
            CommandBindings.Add(new CommandBinding(EquationCommands.SetNumberFormatFieldCommand, OnSetNumberFormat, CanSetNumberFormat));
            CommandBindings.Add(new CommandBinding(EquationCommands.ClearResultFormat, OnSetNumberFormat, CanSetNumberFormat));
            CommandBindings.Add(new CommandBinding(EquationCommands.SetMatrixFormatFieldCommand, OnSetMatrixFormat, CanSetNumberFormat));
            CommandBindings.Add(new CommandBinding(EquationCommands.ToggleHideFromCalculationContext, OnToggleHideFromCalculationContext, CanToggleHideFromCalculationContext));
            CommandBindings.Add(new CommandBinding(MathFormat.ClearMathFormatCommand, ExecuteClearMathFormat, CanExecuteMathFormatCommands));
            CommandBindings.Add(new CommandBinding(MathFormat.IncreaseFontSizeCommand, ExecuteIncreaseFontSize, CanExecuteMathFormatCommands));
            CommandBindings.Add(new CommandBinding(MathFormat.DecreaseFontSizeCommand, ExecuteDecreaseFontSize, CanExecuteMathFormatCommands));
            CommandBindings.Add(new CommandBinding(MathFormat.ChangeFontColorCommand, ExecuteChangeFontColor, CanExecuteMathFormatCommands));
            CommandBindings.Add(new CommandBinding(MathFormat.ChangeHighlightColorCommand, ExecuteChangeHighlightColor, CanExecuteMathFormatCommands));
            CommandBindings.Add(new CommandBinding(RegionCommands.TagCommand, HandleBookmarkTag, CanBookmarkTag));
            CommandBindings.Add(new CommandBinding(RegionCommands.RemoveTagCommand, HandleRemoveBookmarkTag, CanRemoveBookmarkTag));

            // Preemptive bindings run before the editor's built-in handling, letting these
            // handlers move the caret into or out of embedded items, or mark the command handled,
            // before RichTextBox moves the caret itself.
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.MoveDownByLine, OnPreviewMoveDownByLine, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.MoveUpByLine, OnPreviewMoveUpByLine, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.MoveLeftByCharacter, OnPreviewMoveLeftByCharacter, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.MoveRightByCharacter, OnPreviewMoveRightByCharacter, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.EnterParagraphBreak, OnPreviewEnter, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.TabForward, OnPreviewTabForward, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.TabBackward, OnPreviewTabBackward, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.MoveDownByPage, OnPreviewMoveDownByPage, null);
            WpfUtils.AddPreemptiveCommandBinding(this, EditingCommands.MoveUpByPage, OnPreviewMoveUpByPage, null);

            // Subscribed before _childManager exists; this holds only because the collection is
            // still empty here, since HandleItemsListChanged forwards every change to
            // _childManager.
            WhiteboardItems.RangeChanged += HandleItemsListChanged;
            _childManager = InitializeChildManager();
            // The factory passed in creates the persistent container type used for each embedded
            // region when the text is saved.
            _serializationStrategy = new RichTextSerializationStrategy(this, () => new textEmbeddedRegionType());
            _deserializationStrategy = new RichTextDeserializationStrategy(this);
            _richTextWithEmbededItemCloneHelper = new DefaultRichTextWithEmbededItemCloneHelper();
        }

        #region Hyperlinks

        private void BindHyperlinkCommands()
        {
            CommandBindings.Add(new CommandBinding(HyperlinkCommands.ModifyHyperlink, ModifyHyperlink, CanModifyHyperlink));
            CommandBindings.Add(new CommandBinding(HyperlinkCommands.RemoveHyperlinks, RemoveHyperlinks, CanRemoveHyperlinks));
            CommandBindings.Add(new CommandBinding(HyperlinkCommands.OpenHyperlink, OpenHyperlink, CanOpenOrEditOrCopySingleHyperlink));
            CommandBindings.Add(new CommandBinding(HyperlinkCommands.CopyHyperlink, CopyHyperlink, CanOpenOrEditOrCopySingleHyperlink));
        }

        /// <summary>
        /// Shared CanExecute for Open and Copy: enabled only when the selection, or the caret when
        /// nothing is selected, touches exactly one hyperlink.
        /// </summary>
        private void CanOpenOrEditOrCopySingleHyperlink(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanOpenOrEditOrCopySingleHyperlink();
        }

        private bool CanOpenOrEditOrCopySingleHyperlink()
        {
            // GetContextLinks returns null when the caret is not on a link, so the
            // null-conditional makes that case false rather than throwing.
            return GetContextLinks()?.Count == 1;
        }

        /// <summary>
        /// Copies the link's text and formatting through the normal Copy path, while _copyLinkText
        /// tells CopyingHandler to put the link address into the Unicode text format instead.
        /// </summary>
        private void CopyHyperlink(object sender, ExecutedRoutedEventArgs e)
        {
            var link = CheckAndGetExactlyOneHyperlink();
            if (link == null || DebugTools.AssertNotNull(link.NavigateUri).Failed)
                return;

            try
            {
                // CopyingHandler reads this field during Copy; the finally block clears it so a
                // later ordinary copy does not pick up a stale address.
                _copyLinkText = link.NavigateUri.ToString();
                TextPointer savedCaretPosition = null;
                TextRange savedSelection = null;
                // The caret or selection is saved and restored because Copy needs the whole link
                // selected, and the user should end up where they were. A copied TextRange is used
                // since Selection itself is about to change.
                if (Selection.IsEmpty)
                    savedCaretPosition = CaretPosition;
                else
                    savedSelection = new TextRange(Selection.Start, Selection.End);

                Selection.Select(link.ElementStart, link.ElementEnd);
                Copy();

                if (savedSelection != null)
                    Selection.Select(savedSelection.Start, savedSelection.End);
                else
                    CaretPosition = savedCaretPosition;
            }
            finally
            {
                _copyLinkText = null;
            }
        }

        /// <summary>
        /// Raising RequestNavigate on the link, rather than opening it directly, routes through the
        /// class handler so tagged file links, internal links and the visited flag are all handled
        /// alike.
        /// </summary>
        private void OpenHyperlink(object sender, ExecutedRoutedEventArgs e)
        {
            var link = CheckAndGetExactlyOneHyperlink();
            if (link != null)
                link.RaiseEvent(new RequestNavigateEventArgs(link.NavigateUri, string.Empty));
        }

        /// <summary>
        /// Returns null, after a failed development check, when zero or several links are in
        /// context; callers treat null as nothing to do.
        /// </summary>
        private Hyperlink CheckAndGetExactlyOneHyperlink()
        {
            var links = GetContextLinks();
            if (DebugTools.DevAssert(links != null && links.Count == 1).Failed)
                return null;

            return links.FirstOrDefault();
        }

        /// <summary>
        /// CanExecute stays false unless CanModifyHyperlink passes. A
        /// ModifyHyperlinkCommandParameter passed in is also told whether the action would be a
        /// single-link edit, which the caller can read back before executing.
        /// </summary>
        private void CanModifyHyperlink(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!CanModifyHyperlink())
                return;

            e.CanExecute = true;
            var parameter = e.Parameter as ModifyHyperlinkCommandParameter;
            if (parameter != null)
                parameter.ResultIsSingleLinkEditOperation = CanOpenOrEditOrCopySingleHyperlink();
        }

        private void ModifyHyperlink(object sender, ExecutedRoutedEventArgs e)
        {
            if (DebugTools.DevAssert(CanModifyHyperlink()).Failed)
                return;

            // With no parameter a default one is built whose first argument is true, which
            // ModifyHyperlink reads as ShowDialog, so the dialog is shown with no preset text or
            // address.
            ModifyHyperlink(e.Parameter as ModifyHyperlinkCommandParameter ?? new ModifyHyperlinkCommandParameter(true, null, null));
        }

        /// <summary>
        /// Gathers the link context, optionally shows the dialog, then deletes, inserts or edits
        /// the link according to the state the view model reports. The results are written back
        /// into param so command callers can read whether this was an edit and which Hyperlink was
        /// produced.
        /// </summary>
        internal void ModifyHyperlink([NotNull] ModifyHyperlinkCommandParameter param)
        {
            var contextValues = new HyperlinkContextValues(this);
            bool selectionBrushSetLocally = false;
            if (contextValues.ConvertToLinkRange != null)
            {
                // The range that will become the link is selected so the user sees what is being
                // linked while the modal dialog has focus.
                Selection.Select(contextValues.ConvertToLinkRange.Start, contextValues.ConvertToLinkRange.End);
                // Assigning SelectionBrush to itself turns the inherited or styled value into a
                // local one only when none existed, so ClearValue later can return exactly to the
                // earlier state; a brush the caller set locally is left alone.
                if (!WpfUtils.HasLocalValue(this, TextBoxBase.SelectionBrushProperty))
                {
                    SelectionBrush = SelectionBrush;
                    selectionBrushSetLocally = true;
                }
                // Keeps the selection highlight visible while focus is in the dialog; it is
                // switched back off once the dialog returns.
                IsInactiveSelectionHighlightEnabled = true;
            }

            var viewModel = new HyperlinkDialogViewModel(contextValues);
            if (param.UserInputText != null)
                viewModel.UserInputText = param.UserInputText;
            if (param.UserInputAddress != null)
                viewModel.UserInputAddress = param.UserInputAddress;

            // Stays at its default, which the switch below treats as no operation, when the dialog
            // is cancelled.
            var editState = default(HyperlinkEditState);
            // When param.ShowDialog is false the dialog is skipped and the view model state,
            // seeded from the preset text and address, is applied directly.
            if (!param.ShowDialog || HyperlinkDialog.ShowHyperlinkDialog(viewModel, Application.Current.MainWindow))
            {
                editState = viewModel.GetState();
                DebugTools.DevAssert(editState.PerformedLinkEditOperation != LinkEditOperation.None,
                    "Either Link operation context must contain link, or address field shouldn't be empty");
            }

            // Highlight and brush are restored before the edit runs, whichever button closed the
            // dialog.
            if (IsInactiveSelectionHighlightEnabled)
                IsInactiveSelectionHighlightEnabled = false;
            if (selectionBrushSetLocally)
                ClearValue(TextBoxBase.SelectionBrushProperty);

            switch (editState.PerformedLinkEditOperation)
            {
                case LinkEditOperation.Delete:
                    RemoveHyperlinkUndoableCommand(contextValues.ContextLink);
                    break;
                case LinkEditOperation.Insert:
                case LinkEditOperation.Edit:
                    // Insert and Edit share one code path; only the reported result flag differs
                    // between them.
                    param.ResultIsSingleLinkEditOperation = editState.PerformedLinkEditOperation == LinkEditOperation.Edit;
                    param.ResultHyperlink = EditLinkUndoableCommand(editState, contextValues.ConvertToLinkRange, false);
                    break;
                case LinkEditOperation.None:
                    break;
                default:
                    DebugTools.FailAssertion("Unknown link operation.");
                    break;
            }

            if (editState.PerformedLinkEditOperation != LinkEditOperation.None && contextValues.ContextLink != null)
            {
                var parentInlines = HyperlinkExtensions.GetParentInlines(contextValues.ContextLink);
                if (DebugTools.DevAssert(parentInlines == null).Failed)
                    parentInlines.Remove(contextValues.ContextLink);
            }
        }

        /// <summary>
        /// Runs inside one named command scope and one change block so the insert or edit undoes as
        /// a single step. On any failure it undoes through CommandBuffer until nothing is left to
        /// undo, and the returned link is then whatever was built before the failure, often null.
        /// </summary>
        private Hyperlink EditLinkUndoableCommand(HyperlinkEditState hyperlinkState, TextRange convertToLinkRange, bool skipOneInsertionPosition = false)
        {
            Hyperlink link = null;
            using (new CommandScope("Edit\\Insert hyperlink item"))
            {
                TextFormat textFormat = null;
                bool failed = false;
                // Defaults to the caret, which is where a fresh Run-based link goes when there is
                // no range to convert.
                TextPointer insertPosition = CaretPosition;
                using (DeclareChangeBlock())
                {
                    // Records each inline's foreground before the link is created, because
                    // ClearForegroundInDepth below strips them so the link style shows;
                    // ReproduceRemovedHyperlinkColors puts them back when the link is removed.
                    var foregrounds = new Dictionary<int, Brush>();
                    foreach (var inline in TextRangeExtension.EnumerateInlinesInRange<Inline>(Selection, false))
                        foregrounds[inline.GetHashCode()] = inline.Foreground;

                    if (convertToLinkRange.IsNotEmpty())
                    {
                        // When the user typed new display text, the old range is emptied and its
                        // formatting kept in textFormat, so the new Run inserted at its start
                        // looks like the text it replaces.
                        if (hyperlinkState.UserChangedText)
                        {
                            textFormat = new TextFormat(convertToLinkRange, true);
                            convertToLinkRange.Text = string.Empty;
                            insertPosition = convertToLinkRange.Start;
                        }
                        else
                        {
                            try
                            {
                                TextPointer start = convertToLinkRange.Start;
                                TextPointer end = convertToLinkRange.End;
                                // Converting text that already has a link (an Edit) first removes
                                // the old link, which changes the element structure and can
                                // invalidate the range's pointers.
                                var existingLinks = GetHyperlinksInRange(convertToLinkRange, false);
                                if (existingLinks.IsNotEmpty())
                                {
                                    DebugTools.DevAssert(hyperlinkState.PerformedLinkEditOperation == LinkEditOperation.Edit && existingLinks.Count == 1);
                                    // The start is saved as an offset from ContentStart and the
                                    // end as an offset from ContentEnd. Removing the link's start
                                    // and end tags, which lie inside the range, changes neither
                                    // distance, so both pointers can be rebuilt exactly
                                    // afterwards.
                                    int startOffset = Document.ContentStart.GetOffsetToPosition(start);
                                    int endOffset = Document.ContentEnd.GetOffsetToPosition(end);
                                    RemoveHyperlinkUndoableCommand(existingLinks);
                                    start = Document.ContentStart.GetPositionAtOffset(startOffset) ?? Document.ContentStart;
                                    end = Document.ContentEnd.GetPositionAtOffset(endOffset) ?? Document.ContentEnd;
                                }

                                // Guards against a collapsed or text-free range after the old link
                                // was removed; failing here sets failed so the whole command is
                                // rolled back.
                                if (DebugTools.DevAssert(start.CompareTo(end) < 0 && new TextRange(start, end).Text.Length > 0).Failed)
                                {
                                    failed = true;
                                }
                                else
                                {
                                    // When both ends sit in the same BlockUIContainer, the block's
                                    // child cannot be put inside a Hyperlink as it is, so the
                                    // child is moved into an InlineUIContainer within a new
                                    // Paragraph that replaces the block.
                                    var blockContainer = start.Parent == end.Parent ? end.Parent as BlockUIContainer : null;
                                    if (blockContainer != null)
                                    {
                                        var parentBlocks = HyperlinkExtensions.GetParentBlocks(blockContainer);
                                        if (DebugTools.AssertNotNull(parentBlocks).Passed)
                                        {
                                            UIElement child = blockContainer.Child;
                                            // The child must be detached from the block first,
                                            // because a UIElement can have only one logical parent
                                            // at a time.
                                            blockContainer.Child = null;
                                            var inlineContainer = new InlineUIContainer(child);
                                            link = HyperlinkExtensions.CreateLink(hyperlinkState.UserInputUri, inlineContainer, null);
                                            var paragraph = new System.Windows.Documents.Paragraph();
                                            paragraph.Inlines.Add(link);
                                            parentBlocks.InsertBefore(blockContainer, paragraph);
                                            parentBlocks.Remove(blockContainer);
                                        }
                                    }
                                    else
                                    {
                                        // The ordinary case wraps the existing content between
                                        // start and end in a new Hyperlink.
                                        link = HyperlinkExtensions.CreateLink(hyperlinkState.UserInputUri, start, end);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DebugTools.FailAssertion(ex);
                                failed = true;
                            }
                        }
                    }
                    else
                    {
                        // With no range to convert, only a fresh Insert is valid; an Edit without
                        // a range counts as a failure.
                        failed = DebugTools.DevAssert(hyperlinkState.PerformedLinkEditOperation == LinkEditOperation.Insert).Failed;
                    }

                    if (!failed)
                    {
                        // Reached for Insert and for edits where the display text changed; the new
                        // Run carries the user's text and gets the captured formatting when there
                        // was any.
                        if (link == null)
                        {
                            link = HyperlinkExtensions.CreateLink(hyperlinkState.UserInputUri, new Run(hyperlinkState.UserInputText), insertPosition);
                            if (textFormat != null) new TextRange(link.ContentStart, link.ContentEnd).ApplyTextFormatValues(textFormat);
                        }

                        // Dictionary.Add throws if an entry with this link's hash code is already
                        // present, so each created link is recorded once.
                        _hyperlinkDictionary.Add(link.GetHashCode(), foregrounds);
                        HyperlinkExtensions.ClearForegroundInDepth(link);
                        // The caret goes to the first insertion position after the link so further
                        // typing is outside it. The auto-creation path passes
                        // skipOneInsertionPosition to move one position further, past the space,
                        // tab or line break that triggered the link.
                        TextPointer linkEnd = link.ElementEnd.GetInsertionPosition(LogicalDirection.Forward);
                        TextPointer afterLinkEnd = skipOneInsertionPosition ? linkEnd.GetNextInsertionPosition(LogicalDirection.Forward) : null;
                        SetCaretPositionAndClearSuggestedX(afterLinkEnd ?? linkEnd);
                    }
                }

                if (failed)
                {
                    while (CommandBuffer.CanUndo)
                        CommandBuffer.Undo();
                }
            }
            return link;
        }

        private void CanRemoveHyperlinks(object sender, CanExecuteRoutedEventArgs e)
        {
            // Remove is offered only while the text itself is active, no embedded item has focus,
            // and at least one link is in context.
            e.CanExecute = IsActive && ActiveItem == null && GetContextLinks().IsNotEmpty();
        }

        /// <summary>
        /// With a selection, returns every link overlapping it, which may be an empty list; with
        /// only a caret, returns a one-item list for the link at or beside the caret, or null when
        /// there is none.
        /// </summary>
        private List<Hyperlink> GetContextLinks()
        {
            if (!Selection.IsEmpty)
                return GetHyperlinksInRange(Selection, false);

            var link = GetHyperlinkAtCaretPositionIncludingEdges();
            if (link == null)
                return null;

            return EnumerableExtensions.Yield(link).ToList();
        }

        private void RemoveHyperlinks(object sender, ExecutedRoutedEventArgs e)
        {
            RemoveHyperlinkUndoableCommand(GetContextLinks());
        }

        /// <summary>
        /// Wraps a single link in a list so both overloads share one removal path; a null link
        /// becomes a null list, which the overload below rejects.
        /// </summary>
        private void RemoveHyperlinkUndoableCommand(Hyperlink link)
        {
            RemoveHyperlinkUndoableCommand(link != null ? EnumerableExtensions.Yield(link).ToList() : null);
        }

        /// <summary>
        /// Unwraps each link, moving its inlines into the parent collection just before it and then
        /// removing the link, all as one named undoable command. If any link is no longer inside
        /// its parent collection the loop stops and everything done so far is undone.
        /// </summary>
        private void RemoveHyperlinkUndoableCommand(List<Hyperlink> links)
        {
            if (DebugTools.DevAssert(links.IsNotEmpty()).Failed)
                return;

            bool failed = false;
            using (new CommandScope("Remove hyperlink from text"))
            {
                using (DeclareChangeBlock())
                {
                    foreach (var link in links)
                    {
                        var parentInlines = HyperlinkExtensions.GetParentInlines(link);
                        if (DebugTools.DevAssert(parentInlines != null && parentInlines.Contains(link)).Failed)
                        {
                            failed = true;
                            break;
                        }

                        List<Inline> inlines;
                        // SetTextFormatForLinkRemoval yields the inlines to reinsert, carrying the
                        // formatting the link was giving them, before the link is emptied.
                        HyperlinkExtensions.SetTextFormatForLinkRemoval(link, out inlines);
                        // The inlines must be removed from the link before they are inserted into
                        // the parent, because an inline cannot belong to two collections.
                        EnumerableExtensions.RemoveAll(link.Inlines);
                        foreach (var inline in inlines)
                            parentInlines.InsertBefore(link, inline);

                        // Colours are restored after the inlines are in the parent but before the
                        // link is removed, while the link object and its hash code are still those
                        // used when recording.
                        ReproduceRemovedHyperlinkColors(inlines, link);
                        parentInlines.Remove(link);
                    }
                }

                if (failed)
                {
                    while (CommandBuffer.CanUndo)
                        CommandBuffer.Undo();
                }
            }
        }

        /// <summary>
        /// Restores the foregrounds recorded when the link was made. Inlines found in the record
        /// get their saved brush; any other inline takes the last brush applied, so text split or
        /// added while linked follows its neighbour. Each record entry is consumed once.
        /// </summary>
        private void ReproduceRemovedHyperlinkColors(List<Inline> inlines, Hyperlink link)
        {
            IDictionary<int, Brush> foregrounds = null;
            int linkHash = link.GetHashCode();
            if (_hyperlinkDictionary.ContainsKey(linkHash))
            {
                foregrounds = _hyperlinkDictionary[linkHash];
                _hyperlinkDictionary.Remove(linkHash);
            }

            // The starting brush is the first recorded foreground when there are records, null
            // when the link was never recorded, and black when an entry exists but recorded no
            // inlines. For example, records {A: red, B: blue} and inlines [A, X, B] give A red, X
            // red, B blue.
            Brush lastForeground = foregrounds == null || foregrounds.Count != 0
                ? foregrounds?.First().Value
                : new SolidColorBrush(Colors.Black);

            foreach (var inline in inlines)
            {
                // A link made outside EditLinkUndoableCommand, for example loaded from a file, has
                // no record, and its inlines keep the formatting SetTextFormatForLinkRemoval gave
                // them.
                if (foregrounds == null)
                    continue;

                int inlineHash = inline.GetHashCode();
                if (foregrounds.ContainsKey(inlineHash))
                {
                    inline.Foreground = foregrounds[inlineHash];
                    foregrounds.Remove(inlineHash);
                    lastForeground = inline.Foreground;
                }
                else
                {
                    inline.Foreground = lastForeground;
                }
            }
        }

        internal TextRange GetWordRange()
        {
            string word;
            return GetWordRangeAtCaretPosition(out word, TextFromRunsStops.FindWordStrict, false);
        }

        /// <summary>
        /// Link editing needs the text itself active with no embedded item focused. An empty
        /// selection always qualifies; otherwise the selection may hold only images as embedded
        /// objects, at most one link, and only inline elements.
        /// </summary>
        private bool CanModifyHyperlink()
        {
            if (!IsActive || ActiveItem != null)
                return false;

            if (Selection.IsEmpty)
                return true;

            var embeddedObjects = EnumerateEmbeddedObjectsInRange(Selection).ToList();
            bool onlyImagesEmbedded = embeddedObjects.IsNullOrEmpty() || embeddedObjects.All(obj => obj is System.Windows.Controls.Image);
            // A selection with no links counts as zero and passes.
            bool atMostOneLink = (GetHyperlinksInRange(Selection, false)?.Count ?? 0) < 2;
            return onlyImagesEmbedded && atMostOneLink && RangeContainsOnlyInlineElements(Selection, false);
        }

        /// <summary>
        /// Walks element boundaries from the first forward insertion position to the last backward
        /// one, stopping at the first element start that is not an Inline, such as a Paragraph or
        /// BlockUIContainer. With prohibitSelectionInBlockUiContainer set, an embedded element
        /// whose parent is not an Inline also fails.
        /// </summary>
        private bool RangeContainsOnlyInlineElements(TextRange range, bool prohibitSelectionInBlockUiContainer = false)
        {
            bool onlyInlines = true;
            TextPointer current = range.Start.GetInsertionPosition(LogicalDirection.Forward);
            TextPointer end = range.End.GetInsertionPosition(LogicalDirection.Backward);
            for (; current != null && current.CompareTo(end) < 0 && onlyInlines; current = current.GetNextContextPosition(LogicalDirection.Forward))
            {
                var context = current.GetPointerContext(LogicalDirection.Forward);
                if (context == TextPointerContext.ElementStart)
                    onlyInlines = current.GetAdjacentElement(LogicalDirection.Forward) is Inline;
                else if (prohibitSelectionInBlockUiContainer && context == TextPointerContext.EmbeddedElement)
                    onlyInlines = current.Parent is Inline;
            }
            return onlyInlines;
        }

        /// <summary>
        /// True when the range holds no embedded objects and no LineBreak inlines, so it is plain
        /// runs of text.
        /// </summary>
        internal bool ContainsSimpleText(TextRange textRange)
        {
            return EnumerateEmbeddedObjectsInRange(textRange).IsNullOrEmpty()
                   && TextRangeExtension.EnumerateInlinesInRange<LineBreak>(textRange, false).IsNullOrEmpty();
        }

        /// <summary>
        /// Static handler for every RequestNavigate from a Hyperlink in this control type. Internal
        /// links under enabled hyperlinks are left for other handlers; tagged addresses open as
        /// files through OpenFileCommand; everything else navigates through NavigateToHyperLink.
        /// The originating link is marked visited in every case that gets past the sender check.
        /// </summary>
        private static void RequestNavigateHandler(object sender, RequestNavigateEventArgs e)
        {
            var richText = sender as RichTextWithEmbeddedItem;
            var link = e.Source as Hyperlink;
            bool openedAsFile = false;
            string navigateAddress = string.Empty;
            DebugTools.DevAssert(link != null && link.NavigateUri == e.Uri);
            if (DebugTools.AssertNotNull(richText).Failed)
                return;

            bool isInternalLink = false;
            // With the hyperlinks functionality disabled, an internal link is not marked as such
            // and falls through to NavigateToHyperLink, whose DisplayHyperlink shows the
            // limitation dialog instead of opening anything.
            if (link.NavigateUri.ToString().StartsWith(InternalLinkPrefix))
            {
                if (FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.Hyperlinks))
                {
                    isInternalLink = true;
                    e.Handled = false;
                }
            }
            else
            {
                string path = e.Uri.OriginalString;
                // A relative address is resolved against the worksheet's folder with a backslash,
                // as a Windows path; e.g. "data\a.txt" in a worksheet saved under C:\w becomes
                // "C:\w\data\a.txt".
                if (!e.Uri.IsAbsoluteUri)
                    path = richText.BaseRelativeDirectory + "\\" + path;

                string addressWithoutTag, tag;
                if (UrlUtils.HasTag(path, out addressWithoutTag, out tag)
                    && FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.Hyperlinks))
                {
                    openedAsFile = true;
                    OpenFileCommand.Execute(path, null);
                    e.Handled = true;
                }
                // The address with its tag stripped replaces the link's NavigateUri before
                // navigation below, so the opened URL carries no tag.
                navigateAddress = addressWithoutTag;
            }

            if (!openedAsFile && !isInternalLink)
            {
                if (!string.IsNullOrEmpty(navigateAddress))
                    link.NavigateUri = new Uri(navigateAddress);
                richText.NavigateToHyperLink(link);
                e.Handled = true;
            }

            var originalLink = e.OriginalSource as Hyperlink;
            if (originalLink != null)
                HyperlinkProperties.SetLinkVisited(originalLink, true);
        }

        /// <summary>
        /// Puts the caret where the link was clicked, activating the text if needed, then opens it.
        /// If the mouse point cannot be mapped, or lies outside the link, for instance when opened
        /// by keyboard, the caret goes to the link's start instead.
        /// </summary>
        private void NavigateToHyperLink(Hyperlink link)
        {
            if (DebugTools.AssertNotNull(link).Failed)
                return;

            TextPointer position = null;
            try
            {
                // GetPositionFromPoint can throw when the layout is not valid; any failure leaves
                // position null and triggers the fallback below.
                position = GetPositionFromPoint(Mouse.GetPosition(this), true);
            }
            catch (Exception)
            {
            }

            if (DebugTools.DevAssert(position != null
                                     && link.ContentStart.CompareTo(position) <= 0
                                     && link.ContentEnd.CompareTo(position) >= 0).Failed)
                position = link.ElementStart;

            if (!IsActive)
                Activate(true);
            else
                Focus();

            CaretPosition = position;
            DisplayHyperlink(link, true);
        }

        /// <summary>
        /// Marks the link visited, then opens its address when hyperlinks are enabled; otherwise
        /// shows the limitation about-box positioned at the caret, which callers only request with
        /// showAboutBox true.
        /// </summary>
        private void DisplayHyperlink(Hyperlink link, bool showAboutBox = true)
        {
            HyperlinkProperties.SetLinkVisited(link, true);
            if (FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.Hyperlinks))
            {
                OpenHyperlinkUrl(link.NavigateUri);
                return;
            }

            if (DebugTools.DevAssert(showAboutBox).Passed)
            {
                var parameter = new DisplayFreemiumAboutBoxCommandParameter(new HyperlinkToScreenProvider(this, CaretPosition), EnumFunctionalityKey.Hyperlinks);
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(parameter, null);
            }
        }

        private static IMessageBoxManager MessageBoxManager
        {
            get
            {
                if (_messageBoxMngr == null || !((IService)_messageBoxMngr).IsConnected)
                    return _messageBoxMngr = AppServiceRegistry.GetService<IMessageBoxManager>();
                return _messageBoxMngr;
            }
        }

        /// <summary>
        /// Formats the localized message for messageKey with the path as {0}; if the resource is
        /// missing the bare path is shown. Returns true only when the user answers Yes.
        /// </summary>
        private bool ShowQuestionWarningDialog(NavigateUrlErrorWarningKeys messageKey, string path)
        {
            return MessageBoxManager.ShowQuestion(Application.Current.MainWindow,
                       string.Format(TryFindResource(messageKey) as string ?? "{0}", path),
                       WpfUtils.ApplicationFullName,
                       MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private void ShowWarningDialog(NavigateUrlErrorWarningKeys messageKey, string param)
        {
            MessageBoxManager.ShowWarning(Application.Current.MainWindow,
                string.Format(TryFindResource(messageKey) as string ?? "{0}", param),
                WpfUtils.ApplicationFullName);
        }

        private void ShowWarningDialog(NavigateUrlErrorWarningKeys messageKey)
        {
            MessageBoxManager.ShowWarning(Application.Current.MainWindow,
                TryFindResource(messageKey) as string ?? string.Empty,
                WpfUtils.ApplicationFullName);
        }

        /// <summary>
        /// Resolves a relative address against the worksheet folder, then hands a file's local
        /// path, or any other URI's absolute form, to the system. A resolution failure shows
        /// CannotOpenLink; a failed open shows PathNotFound for files and CannotOpenLink otherwise.
        /// </summary>
        private void OpenHyperlinkUrl(Uri path)
        {
            Uri absoluteUri = ResolveUrl(path);
            if (absoluteUri == null)
            {
                ShowWarningDialog(NavigateUrlErrorWarningKeys.CannotOpenLink);
                return;
            }

            if (!UrlUtils.TryOpenUrl(absoluteUri.IsFile ? absoluteUri.LocalPath : absoluteUri.AbsoluteUri,
                                     _internetURLSchemes.Contains(absoluteUri.Scheme), false))
            {
                ShowWarningDialog(absoluteUri.IsFile ? NavigateUrlErrorWarningKeys.PathNotFound : NavigateUrlErrorWarningKeys.CannotOpenLink);
            }
        }

        /// <summary>
        /// Returns null for an acceptable address, otherwise the message key explaining the
        /// problem. File URIs must name an existing file or directory; a security exception maps to
        /// AccessDenied and any other exception, such as a malformed path, to InvalidAddress.
        /// </summary>
        private static NavigateUrlErrorWarningKeys? ValidateURL(Uri absolutePath)
        {
            NavigateUrlErrorWarningKeys? error = null;
            if (absolutePath == null)
            {
                error = NavigateUrlErrorWarningKeys.InvalidAddress;
            }
            else if (!_supportedURLSchemes.Contains(absolutePath.Scheme))
            {
                error = NavigateUrlErrorWarningKeys.UnsupportedScheme;
            }
            else if (absolutePath.IsFile)
            {
                try
                {
                    var fileInfo = new System.IO.FileInfo(absolutePath.LocalPath);
                    var directoryInfo = new System.IO.DirectoryInfo(absolutePath.LocalPath);
                    if (!fileInfo.Exists && !directoryInfo.Exists)
                        error = NavigateUrlErrorWarningKeys.PathNotFound;
                }
                catch (System.Security.SecurityException)
                {
                    error = NavigateUrlErrorWarningKeys.AccessDenied;
                }
                catch (Exception)
                {
                    error = NavigateUrlErrorWarningKeys.InvalidAddress;
                }
            }
            return error;
        }

        /// <summary>
        /// Absolute URIs are returned unchanged; relative ones are combined with the worksheet
        /// folder, and null is returned when there is nothing to resolve or combining fails.
        /// </summary>
        internal Uri ResolveUrl(Uri path)
        {
            if (path == null)
                return null;

            if (path.IsAbsoluteUri)
                return path;

            Uri absoluteUri;
            if (!UrlUtils.TryCreateAbsoluteUri(BaseRelativeDirectory, path, out absoluteUri))
                return null;

            return absoluteUri;
        }

        /// <summary>
        /// The folder of the saved worksheet file, or the calculation working directory when the
        /// worksheet has no file path yet.
        /// </summary>
        private string BaseRelativeDirectory
        {
            get
            {
                var worksheetProperties = WorksheetPropertiesManager.GetWorksheetProperties<RichTextWithEmbeddedItem>(this);
                if (!string.IsNullOrEmpty(worksheetProperties.FilePath))
                    return System.IO.Path.GetDirectoryName(worksheetProperties.FilePath);

                return worksheetProperties.DocCalculationVariables.CurrentWorkingDirectory;
            }
        }

        /// <summary>
        /// The context is usually the element under the mouse for a context menu; when it is not a
        /// TextElement the mouse position is mapped to a text position instead, so the menu can
        /// decide whether to offer link commands.
        /// </summary>
        public bool HasHyperlinkInMouseContext(object context)
        {
            var textElement = context as TextElement;
            var link = textElement != null
                ? FrameworkTextElementExtensions.GetTextElementParentOrSelf<Hyperlink>(textElement)
                : GetHyperlinkFromTextPointer(GetPositionFromPoint(Mouse.GetPosition(this), false));
            return link != null;
        }

        private Hyperlink GetHyperlinkFromTextPointer(TextPointer ptr)
        {
            if (ptr == null)
                return null;

            return TextPointerExtensions.GetTextElementFromTextPointer<Hyperlink>(ptr);
        }

        /// <summary>
        /// True only when the selection starts and ends strictly inside one link, neither end on
        /// the link's own boundaries; CanAddItems uses it to refuse inserting items into a link.
        /// </summary>
        private bool SelectionFullyInsideHyperlink
        {
            get
            {
                var link = GetHyperlinkFromTextPointer(Selection.Start);
                return link != null
                       && link.ElementStart.CompareTo(Selection.Start) == -1
                       && link.ElementEnd.CompareTo(Selection.End) == 1;
            }
        }

        /// <summary>
        /// Tries the link containing the caret, then the link adjacent in the caret's own logical
        /// direction, then the one adjacent in the other direction, so a caret just before or after
        /// a link still finds it.
        /// </summary>
        internal Hyperlink GetHyperlinkAtCaretPositionIncludingEdges()
        {
            return GetHyperlinkAtCaretPosition()
                   ?? TextPointerExtensions.GetAdjacentHyperlink(CaretPosition, CaretPosition.LogicalDirection)
                   ?? TextPointerExtensions.GetAdjacentHyperlink(CaretPosition,
                          CaretPosition.LogicalDirection == LogicalDirection.Forward ? LogicalDirection.Backward : LogicalDirection.Forward);
        }

        /// <summary>
        /// Returns null whenever something is selected, so only a collapsed caret counts.
        /// </summary>
        internal Hyperlink GetHyperlinkAtCaretPosition()
        {
            if (Selection.IsEmpty)
                return GetHyperlinkFromTextPointer(CaretPosition);
            return null;
        }

        internal List<Hyperlink> GetHyperlinksFromWholeDocument()
        {
            return GetHyperlinksInRange(new TextRange(Document.ContentStart, Document.ContentEnd), false);
        }

        public List<Hyperlink> GetHyperlinksInRange(TextRange range, bool allowEmpty = false)
        {
            return TextRangeExtension.EnumerateHyperlinksInRange(range, allowEmpty).ToList();
        }

        /// <summary>
        /// Link keys that HandleLinkOpsOnPreviewKeyDown consumes never reach the base editor; all
        /// other keys continue normally.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (HandleLinkOpsOnPreviewKeyDown(e.Key))
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Acts only with no active item and no selection, and only without Shift or Control. Enter
        /// on a link opens it, Backspace right after a link unlinks it, and Delete right before a
        /// link selects the whole link. Unhandled keys may arm auto-link creation.
        /// </summary>
        private bool HandleLinkOpsOnPreviewKeyDown(Key key)
        {
            // Cleared on every key so a pending auto-link check belongs only to the most recent
            // key press.
            _keyDownData = null;
            if (ActiveItem != null || Selection.IsNotEmpty())
                return false;

            bool handled = false;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && (Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                switch (key)
                {
                    case Key.Enter:
                        var caretLink = GetHyperlinkAtCaretPosition();
                        if (caretLink != null)
                        {
                            DisplayHyperlink(caretLink, true);
                            handled = true;
                        }
                        break;

                    case Key.Back:
                        if (FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.HyperlinkEditing))
                        {
                            var previousLink = TextPointerExtensions.GetAdjacentHyperlink(CaretPosition, LogicalDirection.Backward);
                            if (previousLink != null)
                            {
                                RemoveHyperlinkUndoableCommand(previousLink);
                                handled = true;
                            }
                        }
                        break;

                    case Key.Delete:
                        if (FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.HyperlinkEditing))
                        {
                            var nextLink = TextPointerExtensions.GetAdjacentHyperlink(CaretPosition, LogicalDirection.Forward);
                            if (nextLink != null)
                            {
                                // Delete only selects the link and consumes the key, so the link
                                // is visibly chosen before a further key acts on it.
                                Selection.Select(nextLink.ElementStart, nextLink.ElementEnd);
                                handled = true;
                            }
                        }
                        break;
                }
            }

            if (!handled)
                CollectKeyDataForPostChangeHyperlinkInsertion(key, Keyboard.Modifiers);

            return handled;
        }

        /// <summary>
        /// Only Tab, Enter and Space can end a typed URL, so only they record the caret's insertion
        /// point for the text-changed handler. CaretOffset returns -1 while an item is active, and
        /// that case arms nothing.
        /// </summary>
        internal void CollectKeyDataForPostChangeHyperlinkInsertion(Key key, ModifierKeys keyModifiers)
        {
            if (key != Key.Tab && key != Key.Enter && key != Key.Space)
                return;

            int caretOffset = CaretOffset;
            _keyDownData = DebugTools.DevAssert(caretOffset >= 0).Passed
                ? new PreviewKeyDownData(key, caretOffset)
                : null;
        }

        /// <summary>
        /// Called from HandleTextChanged after a recorded key. It finds the word that ends where
        /// the key's character went in and, when the word parses as a known URI, schedules its
        /// conversion into a link.
        /// </summary>
        private void TryPostChangeHyperlinkInsertion(ICollection<TextChange> changes)
        {
            if (!_keyDownData.HasValue)
                return;

            var keyDownData = _keyDownData.Value;
            // Cleared before any check so one key press is considered at most once, even when the
            // checks below return early.
            _keyDownData = null;

            if (!FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.HyperlinkAutoCreation)
                || DebugTools.DevAssert(Selection.IsEmpty).Failed)
                return;

            TextPointer linkSearchPos = GetPotentialLinkEndPosition(changes, keyDownData.PressedKey, keyDownData.ChangeInsertionPoint);
            // No link is created when the typed character was not a word terminator or when the
            // word already lies inside a link.
            if (linkSearchPos == null || GetHyperlinkFromTextPointer(linkSearchPos) != null)
                return;

            string partialText;
            // Walks backward from the terminator to the start of the word, returning the word text
            // in partialText and its start pointer.
            TextPointer pointerWordStart = GetTextBoundary(LogicalDirection.Backward, out partialText, TextFromRunsStops.FindWord,
                                                           new TextRange(Document.ContentStart, linkSearchPos));
            Uri newUri;
            if (!string.IsNullOrEmpty(partialText) && UrlUtils.TryCreateKnownUri(partialText, out newUri))
            {
                Action insertLink = () => EditLinkUndoableCommand(
                    new HyperlinkEditState(LinkEditOperation.Insert, partialText, false, newUri),
                    new TextRange(pointerWordStart, linkSearchPos),
                    true);
                // Deferred through the dispatcher so the link is built after the current
                // text-change notification finishes, instead of changing the document from inside
                // it. The true argument moves the caret past the terminator.
                Dispatcher.BeginInvoke(insertLink);
            }
        }

        /// <summary>
        /// Decides whether the change produced by the recorded key really was the terminator and,
        /// if so, returns the position right before it, where a URL would end. Returns null for
        /// other keys or when the change does not match.
        /// </summary>
        private TextPointer GetPotentialLinkEndPosition(ICollection<TextChange> changes, Key key, int insertionPoint)
        {
            Func<TextRange, bool> isLinkTerminatingChange;
            switch (key)
            {
                case Key.Enter:
                    // Enter must add a new line, with non-text on both inner edges of the change,
                    // as when a paragraph break is inserted.
                    isLinkTerminatingChange = changeRange =>
                        changeRange.Start.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text
                        && changeRange.End.GetPointerContext(LogicalDirection.Backward) != TextPointerContext.Text
                        && changeRange.Text.Contains(Environment.NewLine);
                    break;
                case Key.Tab:
                case Key.Space:
                    // Space and Tab must add exactly one such character between text on both inner
                    // edges.
                    isLinkTerminatingChange = changeRange =>
                        changeRange.Start.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text
                        && changeRange.End.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.Text
                        && changeRange.Text == (key == Key.Space ? " " : "\t");
                    break;
                default:
                    isLinkTerminatingChange = null;
                    break;
            }

            TextPointer linkEndPosition = null;
            // Picks the last change whose start maps to the insertion point captured at key-down,
            // so unrelated changes from the same edit are ignored.
            TextChange change = isLinkTerminatingChange == null
                ? null
                : changes.LastOrDefault(textChange =>
                {
                    TextPointer offsetPosition = Document.ContentStart.GetPositionAtOffset(textChange.Offset);
                    return GetInsertionPointAtPointer(offsetPosition) == insertionPoint;
                });

            if (change != null && change.AddedLength > 0)
            {
                TextPointer changeStart = Document.ContentStart.GetPositionAtOffset(change.Offset)?.GetInsertionPosition(LogicalDirection.Forward);
                TextPointer changeEnd = Document.ContentStart.GetPositionAtOffset(change.Offset + change.AddedLength)?.GetInsertionPosition(LogicalDirection.Backward);
                // The change must span exactly one insertion position, so that a single typed
                // character or paragraph break is examined and pasted text is not.
                if (DebugTools.DevAssert(changeStart != null && changeEnd != null).Passed
                    && changeStart.CompareTo(changeEnd) != 0
                    && DebugTools.DevAssert(changeStart.GetNextInsertionPosition(LogicalDirection.Forward)?.CompareTo(changeEnd) == 0).Passed)
                {
                    var changeRange = new TextRange(changeStart, changeEnd);
                    if (DebugTools.DevAssert(changeRange.Start.CompareTo(changeStart) == 0 && changeRange.End.CompareTo(changeEnd) == 0).Passed
                        && isLinkTerminatingChange(changeRange))
                    {
                        linkEndPosition = changeStart;
                    }
                }
            }
            return linkEndPosition;
        }

        #endregion

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IBookmarksManager BookmarksManager { get; set; }

        /// <summary>
        /// With an item active, PageUp stays inside the item while it can move up. Otherwise focus
        /// leaves the item, the caret goes just before it and PageUp is executed again on the text.
        /// Without an active item the caret may leave the text region upward.
        /// </summary>
        private void OnPreviewMoveUpByPage(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem != null)
            {
                var item = (IWhiteboardItemInText)ActiveItem;
                if (!item.CanNavigate(Direction.Up))
                {
                    ActiveItem = null;
                    Activate(true);
                    SetCaretPositionAndClearSuggestedX(GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward));
                    EditingCommands.MoveUpByPage.Execute(null, this);
                }
            }
            else
            {
                // e.G. if the user has rich text items of ActiveItem == null at the top of the page and moves up, a found element should raise text area leaving events.
                CaretShouldLeaveTextRegionInDirection(CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Up);
            }
        }


        public void OnPreviewMoveDownByPage(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem != null)
            {
                var item = (IWhiteboardItemInText) ActiveItem;
                if (!item.CanNavigate(Direction.Down))
                {
                    ActiveItem = null;
                    Activate(true);
                    SetCaretPositionAndClearSuggestedX(GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward));
                    EditingCommands.MoveDownByPage.Execute(null, this);
                }
            }
            else
            {
                CaretShouldLeaveTextRegionInDirection(CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Down);
            }
        }

        /// <summary>
        /// Returns the item only when an item is active and the object's nearest whiteboard-item
        /// ancestor is this control itself, with a container further up the visual tree; otherwise
        /// null.
        /// </summary>
        private IWhiteboardItem GetDescendantItem(DependencyObject descendantObject)
        {
            IWhiteboardItem descendantItem = null;

            if (ActiveItem == null)
                return descendantItem;
            descendantItem = WpfUtils.TryFindAncestorIncludingSelf<IWhiteboardItem>(descendantObject, false);
            if (descendantItem == null)
                return null;
            if (descendantItem != this) // we are only allowed to enter the widget nested on the RichTextWithEmbeddedItem directly...
                return null;
            if (WpfUtils.TryFindVisualAncestor<IWhiteboardItemContainer>(descendantItem as DependencyObject, false) == null)
                return null;

            return descendantItem;
        }


        /// <summary>
        /// With an item active, Tab stays in the item while it can traverse forward; otherwise it
        /// moves to the next tab-navigable item in document order, or raises TabOutOfText when none
        /// follows. With no active item, Tab is left to the editor.
        /// </summary>
        private void OnPreviewTabForward(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem == null)
                return;

            if( ((IWhiteboardItemInText) ActiveItem).CanTraverse(FocusNavigationDirection.Next))
                return;

            e.Handled = true;
            // Skips the items before the active one, then the active one itself, and takes the
            // first tab-navigable item after it.
            var item = WhiteboardItems.SkipWhile( (item1)=>item1 != ActiveItem).Skip(1).FirstOrDefault(item1 => ContainerItemManager.IsTabNavigatable(item1));

            if (item != null)
                ContainerItemManager.TabInto(item, FocusNavigationDirection.Next);
            else
                RaiseEvent(new CustomRoutedEventArgs<FocusNavigationDirection>(TabOutOfTextEvent, FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Mirror of tab forward: scans items in document order up to the active one and remembers
        /// the last tab-navigable item before it.
        /// </summary>
        private void OnPreviewTabBackward(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem == null)
                return;

            if( ((IWhiteboardItemInText) ActiveItem).CanTraverse(FocusNavigationDirection.Previous))
                return;

            e.Handled = true;
            IWhiteboardItem lastTabNavigableItemBeforeActiveOne = null;
            foreach( IWhiteboardItem item in WhiteboardItems )
            {
                if (item == ActiveItem)
                    break;

                if (ContainerItemManager.IsTabNavigatable(item))
                    lastTabNavigableItemBeforeActiveOne = item;
            }

            if (lastTabNavigableItemBeforeActiveOne != null)
                ContainerItemManager.TabInto(lastTabNavigableItemBeforeActiveOne, FocusNavigationDirection.Previous);
            else
                RaiseEvent(new CustomRoutedEventArgs<FocusNavigationDirection>(TabOutOfTextEvent, FocusNavigationDirection.Previous));
        }

        /// <summary>
        /// Math format commands are available only while UpdateCurrentFormats has found a
        /// MathFormat on the active or selected items.
        /// </summary>
        private void CanExecuteMathFormatCommands(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentMathFormat != null;
        }

        private void ExecuteClearMathFormat(object sender, ExecutedRoutedEventArgs e)
        {
            ExecuteCommandKeepingSelection(CurrentMathFormat.ClearFormat, "ClearMathFormat");
        }

        private void ExecuteIncreaseFontSize(object sender, ExecutedRoutedEventArgs e)
        {
            // Font size changes are applied directly to the current math format, without the
            // keep-selection command used for the colour and clear commands.
            CurrentMathFormat.IncreaseFontSize();
        }

        private void ExecuteDecreaseFontSize(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentMathFormat.DecreaseFontSize();
        }

        private void ExecuteChangeFontColor(object sender, ExecutedRoutedEventArgs e)
        {
            ExecuteCommandKeepingSelection(() => CurrentMathFormat.ChangeFontColor((Color)e.Parameter), "ChangeFontColor");
        }

        private void ExecuteChangeHighlightColor(object sender, ExecutedRoutedEventArgs e)
        {
            ExecuteCommandKeepingSelection(() => CurrentMathFormat.ChangeHighlightColor((Color?)e.Parameter), "ChangeHighlightColor");
        }

        /// <summary>
        /// Wraps the math-format change in an undoable command that keeps the current selection,
        /// and names it for the undo list.
        /// </summary>
        private void ExecuteCommandKeepingSelection(Func<bool> internalCommandDo, string name)
        {
            CommandBuffer.Execute(new EmbededItemsCommandWithKeepSelection(this, name, internalCommandDo));
        }

        /// <summary>
        /// Adjusts clipboard data during a text copy. Copying is refused while an item is active;
        /// otherwise the XAML is rewritten so embedded items are serialized in place, a single
        /// fully selected item is also copied in its own formats, and link addresses and RTF links
        /// are fixed up.
        /// </summary>
        protected override void CopyingHandler(object sender, DataObjectCopyingEventArgs e)
        {
            if (ActiveItem != null)
            {
                e.CancelCommand();
                return;
            }

            var selectedItems = SelectedWhiteboardItems.ToList();
            // A lone selected item may get extra clipboard formats, but only when nothing else is
            // selected, as checked below.
            var uniqueSelectedWhiteboardItem = selectedItems.Count == 1 ? selectedItems.First() : null;

            var data = e.DataObject;
            var originalMarkup = data.GetData(DataFormats.Xaml) as string;

            RichTextEmbeddedItemsInfo richTextEmbeddedItemsInfoData;
            var changedMarkup = InlayXamlWithEmbeddedItems(Selection, originalMarkup, out richTextEmbeddedItemsInfoData,
                                                            selectedItems);

            if (changedMarkup.IsNotEmpty())
            {
                data.SetData(DataFormats.Xaml, changedMarkup);

                if (uniqueSelectedWhiteboardItem != null && SelectionContainsEmbeddedItemsOnly)
                {
                    var whiteboardItems = new WhiteboardItemsCollection{ uniqueSelectedWhiteboardItem };
                    WpfClipboard.CopyPrimeXamlToDataObject(data, whiteboardItems, whiteboardItems.Count);

                    var specialCopyType = uniqueSelectedWhiteboardItem as ISpecialCopyType;
                    if(specialCopyType != null)
                    {
                        specialCopyType.Accept(new SingleRichTextCopyVisitor(data));
                    }
                }
            }

            // The embedded-items flags are written even when no XAML was changed, so paste can
            // tell whether the data holds items; with no items found they stay empty.
            data.SetTextWithEmbeddedItemsInfo(richTextEmbeddedItemsInfoData);

            // Set only during CopyHyperlink: the Unicode text becomes the link address and the
            // ANSI text is emptied.
            if (_copyLinkText.IsNotEmpty())
            {
                data.SetData(DataFormats.Text, "");
                data.SetData(DataFormats.UnicodeText, _copyLinkText);
            }

            // RichTextBox RTF output may need its hyperlinks adjusted; the RTF is replaced only
            // when the helper reports it changed something.
            if (Selection.IsNotEmpty() && TextRangeExtension.EnumerateHyperlinksInRange(Selection, false).Any())
            {
                var originalRtf = data.GetData(DataFormats.Rtf) as string;
                if (RtfHelper.FixHyperlinksRtfSerialization(ref originalRtf, Selection))
                {
                    data.SetData(DataFormats.Rtf, originalRtf);
                }
            }

            base.CopyingHandler(sender, e);
        }

        /// <summary>
        /// Puts the whole text, with embedded items inlaid, on the data object as XAML; when no
        /// item XAML needed inserting, the unchanged serialization is used.
        /// </summary>
        public void CopyWholeRangeXamlToDataObject(IDataObject dataObject)
        {
            var originalXaml = TextRange.SerializeRangeContentToXamlString();

            var itemsInRange = GetWhiteboardItemsInRange(TextRange).ToList();
            RichTextEmbeddedItemsInfo richTextEmbeddedItemsInfoData;
            string changedXaml = InlayXamlWithEmbeddedItems(TextRange, originalXaml, out richTextEmbeddedItemsInfoData, itemsInRange);

            dataObject.SetData(DataFormats.Xaml, changedXaml != null ? changedXaml : originalXaml);
            dataObject.SetTextWithEmbeddedItemsInfo(richTextEmbeddedItemsInfoData);
        }

        /// <summary>
        /// Get 'inlayed' XAML
        /// 
        /// The tricky part here is to place a duplicate contents of the InlineUIContainer, as it's InnerXml, in place where a floating UIElement (such
        /// as an equation control) would be. The serialization this equation uses will retrieve visual via VisualTreeHelper, which will return visual 
        /// of what is at the same level as the text, but not what is scoped/embedded inside the text.
        /// 
        /// If we don't provide this duplicate visual to serializer, it will appear as nothing is there, and the text will shrink, however data we copy
        /// will remain intact, we just won't have a visual rep, but the pasted object will be completely valid.
        /// 
        /// We resort to getting and slightly modifying InnerXml of each embedded object instead of just serializing it on its own, because such a copy 
        /// would only copy `presentation`, and not the original - if vector representations weren't calculated yet, we wouldn't get it at all, even 
        /// though the original text object would get it, because it's in a format, in which we assume ( and this is true in pasting ) that it has to 
        /// have those vector bytes, if it doesn't have presentation.
        /// </summary>
        private string InlayXamlWithEmbeddedItems(TextRange rangeToSerialize, string xaml,
                                                  out RichTextEmbeddedItemsInfo richTextEmbeddedItemsInfoData,
                                                  List<IWhiteboardItem> embeddedEquationItems)
        {
            // Starts with no flags; each embedded element found adds
            // ContainsSupportedWhiteboardItem or ContainsDifferentInlineElement.
            richTextEmbeddedItemsInfoData = 0;
            if (DebugTools.DevAssert(rangeToSerialize.IsNotEmpty() && xaml != null).Failed)
                return null;

            // Holds one entry per placeholder found in order, either an element's XAML or an empty
            // string meaning keep the placeholder as it is; GetCombinedDocumentXaml consumes the
            // list in this order.
            IList<string> embeddedObjectsXamls = new List<string>();

            // Steps one symbol at a time so every element boundary and embedded element inside the
            // range is visited.
            for (var walker = rangeToSerialize.Start; walker.CompareTo(rangeToSerialize.End) < 0; walker = walker.GetPositionAtOffset(1))
            {
                var pointerContext = walker.GetPointerContext(LogicalDirection.Forward);
                if (pointerContext == TextPointerContext.Text)
                {
                    // A text run consisting of a single space, either at the range start or right
                    // after an element start, is recorded as an empty entry, so that space-only
                    // run in the XAML is copied unchanged and later entries stay lined up with
                    // their own placeholders.
                    if ((walker.CompareTo(rangeToSerialize.Start) == 0 ||
                        walker.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.ElementStart)
                        && walker.GetTextInRun(LogicalDirection.Forward) == " ")
                        embeddedObjectsXamls.Add(String.Empty);
                }
                else if (pointerContext == TextPointerContext.EmbeddedElement)
                {
                    // The walker stands just inside the container's start tag, facing the embedded
                    // child, so the element behind it is the container itself.
                    DependencyObject embeddedObject = walker.GetAdjacentElement(LogicalDirection.Backward);

                    TextElement container;
                    var inlineContainer = embeddedObject as InlineUIContainer;
                    var blockContainer = embeddedObject as System.Windows.Documents.BlockUIContainer;
                    if (inlineContainer!=null)
                    {
                        container = inlineContainer;
                        if (inlineContainer.Child is IWhiteboardItemInTextWrapper)
                        {
                            richTextEmbeddedItemsInfoData |= RichTextEmbeddedItemsInfo.ContainsSupportedWhiteboardItem;
                            // Each wrapped item found is crossed off the expected list; anything
                            // left over after the loop means an item passed in was not met in the
                            // range.
                            if (embeddedEquationItems.Contains(((IWhiteboardItemInTextWrapper)inlineContainer.Child).WrappedItem))
                            {
                                embeddedEquationItems.Remove(((IWhiteboardItemInTextWrapper)inlineContainer.Child).WrappedItem);
                            }
                            else
                            {
                                DebugTools.FailAssertion(
                                    "Found embedded element, that wasn't listed by SelectedItems() method.");
                            }
                        }
                        else
                        {
                            richTextEmbeddedItemsInfoData |= RichTextEmbeddedItemsInfo.ContainsDifferentInlineElement;
                        }
                    }
                    else
                    {
                        container = blockContainer;
                        richTextEmbeddedItemsInfoData |= RichTextEmbeddedItemsInfo.ContainsDifferentInlineElement;
                    }

                    if (container != null)
                    {
                        var xmlDoc = new XmlDocument();
                        using (var ms = new ChunkedMemoryStream())
                        {
                            using (var sr = XmlHelper.CreateStreamWriterForXamlCopy(ms, true))
                            {
                                // IsInCopy is on only while XamlWriter runs, which also makes
                                // UpdateHyperlinkCanHaveToolTip switch tooltips off for the
                                // serialized content.
                                DocumentAttachedProperties.SetIsInCopy(this, true);
                                XamlWriter.Save(container, sr);
                                sr.Flush();
                                DocumentAttachedProperties.ClearIsInCopy(this);
                            }
                            ms.Position = 0;
                            xmlDoc.Load(ms);
                        }

                        embeddedObjectsXamls.Add(xmlDoc.InnerXml);
                    }
                    else
                    {
                        embeddedObjectsXamls.Add(String.Empty);
                        DebugTools.FailAssertion(
                            "Found embedded element, that isn't 'InlineUIContainer' nor 'BlockUIContainer'.");
                    }
                }
            }
            DebugTools.DevAssert(
                embeddedEquationItems.IsNullOrEmpty(),
                "Some embedded equations weren't found during previous loop. The XAML we will create will lack " +
                "'non-found' equations.");

            return GetCombinedDocumentXaml(xaml, embeddedObjectsXamls);
        }

        /// <summary>
        /// Splices each item's XAML over its placeholder in the range's XAML. Returns null when the
        /// XAML is null, the list is null or every entry is empty, so callers keep the original
        /// markup.
        /// </summary>
        private static string GetCombinedDocumentXaml(string xaml, IList<string> itemXamls)
        {
            if (DebugTools.AssertNotNull(xaml, "Copying rich text w/ embedded item, did not find expected Xaml data format").Failed)
                return null;

            if (itemXamls == null)
                return null;

            // A total length of zero means no entry has content, so there is nothing to splice.
            var totalEquationLength = itemXamls.Sum(itemXaml => itemXaml.Length);
            if (totalEquationLength == 0)
                return null;

            // If there are embedded equations, we try to insert clone xaml generations just before a <Run> in which
            // is empty space.
            var combineXml = new StringBuilder(xaml.Length + totalEquationLength);
            var indexPreviousEnding = 0;
            foreach (var itemXaml in itemXamls)
            {
                // Determining if an actual Equation is serialized w/o passing embedded IWhiteboardItem here is not worth it
                bool inNewParagraph = itemXaml.StartsWith("<BlockUIContainer");
                string serializationFormat = inNewParagraph ? "> </Paragraph>" : "> </Run>" ;
                string containerElement = inNewParagraph ? "<Paragraph" : "<Run";

                // Searches only after the previous placeholder, so the n-th entry replaces the
                // n-th placeholder of its kind.
                var indexOfRunOfEmbeddedObject = xaml.IndexOf(serializationFormat, indexPreviousEnding);

                if (string.IsNullOrEmpty(itemXaml))
                {
                    combineXml.Append(xaml, indexPreviousEnding, indexOfRunOfEmbeddedObject + serializationFormat.Length - indexPreviousEnding);
                }
                else
                {
                    // The replacement starts at the placeholder's own opening tag, so the whole
                    // "<Run ...> </Run>" or "<Paragraph ...> </Paragraph>" is replaced. For
                    // example, "<Run> </Run>" becomes the inline container's XAML, while text
                    // before and after is copied unchanged.
                    var indexOfSpanStart = xaml.LastIndexOf(containerElement, indexOfRunOfEmbeddedObject);
                    combineXml.Append(xaml, indexPreviousEnding, indexOfSpanStart - indexPreviousEnding).Append(itemXaml);
                }
                indexPreviousEnding = indexOfRunOfEmbeddedObject + serializationFormat.Length;
            }
            combineXml.Append(xaml, indexPreviousEnding, xaml.Length - indexPreviousEnding);

            return combineXml.ToString();
        }
        #region Paste

        /// <summary>
        /// Refuses to paste while an item is active, or when the data holds supported items or an
        /// expression while items cannot be added here, such as inside a link; otherwise prefers
        /// this control's own XAML and falls back to RTF.
        /// </summary>
        protected override void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            IDataObject data = e.DataObject;

            if ((ActiveItem != null || (DataObjectContainsAnyEmbeddedItems(data, RichTextEmbeddedItemsInfo.ContainsSupportedWhiteboardItem) || WpfClipboard.Current.HasSExpression()) && !CanAddItems))
            {
                e.CancelCommand();
                return;
            }

            // XAML produced by this control, marked by the embedded-items info, is pasted as XAML
            // so embedded items come back.
            if (data.GetDataPresent(DataFormats.Xaml) && data.HasTextWithEmbeddedItemsInfo())
            {
                e.FormatToApply = DataFormats.Xaml;
            }
            else
            if (e.FormatToApply == DataFormats.Xaml)
            {
                if (data.GetDataPresent(DataFormats.Rtf))
                {
                    e.FormatToApply = DataFormats.Rtf;
                }
                else
                {
                    e.CancelCommand();
                    return;
                }
            }

            base.PastingHandler(sender, e);
        }

        /// <summary>
        /// Must be paired with PostPasting, which disposes the command scope opened here and clears
        /// the math-format state set up here.
        /// </summary>
        protected override void PrePasting()
        {
            // Since paste will override equation math format, we need to create MathFormat state we will "paste into"
            // as a clone of our state at the beginning of 'paste' command. Likewise, after paste, we clean the system state
            // so that no subsequent activites after this copy happen with equation math formats that will be created on the way.

            MathFormatAttachedProperties.SetHandleChangesEnabled(this, false);
            MathFormatForPaste.Generate(this);

            base.PrePasting();
            // All paste-related operations are undone as a single command (even though only XAML paste set part of it)
            _pastingCommandScope = new CommandScope("Paste RichText.");
        }

        /// <summary>
        /// Commits every embedded item in the pasted range, which runs from the insertion point
        /// recorded at paste start to the caret, then closes the paste's command scope and clears
        /// the temporary math-format state even when that throws.
        /// </summary>
        protected override void PostPasting()
        {
            // After paste, we clean the system state
            // so that no subsequent activities after this copy happen with equation math formats that will be created on the way.
            try
            {
                base.PostPasting();

                var pasteRange = new TextRange(GetPointerToInsertionPoint(PasteStartPositionOffset), CaretPosition);
                GetWhiteboardItemsInRange(pasteRange).Each(CommitItem);
            }
            finally
            {
                _pastingCommandScope.Dispose();
                _pastingCommandScope = null;

                MathFormatAttachedProperties.ClearHandleChangesEnabled(this);
                MathFormatForPaste.Instance.Dispose();
            }
        }
        #endregion


        private readonly IRichTextWithEmbededItemCloneHelper _defaultCloneHelper = new DefaultRichTextWithEmbededItemCloneHelper();

        public IContainerItemManager ContainerItemManager
        {
            get { return WhiteboardItemContainerExtensions.ItemManager; }
        }

        IUIElementArrangeInfoProvider IHasChildArrangeInfoProvider.ChildArrangeInfoProvider
        {
            get { return ContainerItemManager; }
        }

        /// <summary>
        /// Reports -1 while an embedded item is active, since the caret then sits inside the item
        /// rather than in the text.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override int CaretOffset
        {
            get
            {
                if (ActiveItem != null)
                    return -1;
                else
                    return base.CaretOffset;
            }
            // The move is postponed until the control is loaded, because insertion points cannot
            // be resolved before that. An offset past the last insertion point falls back to the
            // current caret, and focus returns to the text with no item active.
            set
            {
                AppServiceRegistry.GetService<IFrameworkElementFacade>().ExecuteOnLoad(this, () =>
                    {
                        TextPointer position = GetPointerToInsertionPoint(value);
                        if (DebugTools.AssertNotNull(position,
                                          value + ", " + InsertionPoints.Count()).Failed)
                            position = CaretPosition;

                        SetCaretPositionAndClearSuggestedX(position);
                        ActiveItem = null;
                        Focus();
                    });
            }
        }

        /// <summary>
        /// Lazily yields each embedded object in the range in document order, substituting the
        /// wrapped item for its wrapper so callers see the items themselves.
        /// </summary>
        public override IEnumerable<object> EnumerateEmbeddedObjectsInRange(TextRange range)
        {
            for (var current = range.Start; current != null && current.CompareTo(range.End) < 0; current = current.GetPositionAtOffset(1, LogicalDirection.Forward))
            {
                if (current.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.EmbeddedElement)
                {
                    var obj = current.GetAdjacentElement(LogicalDirection.Forward);
                    var wrapper = obj as IWhiteboardItemInTextWrapper;
                    if (wrapper != null)
                    {
                        obj = (DependencyObject)wrapper.WrappedItem;
                    }
                    yield return obj;
                }
            }
        }

        public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
        public event Action<ICalculatable> CalculatableRemoved;
        public event Action<ICalculatable> CalculatableMoved;
        public IEnumerable<ICalculatable> CalculatableChildren
        {
            get { return _childManager.CalculatableChildren; }
        }

        #region Embedded Items Collections Changed Handling

        private CalculatableChildHider _childManager;

        /// <summary>
        /// Inserts the item before the first item whose container starts after its own, keeping
        /// WhiteboardItems in document order; an item already in the list is ignored. The focus and
        /// remove-request handlers are attached in both cases.
        /// </summary>
        private void AddItemToList(IWhiteboardItemInText item)
        {
            if (WhiteboardItems.Contains(item))
                return;

            item.OnGotFocusEvent += HandleChildItemGotFocus;
            item.RequestRemove += HandleChildItemRequestRemove;

            InlineUIContainer container = GetContainer(item);
            for (int index = 0; index < WhiteboardItems.Count; index++)
            {
                InlineUIContainer inlineContainer = GetContainer(WhiteboardItems[index] as IWhiteboardItemInText);
                // Assumes every listed item still has a container in the document; GetContainer
                // returns null for one that does not.
                if (container.ElementStart.CompareTo(inlineContainer.ElementStart) < 0)
                {
                    WhiteboardItems.Insert(index, item);
                    return;
                }
            }

            SetItemContextMenuHandling(item);

            WhiteboardItems.Add(item);
        }

        /// <summary>
        /// Clears ActiveItem when the removed item had focus and detaches the handlers
        /// AddItemToList attached.
        /// </summary>
        private void RemoveItemFromList(IWhiteboardItemInText item)
        {
            if (!WhiteboardItems.Contains(item))
                return;

            WhiteboardItems.Remove(item);

            if (item == ActiveItem)
                ActiveItem = null;

            item.OnGotFocusEvent -= HandleChildItemGotFocus;
            item.RequestRemove -= HandleChildItemRequestRemove;
        }

        /// <summary>
        /// Undoable add: undo drops the item from the list, and redo rebinds it to the container
        /// found at the offset recorded now, because by redo time the document holds a restored
        /// container instead of the original one.
        /// </summary>
        private void ExecuteAddItemToListCommand(IWhiteboardItemInText item)
        {
            if (WhiteboardItems.Contains(item))
                return;

            var offset = textType.GetOffsetToPosition(Document, GetContainer(item).ElementStart);
            var isItemActive = ContainerItemManager.IsItemActivated(item);

            DelegateFunction0<bool> doAction = () =>
            {
                AddItemToList(item);
                if (isItemActive)
                    item.Activate(true);

                return true;
            };
            Delegate0 undoAction = () => RemoveItemFromList(item);
            Delegate0 redoAction = () => RestoreTextBoxContent(item, offset, isItemActive, true);
            CommandBuffer.Execute(new UndoableCommand("Add embedded item to list", doAction, undoAction, redoAction)); 
        }

        /// <summary>
        /// Undoable removal; undo rebinds the item to the container found at its last recorded
        /// offset. The indexer throws if UpdateItemOffsetMap never recorded this item.
        /// </summary>
        private void ExecuteRemoveItemFromListCommand(IWhiteboardItemInText item)
        {
            if (!WhiteboardItems.Contains(item))
                return;

            var offset = _itemOffsetMap[item];
            var isItemActive = ContainerItemManager.IsItemActivated(item);

            DelegateFunction0<bool> doAction = () =>
            {
                RemoveItemFromList(item);
                return true;
            };
            Delegate0 undoAction = () => RestoreTextBoxContent(item, offset, isItemActive, false);
            CommandBuffer.Execute(new UndoableCommand("Remove embedded item from list", doAction, undoAction)); 
        }

        /// <summary>
        /// Puts the item back into the InlineUIContainer found at offset, re-lists and commits it,
        /// then either reactivates it or, on redo, returns focus to the text in the background.
        /// Nothing happens when no InlineUIContainer is at that offset.
        /// </summary>
        private void RestoreTextBoxContent(IWhiteboardItemInText item, int offset, bool isItemActive, bool isRedo)
        {
            var container = textType.GetPositionAtOffset(Document, offset).GetAdjacentElement(LogicalDirection.Forward) as InlineUIContainer;
            if (container != null)
            {
                SetItem(container, item);
                AddItemToList(item);
                CommitItem(item);
                if (isItemActive)
                    item.Activate(true);
                else if (isRedo)
                    ContainerItemManager.ExecuteInBackground(() => Focus(), true);
            }
        }

        /// <summary>
        /// Runs at the end of HandleTextChanged, after CreateTextChangedCommand, so the offsets
        /// that a removal command reads are the ones recorded before the change that removed the
        /// item.
        /// </summary>
        private void UpdateItemOffsetMap()
        {
            foreach (var item in WhiteboardItems)
            {
                var itemInText = item as IWhiteboardItemInText;
                if (IsItemRemovedFromDocument(itemInText))
                    _itemOffsetMap.Remove(itemInText);
                else
                    _itemOffsetMap[itemInText] = textType.GetOffsetToPosition(Document, GetContainer(itemInText).ElementStart);
            }
        }

        /// <summary>
        /// An item counts as removed when it no longer has a container or its container belongs to
        /// a different document.
        /// </summary>
        private bool IsItemRemovedFromDocument(IWhiteboardItemInText item)
        {
            var container = GetContainer(item);
            if (container == null || !Document.ContentStart.IsInSameDocument(container.ElementStart))
                return true;

            return false;
        }

        #region Item Active State

        /// <summary>
        /// Focus landing on the text itself means no embedded item is active.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            ActiveItem = null;

            TextPointer selectionStart = null;
            TextPointer selectionEnd = null;
            if (Selection != null && !Selection.IsEmpty)
            {
                selectionStart = Selection.Start;
                selectionEnd = Selection.End;
            }

            // CaretOffset uses FrameworkElementFacade class to make an event subscription to OnLoad event,
            // which is latter called in HandleTextChanged for the very first time
            // All subsequent CaretOffset calls are performed ASAP. StartFrom.Caret find shows 
            // caret position incorrectly if its value is made on base.CaretPosition
            CaretOffset = CaretOffset;

            // Reassigning CaretOffset moves the caret, which would collapse the selection, so the
            // saved selection is put back.
            if (selectionStart != null && selectionEnd != null)
                Selection.Select(selectionStart, selectionEnd);
        }

        /// <summary>
        /// Lets clicks reach embedded items again once the text loses focus, undoing the blocking
        /// HandleSelectionChanged applies to selected items.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            WhiteboardItems.OfType<DependencyObject>().Each(item => ProhibitMouseClickOnItem(item, false));
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Item's context menu is only allowed to open, if entire textbox is active
            // and item is focused
            if (!IsFocused)
                return;

            base.OnContextMenuOpening(e);
        }

        #endregion

        /// <summary>
        /// An item gaining focus becomes the active item, but only if it belongs to this text.
        /// </summary>
        private void HandleChildItemGotFocus(IWhiteboardItem item)
        {
            if (item != ActiveItem && WhiteboardItems.Contains(item))
                ActiveItem = item as IWhiteboardItemInText;
        }

        /// <summary>
        /// Removes the item from the text and returns focus to the text; the direction is not used.
        /// </summary>
        private void HandleChildItemRequestRemove(IWhiteboardItem item, Direction dir)
        {
            RemoveItem(item);
            Activate(true);
        }

        /// <summary>
        /// Mirrors list changes into the calculatable child manager, which raises
        /// CalculatableAdded, Removed and Moved; replace and reset actions are not supported.
        /// </summary>
        private void HandleItemsListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var itemsInAdd = e.NewItems.Cast<IWhiteboardItemInText>();
                    AddItems(itemsInAdd);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var itemsInRemove = e.OldItems.Cast<IWhiteboardItemInText>();
                    RemoveItems(itemsInRemove);
                    break;

                case NotifyCollectionChangedAction.Move:
                    var itemsInMove = e.NewItems.Cast<IWhiteboardItemInText>();
                    MoveItems(itemsInMove);
                    break;

                default:
                    DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
                    break;
            }
        }

        #region CalculatableChildren

        protected virtual void AddItems(IEnumerable<IWhiteboardItemInText> items)
        {
            items.Each(item => _childManager.ChildAdded(item));
        }

        protected virtual void RemoveItems(IEnumerable<IWhiteboardItemInText> items)
        {
            items.Each(item => _childManager.ChildRemoved(item));
        }

        protected virtual void MoveItems(IEnumerable<IWhiteboardItemInText> items)
        {
            items.Each(item => _childManager.ChildMoved(item));
        }

        #endregion

        /// <summary>
        /// With an item active, Enter stays in the item when it can take it; otherwise focus moves
        /// to the text with the caret just after the item, and the key is consumed so no paragraph
        /// break is typed.
        /// </summary>
        private void OnPreviewEnter(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem == null)
                return;

            var item = (IWhiteboardItemInText)ActiveItem;
            if (item.CanReturn())
                return;

            ActiveItem = null;
            Activate(true);
            SetCaretPositionAndClearSuggestedX(GetContainer(item).ElementEnd.GetInsertionPosition(LogicalDirection.Forward));
            e.Handled = true;
        }

        /// <summary>
        /// When the reference line starts right after an embedded element, schedules a check after
        /// the pending caret move: if the caret lands at or beyond that line start it goes to the
        /// insertion position before the element instead.
        /// </summary>
        private void ResetCaretPositionWhenNecessary(TextPointer referenceLineStartPosition)
        {
            if (referenceLineStartPosition.GetPointerContext(LogicalDirection.Backward) != TextPointerContext.EmbeddedElement)
                return;

            TextPointer leftOfElement = referenceLineStartPosition.GetNextInsertionPosition(LogicalDirection.Backward);

            ContainerItemManager.ExecuteInBackground(() =>
                {
                    if (CaretPosition.CompareTo(referenceLineStartPosition) >= 0)
                        CaretPosition = leftOfElement;
                }, true);
        }

        /// <summary>
        /// With an item active, Up stays in the item while it can move up; otherwise the caret goes
        /// before the item and Up is run on the text. On the first line, which has no previous
        /// line, or when the caret leaves the region, nothing else is done.
        /// </summary>
        private void OnPreviewMoveUpByLine(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem != null)
            {
                var item = ActiveItem as IWhiteboardItemInText;
                if (!item.CanNavigate(Direction.Up))
                {
                    e.Handled = true;
                    ActiveItem = null;
                    Activate(true);
                    SetCaretPositionAndClearSuggestedX(GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward));
                    EditingCommands.MoveUpByLine.Execute(null, this);
                }
                return;
            }

            if (CaretShouldLeaveTextRegionInDirection(CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Up))
                return;

            if (GetLineStartPosition(CaretPosition, -1) == null)
                return;

            var lineStartPosition = GetLineStartPosition(CaretPosition, 0);
            ResetCaretPositionWhenNecessary(lineStartPosition);
        }

        /// <summary>
        /// With no active item, the start two lines below the current one, if there is one, is used
        /// as the reference for ResetCaretPositionWhenNecessary; GetLineStartPosition returns null
        /// near the end of the document and then nothing is adjusted.
        /// </summary>
        private void OnPreviewMoveDownByLine(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem != null)
            {
                var item = ActiveItem as IWhiteboardItemInText;
                if (!item.CanNavigate(Direction.Down))
                {
                    ActiveItem = null;
                    Activate(true);
                    SetCaretPositionAndClearSuggestedX(GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward));
                    EditingCommands.MoveDownByLine.Execute(null, this);
                }
                return;
            }

            if (CaretShouldLeaveTextRegionInDirection(CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Down))
                return;

            var lineStartPosition = GetLineStartPosition(CaretPosition, 2);
            if (lineStartPosition == null)
                return;

            ResetCaretPositionWhenNecessary(lineStartPosition);
        }

        /// <summary>
        /// Leaving an active item with Left puts the caret just before it. Without an active item,
        /// if an embedded item lies between the caret and the previous insertion position, the
        /// caret enters that item from the right instead of skipping it.
        /// </summary>
        private void OnPreviewMoveLeftByCharacter(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem != null)
            {
                var item = ActiveItem as IWhiteboardItemInText;
                if (!item.CanNavigate(Direction.Left))
                {
                    ActiveItem = null;
                    Activate(true);
                    SetCaretPositionAndClearSuggestedX(GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward));
                }
                return;
            }

            var start = CaretPosition;
            var end = CaretPosition.GetNextInsertionPosition(LogicalDirection.Backward);
            if (end != null)
            {
                // Steps back one symbol at a time until the previous insertion position, checking
                // each step for an embedded element behind it.
                for (; start.CompareTo(end) > 0; start = start.GetPositionAtOffset(-1))
                {
                    if (start.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.EmbeddedElement)
                    {
                        // With an embedded element behind the position, the position is inside its
                        // container, so Parent is that container.
                        var container = start.Parent as InlineUIContainer;
                        if (container != null)
                        {
                            var item = GetItem(container);
                            if (item != null)
                            {
                                item.NavigateIntoItem(Direction.Left);
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
            }

            CaretShouldLeaveTextRegionInDirection(CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Left);
        }

        /// <summary>
        /// Leaving an active item with Right puts the caret just after it. Without an active item,
        /// an embedded item between the caret and the next insertion position is entered from the
        /// left.
        /// </summary>
        private void OnPreviewMoveRightByCharacter(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem != null)
            {
                var item = ActiveItem as IWhiteboardItemInText;
                if (!item.CanNavigate(Direction.Right))
                {
                    ActiveItem = null;
                    Activate(true);
                    SetCaretPositionAndClearSuggestedX(GetContainer(item).ElementEnd.GetInsertionPosition(LogicalDirection.Forward));
                }
                return;
            }

            var start = CaretPosition;
            var end = CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward);
            if (end != null)
            {
                for (; start.CompareTo(end) < 0; start = start.GetPositionAtOffset(1))
                {
                    if (start.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.EmbeddedElement)
                    {
                        var container = start.Parent as InlineUIContainer;
                        if (container != null)
                        {
                            var item = GetItem(container);
                            if (item != null)
                            {
                                item.NavigateIntoItem(Direction.Right);
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
            }

            CaretShouldLeaveTextRegionInDirection(CaretLeavesTextRegionEventArgs.TextAreaLeavingDirection.Right);
        }

        /// <summary>
        /// After the base handling: checks for auto-linking, records an undoable command for user
        /// edits (not for undo, redo or clear), cleans paste state, refreshes item offsets and,
        /// when the last block was deleted while a list style was current, starts the list again.
        /// </summary>
        protected override void HandleTextChanged(object sender, TextChangedEventArgs args)
        {
            base.HandleTextChanged(sender, args);

            if (args.Changes.Count == 0)
                return;

            // Runs before the command and offset updates because it only schedules its edit and
            // relies on the key data recorded for this change.
            TryPostChangeHyperlinkInsertion(args.Changes);

            if (!EnvironmentScope.IsCurrentlyInsideUndoOrRedo
                && args.UndoAction != UndoAction.Undo
                && args.UndoAction != UndoAction.Redo
                && args.UndoAction != UndoAction.Clear)
            {
                CreateTextChangedCommand(args);
            }

            // We need to allow to paste popup items in document state we are pasting into, before clean-up to happen, so while pasting, preserve the state, and remove it in PostPasting() mehtod call
            // Unless we are rich text widget hosted in Paragraph - in such case, we clean-up
            MathFormatForPaste.Instance.CleanUpOnPagedDocumentTextChanged(Document);
            MathFormatForPaste.Instance.CleanUpOnOtherHostTextChanged(CurrentEquationMathFormat);

            UpdateItemOffsetMap();
            var currentTextFormat = CurrentTextFormat ?? _textFormatInitialization;

            if (currentTextFormat != null && 
                currentTextFormat.MarkerStyle == TextMarkerStyle.Decimal &&
                Document.Blocks.Count == 0)
            {
                // If we remove the latest paragraph and we don't have other, we start it again to maintain the list
                RecursiveControlCommands.ToggleDecimalMarkerStyleList.Execute(null, this);
            }
            else if (currentTextFormat != null &&
                     currentTextFormat.MarkerStyle == TextMarkerStyle.Disc &&
                     Document.Blocks.Count == 0)
            {
                // If we remove the latest paragraph and we don't have other, we start it again to maintain the list
                EditingCommands.ToggleBullets.Execute(null, this);
            }
        }

        /// <summary>
        /// Builds one compound command for a text edit: removes from the list items whose
        /// containers were deleted, records the base text change, then adds to the list items whose
        /// containers were just inserted. The compound runs now, so the returned command's do step
        /// does nothing and only undo and redo replay it.
        /// </summary>
        protected override IUndoableCommand CreateTextChangedCommand(TextChangedEventArgs args)
        {
            var command = new CompoundCommand { Name = "text w/ embedded items changed" };
            using (new CommandScope(command))
            {
                // Removed items are handled first so their removal commands use offsets from
                // before this change.
                if (args.Changes.Any(textChange => textChange.RemovedLength > 0))
                {
                    WhiteboardItems.Cast<IWhiteboardItemInText>()
                        .ToArray()
                        .Where(IsItemRemovedFromDocument)
                        .Each(ExecuteRemoveItemFromListCommand);
                }

                CommandBuffer.Execute(base.CreateTextChangedCommand(args));
                foreach (TextChange textChange in args.Changes)
                {
                    if (textChange.AddedLength > 0)
                    {
                        TextPointer position = textType.GetPositionAtOffset(Document, textChange.Offset);
                        // Walks forward by context positions from the change start, at most
                        // AddedLength steps, registering every wrapped item found in an inserted
                        // InlineUIContainer.
                        for (int i = 0; i < textChange.AddedLength; i++)
                        {
                            if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.EmbeddedElement)
                            {
                                var container = position.GetAdjacentElement(LogicalDirection.Backward) as InlineUIContainer;
                                if (container != null)
                                {
                                    var item = GetItem(container);
                                    if (item != null)
                                        ExecuteAddItemToListCommand(item);
                                }
                            }

                            position = position.GetNextContextPosition(LogicalDirection.Forward);
                            if (position == null)
                                break;
                        }
                    }
                }
            }

            //encapuslate the control's undo/redo logic in a command

            DelegateFunction0<bool> doAction = () => true;
            Delegate0 undoAction = command.Undo;
            Delegate0 redoAction = command.Redo;

            return new UndoableCommand(command.Name, doAction, undoAction, redoAction);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WhiteboardItemsCollection WhiteboardItems 
        { get { return _whiteboardItems; } }

        public static class PropertyNames
        {
            public const string ActiveItem = "ActiveItem";
        }

        private IWhiteboardItem _activeItem;
        /// <summary>
        /// Setting deactivates and commits the previous item, activates the new one along with the
        /// text, and refreshes formats and the hide button. Only a listed child or null may be
        /// assigned, and assigning the current value does nothing.
        /// </summary>
        public IWhiteboardItem ActiveItem
        {
            get { return _activeItem; }
            set
            {
                if (_activeItem == value)
                    return;

                if (value != null && !WhiteboardItems.Contains(value))
                    throw new ArgumentException("Only a child can be set as an ActiveItem");

                if (_activeItem != null) 
                    DeactivateActiveItem();

                _activeItem = value;
                
                if (_activeItem != null)
                {
                    // The saved item is dropped so Activate(true) below does not bring back an
                    // older one.
                    ClearSavedState();

                    ActivateActiveItem();
                    Activate(true);
                }

                UpdateCurrentFormats();
                UpdateHideFromCalculationButton();

                FirePropertyChanged(new PropertyChangedEventArgs("ActiveItem"));
            }
        }

        #endregion

        /// <summary>
        /// Items may be inserted only when no item is active and the selection is not strictly
        /// inside a hyperlink.
        /// </summary>
        public bool CanAddItems
        {
            get { return ActiveItem == null && !SelectionFullyInsideHyperlink; }
        }

        public void AddItem(IWhiteboardItem item)
        {
            AddEmbeddedItem(item as IWhiteboardItemInText, true);
        }

        public void RemoveItem(IWhiteboardItem item)
        {
            RemoveEmbeddedItem(item as IWhiteboardItemInText);
        }

        public bool IsTabNavigatable
        {
            get { return WhiteboardItems.Any(item => ContainerItemManager.GetIsTabNavigatable(item)); }
        }

        /// <summary>
        /// Enters the first tab-navigable item for Next and the last for Previous; First and Last
        /// throw when none is tab-navigable, so callers check IsTabNavigatable first.
        /// </summary>
        public void TabInto(FocusNavigationDirection dir)
        {
            ContainerItemManager.TabInto(
                dir == FocusNavigationDirection.Next ? WhiteboardItems.First(item => ContainerItemManager.IsTabNavigatable(item)) : WhiteboardItems.Last( item => ContainerItemManager.IsTabNavigatable( item ) ),
                dir);
        }

        #region Saving ItemLess State

        /// <summary>
        /// The item that was active when the text was deactivated; Activate(true) makes it active
        /// again if it is still a child.
        /// </summary>
        private IWhiteboardItem _savedActiveItem;

        private void SaveState()
        {
            _savedActiveItem = ActiveItem;
        }

        private void ClearSavedState()
        {
            _savedActiveItem = null;
        }

        private void RestoreSavedState()
        {
            if (_savedActiveItem != null && WhiteboardItems.Contains(_savedActiveItem))
                ActiveItem = _savedActiveItem;
        }

        private void ClearState()
        {
            ActiveItem = null;
        }

        #endregion



        #region Embedded Equation Methods

        /// <summary>
        /// Add embedded item
        /// </summary>
        public void AddEmbeddedItem(IWhiteboardItemInText item, bool activate)
        {
            // Inserts the item at the caret as one undoable step, replacing any selected text;
            // activating first lets the item take focus once it is in place.
            using (new CommandScope("Add embedded item"))
            {
                if (activate)
                    ContainerItemManager.ActivateItem(item);
                using (DeclareChangeBlock())
                {
                    if (!Selection.IsEmpty)
                        Selection.Text = "";

                    AddEmbeddedItem(item, null); 
                }
            }
        }

        /// <summary>
        /// Tags the item as a plot for IO, inserts it through the current clone helper at the given
        /// pointer or the caret, gives it this text's bookmarks manager unless it has one, and
        /// moves the caret after it.
        /// </summary>
        public void AddEmbeddedItem(IWhiteboardItemInText item, TextPointer textPointer = null)
        {
            if (item is FrameworkElement)
                IOTag.SetIOTag((FrameworkElement)item, IOTagType.Plot);

            InlineUIContainer container = _richTextWithEmbededItemCloneHelper.Insert( item, textPointer ?? CaretPosition);

            if(item.BookmarksManager == null)
                item.BookmarksManager = BookmarksManager;

            SetCaretPositionAndClearSuggestedX(container.ElementEnd.GetInsertionPosition(LogicalDirection.Forward));
        }

        public void AddEmbeddedItem(IWhiteboardItemInText equation, int textCaretPosition)
        {
            AddEmbeddedItem(equation, textType.GetPositionAtOffset(Document, textCaretPosition));
        }

        /// <summary>
        /// Moves the caret past the item, detaches its bookmarks manager and removes its container
        /// from the paragraph; the text-changed handling then drops the item from the list.
        /// </summary>
        public void RemoveEmbeddedItem(IWhiteboardItemInText item)
        {
            var container = GetContainer(item);

            SetCaretPositionAndClearSuggestedX(container.ElementEnd.GetInsertionPosition(LogicalDirection.Forward));

            if (item.BookmarksManager != null)
                item.BookmarksManager = null;

            container.ElementStart.Paragraph.Inlines.Remove(container);
        }

        /// <summary>
        /// Offset of the item's container from the document start, as used by
        /// ReplacePlaceholderWithEmbeddedItem and the clone loop.
        /// </summary>
        public int GetEmbeddedItemSymbolOffset(IWhiteboardItemInText item)
        {
            return textType.GetOffsetToPosition(Document, GetContainer(item).ElementStart);
        }

        public void PasteItem(IWhiteboardItemInText item)
        {
            if (DebugTools.DevAssert(CanAddItems).Failed)
                return;

            AddEmbeddedItem(item, false);
            CommitItem(item);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (!CanDrop(e))
                e.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Reads the embedded-items flags written at copy time; data without them counts as
        /// containing no items.
        /// </summary>
        private static bool DataObjectContainsAnyEmbeddedItems(IDataObject dataObject, RichTextEmbeddedItemsInfo filter = RichTextEmbeddedItemsInfo.ContainsSupportedWhiteboardItem | RichTextEmbeddedItemsInfo.ContainsDifferentInlineElement)
        {
            RichTextEmbeddedItemsInfo? result = dataObject.GetTextWithEmbeddedItemsInfo();
            if (result != null)
                return (result.Value & filter) != 0;

            return false;
        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            if (DebugTools.DevAssert(CanDrop(e)).Failed)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            base.OnPreviewDrop(e);
        }

        /// <summary>
        /// Data with embedded items may not be dropped inside a hyperlink; other data may be
        /// dropped anywhere.
        /// </summary>
        private bool CanDrop(DragEventArgs args)
        {
            var position = GetPositionFromPoint(args.GetPosition(this), false);
            return !DataObjectContainsAnyEmbeddedItems(args.Data) ||
                (GetHyperlinkFromTextPointer(position) == null);
        }

        #region Equation Commands

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UNITTEST_ExecuteAddItemToListCommand(IWhiteboardItemInText item)
        {
            ExecuteAddItemToListCommand(item);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UNITTEST_ExecuteRemoveItemFromListCommand(IWhiteboardItemInText item)
        {
            ExecuteRemoveItemFromListCommand(item);
        }

        #endregion

        /// <summary>
        /// Replaces the single-space Run that serialization left where an item was with the item.
        /// The run may sit inside nested spans, hence the recursive removal; if no such run is
        /// found the item is inserted without removing anything.
        /// </summary>
        public void ReplacePlaceholderWithEmbeddedItem(IWhiteboardItemInText item, int symbolOffset)
        {
            var position = textType.GetPositionAtOffset(Document, symbolOffset);
            if (position != null)
            {
                var run = position.GetAdjacentElement(LogicalDirection.Forward) as Run;
                if (run != null && run.Text == " ")
                {
                    var paragraph = position.Paragraph;
                    if (DebugTools.AssertNotNull(paragraph).Passed)
                        DebugTools.DevAssert(
                            RemoveInlineRecursively(paragraph.Inlines, run),
                            "Failed to remove object placeholder, see if RemoveInlineRecursively needs to be updated");
                }
                else
                {
                    DebugTools.FailAssertion(
                            "Expected object placeholder (empty run) was not found, and therefore the object was inserted w/o replacing anything.");
                }

                AddEmbeddedItem(item, position);
            }
        }

        /// <summary>
        /// Returns true as soon as the inline is removed from this collection or from any span
        /// nested within it.
        /// </summary>
        private static bool RemoveInlineRecursively(InlineCollection inlines, Inline inlineToRemove)
        {
            return inlines.Remove(inlineToRemove) || inlines.OfType<Span>().Any(span => RemoveInlineRecursively(span.Inlines, inlineToRemove));
        }


        [Conditional("DEBUG")]
        private void LogDocumentContents(String suffix = null)
        {
        }

        /// <summary>
        /// Collects every embedded object in the whole document in order, unwrapping wrappers to
        /// their items; unlike EnumerateEmbeddedObjectsInRange the list is built eagerly.
        /// </summary>
        public IEnumerable<object> EmbeddedObjects
        {
            get
            {
                IList<object> embeddedObjects = new List<object>();

                for (TextPointer current = Document.ContentStart; current != null; current = current.GetPositionAtOffset(1, LogicalDirection.Forward))
                {
                    if (current.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.EmbeddedElement)
                    {
                        var obj = current.GetAdjacentElement(LogicalDirection.Forward);
                        var wrapper = obj as IWhiteboardItemInTextWrapper;
                        if (wrapper != null)
                        {
                            obj = (DependencyObject)wrapper.WrappedItem;
                        }
                        embeddedObjects.Add(obj);
                    }
                }
                return embeddedObjects;
            }
        }

        /// <summary>
        /// Returns the offset of embedded objects starting from ContentStart.
        /// </summary>
        public int GetEmbeddedObjectCaretOffset(object embeddedObject)
        {
            TextElement containerAsTextElement = null;

            // Items are located through their wrapper's container; any other element through its
            // logical parent. Returns -1 when neither gives a container.
            var embeddedItem = embeddedObject as IWhiteboardItemInText;
            var embeddedObjectAsDependencyObject = embeddedObject as DependencyObject;

            if (embeddedItem != null)
                containerAsTextElement = GetContainer(embeddedItem);
            else if (embeddedObjectAsDependencyObject != null)
                containerAsTextElement = LogicalTreeHelper.GetParent(embeddedObjectAsDependencyObject) as TextElement;

            if (containerAsTextElement == null)
                return -1;

            var position = containerAsTextElement.ElementStart;
            return GetInsertionPointAtPointer(position);
        }
        #endregion


        #region BookmarkTag

        /// <summary>
        /// Tag commands apply to the active item only, and mark the routed event handled only when
        /// there is one, so an enclosing control can handle the command otherwise.
        /// </summary>
        private void CanBookmarkTag(object sender, CanExecuteRoutedEventArgs e)
        {
            var canExecute = ActiveItem != null;
            e.CanExecute = canExecute;
            e.Handled = canExecute;
        }


        private void HandleBookmarkTag(object sender, ExecutedRoutedEventArgs e)
        {
            if (DebugTools.AssertNotNull(ActiveItem).Failed)
                return;

            // The dialog edits a copy; the manager receives both old and new tag so the change can
            // be undone.
            var tag = BookmarkTag.GetBookmarkTag(ActiveItem as DependencyObject);
            var bookmarkTagViewModel = new BookmarkTagViewModel(tag);


            if (DebugTools.AssertNotNull(BookmarksManager).Passed && BookmarkTagDialog.ShowBookmarkTagsDialog(bookmarkTagViewModel, Application.Current.MainWindow))
                BookmarksManager.SetBookmarkTagCommand(ActiveItem, tag, bookmarkTagViewModel.Tag);

        }


        private void CanRemoveBookmarkTag(object sender, CanExecuteRoutedEventArgs e)
        {
            var canExecute = ActiveItem != null;
            e.CanExecute = canExecute && BookmarkTag.HasBookmarkTag(ActiveItem as DependencyObject);
            e.Handled = canExecute;
        }

        private void HandleRemoveBookmarkTag(object sender, ExecutedRoutedEventArgs e)
        {
            if(DebugTools.AssertNotNull(ActiveItem).Failed || DebugTools.AssertNotNull(BookmarksManager).Failed)
                return;

            var tag = BookmarkTag.GetBookmarkTag(ActiveItem as DependencyObject);

            BookmarksManager.RemoveBookmarkTagCommand(ActiveItem, tag);
        }

        #endregion


        #region Calculatable

        /// <summary>
        /// Only items that are calculatable are committed; others are ignored.
        /// </summary>
        public void CommitItem(IWhiteboardItem item)
        {
            var calculatable = item as ICalculatable;
            if (calculatable != null)
                calculatable.Commit();
        }
        #endregion

        #region Activating

        /// <summary>
        /// An activated item handles no context menus itself; an inactive item takes the setting
        /// this text has.
        /// </summary>
        private void SetItemContextMenuHandling(IWhiteboardItem item)
        {
            if (ContainerItemManager.IsItemActivated(item))
                ContainerItemManager.ClearItemHandlesContextMenus(item);
            else
                ContainerItemManager.SetItemHandlesContextMenus(item, ContainerItemManager.GetItemHandlesContextMenus(this));
        }

        public void ActivateActiveItem()
        {
            if (ActiveItem == null)
                return;

            ActiveItem.Activate(true);
            ContainerItemManager.ActivateItem(ActiveItem);
            SetItemContextMenuHandling(ActiveItem);
        }

        /// <summary>
        /// Commit the active item.
        /// 
        /// We don't clear ActiveItem here because this method is presently also called from the editors of the RichText
        /// when hyperlinks are inserted or a text is dropped. If we clear the active item, the activated/deactivated 
        /// mechanism wont work any more properly.
        /// </summary>
        protected virtual void DeactivateActiveItem()
        {
            if (ActiveItem == null)
                return;

            ActiveItem.Activate(false);
            ContainerItemManager.DeactivateItem(ActiveItem);
            var calculatable = ActiveItem as ICalculatable;
            if (calculatable != null)
            {
                var calculatableInfo = calculatable as ICalculatableInfo;
                if (calculatableInfo == null || !calculatableInfo.IsCommitted)
                    calculatable.Commit();
            }
            SetItemContextMenuHandling(ActiveItem);
        }

        /// <summary>
        /// Activating restores an item saved by deactivation, or otherwise gives the text focus
        /// once loaded, then updates the hide button and raises got-focus. Deactivating saves the
        /// active item and clears it.
        /// </summary>
        public override void Activate(bool isActive)
        {
            if (isActive)
            {
                RestoreSavedState();
                ClearSavedState();

                if (ActiveItem != null)
                {
                    ActiveItem.Activate(true);
                }
                else
                {
                    ContainerItemManager.ExecuteOnLoad(this, () => Focus());
                }

                UpdateHideFromCalculationButton();
                FireGotFocusEvent();
            }
            else
            {
                SaveState();
                ClearState();
            }
        }
        #endregion

        public IRegionFactory RegionFactory { get; set; }

        #region StyleChanged
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITextStyleChangedHandler TextStyleChangedHandler
        {
            get { return _textStyleChangedHandler; }
            // Subscribes to the new handler's StyleChanged; an earlier handler is not
            // unsubscribed.
            set
            {
                _textStyleChangedHandler = value;
                if (_textStyleChangedHandler != null)
                    _textStyleChangedHandler.StyleChanged += OnStyleChanged;
            }

        }

        protected override void OnStyleChanged(ICollection<TextStyleData> TextStyles)
        {
            base.OnStyleChanged(TextStyles);
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Adds the embedded regions, produced by the serialization strategy, to the text data the
        /// base class builds.
        /// </summary>
        protected override textType DoGetRegionPersistentDataInternal(IS11NProvider s11NProvider)
        {
            textType data = base.DoGetRegionPersistentDataInternal(s11NProvider);
            data.Regions = _serializationStrategy.GetRegions(s11NProvider);
            return data;
        }

        /// <summary>
        /// Restores the text through the base class, then rebuilds its embedded regions; returns
        /// the regions that failed to load, or null when there were none to load.
        /// </summary>
        public override IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            IList<IRegionPersistentData> failedRegions = null;
            base.SetRegionPersistentData(d11NProvider, data);
            var deserializationTextType = (textType)data;

            if (deserializationTextType.Regions != null && deserializationTextType.Regions.Any())
            {
                failedRegions = _deserializationStrategy.SetRegions(deserializationTextType.Regions, d11NProvider);

                // Calling Activate() from Invalidate() in the RegionFactory is too early -> no preamble. But in CalculateEngineCompleted
                // the registered regions are not in the _registeredRegions list yet. Also, the registration does not send out messages.
                CaretPosition = Document.ContentStart;
            }
            return failedRegions;
        }

        #endregion

        #region IRegionFactoryOwner Implementation

        #region Calculatable Children

        protected virtual void FireCalculatableAdded(ICalculatable calc)
        {
            if (CalculatableAdded != null)
                CalculatableAdded(this, calc);
        }

        protected virtual void FireCalculatableRemoved(ICalculatable calc)
        {
            if (CalculatableRemoved != null)
                CalculatableRemoved(calc);
        }

        protected virtual void FireCalculatableMoved(ICalculatable calc)
        {
            if (CalculatableMoved != null)
                CalculatableMoved(calc);
        }

        /// <summary>
        /// The hider receives the items list and the three fire methods, so it can raise
        /// CalculatableAdded, Removed and Moved for this container.
        /// </summary>
        protected CalculatableChildHider InitializeChildManager()
        {
            return new CalculatableChildHider(WhiteboardItems, FireCalculatableAdded, FireCalculatableRemoved, FireCalculatableMoved, true);
        }

        #endregion

        #endregion

        /// <summary>
        /// Walks item to its wrapper to the wrapper's InlineUIContainer; returns null if the item
        /// is not wrapped or the wrapper is not in an InlineUIContainer.
        /// </summary>
        private InlineUIContainer GetContainer( IWhiteboardItemInText item )
        {
            IWhiteboardItemInTextWrapper itemWrapper = ContainerItemManager.GetParent( item ) as IWhiteboardItemInTextWrapper;
            if (itemWrapper != null)
                return ContainerItemManager.GetParent(itemWrapper) as InlineUIContainer;
            return null;
        }

        private IWhiteboardItemInText GetItem(InlineUIContainer container)
        {
            IWhiteboardItemInTextWrapper containerChild = container.Child as IWhiteboardItemInTextWrapper;
            if (containerChild != null)
                return containerChild.WrappedItem;
            return null;
        }

        /// <summary>
        /// Detaches the item from its current wrapper, then places it in the container's wrapper,
        /// so it never sits in two wrappers at once.
        /// </summary>
        private void SetItem(InlineUIContainer container, IWhiteboardItemInText item)
        {
            IWhiteboardItemInTextWrapper itemWrapper = ContainerItemManager.GetParent(item) as IWhiteboardItemInTextWrapper;

            if (itemWrapper != null)
                itemWrapper.WrappedItem = null;

            IWhiteboardItemInTextWrapper containerChild = container.Child as IWhiteboardItemInTextWrapper;
            if (containerChild != null)
                containerChild.WrappedItem = item;
        }

        protected static TextPointer GetLineStartPosition( TextPointer current, int position )
        {
            return current.GetLineStartPosition(position);
        }

        protected static TextPointer GetFirstLine(FlowDocument doc)
        {
            return GetLineStartPosition(doc.ContentStart, 0);
        }

        protected static TextPointer GetLastLine(FlowDocument doc)
        {
            return GetLineStartPosition(doc.ContentEnd, 0);
        }

        [ContractAnnotation("null => null")]
        protected static TextPointer GetNextLine( TextPointer line )
        {
            return line != null ? GetLineStartPosition(line, 1) : null;
        }

        /// <summary>
        /// Lazily yields the start of each layout line from the first; GetLineStartPosition returns
        /// null past the last line, which ends the loop.
        /// </summary>
        public IEnumerable<TextPointer> Lines
        {
            get
            {
                TextPointer line = GetFirstLine(Document);

                while( line != null )
                {
                    yield return line;
                    line = GetNextLine(line);
                }
            }
        }

        public virtual object Clone()
        {
            return CloneRichText(null);
        }

        public IRichTextWithEmbeddedItem CloneRichText(IEngineeringDocument engineeringDocument)
        {
            var clone = new RichTextWithEmbeddedItem();
            clone.CloneContent(this, engineeringDocument);
            return clone;
        }

        /// <summary>
        /// Copies the text and then replaces each placeholder with a clone of the matching item.
        /// Items run from last to first so inserting at a later offset never shifts the earlier
        /// offsets still to be used. An engineering document switches cloning to the
        /// image-producing helper.
        /// </summary>
        protected void CloneContent(RichTextWithEmbeddedItem original, IEngineeringDocument engDoc, bool export = false)
        {
            if (engDoc != null)
                _richTextWithEmbededItemCloneHelper = new ItemToImagesRichTextWithEmbededItemCloneHelper(engDoc);

            using (new CommandScope(new CompoundCommand()))
            {
                CloneContent(original);
                foreach (IWhiteboardItem item in original.WhiteboardItems.Reverse())
                {
                    var itemInText = item as IWhiteboardItemInText;
                    if (DebugTools.AssertNotNull(itemInText).Failed)
                        return;

                    int offset = original.GetEmbeddedItemSymbolOffset(itemInText);

                    Rect? visualPresentationSize = null;
                    // Items showing a resize indicator keep their rendered size in the clone.
                    if (DebugTools.DevAssert(itemInText is FrameworkElement).Passed && WhiteboardDependencyProperties.GetShowResizeIndicator((FrameworkElement)itemInText))
                        visualPresentationSize = new Rect(ContainerItemManager.GetRenderSize(itemInText));

                    using (var popup = _richTextWithEmbededItemCloneHelper.CreatePopup())
                    {
                        var itemInTextClone = _richTextWithEmbededItemCloneHelper.Clone(itemInText, visualPresentationSize, popup);
                        ReplacePlaceholderWithEmbeddedItem(itemInTextClone, offset);
                    }
                }
            }
            _richTextWithEmbededItemCloneHelper = _defaultCloneHelper;
        }

        #region HideFromCalculationProperty

        public bool CanHideFromCalculationContext
        {
            // Offered whenever at least one embedded item can be hidden from calculation.
            get { return !WhiteboardItems.OfType<ICalculationHideableChild>().IsNullOrEmpty(); }
        }

        public bool HideFromCalculationContext
        {
            get
            {
                // True when no hideable item is still visible, which includes having no hideable
                // items at all.
                return !WhiteboardItems.OfType<ICalculationHideableChild>()
                                  .Any(hideable => !hideable.HideFromCalculationContext);
            }
            set
            {
                // A deferred query: it is evaluated again inside doAction, before any change is
                // applied, and an empty result means nothing is recorded.
                var hideableChangeList = WhiteboardItems.OfType<ICalculationHideableChild>()
                                                    .Where(hideable => hideable.HideFromCalculationContext != value);
                if (!hideableChangeList.Any())
                    return;

                var nestedCommand = new CompoundCommand();
                DelegateFunction0<bool> doAction = () =>
                {
                    using (new CommandScope(nestedCommand))
                    {
                        hideableChangeList.Each(hideable =>
                                                    {
                                                        hideable.HideFromCalculationContext = value;
                                                    });
                    }
                    FirePropertyChanged(new PropertyChangedEventArgs("HideFromCalculationContext"));
                    return true;
                };
                Delegate0 undoAction = () =>
                {
                    nestedCommand.Undo();
                    FirePropertyChanged(new PropertyChangedEventArgs("HideFromCalculationContext"));
                };
                Delegate0 redoAction = () =>
                {
                    nestedCommand.Redo();
                    FirePropertyChanged(new PropertyChangedEventArgs("HideFromCalculationContext"));
                };
                CommandBuffer.Execute(
                    new UndoableCommand("Change HideFromCalculationContext on RichText with embedded items", 
                    doAction, undoAction, redoAction));
            }
        }

        /// <summary>
        /// Acts on the selected items when the selection holds only embedded items, otherwise on
        /// all items. If any of them is visible, all visible ones are hidden; otherwise all are
        /// shown again, so repeated toggles alternate.
        /// </summary>
        private void ToggleHideFromCalculationContext()
        {
            var actionItems = !SelectionContainsEmbeddedItemsOnly ? WhiteboardItems : SelectedWhiteboardItems;
            var hideableListToHide = actionItems.OfType<ICalculationHideableChild>()
                                                .Where(hideable => !hideable.HideFromCalculationContext);
            using (new CommandScope("Changing HideFromCalculationContext"))
            {
                if (hideableListToHide.Any())
                    hideableListToHide.Each(hideable => hideable.HideFromCalculationContext = true);
                else
                    actionItems.OfType<ICalculationHideableChild>()
                               .Each(hideable => hideable.HideFromCalculationContext = false);
            }

            UpdateHideFromCalculationButton();
        }

        private void OnToggleHideFromCalculationContext(object sender, ExecutedRoutedEventArgs e)
        {
            ToggleHideFromCalculationContext();
        }

        private void CanToggleHideFromCalculationContext(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = HideFromCalculationButtonEnabled;
        }

        private bool _hideFromCalculationButtonEnabled;
        public bool HideFromCalculationButtonEnabled
        {
            get { return _hideFromCalculationButtonEnabled; }
            set
            {
                _hideFromCalculationButtonEnabled = value;
                FirePropertyChanged(new PropertyChangedEventArgs("HideFromCalculationButtonEnabled"));
            }
        }

        private bool _hideFromCalculationButtonChecked;
        public bool HideFromCalculationButtonChecked
        {
            get { return _hideFromCalculationButtonChecked; }
            set
            {
                _hideFromCalculationButtonChecked = value;
                FirePropertyChanged(new PropertyChangedEventArgs("HideFromCalculationButtonChecked"));
            }
        }

        /// <summary>
        /// Looks at the active item, else the selected items when the selection holds only items,
        /// else all items. The button is enabled when any is hideable and checked only when every
        /// one is hidden.
        /// </summary>
        private void UpdateHideFromCalculationButton()
        {
            var hideableListToCheck = new List<ICalculationHideableChild>();
            if (ActiveItem != null)
            {
                var activeItemAsHideable = ActiveItem as ICalculationHideableChild;
                if (activeItemAsHideable != null)
                    hideableListToCheck.Add(activeItemAsHideable);
            }
            else if(SelectionContainsEmbeddedItemsOnly)
            {
                hideableListToCheck.AddRange(SelectedWhiteboardItems.OfType<ICalculationHideableChild>());
            }
            else
            {
                hideableListToCheck.AddRange(WhiteboardItems.OfType<ICalculationHideableChild>());
            }

            var buttonEnabled = hideableListToCheck.Any();
            var buttonChecked = true;

            if(!buttonEnabled ||
                hideableListToCheck.Any(item => !item.HideFromCalculationContext))
            {
                buttonChecked = false;
            }

            HideFromCalculationButtonEnabled = buttonEnabled;
            HideFromCalculationButtonChecked = buttonChecked;
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// True when any calculatable child that owns errors contains this error.
        /// </summary>
        public bool ContainsError(EngineError error)
        {
            foreach (var child in CalculatableChildren)
            {
                var calculationErrorOwner = child as ICalculationErrorOwner;
                if (calculationErrorOwner == null)
                    continue;

                if (calculationErrorOwner.ContainsError(error))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the error on the first child that contains it and stops there.
        /// </summary>
        public void ShowError(EngineError error)
        {
            foreach (var child in CalculatableChildren)
            {
                var calculationErrorOwner = child as ICalculationErrorOwner;
                if (calculationErrorOwner == null)
                    continue;

                if (!calculationErrorOwner.ContainsError(error))
                    continue;

                calculationErrorOwner.ShowError(error);
                break;
            }
        }

        public EngineError CurrentError
        {
            get
            {
                var errorOwner = ActiveItem as ICalculationErrorOwner;
                if (errorOwner != null)
                    return errorOwner.CurrentError;
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Searches forward or backward from the caret, the active item or the document edge,
        /// visiting embedded items in document order. The plain text between items is searched only
        /// with WrapAround. A match inside an item makes that item active.
        /// </summary>
        public override bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            bool wrapAround = (options & FindOptions.WrapAround) == FindOptions.WrapAround;

            if (!wrapAround && WhiteboardItems.Count == 0)
                return false;

            TextPointer searchStart = (direction == LogicalDirection.Forward) ? Document.ContentStart : Document.ContentEnd;

            if (startFromCaret)
            {
                if (ActiveItem == null)
                {
                    searchStart = CaretPosition;
                }
                else
                {
                    var item = (IWhiteboardItemInText)ActiveItem;
                    // The active item is searched from its own caret first; the search then
                    // continues past the item in the search direction.
                    if (FindInEmbeddedItem(item, text, startFromCaret, direction, options, subscriptPositions))
                        return true;

                    if (direction == LogicalDirection.Forward)
                        searchStart = GetContainer(item).ElementEnd.GetInsertionPosition(LogicalDirection.Forward);
                    else
                        searchStart = GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward);
                }
            }

            if (direction == LogicalDirection.Forward)
            {
                foreach (var item in WhiteboardItems.Cast<IWhiteboardItemInText>())
                {
                    TextPointer itemStart = GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward);

                    // Items wholly before the search start are skipped; after each searched item
                    // the start moves to just after it.
                    if (itemStart.CompareTo(searchStart) >= 0)
                    {
                        if (wrapAround)
                        {
                            if (FindInRange(searchStart, itemStart, text, direction, options, subscriptPositions))
                                return true;
                        }

                        if (FindInEmbeddedItem(item, text, false, direction, options, subscriptPositions))
                        {
                            ActiveItem = item;
                            return true;
                        }

                        searchStart = GetContainer(item).ElementEnd.GetInsertionPosition(LogicalDirection.Forward);
                    }
                }

                if (wrapAround)
                {
                    if (FindInRange(searchStart, Document.ContentEnd, text, direction, options, subscriptPositions))
                        return true;
                }
            }
            else
            {
                foreach (var item in WhiteboardItems.Reverse().Cast<IWhiteboardItemInText>())
                {
                    TextPointer itemEnd = GetContainer(item).ElementEnd.GetInsertionPosition(LogicalDirection.Forward);

                    // Backward mirror: items wholly after the search start are skipped, and the
                    // start moves to just before each searched item.
                    if (itemEnd.CompareTo(searchStart) <= 0)
                    {
                        if (wrapAround)
                        {
                            if (FindInRange(itemEnd, searchStart, text, direction, options, subscriptPositions))
                                return true;
                        }

                        if (FindInEmbeddedItem(item, text, false, direction, options, subscriptPositions))
                        {
                            ActiveItem = item;
                            return true;
                        }

                        searchStart = GetContainer(item).ElementStart.GetInsertionPosition(LogicalDirection.Backward);
                    }
                }

                if (wrapAround)
                    return FindInRange(Document.ContentStart, searchStart, text, direction, options, subscriptPositions);
            }


            return false;
        }

        /// <summary>
        /// Items that cannot be searched, for which no restrictor is created, never match.
        /// </summary>
        private static bool FindInEmbeddedItem(IWhiteboardItemInText item, string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            var fr = WhiteboardItemSearchRestrictor.TryCreateFindRestrictor(item);
            if (fr == null)
                return false;

            return fr.FindOnce(text, startFromCaret, direction, options, subscriptPositions);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumberFormat CurrentNumberFormat
        {
            get { return _currentNumberFormat; }
            set
            {
                _currentNumberFormat = value;
                FirePropertyChanged(new PropertyChangedEventArgs("CurrentNumberFormat"));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MatrixFormat CurrentMatrixFormat
        {
            get { return _currentMatrixFormat; }
            set
            {
                _currentMatrixFormat = value;
                FirePropertyChanged(new PropertyChangedEventArgs("CurrentMatrixFormat"));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MathFormat CurrentMathFormat
        {
            get { return _currentMathFormat; }
            set
            {
                _currentMathFormat = value; 
                FirePropertyChanged(new PropertyChangedEventArgs("CurrentMathFormat"));
            }
        }

        private NumberFormat _currentNumberFormat = null;
        private MatrixFormat _currentMatrixFormat = null;
        private MathFormat _currentMathFormat = null;

        public static readonly DependencyProperty HyperlinkCanHaveToolTipProperty = DependencyProperty.Register(
            "HyperlinkCanHaveToolTip", typeof(bool), _typeOfThis, new PropertyMetadata(true));

        /// <summary>
        /// Text formatting is cleared when the selection holds embedded items and no visible text,
        /// so the toolbar does not present item content as formatted text.
        /// </summary>
        public override TextFormat CurrentTextFormat
        {
            set
            {
                if (Selection != null && !Selection.IsEmpty)
                {
                    if (SelectedWhiteboardItems.OfType<DependencyObject>().ToArray().Any() && string.IsNullOrWhiteSpace(Selection.Text))
                    {
                        base.CurrentTextFormat = null;
                        return;
                    }
                    base.CurrentTextFormat = value;
                }
                else
                {
                    base.CurrentTextFormat = value;
                }
            }
            get { return base.CurrentTextFormat; }
        }

        /// <summary>
        /// Selecting by offsets always returns focus from any item to the text first.
        /// </summary>
        public override void SetSelection(int fromOffset, int toOffset)
        {
            ActiveItem = null;
            Activate(true);
            base.SetSelection(fromOffset, toOffset);
        }

        /// <summary>
        /// Extending a selection is ignored while an item is active.
        /// </summary>
        public override void SelectTo(int toOffset)
        {
            if (ActiveItem != null)
                return;
            base.SelectTo(toOffset);
        }

        public bool HasRegionsWithConverterAnnotations
        {
            get { return WhiteboardItemContainerExtensions.HasRegionsWithConverterAnnotations(this); }
        }

        public IEnumerable<System.Windows.UIElement> RegionsWithConverterAnnotations
        {
            get { return WhiteboardItemContainerExtensions.RegionsWithConverterAnnotations(this); }
        }

        private IEnumerable<IWhiteboardItem> SelectedWhiteboardItems
        {
            get { return GetWhiteboardItemsInRange(Selection); }
        }

        internal IEnumerable<object> SelectedEmbeddedObjects => SelectedWhiteboardItems;

        /// <summary>
        /// Relies on WhiteboardItems being in document order: items ending at or before the range
        /// start are skipped, then items are taken while they start before the range end. For items
        /// at offsets 2, 10 and 20 and a range from 5 to 15, only the item at 10 is returned.
        /// </summary>
        private IEnumerable<IWhiteboardItem> GetWhiteboardItemsInRange(TextRange range)
        {
            return WhiteboardItems.Cast<IWhiteboardItemInText>()
                .SkipWhile(item => GetContainer(item).ElementEnd.CompareTo(range.Start) <= 0)
                .TakeWhile(item => GetContainer(item).ElementStart.CompareTo(range.End) < 0);
        }

        /// <summary>
        /// The item updates run in the background after the selection change, refreshing formats,
        /// blocking mouse clicks on selected items and updating the hide button.
        /// </summary>
        protected override void HandleSelectionChanged(object sender, EventArgs args)
        {
            base.HandleSelectionChanged(sender, args);
            Action handleSelectionChangedAction= () =>
                                                 {
                                                     UpdateCurrentFormats();
                                                     var selectedItems = SelectedWhiteboardItems.OfType<DependencyObject>().ToArray();
                                                     WhiteboardItems.OfType<DependencyObject>()
                                                         .Each(
                                                             item =>
                                                             ProhibitMouseClickOnItem(item,
                                                                                      selectedItems.Contains(item)));
                                                     UpdateHideFromCalculationButton();
                                                 };
            ContainerItemManager.ExecuteInBackground(handleSelectionChangedAction, true);
        }

        /// <summary>
        /// Formats come from all items when the text itself is selected as a region, else from the
        /// selected items, else from the active item; a source lacking a format property yields
        /// null.
        /// </summary>
        protected override void UpdateCurrentFormats()
        {
            base.UpdateCurrentFormats();
            object item;
            if (ContainerItemManager.IsItemSelected(this) && WhiteboardItems.Any())
                item = AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>().CreateRegionCollection(WhiteboardItems);
            else if (SelectedWhiteboardItems.Any())
                item = AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>().CreateRegionCollection(SelectedWhiteboardItems);
            else
                item = ActiveItem;
            CurrentNumberFormat = (item as ICurrentNumberFormatProperty)?.CurrentNumberFormat;
            CurrentMatrixFormat = (item as ICurrentMatrixFormatProperty)?.CurrentMatrixFormat;
            CurrentMathFormat = (item as ICurrentMathFormatProperty)?.CurrentMathFormat;
        }

        private void CanSetNumberFormat(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentNumberFormat != null || CurrentMatrixFormat != null;
        }

        /// <summary>
        /// Acts only when the command was raised on this control, and dispatches the number format
        /// to the selected items or, with none selected, to all items.
        /// </summary>
        private void OnSetNumberFormat(object sender, ExecutedRoutedEventArgs e)
        {
            if(e.Source != this)
                return;
            using (new CommandScope(e.Command.ToString()))
            {
                DispatchCommandToItems(e.Command as RoutedCommand,
                                       e.Parameter,
                                       e.Command == EquationCommands.ClearResultFormat
                                           ? PropertiesForUpdate.ClearNumberFormat
                                           : PropertiesForUpdate.NumberFormat);
            }
        }

        private void OnSetMatrixFormat(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Source != this)
                return;
            using (new CommandScope(e.Command.ToString()))
            {
                DispatchCommandToItems(e.Command as RoutedCommand,
                                       e.Parameter,
                                       PropertiesForUpdate.MatrixFormat);
            }
        }

        private void DispatchCommandToItems(RoutedCommand cmd, object parameter, PropertiesForUpdate propertyForUpdate)
        {
            var items = SelectedWhiteboardItems.Any() ? SelectedWhiteboardItems : WhiteboardItems;
            var itemsWithprops = AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>().CreateRegionCollection(items);
            itemsWithprops.DispatchCommand(cmd, parameter, propertyForUpdate);
            if (propertyForUpdate == PropertiesForUpdate.NumberFormat ||
                propertyForUpdate == PropertiesForUpdate.ClearNumberFormat)
            {
                CurrentNumberFormat = itemsWithprops.CurrentNumberFormat;
            }
            else if (propertyForUpdate == PropertiesForUpdate.MatrixFormat)
            {
                CurrentMatrixFormat = itemsWithprops.CurrentMatrixFormat;
            }            
        }

        /// <summary>
        /// Removes the active item, or runs Delete on a selection of items, and then reactivates
        /// the text.
        /// </summary>
        private void DeleteActiveOrSelectedItems(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveItem != null)
                RemoveItem(ActiveItem);
            else
                EditingCommands.Delete.Execute(null, this);
            Activate(true);
        }

        private void CanDeleteActiveOrSelectedItems(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ActiveItem != null || SelectionContainsEmbeddedItemsOnly;
        }

        /// <summary>
        /// True for a non-empty selection containing no text and no embedded element other than an
        /// item wrapper; element tags such as paragraphs are ignored.
        /// </summary>
        protected bool SelectionContainsEmbeddedItemsOnly
        {
            get
            {
                if (Selection.IsEmpty)
                    return false;

                for (TextPointer current = Selection.Start;
                    Selection.End.CompareTo(current) > 0;
                    current = current.GetPositionAtOffset(1))
                {
                    if (current.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                        return false;

                    if (current.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.EmbeddedElement
                        && !(current.GetAdjacentElement(LogicalDirection.Forward) is IWhiteboardItemInTextWrapper))
                        return false;
                }
                return true;
            }
        }

        private void ProhibitMouseClickOnItem(DependencyObject obj, bool prohibit)
        {
            if (obj == null)
                return;
            obj.SetValue(AttachedProperties.ProhibitMouseClickProperty, prohibit);
        }        

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IMathFormat DeserializeMathFormat
        {
            set { _deserializationStrategy.DeserializeMathFormat = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat
        {
            set { _deserializationStrategy.DeserializeLabeledIdFormat = value; }
        }

        public StaticMathFormat TargetMathFormat
        {
            get { return new StaticMathFormat(new MathFormatDobjController(this)); }
        }

        /// <summary>
        /// The math format the equations of this text take now.
        /// </summary>
        private IMathFormat CurrentEquationMathFormat => TargetMathFormat;


        public IDictionary<IdLabels, ExtendedFont> TargetLabeledIdFormat
        {
            get { return (IDictionary<IdLabels, ExtendedFont>)GetValue(AttachedProperties.LabeledIdFormatProperty); }
        }

        /// <summary>
        /// This value "HAS A DEFAULT" ... so there isn't a need to check it for null...
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HyperlinkCanHaveToolTip
        {
            get { return (bool)GetValue(HyperlinkCanHaveToolTipProperty); }
            set { SetValue(HyperlinkCanHaveToolTipProperty, value); }
        }

        protected override void OnIsInPrintingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.OnIsInPrintingPropertyChanged(args);
            UpdateHyperlinkCanHaveToolTip();
        }

        protected override void OnIsInSavingCLRPropertyChanged(bool newValue)
        {
            base.OnIsInSavingCLRPropertyChanged(newValue);
            UpdateHyperlinkCanHaveToolTip();
        }

        protected override void OnIsInCopyPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.OnIsInCopyPropertyChanged(args);
            UpdateHyperlinkCanHaveToolTip();
        }

        /// <summary>
        /// Tooltips on links are off while printing, copying or saving, so they do not appear in
        /// that output.
        /// </summary>
        private void UpdateHyperlinkCanHaveToolTip()
        {
            HyperlinkCanHaveToolTip = !(IsInPrinting || IsInCopy || IsInSaving);
        }

        public void Accept(ISpecialCopyVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Inserts a run reading "baselineOffsetTag" followed by the value and makes its weight
        /// differ from the text before it: Bold, or DemiBold when that text is already bold.
        /// </summary>
        internal static void InsertBaselineOffsetTag(double value, TextPointer insertionPoint)
        {
            var run = new Run("baselineOffsetTag" + value, insertionPoint);

            var oldFontWeight = (FontWeight)(new TextRange(insertionPoint.GetNextContextPosition(LogicalDirection.Backward), insertionPoint)).GetPropertyValue(TextElement.FontWeightProperty);
            new TextRange(run.ContentStart, run.ContentEnd).ApplyPropertyValue(TextElement.FontWeightProperty, oldFontWeight == FontWeights.Bold ? FontWeights.DemiBold : FontWeights.Bold);
        }

        #region Help

        public override string GetHelpContext()
        {
            if (ActiveItem == null)
                return base.GetHelpContext();

            return ActiveItem.GetHelpContext();
        }
        #endregion
        #region SnapToPixel        
        ISnapToPixelHelper _snappingHelper;
        /// <summary>
        /// Snap To Pixel Helper - singleton instance for optimization purposes
        /// </summary>
        public ISnapToPixelHelper SnappingHelper
        {
            // Created on first use and reused afterwards.
            get { return _snappingHelper ?? (_snappingHelper = SnapToPixelWhiteboardHelper.Create<RichTextWithEmbeddedItem>(this)); }
        }
        #endregion

        FlowDocument IRichTextBase.Document
        {
            get { return Document; }
            set { Document = value; }
        }

        /// <summary>
        /// What HandleLinkOpsOnPreviewKeyDown records for the text-changed handler: the terminator
        /// key and the caret's insertion point when it was pressed.
        /// </summary>
        private struct PreviewKeyDownData
        {
            internal PreviewKeyDownData(Key key, int point)
            {
                PressedKey = key;
                ChangeInsertionPoint = point;
            }

            public Key PressedKey { get; }

            public int ChangeInsertionPoint { get; }
        }
    }
}
