/*
 * These members handle pasting, evaluation, insertion, item deletion and per-page header/footer
 * zombie controls for the worksheet view model. Paste sends clipboard content either into the
 * active rich-text part as one embedded item, or into a whiteboard target as several items placed
 * at offsets from its insertion point. Collection-change handlers work in pairs: the Changing
 * handler turns off change handling for items being removed or moved, and the Changed handler
 * wires up added items, unwires removed ones and turns change handling back on for moved ones.
 * Zombie controls are created for each page and subscribe to an initialization event, and the
 * first completion sets HeaderFooterZombiesReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Services;
using Valbeza.Controls.CollapsibleArea;
using Valbeza.Calculation;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Include;
using Valbeza.Wpf;
using System.Collections;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Protection;
using Valbeza.Undo;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// This is a view model specifically used to decorate an WorksheetModel with methods
    /// that the control will operator on.
    /// </summary>
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
    {
        /// <summary>
        /// Returns at once when CanPaste is false. Otherwise it shows a wait cursor and routes the
        /// paste by the kind of active descendant. Any exception is logged and shown as an error
        /// message instead of being thrown to the caller, and the finally block resets the cursor
        /// even on the early returns inside.
        /// </summary>
        private void Paste()
        {
            if (!CanPaste())
            {
                return;
            }

            IWhiteboardControl pasteWhiteboardTarget = null;

            // A rich-text part with embedded items takes the paste as a single item. In every
            // other case the target is the active descendant if it is a whiteboard control, and
            // the active section if it is not.
            var contentPartActiveDescendant = ActiveSection.ActiveDescendant as IRichTextWithEmbeddedItem;

            if (contentPartActiveDescendant == null)
            {
                pasteWhiteboardTarget = ActiveSection.ActiveDescendant as IWhiteboardControl ?? ActiveSection;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The deserialization provider is the rich-text part when it implements
                // IMathFormatDeserializationProvider, and the whiteboard target otherwise. The
                // using scope stays open until the pasted content has been placed.
                using (
                        MathFormatForPaste.Generate(
                            contentPartActiveDescendant
                            as IMathFormatDeserializationProvider ??
                            pasteWhiteboardTarget))
                {
                    if (contentPartActiveDescendant != null)
                    {
                        IWhiteboardItemInText item;
                        // The clipboard is read inside a CommandScope over a new CompoundCommand.
                        // That scope is disposed before the item is inserted into the text.
                        using (CommandScope commandScope = new Valbeza.Undo.CommandScope(new Valbeza.Undo.CompoundCommand()))
                        {
                            item = _pasteHandler.ProcessSingleEmbeddableItemForTextInClipboard();
                        }

                        var equation = item as EquationControl;
                        // A scriptable equation is dropped and nothing is pasted. Returning here
                        // still runs the finally block, so the cursor is restored.
                        if (equation != null && equation.IsScriptableControl)
                        {
                            //Cannot paste script control
                            return;
                        }

                        // Suppress the change of the item size because it could cause pageSplit and text will be arranged incorrectly in the text content.
                        ItemManager.SetHandleChangesEnabled(item, false);
                        // The pasting flag is set only for the PasteItem call, inside the window
                        // where size-change handling is turned off.
                        ItemManager.SetItemIsInPasting(item, true);
                        contentPartActiveDescendant.PasteItem(item);
                        ItemManager.ClearItemIsInPasting(item);

                        ItemManager.ClearHandleChangesEnabled(item);
                    }
                    else
                    {
                        IDictionary<IWhiteboardItem, Vector> newRelativeLocations;
                        using (CommandScope commandScope = new Valbeza.Undo.CommandScope(new Valbeza.Undo.CompoundCommand()))
                        {
                            // The current format is cloned so that the StyleKey assigned next goes
                            // on the copy passed to the paste handler, not on the object returned
                            // by GetCurrentTextFormat.
                            var clipboardTextFormat = this.GetCurrentTextFormat().Clone();
                            clipboardTextFormat.StyleKey = TextStyleBase.TextStyleUniqueKeyGenerator(StyleActionTypeEnum.CustomFormatDocument.ToString());
                            // Maps each new item to its offset from the paste origin.
                            newRelativeLocations = _pasteHandler.ProcessClipboardContents(
                                CurrentProofingLanguage,
                                clipboardTextFormat);
                        }

                        var contentType = pasteWhiteboardTarget.GetType();

                        // Keeps only items whose type the target content type can hold and for
                        // which an input control may be created. The Where is lazy, so these
                        // predicates run again each time the sequence is enumerated below.
                        var newItemsRelativeLocations = newRelativeLocations.Where(kv =>
                        {
                            return CanCreateControlOfType(contentType, kv.Key.GetType()) &&
                                   CanCreateInputControl(contentType, kv.Key);
                        });

                        // Stops when the clipboard gave no items or the filter rejected all of
                        // them.
                        if (newItemsRelativeLocations.IsNullOrEmpty())
                        {
                            return;
                        }

                        var addItemsAtLocation = new Dictionary<IWhiteboardItem, Point>();
                        newItemsRelativeLocations.Each(kv =>
                        {
                            // Each offset is converted to an absolute point. For example, an
                            // insertion point of (100, 200) plus an offset of (10, 30) places the
                            // item at (110, 230). The keys come from a dictionary, so Add never
                            // sees a duplicate.
                            addItemsAtLocation.Add(kv.Key, pasteWhiteboardTarget.InsertionPoint + kv.Value);
                        });

                        // The pasting flag wraps the single PasteItems call for the whole batch
                        // and is cleared for each item afterward.
                        addItemsAtLocation.Each(item =>
                        {
                            ItemManager.SetItemIsInPasting(item.Key, true);
                        });

                        pasteWhiteboardTarget.PasteItems(addItemsAtLocation);

                        addItemsAtLocation.Each(item =>
                        {
                            ItemManager.ClearItemIsInPasting(item.Key);
                        });

                        // Type.Equals matches only WorksheetControlContent itself, not subclasses,
                        // so overlap handling runs only when pasting into the main worksheet
                        // content.
                        if (contentType.Equals(typeof(WorksheetControlContent)))
                        {
                            // Handle the items that overlap with page-wide sizables
                            this.HandleItemsOverlapWithPageWideSizables(addItemsAtLocation.Keys);
                            this.HandlePageWideSizablePasted(addItemsAtLocation.Keys);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The logger returns the path of the log file, which is added to the user message
                // after the localized CantPaste text.
                string pathToLogFile =
                    AppServiceRegistry.GetService<IPrimeExceptionLogger>().LogException(exception);

                string msgBody = string.Format((string)Resources["WorksheetMessages.CantPaste"],
                    exception.Message);

                this.VisualHelper.DisplayErrorMessage(
                    string.Format("{0}{1}Log file is located at{1}{2}",
                    msgBody, Environment.NewLine, pathToLogFile));
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// True only while the content is active and an item is active.
        /// </summary>
        private bool CanDeleteActiveItem()
        {
            return IsContentActive && ActiveItem != null;
        }

        /// <summary>
        /// Restores the cursor that was in effect before, even if the action throws. Paste, by
        /// contrast, resets the override cursor to null.
        /// </summary>
        private static void ShowWaitCursor(Action action)
        {
            Cursor origCursor = MouseFacadeService.ShowWaitCursor();
            try
            {
                action();
            }
            finally
            {
                MouseFacadeService.SetOverrideCursor(origCursor);
            }
        }


        /// <summary>
        /// Runs the item's pre-calculation step, if it has one, before the model commits the item.
        /// </summary>
        private void EvaluateItem(IWhiteboardItem item)
        {
            var preCalculationAction = item as IHasPreCalculationAction;
            if (preCalculationAction != null)
            {
                preCalculationAction.PreCalculationAction();
            }
            _model.CommitItem(item);

        }

        /// <summary>
        /// Evaluates the active or selected items. When there are none, it evaluates every
        /// worksheet item.
        /// </summary>
        private void Evaluate()
        {
            IEnumerable<IWhiteboardItem> itemsToEvaluate = this.ActiveOrSelectedItems;

            if (itemsToEvaluate.IsNullOrEmpty())
            {
                itemsToEvaluate = this.WorksheetItems;
            }

            WpfUtils.DoWork(() =>
            {
                itemsToEvaluate.Each(EvaluateItem);
            });
        }


        /// <summary>
        /// Marks an equation with ProhibitInputControl when it goes into an active container,
        /// unless that container is a collapsible area with no active item, or when the active
        /// section is a header/footer. For example, with an empty collapsible area active, the flag
        /// stays unset. When a container is active the item is added to it directly, and neither
        /// the name nor the insertion command is used.
        /// </summary>
        private void AddItemAtInsertionPointAndActivate(IWhiteboardItem item, string name)
        {
            var activeItemContainer = this.ActiveItem as IWhiteboardItemContainer;
            var equationControl = item as IEquationControl;
            if (equationControl != null && ((activeItemContainer != null && !(activeItemContainer is CollapsibleAreaControl && ((CollapsibleAreaControl)activeItemContainer).ActiveItem == null)) || this.ActiveSection is HeaderFooterControl))
            {
                //Check if we're adding the control into a container other than an empty collapsible area or into a header/footer, in these cases we don't need scriptable ability and loseFocusInputCommit
                equationControl.ProhibitInputControl = true;
            }
            if (activeItemContainer != null)
            {
                activeItemContainer.AddItem(item);
                return;
            }

            new AddItemAtInsertionPointAndActivateCommand(this, item, name, true).Execute();
        }


        /// <summary>
        /// Include-worksheet controls are excluded. For each remaining page-wide item, the items
        /// below it are shifted up by its height.
        /// </summary>
        private void HandlePageWideSizableDeletion(IEnumerable<IWhiteboardItem> items)
        {
            IEnumerable<IWhiteboardItem> pageWideSizables = items.Where(item => item is IPageWideSizable && !(item is IIncludeWorksheetControl));
            if (!pageWideSizables.Any())
            {
                // There are no page-wide sizable items
                return;
            }

            pageWideSizables.Each(item =>
            {
                Point location = this.GetWorksheetSectionItemLocation(item);
                this.UpdateItemPositionsAfterPageWideSizableRemoved(item, location);
            });
        }

        /// <summary>
        /// SkipWhile drops only the leading run of items whose Y is at or above location.Y. The
        /// result is exactly the items below only when WorksheetItems is ordered by vertical
        /// position.
        /// </summary>
        private void UpdateItemPositionsAfterPageWideSizableRemoved(IWhiteboardItem item, Point location, IEnumerable<IWhiteboardItem> companionItems = null)
        {
            // Get the items below the removed item.
            IEnumerable<IWhiteboardItem> itemsBelow = WorksheetItems.SkipWhile(i => this.GetWorksheetSectionItemLocation(i).Y.IsLessThanOrEqual(location.Y));
            // The first page break at or below the removed item marks the end of its page. Items
            // past that break are left where they are.
            var firstPageBreakBelow = PageBreaks.FirstOrDefault(i => WorksheetContent.GetItemLocation(i).Y.IsGreaterThanOrEqual(location.Y));
            if (firstPageBreakBelow != null)
            {
                // We are only interested in items on this page
                itemsBelow = itemsBelow.Where(i => this.GetWorksheetSectionItemLocation(i).Y.IsLessThan(WorksheetContent.GetItemLocation(firstPageBreakBelow).Y));
            }

            if (companionItems != null)
            {
                // When the removed item itself falls in itemsBelow, its companion items are moved
                // along with it. Otherwise they are explicitly excluded.
                itemsBelow = itemsBelow.Contains(item) ? itemsBelow.Union(companionItems) : itemsBelow.Except(companionItems);
            }

            if (!itemsBelow.Any())
            {
                // No items below the removed item. Nothing to move over.
                return;
            }

            // This is how much we need to move the items over.
            double displacement = -1 * this.GetItemRect(item).Height;
            // The displacement is negative, so a removed item 120 units tall moves each remaining
            // item on its page up by 120.
            this.OffsetItemsVertically(displacement, itemsBelow);
        }

        /// <summary>
        /// The page manager chooses the page that contains the point. If that page has no active
        /// item, the worksheet content's active item is cleared too, and the selection is always
        /// cleared.
        /// </summary>
        private void SetInsertionPointOnAppropriatePage(Point insertionPoint)
        {
            this.ActivePage = _pageManager.SetInsertionPointOnAppropriatePage(insertionPoint);
            if (ActivePage.ActiveItem == null)
            {
                WorksheetContent.ActiveItem = null;
            }
            ClearSelection();
        }


        /// <summary>
        /// Removes an item only if it is still in the worksheet, is flagged to be deleted when
        /// empty, is not selected, and is actually empty.
        /// </summary>
        private void DeleteItemIfNeeded(IWhiteboardItem item)
        {
            if (item == null || !this.WorksheetItems.Contains(item))
            {
                // This item does not exist anymore
                return;
            }

            if (!ItemManager.ShouldItemBeDeletedIfEmpty(item) || this.SelectedItems.Contains(item))
            {
                return;
            }

            if (item.IsEmpty)
            {
                // Delete this item since it is empty
                var cmd = new RemoveItemCommand(this, item, true);
                cmd.Execute();
            }
        }

        private void UpdateWorksheetGridSize()
        {
            // The grid spans every page. For example, 3 pages with a body height of 900 give a
            // height of 2700, and the width includes the nonprintable space. The Rect starts at
            // the origin.
            double height = Pages.Count * this.PageLayout.PageBodyHeight;
            _worksheetGrid.GridArea = new Rect(new Size(this.WidthWithNonprintableSpace, height));
        }

        private void PageRequestScrollHandler(IWorksheetPageSection section, Rect target)
        {
            this.VisualHelper.BringIntoView(section, target);
        }

        /// <summary>
        /// With createIfNeeded set, the regular pair is created when either zombie is missing. The
        /// assertion expects both to be missing together. Only the regular pair subscribes to the
        /// initialization event, and both pairs start with the page's current visibility. Then the
        /// first page shows its own pair when IsFirstPageHeaderFooterDifferent is set, and every
        /// other page shows the regular pair. When createIfNeeded is false, Header and Footer are
        /// only reassigned and may become null.
        /// </summary>
        private void ShowZombiesOnPage(IWorksheetPage page, bool createIfNeeded = true)
        {
            if (createIfNeeded)
            {
                if (page.HeaderZombie == null || page.FooterZombie == null)
                {
                    DebugTools.DevAssert(ReferenceEquals(page.HeaderZombie, page.FooterZombie));
                    page.HeaderZombie = ControlCreator.CreateHeaderFooterZombieControl(Header);
                    page.FooterZombie = ControlCreator.CreateHeaderFooterZombieControl(Footer);

                    page.HeaderZombie?.SubscribeToZombieIsInitialized(this.OnZombieInitializationComplete);
                    page.FooterZombie?.SubscribeToZombieIsInitialized(this.OnZombieInitializationComplete);

                    var pageIsVisible = VisiblePages.Contains(page);
                    ItemManager.SetElementIsOnVisiblePage(page.HeaderZombie, pageIsVisible);
                    ItemManager.SetElementIsOnVisiblePage(page.FooterZombie, pageIsVisible);
                }
            }

            // The first-page pair exists only on page 1 and is created even when the first-page
            // header/footer is not different. That way toggling the option later needs only the
            // reassignment below.
            if (createIfNeeded && page.PageNumber == 1)
            {
                if (page.FirstPageHeaderZombie == null || page.FirstPageFooterZombie == null)
                {
                    page.FirstPageHeaderZombie = ControlCreator.CreateHeaderFooterZombieControl(FirstPageHeader);
                    page.FirstPageFooterZombie = ControlCreator.CreateHeaderFooterZombieControl(FirstPageFooter);

                    var pageIsVisible = VisiblePages.Contains(page);
                    ItemManager.SetElementIsOnVisiblePage(page.FirstPageHeaderZombie, pageIsVisible);
                    ItemManager.SetElementIsOnVisiblePage(page.FirstPageFooterZombie, pageIsVisible);
                }
            }

            if (page.PageNumber == 1 && IsFirstPageHeaderFooterDifferent)
            {
                page.Header = page.FirstPageHeaderZombie;
                page.Footer = page.FirstPageFooterZombie;
            }
            else
            {
                page.Header = page.HeaderZombie;
                page.Footer = page.FooterZombie;
            }
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value has not changed.
        /// </summary>
        public bool HeaderFooterZombiesReady
        {
            get
            {
                return _headerFooterZombiesReady;
            }
            set
            {
                _headerFooterZombiesReady = value;
                this.OnPropertyChanged("HeaderFooterZombiesReady");
            }
        }

        /// <summary>
        /// The first completion from any regular zombie sets the flag and unsubscribes this handler
        /// from the regular zombies on all pages, so later completions do not call it again.
        /// </summary>
        public void OnZombieInitializationComplete()
        {
            HeaderFooterZombiesReady = true;
            Pages.Each(page =>
            {
                page.HeaderZombie?.UnsubscribeFromZombieIsInitialized(this.OnZombieInitializationComplete);
                page.FooterZombie?.UnsubscribeFromZombieIsInitialized(this.OnZombieInitializationComplete);
            });
        }

        /// <summary>
        /// Disposes each zombie that is present and clears its reference, then detaches the page's
        /// Header and Footer.
        /// </summary>
        private static void RemoveZombiesFromPage(IWorksheetPage page)
        {
            if (page.HeaderZombie != null)
            {
                page.HeaderZombie.Dispose();
                page.HeaderZombie = null;
            }

            if (page.FooterZombie != null)
            {
                page.FooterZombie.Dispose();
                page.FooterZombie = null;
            }

            if (page.FirstPageHeaderZombie != null)
            {
                page.FirstPageHeaderZombie.Dispose();
                page.FirstPageHeaderZombie = null;
            }

            if (page.FirstPageFooterZombie != null)
            {
                page.FirstPageFooterZombie.Dispose();
                page.FirstPageFooterZombie = null;
            }

            page.Header = null;
            page.Footer = null;
        }

        #region Item Handling

        /// <summary>
        /// Runs before the collection changes, while the removed items are still in place. Add
        /// needs no preparation, and any other action, such as Replace or Reset, fails an
        /// assertion.
        /// </summary>
        private void HandleItemsCollectionChanging(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                // The HandleItemsCollectionChanged can not handle the remove action because the old value is not available
                case NotifyCollectionChangedAction.Remove:
                // Remove falls through to the same handling as Move.
                case NotifyCollectionChangedAction.Move:
                    // Remove old items
                    args.OldItems.OfType<IWhiteboardItem>().Each(item =>
                    {
                        // Suppress the change because we do not want page splits when item content is being cleaned up due
                        // to being removed from the worksheet
                        ItemManager.SetHandleChangesEnabled(item, false);
                    });
                    break;
                case NotifyCollectionChangedAction.Add:
                    break;
                default:
                    DebugTools.FailAssertion("Unsupported action: {0}", args.Action);
                    break;
            }
        }

        /// <summary>
        /// Add wires up the new items and Remove unwires the old ones. Move turns back on the
        /// change handling that the Changing handler turned off, and Remove leaves it off.
        /// </summary>
        private void HandleItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.HandleItemsAdded(args.NewItems.OfType<IWhiteboardItem>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.HandleItemsRemoved(args.OldItems.OfType<IWhiteboardItem>());
                    break;
                case NotifyCollectionChangedAction.Move:
                    // No rewiring is needed since we have retained references to our children,
                    // but change handling suppressed while the items were moving is restored.
                    args.NewItems.OfType<IWhiteboardItem>().Each(item =>
                    {
                        ItemManager.ClearHandleChangesEnabled(item);
                    });
                    break;
                default:
                    DebugTools.FailAssertion("Unsupported action: {0}", args.Action);
                    break;
            }
        }


        /// <summary>
        /// The page manager repositions the item for its page before listeners are told about the
        /// change.
        /// </summary>
        private void HandleItemMoved(IWhiteboardItem item, Point oldLocation)
        {
            _pageManager.HandleItemMoved(item, oldLocation);

            this.FireChanged();
        }

        /// <summary>
        /// Wires up the whole batch and then raises a single change notification, and only while
        /// the view model has not been disposed.
        /// </summary>
        private void HandleItemsAdded(IEnumerable<IWhiteboardItem> items)
        {
            items.Each(this.HandleItemAddedWithoutNotification);

            if (DebugTools.DevAssert(_disposeStatus == DisposeStatus.Alive).Passed)
            {
                this.FireChanged();
            }
        }

        private void HandleIsOnVisiblePagePropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // NewValue is the new bool value of the visible-page property. A sender that is not a
            // whiteboard item reaches the check as null.
            this.CheckFlagsAndSplitItemIfNeeded(sender as IWhiteboardItem, (bool) args.NewValue);
        }

        /// <summary>
        /// A split is attempted only for an item that is on a visible page and has its split-check
        /// flag set.
        /// </summary>
        private void CheckFlagsAndSplitItemIfNeeded(IWhiteboardItem item, bool isOnVisiblePage)
        {
            if (isOnVisiblePage && ItemManager.GetItemSplitCheckIsRequired(item))
            {
                PageManager.ExecuteOrScheduleSplitAttempt(item, null, false);
            }
        }

        /// <summary>
        /// Subscribes the view model to the new item's events and gives it the model's shared
        /// bookmark and IO-region managers only when it has none of its own. It then schedules any
        /// needed split and finally places the item on a page.
        /// </summary>
        private void HandleItemAddedWithoutNotification(IWhiteboardItem item)
        {
            item.OnGotFocusEvent += HandleItemGotFocus;
            item.RequestRemove += RemoveItemAndSetInsertionPoint;

            var mathboardItem = item as IMathboardControl;
            if (mathboardItem != null)
            {
                this.PageLayout.GridCellSizeChanged += mathboardItem.GridCellSizeChangedHandler;
                mathboardItem.RequestMaximumSize += this.RequestMaximumSizeHandler;
                mathboardItem.ChildTriggeredResize += this.ChildTriggeredResizeHandler;
                mathboardItem.RequestActivatePartContainingChild += HandleActivatePartContainingChildRequested;

                if (mathboardItem.BookmarksManager == null)
                {
                    mathboardItem.BookmarksManager = _model.BookmarksManager;
                }
            }

            var ioRegionContainer = item as IIORegionContainer;
            if (ioRegionContainer != null && ioRegionContainer.InputOutputRegionManager == null)
            {
                ioRegionContainer.InputOutputRegionManager = _model.InputOutputRegionManager;
            }

            var richTextWithEmbeddedItem = item as IRichTextWithEmbeddedItem;
            if (richTextWithEmbeddedItem != null && richTextWithEmbeddedItem.BookmarksManager == null)
            {
                richTextWithEmbeddedItem.BookmarksManager = _model.BookmarksManager;
            }

            // All items should get hooked up to the size changed event
            // to make sure they get shifted over when their pages change.
            WhiteboardItemSizeChangedEventHandler handler =
                ItemManager.HookupSizeChanged(item, this.HandleItemSizeChanged);
            // The handler is recorded for each item. A page-wide item records a second handler
            // below, so it can have two entries.
            this.AddSizeChangedHandlerToItemMap(item, handler);

            ItemManager.AddItemIsOnVisiblePageChangedHandler(item, this.HandleIsOnVisiblePagePropertyChanged);

            ItemManager.HookupAreaBorderChanged(item);
            // Checks right away using the current visibility, because the visibility handler
            // registered above runs only when that value changes.
            this.CheckFlagsAndSplitItemIfNeeded(item, ItemManager.GetItemIsOnVisiblePage(item));

            var pageWideItem = item as IPageWideSizable;

            if (item is ICollapsibleAreaControl)
            {
                (item as ICollapsibleAreaControl).CollapsedStateChanged += this.HandleCollapsedStateChanged;
            }

            if (item is IProtectableControl)
            {
                (item as IProtectableControl).ProtectedStateChanged += this.HandleProtectedStateChanged;
            }

            var customSplitItem = item as ICustomSplitItem;
            if (customSplitItem != null)
            {
                customSplitItem.SplitItemIfNeeded += HandleItemSplitRequest;
            }

            // Page-wide items other than include controls also get a size handler that is specific
            // to page-wide items. The lambda reassigns the shared handler variable.
            if ((pageWideItem != null) && !(pageWideItem is IIncludeWorksheetControl))
            {
                Action del = () =>
                {
                    handler = ItemManager
                        .HookupSizeChanged(item, this.HandlePageWideSizableSizeChanged);
                    this.AddSizeChangedHandlerToItemMap(item, handler);
                };
                // When hookup must wait for loading, the flag is cleared and a one-shot wrapper
                // runs on HookupSizeChangedHandler. The wrapper updates the grid's restricted
                // area, hooks the handler and then unsubscribes itself. wrappedDel is assigned
                // null first so the lambda can refer to itself.
                if (pageWideItem.NotHookupSizeChangedHandlerUntilLoaded)
                {
                    // Let's just hook up the size change handle when the RE loaded sucessfully.
                    pageWideItem.NotHookupSizeChangedHandlerUntilLoaded = false;
                    Action wrappedDel = null;
                    wrappedDel = () =>
                    {
                        this.UpdateGridRestrictedAreaForItem(item);
                        del();
                        pageWideItem.HookupSizeChangedHandler -= wrappedDel;
                    };
                    pageWideItem.HookupSizeChangedHandler += wrappedDel;
                }
                else
                {
                    del();
                }
            }

            var eq = item as IEquationControl;
            if (eq != null)
            {
                // Resizability is recomputed each time the equation's root node changes.
                eq.RootNodeChanged += () => SetEqResizable(eq);
            }

            var resizeToFitItem = item as IResizeToFitWhiteboardItem;
            if (resizeToFitItem != null)
            {
                // An item that is already resizing has its maximum size cleared and is not
                // subscribed. An idle item is subscribed so it can request resize-to-fit or clear
                // the restriction later.
                if (resizeToFitItem.ResizeState != ResizeToFitState.Idle)
                {
                    ItemManager.ClearMaxSize(item);
                }
                else
                {
                    resizeToFitItem.RequestResizeToFitOrClearRestriction += HandleRequestResizeToFitOrClearRestriction;
                }
            }

            // The item is placed on a page only after all of its handlers are attached.
            this.AddItemToAppropriatePage(item);
        }
        #endregion // Item Handling
    }
}
