/*
 * Drives a mathboard component whose surface is split top to bottom into an input section, an
 * embedded OLE container item, and an optional output section below it. Each child item belongs to
 * InputItems or OutputItems. The item manager stores locations relative to the whole component,
 * while the base view model stores them relative to the item's own section, with output items
 * offset by the input height plus the container height. Whenever the container moves or resizes,
 * its vertical band is written into the alignment grid's restricted areas so insertion points
 * avoid it, and UpdateSectionHeights then works out the output height from the content height.
 * Items added before the container exists are queued and sorted into sections once the container
 * has loaded. Nested commands make section toggling, space deletion and pasting undoable.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Controls.Whiteboard.Commands;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Undo;
using Valbeza.Calculation;
using Valbeza.Wpf;

namespace Valbeza.Controls.ExcelComponent.ViewModel
{
   public abstract partial class OleBaseComponentViewModel : AggregateMathboardViewModel, IOleBaseComponentViewModel
   {
      #region Private Members

      /// <summary>
      /// Owner type for the two routed commands below. It is declared before them because static
      /// field initializers run in textual order, so it is already set when they are built.
      /// </summary>
      private static readonly Type _typeOfThis = typeof(OleBaseComponentViewModel);
      /// <summary>
      /// Created lazily by the command getters and then reused, so each routed command binding
      /// shares one relay command.
      /// </summary>
      private RelayCommand _toggleInputSectionVisibilityCommand;
      private RelayCommand _toggleOutputSectionVisibilityCommand;

      /// <summary>
      /// This routed command is used to toggle section visibility.
      /// </summary>
      public static readonly RoutedCommand ToggleInputSectionVisibility = new RoutedCommand(@"ToggleInputSectionVisibility", _typeOfThis);

      /// <summary>
      /// This routed command is used to toggle section visibility.
      /// </summary>
      public static readonly RoutedCommand ToggleOutputSectionVisibility = new RoutedCommand(@"ToggleOutputSectionVisibility", _typeOfThis);

      /// <summary>
      /// The same object as the base's _mathboardModel, cast once in each constructor so the
      /// OLE-specific members are reachable without casting.
      /// </summary>
      private readonly OleBaseComponentModel _model;

      /// <summary>
      /// Raw flag only. IsOutputSectionVisible also requires OutputSectionExists, so the output
      /// flag can be true while the section reads as hidden.
      /// </summary>
      private bool _isInputSectionVisible;
      private bool _isOutputSectionVisible;
      /// <summary>
      /// Cache written by UpdateMinimumHeight and FindMinimumSize(bool) and returned by
      /// StrictMinimumSize. Only its height is updated when visibility changes.
      /// </summary>
      private Size _strictMinimumSize;

      /// <summary>
      /// Only useful when dragging part of this item.
      /// </summary>
      private OleComponentResizeData _previousResizeData;

      #endregion

      #region Public \ Internal \ Protected

      #region Properties

      /// <summary>
      /// When false, IsOutputSectionVisible reads false whatever the flag holds, and the container
      /// height is no longer snapped to grid lines (see ShouldAlignOleContainerItemWithGridLines).
      /// </summary>
      public abstract bool OutputSectionExists { get; }

      #endregion

      #region Methods

      /// <summary>
      /// Supplies SetInitialSize with the starting input height (and container top), and also the
      /// starting output height when an output section exists.
      /// </summary>
      protected abstract double GetSectionInitialHeight();
      #endregion

      #region Commands

      /// <summary>
      /// Gets the command to toggle section visibility.
      /// </summary>
      public ICommand ToggleInputSectionVisibilityCommand
      {
         get
         {
            // Runs through CommandBuffer so the toggle is undoable. The second argument true makes
            // ToggleSectionVisibilityCommand act on the input section.
            return _toggleInputSectionVisibilityCommand ?? (_toggleInputSectionVisibilityCommand =
               new RelayCommand(param => CommandBuffer.Execute(new ToggleSectionVisibilityCommand(this, true))));
         }
      }

      /// <summary>
      /// Gets the command to toggle section visibility.
      /// </summary>
      public ICommand ToggleOutputSectionVisibilityCommand
      {
         get
         {
            // Same as the input command, but false selects the output section.
            return _toggleOutputSectionVisibilityCommand ?? (_toggleOutputSectionVisibilityCommand =
               new RelayCommand(param => CommandBuffer.Execute(new ToggleSectionVisibilityCommand(this, false))));
         }
      }

      #endregion
      #endregion

      #region Construction \ Destruction \ Initialization

      /// <summary>
      /// Shared item manager held by the model. Every component-relative location, size and
      /// rectangle in this class is read or written through it.
      /// </summary>
      protected internal static IOleBaseComponentItemManager OleComponentItemMgr
      {
         get { return OleBaseComponentModel.OleComponentItemMgr; }
      }

      /// <summary>
      /// Builds a restricted-area grid from the cell size and delegates to the grid-taking
      /// constructor.
      /// </summary>
      protected OleBaseComponentViewModel(OleBaseComponentModel model, Size? gridCellSize)
         : this(model, new RestrictedAreaAlignmentGrid(gridCellSize))
      {
      }

      /// <summary>
      /// Holds items added before the container item arrived. HandleItemAdded sorts them into
      /// sections once the container has loaded, then clears the list.
      /// </summary>
      private readonly IList<IWhiteboardItem> _itemsToBeAdded = new List<IWhiteboardItem>();

      protected OleBaseComponentViewModel(OleBaseComponentModel model, IRestrictedAreaAlignmentGrid grid)
         : base(model, grid)
      {
         // The base constructor stores the model in _mathboardModel. This cast fails if a model of
         // another type reaches it.
         _model = (OleBaseComponentModel)_mathboardModel;

         Init();
      }

      protected OleBaseComponentViewModel(OleBaseComponentViewModel original)
         : base(original)
      {
         _model = (OleBaseComponentModel)_mathboardModel;
         // The copy gets its own grid instance with the same cell size, so writing restricted
         // areas here does not touch the original's grid.
         _alignmentGrid = new RestrictedAreaAlignmentGrid(original._alignmentGrid.GridCellSize);

         // Init resets both visibility flags to true and the content size to 300x300, so the
         // original's values are copied only after it runs.
         Init();

         _isInputSectionVisible = original._isInputSectionVisible;
         _isOutputSectionVisible = original._isOutputSectionVisible;
         InputSectionActualHeight = original.InputSectionActualHeight;
         OutputSectionActualHeight = original.OutputSectionActualHeight;
         ContentSize = original.ContentSize;
      }

      /// <summary>
      /// We wanted the ability to postpone the creation of the oleItem.
      /// </summary>
      private void Init()
      {
         //This syntax is v. ugly but changing the viewmodels to react differently to changes in the model is the right thing to do.
         _model.PropertyChanged += (o, e) => OnPropertyChanged(e.PropertyName);
         // Any error change in a child re-evaluates whether a hidden section is holding an errored
         // item.
         _model.OleComponentChildErrorChanged += wrapper => IndicateHiddenErrors();

         InputItems = new WhiteboardItemsCollection();
         OutputItems = new WhiteboardItemsCollection();
         // Defaults: a section minimum of three grid rows, a 300x300 content area, and both
         // sections shown.
         SectionsMinimumHeight = DefaultSectionsMinimumHeight;
         ContentSize = new Size(300, 300);
         _isInputSectionVisible = true;
         _isOutputSectionVisible = true;
      }

      /// <summary>
      ///    Used for initialization of readonly fields in a mutable cloning.
      /// </summary>
      public virtual void EndInit()
      {
      }

      #endregion

      #region Public/Internal/Protected

      #region Methods

      /// <summary>
      /// The container is snapped to grid rows only when an output section exists below it. With
      /// input alone, the container may keep its natural height.
      /// </summary>
      public bool ShouldAlignOleContainerItemWithGridLines
      {
         get { return OutputSectionExists; }
      }
      //ok WORST CASE SCENARIO
      //the oc is not activated
      //grid lines are changed
      //then even thou the oc is pushed down to the next row
      //the oc is never aligned with the gridlines because on initClone is never activated and from that point on the model or the oc notifies us on any changes
      //there is no returning - FIXED !!
      private double AlignHeightWithGridLines(double height, bool isOleContainerItem)
      {
         double result;

         // Ordinary items are always snapped. The container is snapped only under the rule above.
         if (!isOleContainerItem || ShouldAlignOleContainerItemWithGridLines)
         {
            // Rounds to the nearest whole number of rows with Math.Round's default to-even
            // midpoint rule. With a cell height of 20: 47 gives 40, 50 gives 40 (2.5 rounds to 2),
            // and 70 gives 80 (3.5 rounds to 4).
            result = Math.Round(height / _alignmentGrid.GridCellSize.Height) * _alignmentGrid.GridCellSize.Height;
         }
         else
         {
            result = height;
         }

         return result;
      }

      //!!IMPORTANT -
      // The Dictionary RestrictedAreas and Lines in the Grid has all the intersection points with their y and x values from the origin (0,0)
      // Hence a new area, change of the area, or a removal of the area must be computed in absolute terms which can be done by 2 methods - CurrentXXXTop and CurrentXXXArea refer to that.

      private void ClearRestrictedArea()
      {
         // Restricted areas are keyed by the container item, so removing that key drops its band
         // before a move.
         if (OleContainerItem != null)
         {
            ((IRestrictedAreaAlignmentGrid)_alignmentGrid).RestrictedAreas.Remove(OleContainerItem);
         }
      }

      /// <summary>
      /// Writes the container's band using InputSectionActualHeight as its top. Callers that move
      /// the container therefore also set the input height to the new top (ResizeAndNotify,
      /// SetInitialSize) and call this again.
      /// </summary>
      private void SetRestrictedArea()
      {
         if (OleContainerItem != null)
         {
            // Absolute y range from the component origin. For example, input 60 and container
            // height 100 give the band (60, 160). With the input section hidden the band starts at
            // 0.
            var newRestrictedArea = new Pair<double, double>(InputSectionActualHeight, InputSectionActualHeight + OleContainerItemHeight);
            var restrictedAreasDictionary = ((IRestrictedAreaAlignmentGrid)_alignmentGrid).RestrictedAreas;
            // Replaces an existing entry or adds a new one, so the call can repeat without a
            // duplicate-key failure.
            if (restrictedAreasDictionary.ContainsKey(OleContainerItem))
            {
               restrictedAreasDictionary[OleContainerItem] = newRestrictedArea;
            }
            else
            {
               restrictedAreasDictionary.Add(OleContainerItem, newRestrictedArea);
            }
         }
      }

      /// <summary>
      /// Only collapsed sections are scanned for items with a positive ErrorCount. The result goes
      /// to the model, which can then flag an error that is out of sight.
      /// </summary>
      public void IndicateHiddenErrors()
      {
         bool hiddenError = false;
         if (!IsInputSectionVisible)
         {
            // Items that do not implement ICalculatableInfo never count as errors.
            hiddenError = InputItems.Any(item => ((item as ICalculatableInfo) != null) && ((ICalculatableInfo)item).ErrorCount > 0);
         }
         // The output scan is skipped once the input scan has already found an error.
         if (!hiddenError && !IsOutputSectionVisible)
         {
            hiddenError = OutputItems.Any(item => ((item as ICalculatableInfo) != null) && ((ICalculatableInfo)item).ErrorCount > 0);
         }
         _model.SetErrorInHiddenSection(hiddenError);
      }
      #endregion

      #region Properties

      public EngineError Error
      {
         get { return _model.Error; }
      }

      /// <summary>
      /// There's no binding to OleContainerItem because the OleContainerItem may be initialized in the background thread, hence UI access is forbidden.
      /// To solve this problem the OleContainerItem is initialized in the foreground thread in the BindingExpressionHelper.VisualsCompleted
      /// method when the Mathboard completely finished it's initialization sequence using the data created in the ExcelComponentModel's 
      /// initialization.
      /// </summary>
      public IOleContainerItem OleContainerItem
      {
         get { return _model.OleContainerItem; }
      }

      /// <summary>
      /// Attaches the container once. If a container is already set or the argument is null, the
      /// assertion fails and nothing changes.
      /// </summary>
      private void SetOleContainerItem(IOleContainerItem container)
      {
         // Only allow setting while there's no OleContainerItem yet.
         if (DebugTools.DevAssert(OleContainerItem == null && container != null).Failed)
            return;

         // The container is stored on the model, so OleContainerItem and everything derived from
         // it read this value from now on.
         _model.OleContainerItem = container;

         // The MinSizeChanged subscription makes container minimum-size changes recompute
         // MinimumSize and possibly force a resize. HandleGridCellSizeChanged detaches and
         // reattaches this handler.
         IOleContainerItemViewModel oleContainerViewModel = container.ViewModel;
         if (DebugTools.AssertNotNull(oleContainerViewModel).Passed)
         {
            oleContainerViewModel.MinSizeChanged += OleContainerMinSizeChanged;
         }

         //UpdateSectionHeights() must be called after the OleComponent (specifically the OleObject) was loaded and thus its measures are determinable.
         OleComponentItemMgr.ExecuteOnLoad(OleContainerItem, () =>
         {
            // Deferred until the container has loaded, because the container's size is unknown
            // before then. Blank section indicator labels are filled from the model's block
            // section names, so _sectionIndicators must hold at least BlockSectionCount entries.
            for (uint i = 0; i < _model.BlockSectionCount; i++)
            {
               if (string.IsNullOrEmpty(_sectionIndicators[(int)i].Text))
               {
                  _sectionIndicators[(int)i].Text = _model.GetBlockSectionName(i);
               }
            }
            // The subclass hook runs before UpdateSectionHeights, so anything it changes is
            // reflected in the restricted area and section heights.
            OnLoadOleContainerItem();

            UpdateSectionHeights();
         });
      }

      /// <summary>
      /// Template Method pattern.
      /// </summary>
      protected virtual void OnLoadOleContainerItem()
      {
         // default doesn't do anything.
      }

      /// <summary>
      /// Yields null when there is no container. The assertion reports that case instead of
      /// throwing.
      /// </summary>
      private IOleContainerItemViewModel OleContainerItemViewModel =>
         DebugTools.AssertNotNull(OleContainerItem).Failed ? null : OleContainerItem.ViewModel;

      internal double OleContainerItemTop
      {
         get
         {
            // NaN when no container is attached. SetInsertionPoint asserts that the value is valid
            // before using it.
            return OleContainerItem == null ? Double.NaN : OleComponentItemMgr.GetItemOleComponentLocation(OleContainerItem).Y;
         }
         set
         {
            // Setting this does nothing until a container exists.
            if (OleContainerItem != null)
            {
               // The old band is removed before the move and rebuilt after it, so the grid never
               // keeps a stale band for the container.
               ClearRestrictedArea();

               // The requested top is snapped to a grid line, searching downward and ignoring
               // bounds. The container therefore sits on a row boundary even if the caller passed
               // a fractional value.
               Point containerTop = _alignmentGrid.GetNearestIntersectionPointDisregardingBounds(new Point(0, value),
                  GridRestriction.Lines, Direction.Down);
               OleComponentItemMgr.SetItemOleComponentLocation(OleContainerItem, containerTop);
               // Within its own section the container sits at the origin. This is why
               // HandleMouseDown shifts the container's rectangle down by its top.
               base.SetItemLocation(OleContainerItem, default(Point));

               SetRestrictedArea();
            }
         }
      }

      /// <summary>
      /// Size.Empty has negative-infinity width and height, so the derived height, width and
      /// OutputSectionActualTop are not finite while no container exists.
      /// </summary>
      internal Size OleContainerItemSize
      {
         get { return OleContainerItem == null ? Size.Empty : OleComponentItemMgr.GetSize(OleContainerItem); }
      }

      protected double OleContainerItemHeight
      { get { return OleContainerItemSize.Height; } }

      protected double OleContainerItemWidth
      { get { return OleContainerItemSize.Width; } }

      public WhiteboardItemsCollection InputItems { get; private set; }

      public WhiteboardItemsCollection OutputItems { get; private set; }

      public bool IsInputSectionVisible
      {
         get { return _isInputSectionVisible; }
         set { SetInputSectionVisibilityState(value); }
      }

      protected void SetInputSectionVisibilityState(bool bVisible, bool bMoveInsertionPoint = true)
      {
         // Does nothing when the state already matches, so repeated calls have no side effects.
         if (IsInputSectionVisible != bVisible)
         {
            _isInputSectionVisible = bVisible;
            OnPropertyChanged(@"IsInputSectionVisible");

            // Selections and the active item inside the newly hidden section are dropped first.
            // The minimum height is then recomputed with the new visibility.
            DeselectItems();
            UpdateMinimumHeight();

            if (IsInputSectionVisible)
            {
               // The indicator keeps its height while hidden (only InputSectionActualHeight
               // reports 0), so showing or hiding adds or removes exactly that height from the
               // content.
               ContentHeight += InputSectionIndicator.Height;
            }
            else
            {
               ContentHeight -= InputSectionIndicator.Height;
            }

            // The band moves with the input: to y 0 when input is hidden, back below it when
            // shown.
            SetRestrictedArea();

            // The insertion point is relocated only when the container has loaded and the caller
            // asks for it. Callers can pass false to keep the caret where it is.
            if ((OleContainerItem != null && WhiteboardItemMgr.IsItemLoaded(OleContainerItem)) && bMoveInsertionPoint)
            {
               if (IsInputSectionVisible)
               {
                  if (IsOutputSectionVisible)
                  {
                     // Both sections are now shown. The caret moves down by the revealed input
                     // height minus one row, then snaps to the next intersection below. For
                     // example, input 60 and cell 20 give a shift of 40.
                     Point newInsertionPoint = InsertionPoint;
                     newInsertionPoint.Offset(0, InputSectionActualHeight - _alignmentGrid.GridCellSize.Height);
                     InsertionPoint = _alignmentGrid.GetNearestIntersectionInDirection(newInsertionPoint, Direction.Down);
                  }
                  else
                  {
                     // Only input is shown, so the caret goes to the first column at the input
                     // section's top.
                     InsertionPoint =
                        _alignmentGrid.GetNearestIntersectionInDirection(
                           new Point(_alignmentGrid.GridCellSize.Width, InputSectionActualTop), Direction.Down);
                  }
               }
               else if (IsOutputSectionVisible)
               {
                  // Input is now hidden and output is shown. The test uses the output indicator's
                  // Top, which SetIndicatorsDimensions has not updated yet, so it checks whether
                  // the caret was in the output band before the shift.
                  var newInsertionPointBoundingBox = new Rect(0, OutputSectionIndicator.Top, OleContainerItemWidth,
                     OutputSectionIndicator.Height);
                  if (!newInsertionPointBoundingBox.Contains(InsertionPoint))
                  {

                     // The caret was outside the output band, so it jumps to the output section's
                     // first column.
                     InsertionPoint =
                        _alignmentGrid.GetNearestIntersectionInDirection(new Point(_alignmentGrid.GridCellSize.Width,
                           OutputSectionActualTop), Direction.Down);
                  }
                  else
                  {
                     // The caret was inside the output band. It moves up by the hidden input
                     // height so it keeps its place within the output, for example y 200 becomes
                     // 140 when input is 60.
                     InsertionPoint = new Point(InsertionPoint.X, InsertionPoint.Y - InputSectionIndicator.Height);
                  }
               }
               else
               {
                  // With both sections hidden there is nowhere to insert, so the crosshair is
                  // turned off.
                  IsCrosshairVisible = false;
               }
            }

            // Hiding may bury errored items, and showing may reveal them, so the hidden-error flag
            // is refreshed last.
            IndicateHiddenErrors();
         }
      }

      private double InputSectionActualTop
      {
         // A hidden input section starts at 0 because it takes no space on the surface.
         get { return IsInputSectionVisible ? InputSectionIndicator.Top : 0; }
      }

      public double InputSectionActualHeight
      {
         // Reads 0 while the input is hidden, even though the indicator keeps its stored height.
         get { return IsInputSectionVisible ? InputSectionIndicator.Height : 0; }
         set
         {
            // Writes are ignored while input is hidden, except when the indicator height is still
            // 0. This lets a starting height be set on a section that begins collapsed.
            if (IsInputSectionVisible || InputSectionIndicator.Height == 0.0)
            {
               InputSectionIndicator.Height = value;
            }
         }
      }

      public bool IsOutputSectionVisible
      {
         // The section counts as visible only if the subclass provides one and its flag is set.
         get { return OutputSectionExists && _isOutputSectionVisible; }
         set { SetOutputSectionVisibilityState(value); }
      }

      protected void SetOutputSectionVisibilityState(bool bVisible, bool bMoveInsertionPoint = true)
      {
         if (IsOutputSectionVisible != bVisible)
         {
            _isOutputSectionVisible = bVisible;
            OnPropertyChanged(@"IsOutputSectionVisible");

            // The minimum height is updated before deselection here, the reverse of the input
            // path. Neither step reads the other's result.
            UpdateMinimumHeight();
            DeselectItems();

            // Computed once before the branch, so both show and hide use the same
            // loaded-and-requested test.
            bool doMoveInsertionPoint = (OleContainerItem != null && WhiteboardItemMgr.IsItemLoaded(OleContainerItem)) && bMoveInsertionPoint;
            if (IsOutputSectionVisible)
            {
               ContentHeight += OutputSectionIndicator.Height;
               // The caret moves into output only when input is hidden. Otherwise it stays where
               // it was in the input section.
               if (doMoveInsertionPoint && !IsInputSectionVisible)
               {
                  InsertionPoint =
                     _alignmentGrid.GetNearestIntersectionInDirection(
                        new Point(_alignmentGrid.GridCellSize.Width, OutputSectionActualTop), Direction.Down);
               }
            }
            else
            {
               // Hiding output moves the caret only when it is outside the input band, or hides
               // the crosshair when neither section is left. Content shrinks after the caret has
               // moved.
               if (doMoveInsertionPoint)
               {
                  if (IsInputSectionVisible)
                  {
                     // The input band spans the container's width from the input top down the
                     // input height.
                     var newInsertionPointBoundingBox = new Rect(0, InputSectionIndicator.Top, OleContainerItemWidth,
                        InputSectionIndicator.Height);
                     if (!newInsertionPointBoundingBox.Contains(InsertionPoint))
                     {
                        InsertionPoint =
                           _alignmentGrid.GetNearestIntersectionInDirection(
                              new Point(_alignmentGrid.GridCellSize.Width, InputSectionActualTop), Direction.Down);
                     }
                  }
                  else
                  {
                     IsCrosshairVisible = false;
                  }
               }
               // The content shrinks by the stored output height, mirroring the growth when the
               // section is shown again.
               ContentHeight -= OutputSectionIndicator.Height;
            }

            IndicateHiddenErrors();
         }
      }

      private double OutputSectionActualTop
      {
         // Output starts right under the container. With input hidden that is the container height
         // alone, for example 0 + 100 = 100. The value is not finite without a container.
         get { return InputSectionActualHeight + OleContainerItemHeight; }
      }

      public double OutputSectionActualHeight
      {
         // Reads 0 while the output is hidden or does not exist.
         get { return IsOutputSectionVisible == false ? 0 : OutputSectionIndicator.Height; }
         set
         {
            // Same guard as the input setter: hidden sections accept a height only while their
            // indicator height is 0.
            if (IsOutputSectionVisible || OutputSectionIndicator.Height == 0.0)
            {
               OutputSectionIndicator.Height = value;
            }
         }
      }

      /// <summary>
      /// Slot 0 of _sectionIndicators is the input section. The output section is slot 1.
      /// </summary>
      public SectionIndicatorInfo InputSectionIndicator
      {
         get { return _sectionIndicators[0]; }
         set { _sectionIndicators[0] = value; }
      }

      public SectionIndicatorInfo OutputSectionIndicator
      {
         get { return _sectionIndicators[1]; }
         set { _sectionIndicators[1] = value; }
      }

      /// <summary>
      /// Refreshes the band and the output indicator's top, then gives output whatever content
      /// height is left. For example, content 400 with input 60 and container 160 leaves an output
      /// height of 180.
      /// </summary>
      private void UpdateSectionHeights()
      {
         SetRestrictedArea();
         SetIndicatorsDimensions();
         OutputSectionActualHeight = ContentSize.Height - OutputSectionActualTop;
      }

      /// <summary>
      /// Single-item form used when one child gains focus.
      /// </summary>
      private bool ExpandSectionIfNeeded(IWhiteboardItem item)
      {
         return ExpandSectionIfNeeded(new[] { item });
      }

      /// <summary>
      /// Shows a hidden section that holds any of the items, so they are never focused or selected
      /// out of sight. Returns whether a section was shown.
      /// </summary>
      private bool ExpandSectionIfNeeded(IEnumerable<IWhiteboardItem> items)
      {
         bool expanded = false;
         // Each hidden section that holds any of the items is shown, so focus or selection never
         // lands out of sight.
         if (!IsInputSectionVisible && items.Any(InputItems.Contains))
         {
            SetInputSectionVisibilityState(true);
            expanded = true;
         }
         // The OutputSectionExists test keeps a nonexistent output section from being toggled.
         if (!IsOutputSectionVisible && OutputSectionExists && items.Any(OutputItems.Contains))
         {
            SetOutputSectionVisibilityState(true);
            expanded = true;
         }
         return expanded;
      }

      /// <summary>
      /// Drops selections and the active item that sit in a hidden section.
      /// </summary>
      private void DeselectItems()
      {
         if (HasSelectedItems)
         {
            var wrongSelections = new List<IWhiteboardItem>();
            IEnumerable<IWhiteboardItem> inputItems = InputItems.Intersect(SelectedItems);
            IEnumerable<IWhiteboardItem> outputItems = OutputItems.Intersect(SelectedItems);

            bool hasSelectionsInInput = !inputItems.IsNullOrEmpty();
            bool hasSelectionsInOutput = !outputItems.IsNullOrEmpty();
            bool hasSelectionsInBothSections = hasSelectionsInOutput && hasSelectionsInInput;
            // If a hidden section is involved and the selection spans both sections, the whole
            // selection is cleared rather than split.
            if (((!IsInputSectionVisible && hasSelectionsInBothSections) ||
                 (!IsOutputSectionVisible && hasSelectionsInBothSections)))
            {
               wrongSelections.AddRange(SelectedItems);//if only output case, will get here first
            }
            else
            {
               // Otherwise only the items in the hidden section are unselected, and selections in
               // the visible section survive.
               if (!IsInputSectionVisible && hasSelectionsInInput)
               {
                  wrongSelections.AddRange(inputItems);
               }
               if (!IsOutputSectionVisible && hasSelectionsInOutput)
               {
                  wrongSelections.AddRange(outputItems);
               }
            }
            UnSelectItems(wrongSelections);
         }
         // An active item inside a hidden section is deactivated, so editing cannot continue out
         // of view.
         if (ActiveItem != null)
         {
            if ((!IsInputSectionVisible && InputItems.Contains(ActiveItem)) || (!IsOutputSectionVisible && OutputItems.Contains(ActiveItem)))
            {
               ActiveItem = null;
            }
         }
      }

      #endregion

      #region Command related

      /// <summary>
      /// The routed commands run the relay commands, so keyboard or menu toggles go through the
      /// same undoable ToggleSectionVisibilityCommand.
      /// </summary>
      protected override void SetupCommandBindings()
      {
         base.SetupCommandBindings();
         CreateCommandBinding(ToggleInputSectionVisibility,
            ToggleInputSectionVisibilityCommand.Execute);
         CreateCommandBinding(ToggleOutputSectionVisibility,
            ToggleOutputSectionVisibilityCommand.Execute);
      }
      #endregion

      #region Event Handling

      /// <summary>
      /// The hidden section is revealed before base focus handling, so the focused item is on
      /// screen when the base acts on it.
      /// </summary>
      protected override void HandleChildItemGotFocus(IWhiteboardItem item)
      {
         ExpandSectionIfNeeded(item);
         base.HandleChildItemGotFocus(item);
      }

      /// <summary>
      /// Overlap separation gets the shared item manager, so it works in the same
      /// component-relative positions as this class.
      /// </summary>
      protected override SeparateOverlappedItemsCommand CreateSeparateOverlappedItemsCommand(IEnumerable<IWhiteboardItem> itemsToSeparate, Dimension dimension)
      {
         return new SeparateOverlappedItemsCommand(this, itemsToSeparate, dimension, true, OleComponentItemMgr);
      }

      /// <summary>
      /// Whether bring-into-view is suppressed follows the container's setting, so activating a
      /// child scrolls the same way the container does.
      /// </summary>
      protected override void ActivateItem(IWhiteboardItem item)
      {
         WhiteboardItemMgr.SuppressBringIntoViewIfNeededAndExecute(item, () => base.ActivateItem(item), WhiteboardItemMgr.IsSuppressBringIntoView(OleContainerItem));
      }

      /// <summary>
      /// Clicking the container activates the whole component, and the base click simulation is
      /// skipped.
      /// </summary>
      protected override void SimulateItemClickAndFireActivated(IWhiteboardItem item, Point location, int numberOfClicks)
      {
         if (item == OleContainerItem)
         {
            Activate(true);
            return;
         }
         WhiteboardItemMgr.SuppressBringIntoViewIfNeededAndExecute(item, () => base.SimulateItemClickAndFireActivated(item, location, numberOfClicks), WhiteboardItemMgr.IsSuppressBringIntoView(OleContainerItem));
      }
      #endregion

      #region Command Factories

      /// <summary>
      /// Pasting uses the OLE-aware command, which grows the input section when pasted items land
      /// below it.
      /// </summary>
      public override PasteItemsCommand GetPasteItemsCommand(string commandName, IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
      {
         return new PasteOleComponentItemsCommand(this, commandName, pasteItemsAtLocation);
      }

      #endregion

      #region Find and Replace

      public override bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options,
           List<Pair<int, int>> subscriptPositions)
      {
         // Nothing can match on a whiteboard with no items.
         if (WhiteboardItems == null)
         {
            return false;
         }

         // With nothing active or selected, the start is set to negative or positive infinity, so
         // every item qualifies in the search direction.
         IWhiteboardItem selectedItem = ActiveOrSelectedItems.FirstOrDefault();
         Point startPoint = selectedItem != null ? GetItemLocation(selectedItem) :
            (direction == LogicalDirection.Forward ? new Point(double.NegativeInfinity, double.NegativeInfinity) :
            new Point(double.PositiveInfinity, double.PositiveInfinity));

         // Keeps items at or past the start according to the model's position comparer. For a
         // backward search the sequence is reversed so it is walked the other way.
         var restrictorsToSearchFrom = direction == LogicalDirection.Forward ?
            WhiteboardItems.Where(item => _whiteboardModel.PositionComparer.Compare(startPoint, GetItemLocation(item)) <= 0) :
            WhiteboardItems.Where(item => _whiteboardModel.PositionComparer.Compare(GetItemLocation(item), startPoint) <= 0).Reverse();
         // Items for which no find restrictor can be made are skipped.
         var searchRestrictorsToApply = restrictorsToSearchFrom.Select(WhiteboardItemSearchRestrictor.TryCreateFindRestrictor).Where(restrictor => restrictor != null);

         bool isMatch = false;
         foreach (var restrictor in searchRestrictorsToApply)
         {
            // The loop stops at the first region that reports a match.
            if (isMatch)
               break;

            var disposition = restrictor.SearchableRegion as IWhiteboardItem;
            // A region inside a hidden section is revealed before it is searched, so a found match
            // is visible.
            if (!IsInputSectionVisible && InputItems.Contains(disposition))
            {
               SetInputSectionVisibilityState(true);
            }
            else if (!IsOutputSectionVisible && OutputItems.Contains(disposition))
            {
               SetOutputSectionVisibilityState(true);
            }
            isMatch = restrictor.FindOnce(text, startFromCaret, direction, options, subscriptPositions);
            // Only the first region searched starts from the caret. Later regions are searched
            // from their start.
            startFromCaret = false;
         }
         return isMatch;
      }
      #endregion

      #region Properties

      /// <summary>
      /// The crosshair reads hidden, and cannot be shown, while both sections are collapsed.
      /// </summary>
      public override bool IsCrosshairVisible
      {
         get { return (base.IsCrosshairVisible && (IsInputSectionVisible || IsOutputSectionVisible)); }
         set { base.IsCrosshairVisible = value && (IsInputSectionVisible || IsOutputSectionVisible); }
      }
      #endregion

      #region IWhiteboardViewModel Members

      /// <summary>
      /// Items can be added only where the crosshair is shown, which requires a visible section.
      /// </summary>
      public override bool CanAddItems
      {
         get { return base.CanAddItems && IsCrosshairVisible; }
      }

      /// <summary>
      /// Points inside the container's restricted band cannot be insertion points.
      /// </summary>
      protected override bool IsValidInsertionPoint(Point pt)
      {
         return !((IRestrictedAreaAlignmentGrid)_alignmentGrid).IsWithinRestrictedArea(pt);
      }

      /// <summary>
      /// Keyboard moves skip over the container's band instead of stopping inside it.
      /// </summary>
      protected override Point GetNextIntersectionForMove(Point currentLocation, Direction direction)
      {
         return ((IRestrictedAreaAlignmentGrid)_alignmentGrid).GetNextIntersectionIgnoringRestrictedAreas(currentLocation, direction);
      }
      #endregion

      #region WhiteboardItems related

      #region Event Handling

      /// <summary>
      /// The base resizes first. Section heights are then reworked from the new content size.
      /// </summary>
      public override void FireChildCausedResize(Size oldSize, Size newSize)
      {
         base.FireChildCausedResize(oldSize, newSize);
         UpdateSectionHeights();
      }

      protected override void SelectedItemsAddNew(IEnumerable<IWhiteboardItem> items)
      {
         // The container is never selectable. If only the container was requested, nothing
         // happens.
         items = items.Where(item => !item.Equals(OleContainerItem)).ToList();
         if (items.Any())
         {
            // Revealing the hidden section first means the new selection is not immediately undone
            // by DeselectItems.
            ExpandSectionIfNeeded(items);
            base.SelectedItemsAddNew(items);
         }
      }

      /// <summary>
      /// The item is removed from whichever section holds it before the base finishes the removal.
      /// </summary>
      protected override void HandleItemRemoved(IWhiteboardItem item)
      {
         // Descendent-Timing: At this time the parentless Descendents are leftover, however the item itself is disconnected
         // from the Whiteboard.
         if (InputItems.Contains(item))
         {
            InputItems.Remove(item);
         }
         else if (OutputItems.Contains(item))
         {
            OutputItems.Remove(item);
         }
         base.HandleItemRemoved(item);
      }

      protected override bool CanTraverse(FocusNavigationDirection direction)
      {
         //Allow traversal to a gridline regardless of its status, visible or not, and to focused items
         //focusedItem and item can be null if there are no gridlines (focusedItem) or no items to focus on item.
         bool result = false;
         // No predicted target means no traversal. A target that is not a FrameworkElement counts
         // as traversable.
         IWhiteboardItem focusedItem = PredictFocus(direction);
         if (focusedItem != null)
         {
            FrameworkElement focusedElement = focusedItem as FrameworkElement;
            result = (focusedElement == null || focusedElement.IsVisible);
         }
         return result;
      }

      public override void TabInto(FocusNavigationDirection dir)
      {
         // There must be at least one tab-navigatable item, since First and Last throw when none
         // matches.
         IWhiteboardItem item = dir == FocusNavigationDirection.Next ?
            WhiteboardItems.First(i => WhiteboardItemMgr.IsTabNavigatable(i)) : WhiteboardItems.Last(i => WhiteboardItemMgr.IsTabNavigatable(i));
         var element = item as FrameworkElement;
         if (element != null && element.IsVisible)
         {
            WhiteboardItemMgr.TabInto(item, dir);
         }
         else
         {
            // An invisible target, such as one in a collapsed section, activates the component
            // itself instead.
            Activate(true);
         }
      }

      /// <summary>
      /// When the point is on the container, a horizontal move jumps over its width plus one cell.
      /// For example, a container 200 wide with cell 20 gives a move of -220 to the left.
      /// </summary>
      public override Vector? NavigateInto(Direction direction, Point point)
      {
         Vector? result = null;
         var oleContainerItem = GetChildItemFromLocation(point) as IOleContainerItem;
         switch (direction)
         {
            case Direction.Left:
               if (oleContainerItem != null)
               {
                  result = new Vector(-OleContainerItemWidth - _alignmentGrid.GridCellSize.Width, 0);
               }
               break;
            case Direction.Right:
               if (oleContainerItem != null)
               {
                  result = new Vector(OleContainerItemWidth + _alignmentGrid.GridCellSize.Width, 0);
               }
               break;
            case Direction.Up:
               // Vertical moves also jump the container's height when both sections are hidden,
               // since the container is the only thing on the surface.
               if (oleContainerItem != null || (!IsInputSectionVisible && !IsOutputSectionVisible))
               {
                  result = new Vector(0, -OleContainerItemHeight - _alignmentGrid.GridCellSize.Height);
               }
               break;
            case Direction.Down:
               if (oleContainerItem != null || (!IsInputSectionVisible && !IsOutputSectionVisible))
               {
                  result = new Vector(0, OleContainerItemHeight + _alignmentGrid.GridCellSize.Height);
               }
               break;
         }
         // All other cases fall back to the base navigation.
         return result ?? base.NavigateInto(direction, point);
      }
      #endregion

      #region Item Placement

      /// <summary>
      /// Locations reported to the base are component-relative, not section-relative.
      /// </summary>
      public override Point GetItemLocation(IWhiteboardItem item)
      {
         return OleComponentItemMgr.GetItemOleComponentLocation(item);
      }

      public override void SetItemLocation(IWhiteboardItem item, Point location)
      {
         Point basePos = location;

         // The container is stored directly, its band is refreshed, and the method returns before
         // the placement-based error update.
         if (item == OleContainerItem)
         {
            OleComponentItemMgr.SetItemOleComponentLocation(item, location);
            SetRestrictedArea();
            return;
         }
         else
         {
            // Output items are converted to section-relative positions by subtracting the stored
            // input height and the container height. For example, with input 60 and container 100,
            // y 200 becomes 40.
            if (OutputItems.Contains(item))
               basePos.Offset(0, -(InputSectionIndicator.Height + OleContainerItemHeight));

            // A position left of or above its section's origin is ignored, for example y 150
            // giving -10. Both the manager and base locations then stay unchanged.
            if (basePos.Y.IsGreaterThanOrEqual(0) && basePos.X.IsGreaterThanOrEqual(0))
            {
               OleComponentItemMgr.SetItemOleComponentLocation(item, location);
               base.SetItemLocation(item, basePos);
            }
         }

         // Runs even when the position was rejected above, so the model re-checks errors that
         // depend on the item's placement.
         _model.UpdateCustomErrorBasedOnPlacement(item);
      }

      public override void AddItemAtLocation(IWhiteboardItem item, Point location)
      {
         // While input is hidden, visible coordinates sit one input height higher than component
         // coordinates. They are shifted down, for example y 30 becomes 90 with input 60.
         if (!IsInputSectionVisible)
         {
            location.Offset(0, InputSectionIndicator.Height);
         }
         base.AddItemAtLocation(item, location);
      }
      #endregion

      #region Item Management
      protected override void HandleItemAdded(IWhiteboardItem item)
      {
         // The base registers the item first, so the manager knows it before it is sorted into a
         // section.
         base.HandleItemAdded(item);

         // Add the OleContainerItem to its own section. This also allows us to catch the case of
         // moving or resizing the OleContainerItem in undo/redo of the Resize command.
         var newOleContainer = item as IOleContainerItem;
         // When the container arrives it is attached, and once it has loaded the queued items are
         // sorted by their location relative to it.
         if (newOleContainer != null)
         {
            SetOleContainerItem(newOleContainer);
            OleComponentItemMgr.ExecuteOnLoad(OleContainerItem, () =>
            {
               _itemsToBeAdded.Each(AddItemToAppropriateSection);
               _itemsToBeAdded.Clear();
            });
         }
         else
         {
            // Other items are sorted after the container loads. Until a container exists they wait
            // in _itemsToBeAdded.
            if (OleContainerItem != null)
            {
               OleComponentItemMgr.ExecuteOnLoad(OleContainerItem, () => AddItemToAppropriateSection(item));
            }
            else
            {
               _itemsToBeAdded.Add(item);
            }
         }
      }

      /// <summary>
      /// The split line is the container's bottom. For example, with top 60 and height 100 the
      /// threshold is 160.
      /// </summary>
      private void AddItemToAppropriateSection(IWhiteboardItem item)
      {
         var itemLocation = OleComponentItemMgr.GetItemOleComponentLocation(item);
         var containerTopLeftLocation = OleComponentItemMgr.GetItemOleComponentLocation(OleContainerItem);
         double threshold = containerTopLeftLocation.Y + OleContainerItemHeight;

         // Items above the threshold go to input, with their section location equal to their
         // component location.
         if (itemLocation.Y < threshold)
         {
            // Items that are pasted are positioned, but not added to the correct section and thus we must remove first.
            if (OutputItems.Contains(item))
            {
               OutputItems.Remove(item);
            }
            WhiteboardItemMgr.SetItemLocation(item, itemLocation);
            // The Contains checks make re-sorting an item idempotent, so re-running after a paste
            // does not duplicate it.
            if (!InputItems.Contains(item))
            {
               InputItems.Add(item);
            }
         }
         else
         {
            // Items at or below the threshold go to output, with y made section-relative. For
            // example, y 200 with threshold 160 becomes 40.
            Point offsetLocation = itemLocation;
            offsetLocation.Y -= threshold;
            if (InputItems.Contains(item))
            {
               InputItems.Remove(item);
            }
            WhiteboardItemMgr.SetItemLocation(item, offsetLocation);
            if (!OutputItems.Contains(item))
            {
               OutputItems.Add(item);
            }
         }
         // Section membership changed, so whether a hidden section holds errors may have changed
         // too.
         IndicateHiddenErrors();
      }

      /// <summary>
      /// Enumerates descendants while skipping the container's type, so its internals are not
      /// reported as mathboard children.
      /// </summary>
      public override IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantItemssBypassWhiteboard()
      {
         return RecursivelyEnumerateDescendantsIgnoringTypes(WhiteboardItems, typeof(IOleContainerItem));
      }

      #endregion
      #endregion

      #region Layout, Arrangement, Overlaps, and Dimension

      protected override bool ItemsOverlapped(IEnumerable<IWhiteboardItem> items)
      {
         return OleComponentItemMgr.ItemsOverlapped(items);
      }

      public override Rect GetItemRect(IWhiteboardItem item)
      {
         Rect rect = OleComponentItemMgr.GetItemRect(item);
         // Rectangles are reported in visible coordinates, shifted up by the input height while
         // input is hidden.
         if (!IsInputSectionVisible)
         {
            rect.Offset(0, -InputSectionIndicator.Height);
         }
         return rect;
      }

      public override IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending)
      {
         return OleComponentItemMgr.SortItemsByLocation(items, descending);
      }

      /// <summary>
      /// Does the inverse of GetItemRect: the point is shifted down to component coordinates before
      /// hit-testing.
      /// </summary>
      protected override IWhiteboardItem GetChildItemFromLocation(Point point)
      {
         Point oleContainerItemPoint = point;
         if (!IsInputSectionVisible)
         {
            oleContainerItemPoint.Offset(0, InputSectionIndicator.Height);
         }
         // Searches from the end, so the last item in the collection wins where rectangles
         // overlap.
         return WhiteboardItems.Reverse().FirstOrDefault(whiteboardItem =>
                    OleComponentItemMgr.GetItemRect(whiteboardItem).ContainsAccountingForMeasurementError(oleContainerItemPoint));
      }

      protected override void SetInsertionPoint(Point insertionPoint)
      {
         DebugTools.DevAssert(OleContainerItemTop.IsValid());
         // Half a grid row, used as the snap margin around the container.
         double deltaY = Grid.GridCellSize.Height / 2;
         // A caret within half a row above the container is pushed up another half row. For
         // example, with cell 20 and top 100, y 95 becomes 85, which keeps it in the input
         // section.
         if (IsInputSectionVisible && insertionPoint.Y.IsBetween(OleContainerItemTop - deltaY, OleContainerItemTop))
         {
            insertionPoint.Y -= deltaY;
         }
         else if (IsOutputSectionVisible && insertionPoint.Y.IsBetween(OutputSectionActualTop, OutputSectionActualTop + deltaY))
         {
            // A caret within half a row below the output top is pushed down half a row, into the
            // output section.
            insertionPoint.Y += deltaY;
         }

         //After all the fixing and munging of the insertionpoint, call the base class implementation which eventually calls the appropriate Relocate methods
         base.SetInsertionPoint(insertionPoint);

         // With only one section shown, the resulting caret is asserted to be inside that section.
         if (IsInputSectionVisible && !IsOutputSectionVisible)
         {
            DebugTools.DevAssert(InsertionPoint.Y.IsLessThan(OleContainerItemTop));
         }
         else if (!IsInputSectionVisible && IsOutputSectionVisible)
         {
            DebugTools.DevAssert(InsertionPoint.Y.IsGreaterThan(OutputSectionActualTop));
         }
      }

      public override bool IsValidLocation(IWhiteboardItem item, IDictionary<IWhiteboardItem, Point> newLocations,
         bool allowGrowthDownOrRight)
      {
         // IsValidLocation is not the right place to restrict edit items to the input section,
         // as the behavior is specific to the drag operation, which does set the location individually
         // (this function is for group moves, not drags). 
         // See ItemConfigurableHelper.SetPosition

         if (!newLocations.Keys.Contains(OleContainerItem))
         {
            // The new location must not be inside the oleContainerItem's bounding box.
            Point newUnadjustedLocation = newLocations[item];
            // The container's bottom. An output item may not move to or above this line unless the
            // container itself is part of the move.
            double thresholdY = OleContainerItemTop + OleContainerItemHeight;
            // This indexer throws when item is not a key of newLocations, so callers include it.
            if (OutputItems.Contains(item) && newUnadjustedLocation.Y <= thresholdY)
            {
               return false;
            }
         }

         IDictionary<IWhiteboardItem, Point> convertedNewLocations = newLocations;
         // With input hidden, every proposed location is shifted up by the input height into
         // visible coordinates before the base checks bounds.
         if (!IsInputSectionVisible)
         {
            convertedNewLocations =
               newLocations.ToDictionary(origEntry => origEntry.Key,
                  origEntry =>
                     {
                        Point newLocation = origEntry.Value;
                        newLocation.Offset(0, -InputSectionIndicator.Height);
                        return newLocation;
                     });
         }
         return base.IsValidLocation(item, convertedNewLocations, allowGrowthDownOrRight);
      }
      #endregion

      #region Mouse Event Handling

      public override bool HandleMouseDown(IWhiteboardControl sender, Point position, MouseButton button)
      {
         // A right click on the component control inside the container is consumed (true is
         // returned), so the base does not act on it.
         if ((button == MouseButton.Right) && (sender is IOleBaseComponentControl))
         {
            var oleContainerRect = WhiteboardItemMgr.GetItemRect(OleContainerItem);
            // The manager's rectangle for the container sits at the section origin, so it is moved
            // down by the container's top before hit-testing.
            oleContainerRect.Offset(0, OleContainerItemTop);
            if (oleContainerRect.Contains(position))
            {
               return true;
            }
         }
         return base.HandleMouseDown(sender, position, button);
      }
      #endregion

      #region Resizing

      /// <summary>
      /// Restore was called because an action such as Undo, Redo, Cut Cell/Column/Row, or Delete Cell/Column/Row occurred.
      /// This is very similar to the ResizeAndNotify, so the two have to be kept in sync.
      /// If InputSection and OutputSection both collapsed, the saved state is not restored.
      /// </summary>
      public override void RestoreSavedState()
      {
         if (IsInputSectionVisible || IsOutputSectionVisible)
         {
            base.RestoreSavedState();
         }
      }

      public Size Measure(Size availableSize)
      {
         // Every item is measured against the same available size, and that size is returned
         // unchanged.
         WhiteboardItems.Each(item => OleComponentItemMgr.Measure(item, availableSize));
         return availableSize;
      }

      private Size GetOleContainerItemMinSize(bool useDefault = false)
      {
         // Uses the container's default or current minimum size. The height is then snapped by
         // AlignHeightWithGridLines, which leaves it as is when no output section exists.
         Size oleContainerMinSize = useDefault ? OleContainerItemViewModel.DefaultMinSize : OleContainerItemViewModel.MinSize;

         // Align the OLE container height with grid lines
         // (But if this is the only visible section, we're OK)
         oleContainerMinSize.Height = AlignHeightWithGridLines(oleContainerMinSize.Height, isOleContainerItem: true);

         return oleContainerMinSize;
      }

      private void OleContainerMinSizeChanged(bool allowResize)
      {
         // The component minimum is recomputed on every change. The container is resized only when
         // allowed and when it is now smaller than its minimum in either dimension.
         MinimumSize = FindMinimumSize();
         Size oleContainerMinSize = GetOleContainerItemMinSize();
         if (allowResize)
         {
            if ((OleContainerItemSize.Height < oleContainerMinSize.Height) || (OleContainerItemSize.Width < oleContainerMinSize.Width))
            {
               ForceOleComponentResizeDueToOleContainerItemResize(false);
            }
         }
      }

      /// <summary>
      /// Restores the OleComponentItem to its physical limits by setting its width and its height.
      /// This is used when the OleContainerItem length or width gets larger (viaMinSizeChanged).
      /// </summary>
      protected void ForceOleComponentResizeDueToOleContainerItemResize(bool setExplicitMinHeight)
      {
         // The previous flag is saved and restored so a nested call does not clear an outer
         // resize. While the flag is set, FindMinimumSize uses its item-based branch.
         bool wasSetResizing = IsInternalResizing;
         IsInternalResizing = true;
         Size explicitMinimumSize = GetOleContainerItemMinSize();
         Size oleContainerItemSize = OleContainerItemSize;
         double newWidth = Math.Max(explicitMinimumSize.Width, oleContainerItemSize.Width);
         // Width never shrinks below the minimum. Height is forced to exactly the minimum on
         // request, otherwise it is floored. For example, a minimum of 200x80 and a current size
         // of 150x120 give 200x120, or 200x80 when forced.
         double newHeight = setExplicitMinHeight ? explicitMinimumSize.Height : Math.Max(explicitMinimumSize.Height, oleContainerItemSize.Height);
         var newSize = new Size(newWidth, newHeight);
         //Adjust the OleContainer to become minimal
         SetItemSize(OleContainerItem, newSize);

         OnResizeOleContainerItem();
         // The container's size changed, so the grid band was refreshed inside
         // OnResizeOleContainerItem before the flag is restored.
         IsInternalResizing = wasSetResizing;
      }

      /// <summary>
      /// Starts at three grid rows (Init) and is reset to that in UpdateSizeLimits.
      /// </summary>
      internal double SectionsMinimumHeight { get; set; }

      private double GetMinimumContentHeight(double containerHeight)
      {
         double minimumContentHeight = 0.0;

         // Each visible section adds SectionsMinimumHeight. For example, cell 20 gives 60 per
         // section, so with both shown and a container of 100 the minimum is 220.
         if (IsInputSectionVisible)
         {
            minimumContentHeight = SectionsMinimumHeight;
         }

         if (IsOutputSectionVisible)
         {
            minimumContentHeight += SectionsMinimumHeight;
         }

         return minimumContentHeight + containerHeight;
      }

      /// <summary>
      /// Returns 0 when the container view model is missing.
      /// </summary>
      private double GetMinimumContentHeight()
      {
         if (DebugTools.AssertNotNull(OleContainerItemViewModel).Passed)
         {
            Size explicitMinimumSize = GetOleContainerItemMinSize();
            return GetMinimumContentHeight(explicitMinimumSize.Height);
         }
         return 0.0;
      }

      /// <summary>
      /// Writes the strict minimum height and the public MinimumHeight together, so they agree.
      /// </summary>
      private void UpdateMinimumHeight()
      {
         _strictMinimumSize.Height = GetMinimumContentHeight();
         MinimumHeight = _strictMinimumSize.Height;
      }

      protected override Size FindMinimumSize()
      {
         return FindMinimumSize(false);
      }

      protected Size FindMinimumSize(bool useDefault)
      {
         if (DebugTools.AssertNotNull(OleContainerItemViewModel).Passed)
         {
            // The computed size is also cached in _strictMinimumSize for StrictMinimumSize.
            var minimumSize = _strictMinimumSize = FindMinimumSize(GetOleContainerItemMinSize(useDefault));
            return minimumSize;
         }

         // An empty size is returned when the container view model is missing.
         return new Size();
      }

      private Size FindMinimumSize(Size oleContainerItemMinimalSize)
      {
         double wMinimumSize;
         double hMinimumSize;

         //The check for IsResizing is here because When the OleContainerItembecomes narrow, ContentSize irregularly remains wide
         //because the mathboard does not detect any item overlap - because the items have empty space around them and big focus rectangles adjusting...
         //it mucks up the width of the OleComponent.
         if (IsResizing || IsInternalResizing)
         {
            // While resizing, width must also cover the rightmost item edge in either section, so
            // a narrowing drag cannot cut items off.
            wMinimumSize = Math.Max(oleContainerItemMinimalSize.Width, GetRightMostItemEdge(InputItems.Union(OutputItems)));

            hMinimumSize = AlignHeightWithGridLines(oleContainerItemMinimalSize.Height, true);
            //Don't deal with simply not isvisible, need IsVisible to unallocate the space when collapsing sections (and it satisfies below)
            if (IsInputSectionVisible)
            {
               // Each visible section contributes the larger of its current height and how far its
               // lowest item reaches. Output items are measured from the output top.
               hMinimumSize += Math.Max(InputSectionActualHeight, GetLowestItemEdge(InputItems));
            }
            if (IsOutputSectionVisible)
            {
               hMinimumSize += Math.Max(OutputSectionActualHeight, (GetLowestItemEdge(OutputItems) - OutputSectionActualTop));
            }
         }
         else
         {
            // When not resizing, only the container minimum plus the fixed section minimums apply.
            wMinimumSize = oleContainerItemMinimalSize.Width;
            hMinimumSize = GetMinimumContentHeight(AlignHeightWithGridLines(oleContainerItemMinimalSize.Height, true));
         }

         return new Size(wMinimumSize, hMinimumSize);
      }

      protected override Size StrictMinimumSize
      {
         get
         {
            return _strictMinimumSize;
         }
      }

      /// <summary>
      /// Any container size change moves the band's bottom, so the restricted area is rewritten.
      /// </summary>
      private void OnResizeOleContainerItem()
      {
         SetRestrictedArea();
      }

      private Size AdjustOleContainerItemSize(Size oleContainerItemSize)
      {
         // Snaps the container height and moves the content height by the same amount, so the
         // sections keep their heights. For example, with cell 20 a height of 110 gives 5.5 rows,
         // rounded to 6, so 120 with a delta of -10, and the content grows by 10.
         double alignedHeight = AlignHeightWithGridLines(oleContainerItemSize.Height, true);
         double delta = oleContainerItemSize.Height - alignedHeight;
         ContentSize = new Size(ContentSize.Width, ContentSize.Height - delta);
         oleContainerItemSize.Height = alignedHeight;
         // The manager's SetSize sets the size directly, unlike SetItemSize elsewhere.
         OleComponentItemMgr.SetSize(OleContainerItem, oleContainerItemSize);
         OnResizeOleContainerItem();
         return oleContainerItemSize;
      }

      /// <summary>
      /// Overridden because we change the maximum size of the parent OLE on move (we add self space for this is) 
      /// based autoscroll in this case we have to remove this effect.
      /// </summary>
      public override void UpdateSizeLimits(Size maximumSize)
      {
         // The section minimum is reset to three rows of the current cell size before the base
         // applies the size limits.
         SectionsMinimumHeight = DefaultSectionsMinimumHeight;
         base.UpdateSizeLimits(MaximumSize);
      }

      protected double DefaultSectionsMinimumHeight
      {
         // Three grid rows. It follows the grid cell size at the time it is read.
         get { return Grid.GridCellSize.Height * 3; }
      }

      protected Size OleContainerItemInitialSize
      {
         get
         {
            // The container's preferred starting size, with its height snapped under the
            // container's alignment rule.
            Size oleContainerItemSize = OleContainerItemViewModel.EstablishInitialSize();

            double alignedHeight = AlignHeightWithGridLines(oleContainerItemSize.Height, true);
            oleContainerItemSize.Height = alignedHeight;
            return oleContainerItemSize;
         }
      }

      internal void SetInitialSize()
      {
         // Asserts that both sections are shown (or the output section does not exist) before the
         // initial layout.
         DebugTools.DevAssert(IsInputSectionVisible && (IsOutputSectionVisible || !OutputSectionExists));
         Size initialOleContainerSize = OleContainerItemInitialSize;

         double inputSectionInitialHeight = GetSectionInitialHeight();
         // The top is snapped by the setter, so the input height is taken from the snapped top
         // rather than the raw initial height.
         OleContainerItemTop = inputSectionInitialHeight;
         InputSectionIndicator.Height = OleContainerItemTop;

         // Sets the output section initial height to the deltaHeight if output section is visible
         double outputSectionInitialHeight = OutputSectionExists ? inputSectionInitialHeight : 0.0;
         double initialWidth = initialOleContainerSize.Width;
         // For example, section height 60 and a container of 200x100 with an output section give
         // 100 + 60 + 60 = 220.
         double initialHeight = initialOleContainerSize.Height + (InputSectionActualHeight + outputSectionInitialHeight);

         SetItemSize(OleContainerItem, initialOleContainerSize);
         // The minimum is computed after the container has been sized, since it reads the
         // container's minimum.
         MinimumSize = FindMinimumSize();

         double deltaHeight = 0.0;

         if (OutputSectionExists == true)
         {
            // Continuing the example: 220 - (60 + 100) = 60, which passes against a minimum of 60
            // at cell 20.
            double outputSectionActualHeight = initialHeight - OutputSectionActualTop;
            if (DebugTools.DevAssert(outputSectionActualHeight.IsGreaterThanOrEqual(SectionsMinimumHeight)).Passed)
            {
               OutputSectionActualHeight = outputSectionActualHeight;
            }
            else
            {
               // If the output would be shorter than the minimum, it is set to the minimum and the
               // difference is added to the content height.
               deltaHeight = SectionsMinimumHeight - outputSectionActualHeight;
               OutputSectionActualHeight = SectionsMinimumHeight;
            }
         }
         else
         {
            // Without an output section this write only takes effect while the output indicator
            // height is still 0, because of the setter's guard.
            OutputSectionActualHeight = SectionsMinimumHeight;
         }

         ContentSize = new Size(initialWidth, initialHeight + deltaHeight);
         SetRestrictedArea();
      }

      internal void OnSizeChanged(object sender, SizeChangedEventArgs eArgs)
      {
         var previousSize = eArgs.PreviousSize;
         // The first layout, with a zero previous size, is ignored, so the initial size is not
         // treated as a user resize.
         if (previousSize == new Size())
         {
            return;
         }

         // A copy of the container's size. It is compared later so SetItemSize runs only on a real
         // change.
         Size oleContainerItemSize = new Size { Width = OleContainerItemWidth, Height = OleContainerItemHeight };
         var localSize = oleContainerItemSize;

         // Make sure that the OLE container height doesn't fall below its physical limits.
         if (eArgs.HeightChanged)
         {
            // The container takes the new height minus the visible sections, floored at its
            // minimum. For example, a new height of 400 with input 60 and output 80 gives 260.
            Size explicitMinSize = GetOleContainerItemMinSize();
            localSize.Height = Math.Max(explicitMinSize.Height, eArgs.NewSize.Height - InputSectionActualHeight - OutputSectionActualHeight);
         }

         // If the OLE container's width changed, align it to the NewSize width.
         if (eArgs.WidthChanged)
         {
            // The container width follows the component width.
            localSize.Width = eArgs.NewSize.Width;
         }

         // We want to make sure that if the user is resizing then we resize them to the size given
         // to us by the user's drag, any corrective measures against the current minsize or such should
         // be performed after by the code block that checks changes in size/height.
         if (IsResizing || IsInternalResizing)
         {
            // Captured once, at the first size change of a drag. StoreResizeData hands it out or
            // IsResizing(false) clears it, giving undo the state from before the drag.
            if (_previousResizeData == null)
            {
               _previousResizeData = (OleComponentResizeData)FillOleComponentResizeData(eArgs.PreviousSize);
            }

            // During a drag the height is not snapped. Only the band is refreshed, and snapping
            // waits until IsResizing becomes false.
            if (eArgs.HeightChanged)
            {
               //But for all practical purposes, we should perform this operation silently
               //with restricted areas (alignment grid) updated.
               OnResizeOleContainerItem();

               //But - don't allow one to overlap the insertionPoint
               if (IsPointInDeadArea(InsertionPoint, OleContainerItemTop))
               {
                  // When the caret falls inside the container's rectangle, NavigateInto is asked
                  // to move down from one row below the caret.
                  NavigateInto(Direction.Down, new Point(InsertionPoint.X, InsertionPoint.Y + Grid.GridCellSize.Height));
               }
            }
         }
         else
         {
            // Outside a drag the container height is snapped at once and the content height is
            // compensated.
            localSize = AdjustOleContainerItemSize(localSize);
         }

         if (localSize != oleContainerItemSize)
         {
            SetItemSize(OleContainerItem, localSize);
         }

         // Section heights are rebuilt from the final content size after any container change.
         UpdateSectionHeights();
      }

      /// <summary>
      /// Set around programmatic container resizes, so FindMinimumSize uses its drag-time rules.
      /// </summary>
      private bool IsInternalResizing { get; set; }

      internal bool IsResizing
      {
         // Forwards to the container, so reading it needs a container.
         get { return OleContainerItem.IsResizing; }
         set
         {
            OleContainerItem.IsResizing = value;

            if (value)
            {
               // A new drag should not find data left over from an earlier one.
               DebugTools.DevAssert(_previousResizeData == null);
            }
            else
            {
               // When a drag ends, the container height is snapped, output items are moved under
               // the container's new bottom, and the minimum is recomputed.
               AdjustOleContainerItemSize(OleContainerItemSize);
               ReconcileOutputItemsLocations();
               MinimumSize = FindMinimumSize();

               //Clean up the resize data
               _previousResizeData = null;
            }
         }
      }

      public override Size ResizeAndNotify(IEnumerable<IWhiteboardItem> list, Size oldSize)
      {
         // Starts from the old size, and each check below can only grow a dimension.
         var result = oldSize;
         var itemsCausingNewSize = new List<IWhiteboardItem>();
         // Check the inputs
         var affectedItemsInInput = list.Intersect(InputItems);
         // Input items that reach below the input section push the container down, unless the
         // container itself is one of the changed items.
         if (IsInputSectionVisible && affectedItemsInInput.Any() && !list.Contains(OleContainerItem))
         {
            // Increase the InputSectionActualHeight if at least one item doesn't fit vertically inside.
            double lowestItemEdgeInSection = GetLowestItemEdge(affectedItemsInInput);
            if (lowestItemEdgeInSection > InputSectionActualHeight)
            {
               // The container top moves to the next grid line below the lowest item edge. Its
               // band is ignored in that search, so the line can fall where the container sits
               // now.
               OleContainerItemTop = ((_alignmentGrid as IRestrictedAreaAlignmentGrid).GetNextIntersectionIgnoringRestrictedAreas(new Point(0, lowestItemEdgeInSection), Direction.Down)).Y;
               InputSectionIndicator.Height = OleContainerItemTop;
               ReconcileOutputItemsLocations();
               // The input height follows the new top, output items are moved under the
               // container's new bottom, and the height becomes input + container + output.
               result.Height = OleContainerItemTop + OleContainerItemHeight + OutputSectionActualHeight;
            }
            itemsCausingNewSize.AddRange(affectedItemsInInput);
         }

         if (list.Contains(OleContainerItem))
         {
            // Move the OutputItem section down if the OleContainerItem will exceed its
            // actual boundaries (it's too big).
            // For now, we skip updating the section heights since we don't have a
            // reason to force the output section to resize if the ole container goes over 
            // a line below the input section.  If we start storing the section boundaries, 
            // we may want to revisit this decision.
            OleContainerItemTop = OleComponentItemMgr.GetItemOleComponentLocation(OleContainerItem).Y;
            // The input height is taken from where the container now sits, and output items are
            // re-based to their section using the new bottom.
            InputSectionIndicator.Height = OleContainerItemTop;
            OutputItems.Each(item =>
            {
               Point newOutputLocation = OleComponentItemMgr.GetItemOleComponentLocation(item);
               newOutputLocation.Y -= (InputSectionIndicator.Height + OleContainerItemHeight);
               WhiteboardItemMgr.SetItemLocation(item, newOutputLocation);
            });
            // The component must at least hold the container and the output section. The input
            // counts only while it is shown.
            double minimumHeightNeeded = (IsInputSectionVisible ? OleContainerItemTop : 0) + OleContainerItemHeight + OutputSectionActualHeight;
            if (minimumHeightNeeded > result.Height)
            {
               result.Height = minimumHeightNeeded;
            }
         }

         // Check the outputs
         var affectedItemsInOutput = list.Intersect(OutputItems);
         if (affectedItemsInOutput.Any())
         {
            // If the affected outputs are too low,
            // move the OutputSectionIndicator so that the affected items fits better.
            double lowestItemEdgeInSection = GetLowestItemEdge(affectedItemsInOutput);
            // Output items reaching past the old height extend the output section.
            if (lowestItemEdgeInSection > oldSize.Height)
            {
               // But at least round up based on the gridlines
               lowestItemEdgeInSection = AlignHeightWithGridLines(lowestItemEdgeInSection + _alignmentGrid.GridCellSize.Height * 0.5, isOleContainerItem: false);
               // The edge is padded by half a row, then snapped. For example, with cell 20 a
               // lowest edge of 347 becomes 357, which rounds to 18 rows, so 360, and the output
               // height is 360 minus the output top.
               OutputSectionIndicator.Height = lowestItemEdgeInSection - OutputSectionActualTop;
               result.Height = InputSectionActualHeight + OleContainerItemHeight + OutputSectionActualHeight;
            }
            itemsCausingNewSize.AddRange(affectedItemsInOutput);
         }

         // Increase the width if at least one item doesn't fit horizontally inside.
         double rightMostItemEdge = GetRightMostItemEdge(itemsCausingNewSize);
         // Width grows only to the rightmost edge of the items counted in the checks above.
         if (rightMostItemEdge > oldSize.Width)
         {
            result.Width = rightMostItemEdge;
         }

         // Notification fires only when the size actually changed.
         if (result != ContentSize)
         {
            FireChildCausedResize(ContentSize, result);
         }

         UpdateSectionHeights();
         OnResizeOleContainerItem();

         // Calculation order is updated from the changed items sorted by location, ascending.
         var sortedList = SortItemsByLocation(list, false);
         _model.UpdateCalculationPosition(sortedList);
         return result;
      }

      protected override void HandleChildSizeChanged(IWhiteboardItem item, Size oldSize, Size newSize)
      {
         if (InputItems.Contains(item))
         {
            if (IsInputSectionVisible)
            {
               // Starts from the current size. Only dimensions an item outgrows are changed.
               var originalSize = ContentSize;
               double oldBottom = GetItemBottom(item);
               if (oldBottom.IsGreaterThan(InputSectionActualHeight))
               {
                  var numberOfRows = (int)((((_alignmentGrid as IRestrictedAreaAlignmentGrid).GetNextIntersectionIgnoringRestrictedAreas(new Point(0, oldBottom), Direction.Down)).Y - OleContainerItemTop) / Grid.GridCellSize.Height);
                  // Every item not in the input section is pushed, including the container and the
                  // output items.
                  var pushItemsToPush = WhiteboardItems.Except(InputItems);
                  // Attached to the command being executed, so undoing the resize also undoes the
                  // push.
                  CommandBuffer.ExecuteAndAttach(
                     new WhiteboardViewModel.PushItemsDownCommand(this, numberOfRows, pushItemsToPush));

                  originalSize.Height = OleContainerItemTop + OleContainerItemHeight + OutputSectionActualHeight;
               }
               double rightMostSide = GetItemRightEdge(item);
               if (rightMostSide.IsGreaterThan(ContentSize.Width))
               {
                  originalSize.Width = rightMostSide;
               }
               // The size change is reported only if width or height changed.
               if (!ContentSize.IsEqualTo(originalSize))
               {
                  FireChildCausedResize(ContentSize, originalSize);
               }
            }
         }
         else if (OutputItems.Contains(item))
         {
            if (IsOutputSectionVisible)
            {
               // Output items use the base handling, then the content height is rounded up to
               // whole rows. For example, 347 with cell 20 becomes 360, and output takes the rest
               // below its top.
               base.HandleChildSizeChanged(item, oldSize, newSize);
               double Ceiling = ( ContentHeight / _alignmentGrid.GridCellSize.Height).Ceiling() * _alignmentGrid.GridCellSize.Height;
               ContentHeight = Ceiling;
               OutputSectionActualHeight = ContentSize.Height - OutputSectionActualTop;
            }
         }
         // Runs for both sections, and also when the item's section is hidden.
         UpdateSectionHeights();
      }
      #endregion

      #region Container Item Support

      private bool IsPointInDeadArea(Point point, double oleContainerItemTop)
      {
         // The container's rectangle at the given top, starting at x 0, in component coordinates.
         Rect deadArea = new Rect(new Point(0, oleContainerItemTop), OleContainerItemSize);
         return deadArea.Contains(point);
      }

      private void ReconcileOutputItemsLocations()
      {
         // Output items are re-based on the stored input height plus the container height, with
         // scale ratios of 1.
         UpdateItemsLocation(true);
      }
      #endregion
      #endregion

      #region Space Management

      public override void InsertVerticalSpace(int numberOfLines, bool pushInsertionPoint, bool ignoreItemsOnCurrentLine)
      {
         // A caret inside the input section makes the input taller by the inserted rows before the
         // shared command inserts the space.
         if (InsertionPoint.Y < InputSectionActualHeight)
         {
            InputSectionActualHeight += numberOfLines * Grid.GridCellSize.Height;
         }

         new InsertSpaceCommand(this, numberOfLines, pushInsertionPoint, ignoreItemsOnCurrentLine, OleContainerItem).Execute();
      }

      private bool CheckCanDeleteInInput()
      {
         // Removing a row from input must leave it at least SectionsMinimumHeight tall. For
         // example, top 100 and cell 20 leave 80, which passes against a minimum of 60.
         double inputHeightAfterDeletion = OleContainerItemTop - Grid.GridCellSize.Height;
         if (DoubleComparer.DefaultDoubleComparer.Compare(inputHeightAfterDeletion, SectionsMinimumHeight) == -1)
         {
            return false;
         }
         // It must also not cut off an input item that starts at or above the caret and reaches
         // the new bottom.
         return !InputItems.Any(item => GetItemRect(item).Bottom.IsGreaterThanOrEqual(inputHeightAfterDeletion) &&
                                        GetItemLocation(item).Y.IsLessThanOrEqual(InsertionPoint.Y));
      }

      private bool CheckCanDeleteInOutput(Direction direction)
      {
         double cellHeight = Grid.GridCellSize.Height;
         DoubleComparer comparer = DoubleComparer.DefaultDoubleComparer;
         double bottomOfInputAndContainer = InputSectionActualHeight + OleContainerItemSize.Height;
         double oneCellBelowContainer = bottomOfInputAndContainer + cellHeight;
         // The output height left after removing one row. Deletion is refused if that is below the
         // minimum.
         double outputSectionHeight = ContentHeight - bottomOfInputAndContainer - cellHeight;
         double oneCellAboveContentBottom = ContentHeight - cellHeight;
         if (comparer.Compare(outputSectionHeight, SectionsMinimumHeight) == -1)
         {
            return false;
         }
         bool result = true;
         int includeItemOnRow = 0;
         // Deleting upward is refused when an item at or below the caret starts within one row
         // below the container, since that row is the one removed.
         if (direction == Direction.Up)
         {
            includeItemOnRow = -1;
            result = !OutputItems.Any(item =>
            {
               double top = GetItemRect(item).Y - item.VerticalAlignmentOffset;
               return top <= oneCellBelowContainer && !(comparer.Compare(top, InsertionPoint.Y) < 0);
            });
         }
         if (result)
         {
            result = !OutputItems.Any(item =>
            {
               Rect itemRect = GetItemRect(item);
               // An item reaching into the last row blocks deletion if it would not move. Going
               // down (offset 0) that is an item starting at or above the caret. Going up (offset
               // -1) it is an item starting strictly above the caret.
               return (itemRect.Bottom > oneCellAboveContentBottom && !(comparer.Compare(itemRect.Top, InsertionPoint.Y) > includeItemOnRow));
            });
         }
         return result;
      }

      protected override bool CanDeleteVerticalSpace(Direction direction)
      {
         // A caret at or above the input bottom uses the input rule, otherwise the output rule.
         // The base check must pass too.
         return ((InsertionPoint.Y <= InputSectionActualHeight ? CheckCanDeleteInInput() : CheckCanDeleteInOutput(direction)) && base.CanDeleteVerticalSpace(direction));
      }

      /// <summary>
      /// Executed directly rather than through CommandBuffer.
      /// </summary>
      public override void DeleteVerticalSpaceAbove(int numberOfLines)
      {
         new DeleteSpaceCommandForOleComponent(this, numberOfLines, Direction.Up).Execute();
      }

      public override void DeleteVerticalSpaceBelow(int numberOfLines)
      {
         new DeleteSpaceCommandForOleComponent(this, numberOfLines, Direction.Down).Execute();
      }

      protected override void HandleCarriageReturn()
      {
         // With nothing active or selected, Enter just inserts one line.
         if (ActiveOrSelectedItems.IsNullOrEmpty())
         {
            InsertVerticalSpace(1, true, false);
            return;
         }
         double lineHeight = Grid.GridCellSize.Height;
         Point newInsertionPoint = GetInsertionPointAfterCarriageReturn();
         // The caret counts as on the container when it is inside the container or up to half a
         // row above its top.
         bool wasCaretOnOleContainerItem = newInsertionPoint.Y < OleContainerItemTop + OleContainerItemSize.Height
                                           && newInsertionPoint.Y >= OleContainerItemTop - (lineHeight / 2);//pressed enter at the expression's top half.

         // Space is inserted if the caret would fall past the content or onto the container. On
         // the container, the caret first moves up a row so the line is inserted above it.
         if (newInsertionPoint.Y > ContentHeight || wasCaretOnOleContainerItem)
         {
            if (wasCaretOnOleContainerItem)
            {
               InsertionPoint = new Point(newInsertionPoint.X, newInsertionPoint.Y - lineHeight);
            }
            InsertVerticalSpace(1, true, true);
         }
         // The caret ends at the computed position whether or not space was inserted.
         InsertionPoint = newInsertionPoint;
      }

      protected override void SetIndicatorsDimensions()
      {
         // OleContainerItemSize may have width/height NaN on generation of the properties associated with the output section top
         if (OutputSectionActualTop.IsValid())
         {
            // Only the output indicator's top is kept in sync, and only while the top is finite.
            OutputSectionIndicator.Top = OutputSectionActualTop;
         }
      }

      #endregion

      #region Resizing

      #region Event Handling

      public override void HandleGridCellSizeChanged(Size oldSize, Size newSize)
      {
         // A caret below the container top is treated as in output, and its y is saved relative to
         // the output top so it can be rebuilt under the rescaled container.
         bool oleContainerItemWasInOutputSection = InsertionPoint.Y > OleContainerItemTop;
         Point savedInsertionPoint = InsertionPoint;
         if (oleContainerItemWasInOutputSection)
         {
            savedInsertionPoint.Y -= OutputSectionActualTop;
         }

         //Cache the ratio of the change
         double xratio = newSize.Width / oldSize.Width;
         // Old and new cell ratios scale every position and size below. For example, cells going
         // from 20 to 30 high give yratio 1.5.
         double yratio = newSize.Height / oldSize.Height;

         // We have to set the grid cell size after calculating the change ratio but
         // before updating any of the restrictions.
         Grid.GridCellSize = newSize;
         // MaximumSize is scaled. UpdateSizeLimits then resets SectionsMinimumHeight to three rows
         // of the new cell size before the container top is recomputed.
         MaximumSize = new Size(MaximumSize.Width * xratio, MaximumSize.Height * yratio);
         UpdateSizeLimits(MaximumSize);

         // Update the item locations when the gridlines were modified.
         UpdateItemsLocation(false, xratio, yratio);

         // The input height is zeroed first, then the container top becomes the largest of the
         // scaled top, the section minimum and the lowest input item edge. For example, 60 * 1.5 =
         // 90.
         InputSectionIndicator.Height = 0;
         OleContainerItemTop = Math.Max(Math.Max(OleContainerItemTop * yratio, SectionsMinimumHeight), GetLowestItemEdge(InputItems));
         InputSectionIndicator.Height = OleContainerItemTop;

         // The min-size handler is detached and the container marked as resizing, so the size
         // change below does not trigger OleContainerMinSizeChanged partway through. Both are
         // restored afterwards.
         OleContainerItem.ViewModel.MinSizeChanged -= OleContainerMinSizeChanged;
         OleContainerItem.IsResizing = true;
         // The OleContainerItem must fit its contents (even if that's bigger than the minimum size).
         Size localOleMinSize = GetOleContainerItemMinSize();
         // The container is scaled but kept at least at its minimum, which is snapped to the new
         // rows.
         OleComponentItemMgr.SetSize(
            OleContainerItem,
            new Size(Math.Max(localOleMinSize.Width, OleContainerItemSize.Width * xratio),
               Math.Max(localOleMinSize.Height, OleContainerItemSize.Height * yratio)));

         //Restore the attributes of the OleContainerItem that we dedeactivated earlier
         OleContainerItem.IsResizing = false;
         // The band is rebuilt for the new top and size before output items are re-based under it.
         SetRestrictedArea();
         OleContainerItem.ViewModel.MinSizeChanged += OleContainerMinSizeChanged;

         // Update the items location when Ole Container Item changed.
         UpdateItemsLocation(true, xratio, yratio);

         // Update the section indicator.
         OutputSectionIndicator.Top = OutputSectionActualTop;

         // Get the lowest item of output items
         var lowestEdgeOfOutput = GetLowestItemEdge(OutputItems) - OutputSectionActualTop;
         // Output becomes the largest of the reach of its lowest item, its scaled and snapped
         // height, and the section minimum.
         OutputSectionIndicator.Height = Math.Max(lowestEdgeOfOutput, Math.Max(AlignHeightWithGridLines(OutputSectionIndicator.Height * yratio, isOleContainerItem: false), SectionsMinimumHeight));

         // This must be called after the OutputSection has resized and its items have been
         // updated.
         UpdateSizeLimits(MaximumSize);

         // Content spans the container or the widest item, and ends at the bottom of the output
         // section.
         ContentSize = new Size(Math.Max(OleContainerItemSize.Width, GetRightMostItemEdge(InputItems.Union(OutputItems))),
                                OutputSectionActualTop + OutputSectionActualHeight);
         if (IsCrosshairVisible)
         {
            double xValue = savedInsertionPoint.X * xratio;
            double yValue = savedInsertionPoint.Y * yratio;

            // The rescaled caret is kept at least one cell from the origin on each axis, then
            // re-based on the new output top if it was in output.
            if (xValue < newSize.Width) xValue = newSize.Width;
            if (yValue < newSize.Height) yValue = newSize.Height;

            InsertionPoint = (!oleContainerItemWasInOutputSection
                                  ? new Point(xValue, yValue)
                                  : new Point(xValue, OutputSectionActualTop + yValue));
         }
      }

      private void UpdateItemsLocation(bool isOutput, double xRatio = 1.0, double yRatio = 1.0)
      {
         // Copied to a list before locations are changed, since the loop writes item positions.
         List<IWhiteboardItem> items = (isOutput) ? OutputItems.ToList() : InputItems.ToList();
         // Output items are placed under the stored input height plus the container height. Input
         // items start at 0.
         double newBaseY = (isOutput) ? InputSectionIndicator.Height + OleContainerItemHeight : 0;
         foreach (IWhiteboardItem item in items)
         {
            var oldLocation = OleComponentItemMgr.GetItemLocation(item);
            var ocitemRelativeLocation = OleComponentItemMgr.GetItemOleComponentLocation(item);
            var newPositionSurfaceRelative = new Point(oldLocation.X * xRatio, oldLocation.Y * yRatio);
            // Component y is the section base plus the scaled section y. For example, base 160 and
            // section y 40 with ratio 1 give 200.
            var newPositionOleComponentRelative = new Point(ocitemRelativeLocation.X * xRatio, newBaseY + oldLocation.Y * yRatio);

            // Items whose position would not change are left alone.
            if (!newPositionOleComponentRelative.IsEqualTo(ocitemRelativeLocation))
            {
               // Since the items are relative to their section's origin at 0,
               // it can stays the same values on both axes.
               OleComponentItemMgr.SetItemOleComponentLocation(item, newPositionOleComponentRelative);
               base.SetItemLocation(item, newPositionSurfaceRelative);
            }
         }
      }

      /// <summary>
      /// The state a resize changes, for its undo: sizes, the container's place and size, the
      /// heights of the sections shown (0 for a hidden one) and where every other item stands.
      /// </summary>
      private IResizeData FillOleComponentResizeData(Size oldSize)
      {
         // Item locations are component-relative, from GetItemLocation. The container is excluded
         // since its top and size are stored separately.
         return new OleComponentResizeData(oldSize, MinimumSize, OleContainerItemTop, OleContainerItemWidth, OleContainerItemHeight,
            InputSectionActualHeight, OutputSectionActualHeight,
            WhiteboardItems.Where(item => item != OleContainerItem).ToDictionary(item => item, GetItemLocation));
      }

      public IResizeData StoreResizeData(Size oldSize, Size newSize)
      {
         IResizeData result;
         // During a drag, the data captured when the drag began is returned once and cleared.
         // Otherwise a fresh snapshot is taken.
         if (IsResizing && _previousResizeData != null)
         {
            result = _previousResizeData;
            _previousResizeData = null;
         }
         else
         {
            result = FillOleComponentResizeData(oldSize);
         }
         return result;
      }

      public void RestoreResizeData(IResizeData resizeData)
      {
         // A non-null argument of another type throws on this cast. A null argument skips the
         // whole restore.
         var oleResizeData = (OleComponentResizeData)resizeData;
         if (oleResizeData != null)
         {
            Size oldSize = oleResizeData.OldSize;
            // The saved input height was 0 (input hidden then) but input is shown now, so the
            // current input height is added to the saved height.
            if (oleResizeData.InputSectionHeight <= 0)
            {
               if (IsInputSectionVisible)
               {
                  oldSize.Height += InputSectionActualHeight;
               }
            }
            else
            {
               // Input was shown then but is hidden now, so the saved input height is removed,
               // guarded by an assertion that the total exceeds it.
               if (!IsInputSectionVisible && DebugTools.DevAssert(oldSize.Height > oleResizeData.InputSectionHeight).Passed)
               {
                  oldSize.Height -= oleResizeData.InputSectionHeight;
               }
            }
            // The output section follows the same rule. For example, saved 400 with output 80 then
            // and output hidden now restores 320.
            if (oleResizeData.OutputSectionHeight <= 0)
            {
               if (IsOutputSectionVisible)
               {
                  oldSize.Height += OutputSectionActualHeight;
               }
            }
            else if (!IsOutputSectionVisible && DebugTools.DevAssert(oldSize.Height > oleResizeData.OutputSectionHeight).Passed)
            {
               oldSize.Height -= oleResizeData.OutputSectionHeight;
            }
            ContentSize = oldSize;
            Size minSize = GetOleContainerItemMinSize();
            Size oleContainerSize = oleResizeData.OleContainerItemSize;
            // The saved container size is floored at today's minimum, which may have grown since.
            Size newSize = new Size()
            {
               Width = Math.Max(minSize.Width, oleContainerSize.Width),
               Height = Math.Max(minSize.Height, oleContainerSize.Height)
            };
            OleContainerItemTop = oleResizeData.OleContainerItemTop;
            SetItemSize(OleContainerItem, newSize);

            InputSectionActualHeight = OleContainerItemTop;// OleContainerItemTop == input section height, refer to OleContainerItem property comment
            // Output takes what remains of the content below the input and the container.
            OutputSectionActualHeight = ContentHeight - InputSectionActualHeight - OleContainerItemHeight;
            // Output items are moved under the restored container bottom.
            ReconcileOutputItemsLocations();
         }
      }

      /// <summary>
      /// When this property becomes true, it means that guidlines state acceptance to the output ItemExpressionItemWrapper
      /// </summary>
      public bool CanInsertOutputExpression
      {
         get
         {
            bool canInsertOutputExpression = false;
            if (IsCrosshairVisible)
            {
               //Do rect arithmetic hit tetsing
               Rect deadArea = new Rect(0, OutputSectionActualTop, OleContainerItemWidth, OutputSectionActualHeight);
               // Hit-tests the caret against the output band with tolerance for measurement error.
               // The band spans the container's width from x 0.
               canInsertOutputExpression = deadArea.ContainsAccountingForMeasurementError(InsertionPoint);
            }
            return canInsertOutputExpression;
         }
      }
      /// <summary>
      /// When this property becomes true, it means that guidlines state acceptance to the input ItemExpressionItemWrapper
      /// </summary>
      public bool CanInsertInputExpression
      {
         get
         {
            bool canInsertInputExpression = false;
            if (IsCrosshairVisible)
            {
               //Do rect arithmetic hit tetsing
               Rect deadArea = new Rect(0, InputSectionActualTop, OleContainerItemWidth, InputSectionActualHeight);
               // The same test for the input band, which has zero height while input is hidden.
               canInsertInputExpression = deadArea.ContainsAccountingForMeasurementError(InsertionPoint);
            }
            return canInsertInputExpression;
         }
      }
      #endregion
      #endregion

      #region Commands

      /// <summary>
      /// Captures the caret, content height and input height at construction. Do works from those
      /// values and Undo restores them.
      /// </summary>
      public class DeleteSpaceCommandForOleComponent : Valbeza.Controls.Whiteboard.Commands.WhiteboardCommand
      {
         #region Private Members

         private readonly Direction _direction;
         private readonly MoveItemsCommand _moveCommand;
         private Point _insertionPoint;
         private readonly OleBaseComponentViewModel _oleBaseComponentViewModel;
         private readonly double _oldInputHeight;
         private readonly double _oldHeight;
         private bool _insertionPointPushedUp;
         private Vector _offset;

         #endregion

         #region Constructors

         public DeleteSpaceCommandForOleComponent(OleBaseComponentViewModel oleBaseComponentViewModel, int numberOfLines, Direction direction)
            : base(oleBaseComponentViewModel, "Delete Space")
         {
            // The base stores the view model, which is cast back once for OLE-specific members.
            _oleBaseComponentViewModel = (OleBaseComponentViewModel)_viewModel;
            _direction = direction;
            _insertionPoint = _viewModel.InsertionPoint;
            _oldHeight = _viewModel.ContentHeight;
            _oldInputHeight = _oleBaseComponentViewModel.InputSectionActualHeight;
            _insertionPointPushedUp = false;
            double cellHeight = _viewModel.Grid.GridCellSize.Height;
            WhiteboardItemsCollection temp = _viewModel.WhiteboardItems;
            // Deleting downward moves items strictly below the caret. Deleting upward also moves
            // items starting on the caret's row.
            Func<double, double, bool> comparer = (val1, val2) =>
                _direction == Direction.Down
                ? val1.IsGreaterThan(val2) : val1.IsGreaterThanOrEqual(val2);
            IEnumerable<IWhiteboardItem> itemsToMove = temp.Where(item => comparer(base.ViewModel.GetItemTop(item), _insertionPoint.Y));
            // Moves items up by whole rows. For example, 2 lines with cell 20 give -40.
            _offset = new Vector(0, -numberOfLines * cellHeight);
            if (numberOfLines > 1)
            {
               double limitedOffset = _viewModel.LimitOffsetBasedOnItemsToMove(itemsToMove, _offset.Y, _direction, _insertionPoint);
               // For several lines, the move is capped by what the items allow and by the section
               // minimum and caret position. Max keeps the smaller move, because both offsets are
               // negative.
               _offset.Y = Math.Max(limitedOffset, LimitOffsetBasedOnMinimumHeightAndCaretPosition());
            }
            // No move command is created when nothing would move or the offset is 0, and Do then
            // only changes heights.
            if ((itemsToMove.Count() > 0) && (_offset.Y != 0))
            {
               _moveCommand = new MoveItemsCommand(_viewModel, _offset, moveAbsolutely: true, itemsToMove: itemsToMove.ToArray());
            }
         }
         #endregion

         public override bool Do()
         {
            double inputHeight = _oleBaseComponentViewModel.InputSectionActualHeight;
            double cellHeight = _viewModel.Grid.GridCellSize.Height;
            var comparer = DoubleComparer.DefaultDoubleComparer;
            if (_direction == Direction.Up)
            {//I have to ensure such case that the caret is not in the area of input section or expression.
               // Deleting upward is refused when the caret is in the first row of the input
               // section, where there is no row above to remove.
               if ((_insertionPoint.Y < inputHeight) && (_insertionPoint.Y < cellHeight))
               {
                  return false;
               }
               double oleContainerBottom = inputHeight + _oleBaseComponentViewModel.OleContainerItemSize.Height;
               // It is also refused when the caret is within one row below the container, which
               // would remove space under the container itself.
               if ((_insertionPoint.Y > oleContainerBottom) && (comparer.Compare(_insertionPoint.Y - cellHeight, oleContainerBottom) <= 0))
               {
                  return false;
               }
            }

            // Compares the live caret with the captured input height. When the caret is in input,
            // the input section shrinks by the offset.
            if (_oleBaseComponentViewModel.InsertionPoint.Y < _oldInputHeight)
            {
               _oleBaseComponentViewModel.InputSectionActualHeight += _offset.Y;
            }

            if (_moveCommand != null)
            {
               // If the move cannot run, Do reports failure.
               if (!_moveCommand.Execute())
               {
                  //if not executed(when it can't be executed (_canMove is false)
                  return false;
               }
            }
            inputHeight = _oleBaseComponentViewModel.InputSectionActualHeight;



            if (_direction == Direction.Up)
            {
               // An upward delete moves the caret up with the removed rows.
               _viewModel.InsertionPoint = new Point(_viewModel.InsertionPoint.X, _viewModel.InsertionPoint.Y + _offset.Y);
            }
            else if (comparer.Compare(_insertionPoint.Y, inputHeight) == 0)
            {
               // A downward delete with the caret exactly on the input's bottom pushes the caret
               // up a row. The flag tells Undo to put it back.
               _viewModel.InsertionPoint = new Point(_insertionPoint.X, _insertionPoint.Y - cellHeight);
               _insertionPointPushedUp = true;
            }

            // The content shrinks by the removed rows, then the section heights are rebuilt from
            // it.
            _viewModel.ContentHeight += _offset.Y;
            _oleBaseComponentViewModel.UpdateSectionHeights();
            return true;
         }

         public override void Undo()
         {
            // Heights are restored before the items are moved back, then the caret, then the
            // section layout.
            _viewModel.ContentHeight = _oldHeight;
            _oleBaseComponentViewModel.InputSectionActualHeight = _oldInputHeight;
            if (_moveCommand != null)
            {
               _moveCommand.Undo();
            }
            if (_direction == Direction.Up)
            {
               _viewModel.InsertionPoint = _insertionPoint;
            }
            else if (_insertionPointPushedUp)
            {
               _viewModel.InsertionPoint = new Point(_insertionPoint.X, _insertionPoint.Y);
            }
            _oleBaseComponentViewModel.UpdateSectionHeights();
         }

         public override void Redo()
         {
            // Re-runs Do with the state captured at construction.
            Do();
         }

         private double LimitOffsetBasedOnMinimumHeightAndCaretPosition()
         {
            double cellHeight = _viewModel.Grid.GridCellSize.Height;
            double oleContainerTop = _oleBaseComponentViewModel.OleContainerItemTop;
            double minimumHeight = _oleBaseComponentViewModel.SectionsMinimumHeight;
            double countLimit;
            double rowLimit;
            // Caret in input: the limit is the smaller of the rows above the input minimum and the
            // rows between caret and container. Caret in output: the limit is the smaller of the
            // output height above its minimum and the distance from caret to content bottom.
            if (_insertionPoint.Y <= oleContainerTop)
            {
               countLimit = oleContainerTop - minimumHeight;
               rowLimit = oleContainerTop - _insertionPoint.Y;
            }
            else
            {
               countLimit = _viewModel.ContentHeight - oleContainerTop - _oleBaseComponentViewModel.OleContainerItemSize.Height - minimumHeight;
               rowLimit = _viewModel.ContentHeight - _insertionPoint.Y;
            }
            // Rounded to whole rows and negated. For example, top 140, minimum 60 and caret 100
            // give min(80, 40) = 40, so -40.
            return -(Math.Round(Math.Min(countLimit, rowLimit) / cellHeight) * cellHeight);
         }
      }
      #endregion

      #region Other Commands
      public class ToggleSectionVisibilityCommand : IUndoableCommand
      {
         #region private members

         private readonly OleBaseComponentViewModel _oleBaseComponentViewModel;
         private readonly Action<bool> _setVisibility;
         private readonly bool _originalVisibility;
         private readonly string _name;

         #endregion

         #region construction

         public ToggleSectionVisibilityCommand(OleBaseComponentViewModel oleBaseComponentViewModel, bool isInputSection)
         {
            _oleBaseComponentViewModel = oleBaseComponentViewModel;
            _name = string.Format("Toggle {0} Section State", (isInputSection ? "Input" : "Output"));
            // The starting visibility is captured once. Do sets the opposite, and Undo and Redo
            // replay from this value, not the current state.
            _originalVisibility = isInputSection ? _oleBaseComponentViewModel.IsInputSectionVisible : _oleBaseComponentViewModel.IsOutputSectionVisible;
            // Writes go through the visibility properties, so each toggle also adjusts content
            // height, selection, caret and errors.
            _setVisibility = isInputSection
                            ? (visibility => _oleBaseComponentViewModel.IsInputSectionVisible = visibility)
                            : (visibility => _oleBaseComponentViewModel.IsOutputSectionVisible = visibility);
         }
         #endregion

         #region IUndoableCommand Members

         public bool Do()
         {
            _setVisibility(!_originalVisibility);
            return true;
         }

         public void Undo()
         {
            _setVisibility(_originalVisibility);
         }

         public void Redo()
         {
            Do();
         }

         public string Name
         {
            get
            {
               return _name;
            }
         }
         #endregion
      }

      public class PasteOleComponentItemsCommand : PasteMathboardItemsCommand
      {
         public PasteOleComponentItemsCommand(IOleBaseComponentViewModel viewModel, string commandName,
            IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation)
            : base(viewModel, commandName, pasteItemsAtLocation)
         {
         }

         #region Private Properties

         private OleBaseComponentViewModel OleBaseComponentViewModel
         {
            get { return _viewModel as OleBaseComponentViewModel; }
         }

         #endregion
         protected override bool DoWithResize()
         {
            // Only a paste with the caret above the container can grow the input section.
            if (OleBaseComponentViewModel.InsertionPoint.Y < OleBaseComponentViewModel.OleContainerItemTop)
            {
               double inputsHeight = OleBaseComponentViewModel.InputSectionActualHeight;
               // The input must reach past each pasted item's y by one unit plus half a row. For
               // example, an item at 70 with cell 20 needs 81, which exceeds an input height of
               // 60.
               _itemsAtLocation.Values.Each(itemLocation => inputsHeight = Math.Max(inputsHeight,
                  itemLocation.Y + 1 + OleBaseComponentViewModel.Grid.GridCellSize.Height / 2));
               if (inputsHeight > OleBaseComponentViewModel.InputSectionActualHeight)
               {
                  // The container setter snaps the requested top to a grid line, and the snapped
                  // value is read back as the new input height.
                  OleBaseComponentViewModel.OleContainerItemTop = inputsHeight;
                  inputsHeight = OleBaseComponentViewModel.OleContainerItemTop;
                  // The growth delta drives both the component resize and the move of the output
                  // items.
                  double inputsDelta = inputsHeight - OleBaseComponentViewModel.InputSectionActualHeight;
                  OleBaseComponentViewModel.InputSectionActualHeight = inputsHeight;
                  Size oldSize = OleBaseComponentViewModel.ContentSize;
                  Size newSize = new Size(OleBaseComponentViewModel.ContentWidth, OleBaseComponentViewModel.ContentHeight + inputsDelta);
                  OleBaseComponentViewModel.FireChildCausedResize(oldSize, newSize);
                  // Output items move down by the same delta. The move is attached to the current
                  // command, so undoing the paste also moves them back.
                  CommandBuffer.ExecuteAndAttach(new MoveItemsCommand(ViewModel, new Vector(0, inputsDelta),
                     true, OleBaseComponentViewModel.OutputItems));
               }
            }
            // The base paste runs after the sections have made room.
            return base.DoWithResize();
         }
      }

      #endregion
   }
}
