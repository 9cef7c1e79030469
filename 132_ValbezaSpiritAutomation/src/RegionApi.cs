using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MindTouch.IO;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Include;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Worksheet;
using Valbeza.EquationEditor.View;
using Valbeza.Services;
using Valbeza.Wpf;
using IWhiteboardItem = Valbeza.Controls.Core.IWhiteboardItem;
using ScaledEquationControl = Valbeza.Controls.ScaledEquationControl;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Wraps one worksheet element; parent container and worksheet are found lazily and cached, so
    /// a region moved to another parent after first use keeps reporting the old one.
    /// </summary>
    public class RegionApi : InputElementApi, IRegionApi
    {
        private IContainerItemManager _itemManager;
        private readonly FrameworkElement _control;
        private IWhiteboardItemContainer _parentContainer;
        private WorksheetControl _parentWorksheet;

        /// <summary>
        /// The internal whiteboard item being automated.
        /// </summary>
        internal IWhiteboardItem WhiteboardItemInstance => _control as IWhiteboardItem;

        /// <summary>
        /// The visual element on which this item currently has a border adorner attached, or
        /// null if the whiteboard item does not have a border adorner attached.
        /// </summary>
        internal FrameworkElement AdornedElement => NodeMessageAdorner.GetAdornedElement(_control);

        /// <summary>
        /// Retrieves all NodeMessageAdorners for this WhiteboardItem that are currently visible, ordered by their Y Location
        /// </summary>
        internal List<NodeMessageAdorner> GetVisibleNodeMessageAdorners()
        {
            // Starts from a fresh list either way, so the AddRange below never alters the adorner
            // collection it was read from.
            var allAdorners = ConversionAnnotations.IsNullOrEmpty()
                    ? new List<NodeMessageAdorner>()
                    : ConversionAnnotations.OfType<NodeMessageAdorner>().ToList();

			//If we are attached to a FrameworkElement with attached NodeMessageAdorners, then add them to the list.
			if (AdornedElement is INodeMessageAdornerReferenceHolder frameworkElement &&
                frameworkElement.NodeMessageAdorners.IsNotEmpty())
            {
                // Adorners on the element this region is attached to are merged in with the
                // region's own, then filtered and sorted together.
                allAdorners.AddRange(frameworkElement.NodeMessageAdorners);
            }

            //Return cleaned up and ordered list of adorners
            allAdorners = allAdorners.Where(adorner => adorner.IsVisible).OrderBy(adorner => adorner.RelativeLocation.Y).ToList();

            return allAdorners;
        }

        /// <summary>
        /// Gets any node conversion annotations currently attached to the whiteboard item
        /// this instance is wrapping.
        /// </summary>
        private IList<VisualAdornerBase> ConversionAnnotations => MC14ConversionAnnotation.GetTopLevelAnnotationAdorners(_control);

        /// <summary>
        /// Gets the border associated with the region.
        /// </summary>
        private RegionBorder Border => ((Control)_control).Template.FindName("PART_DragBorder", _control) as RegionBorder;

        /// <summary>
        /// The item manager comes from the service registry at construction, so the registry must
        /// already have it registered when a wrapper is created.
        /// </summary>
        public RegionApi(FrameworkElement control, IWhiteboardItemContainer parentContainer = null) : base(control)
        {
            _control = control;
            _itemManager = AppServiceRegistry.GetService<IContainerItemManager>();
            _parentContainer = parentContainer;

        }


		/// <summary>
		/// This is the Grid area of this region.
		/// </summary>
		[SerializableMember]
        public Point RegionGridPosition
        {
            get
            {
                // A container that is not a whiteboard (for example an embedded text host) has no
                // grid, so (-1, -1) is the "not available" marker; callers must test for it rather
                // than expect an exception.
                if (ParentContainer != null && ParentWhiteboard == null)
                {
                    return new Point(-1, -1);
                }
                // A nested whiteboard that is not a page body reports positions in its own grid,
                // not the worksheet's.
                if (ParentWhiteboard != null && ParentWhiteboard as IWorksheetPageBody == null)
                {
                    return ParentWhiteboard.GetItemGridPosition(_control as IWhiteboardItem);
                }

                var topRegion = WorksheetVisualHelper.FindTopWhiteboardItemAncestorIncludingSelf(_control);
                if (topRegion != null && topRegion != _control)
                {
                    //For now we only report the grid position of a region on the worksheet. This prevents, for example, annotation comments
                    //in a text region from erroring when the text region passes them to this class and this class will call ParentWorksheet.
                    //In the future, we could add additional logic here to get the grid position of embedded components, or we could
                    //have worksheetControlApis for these components and get rid of this branch of logic altogether.
                    return new Point(-1, -1);
                }

                // ParentWorksheet is null when the control is not on a worksheet, which again
                // falls back to (-1, -1).
                var ws = ParentWorksheet;
                return ws != null ? ws.GetItemWorksheetGridLocation(_control as IWhiteboardItem) : new Point(-1, -1);
            }
        }

        /// <summary>
        /// Gets the size of the control (Width, Height)
        /// </summary>
        public Size RegionSize => new Size(RegionWidth, RegionHeight);

        /// <summary>
        /// Gets the Width of the control
        /// </summary>
        public double RegionWidth => Math.Round((double) _control.GetValue(FrameworkElement.WidthProperty), 5);

        /// <summary>
        /// Gets the Height of the control
        /// </summary>
        public double RegionHeight => (double) _control.GetValue(FrameworkElement.HeightProperty);

		/// <summary>
		/// Gets the control type. Valid values for this are defined by the region types in <see cref="RegionType"/>.
		/// </summary>
		[SerializableMember]
        public virtual Type RegionType => WrappedObject.GetType();

        /// <summary>
        /// Gets the region's user-assignable label. This is unrelated to <see cref="InputElementApi.Name"/>
        /// </summary>
        public string RegionLabel => DocumentAttachedProperties.GetLabel(_control);

        /// <summary>
        /// True if the control is the selected region in the whiteboard (highlighted)
        /// </summary>
        public bool IsSelectedRegion => (bool) _control.GetValue(WhiteboardDependencyProperties.IsSelectedProperty);

        /// <summary>
        /// True if the control is the active region in the whiteboard
        /// </summary>
        public bool IsActiveRegion => (bool) _control.GetValue(WhiteboardDependencyProperties.IsActiveProperty);

        /// <summary>
        /// True if the control is an input region
        /// </summary>
        [SerializableMember]
        public bool IsInputRegion => IOTag.HasInputTag(_control);

        /// <summary>
        /// True if the control has auto-conversion annotations
        /// </summary>
        [SerializableMember]
        public bool IsRegionAnnotated => MC14ConversionAnnotation.HasConversionAnnotations(_control);

		/// <summary>
		/// List of annotations on this region, or null if none exist
		/// </summary>
		public AnnotationTypeList AnnotationCodeList => MC14ConversionAnnotation.GetConversionAnnotations(_control);

        /// <summary>
        /// String representing a comma-delimited, ';'-space padded, alphabetically sorted list of <see cref="AnnotationCodeList"/>.
        /// Returns NULL if <see cref="AnnotationCodeList"/> is null.
        /// </summary>
        [SerializableMember]
        public string AnnotationCodeNames => AnnotationCodeList == null
            ? null
            : String.Join(",", AnnotationCodeList.ToStrings().OrderBy(s => s));

		/// <summary>
		/// True if the control is an output region
		/// </summary>
		[SerializableMember]
        public bool IsOutputRegion => IOTag.HasOutputTag(_control);

        /// <summary>
        /// Returns a non-generic enumerable over any IO regions for this instance.
        /// </summary>
        private IEnumerable<IIORegion> GetRegionAsEnumerable()
        {
            var ioRegion = _control as IIORegion;
            if (ioRegion != null)
            {
                yield return ioRegion;
            }
        }

        /// <summary>
        /// Gets the 0-based region index in the worksheet or region, according to its visual order. <br/>
        /// i.e. The first region will be index 0, the second index 1, the third index 2, etc in whatever order the regions appear visually.
        /// </summary>
        public int RegionIndex
        {
            get
            {
                // Inside a nested container the index is relative to that container; otherwise it
                // is relative to the whole worksheet, so the same region can report different
                // indexes depending on its parent. -1 means the item was not found.
                if (ParentContainer != null && ((ParentContainer as IWorksheetPageBody) == null))
                {
                    return ParentContainer.WhiteboardItems.ToList().IndexOf(_control as IWhiteboardItem);
                }
                else
                {
                    // Throws NullReferenceException when the control is not on a worksheet.
                    return ParentWorksheet.WorksheetItems.ToList().IndexOf(_control as IWhiteboardItem);
                }
            }
        }

		/// <summary>
		/// Returns the upper left position of this region on the whiteboard.
		/// </summary>
		[SerializableMember]
        public Point RegionAnchor
        {
            get
            {
                // Same fallback rules as RegionGridPosition, but the location is in whiteboard
                // units, not grid cells.
                if (ParentContainer != null && ParentWhiteboard == null)
                {
                    return new Point(-1, -1);
                }
                if (ParentWhiteboard != null && ParentWhiteboard as IWorksheetPageBody == null)
                {
                    return ParentWhiteboard.GetItemLocation(_control as IWhiteboardItem);
                }

                var topRegion = WorksheetVisualHelper.FindTopWhiteboardItemAncestorIncludingSelf(_control);
                if (topRegion != null && topRegion != _control)
                {
                    //For now we only report the grid position of a region on the worksheet. This prevents, for example, annotation comments
                    //in a text region from erroring when the text region passes them to this class and this class will call ParentWorksheet.
                    //In the future, we could add additional logic here to get the grid position of embedded components, or we could
                    //have WorksheetControlApis for these components and get rid of this branch of logic altogether.
                    return new Point(-1, -1);
                }

                var ws = ParentWorksheet;
                return ws != null ? ws.GetWorksheetSectionItemLocation(_control as IWhiteboardItem) : new Point(-1, -1);
            }
        }

		/// <summary>
		/// Returns the upper left position of this region
		/// </summary>
		public Point RegionXy => RegionAnchor;

        /// <summary>
        /// Gets the page region occupies on. Throws an exception if this region is embedded in another
        /// region.
        /// </summary>
        public int RegionPage
        {
            get
            {
                // Any parent container, even a whiteboard, makes the page undefined, so this
                // throws instead of returning a marker.
                if (ParentContainer != null)
                {
                    throw new Exception(
                        " RegionPage should only be called on regions that are located directly on worksheet");
                }

                // The worksheet's page index is 0-based; the +1 makes the first page 1.
                return ParentWorksheet.GetItemWorksheetPageIndex(_control as IWhiteboardItem) + 1;
            }
        }

		/// <summary>
		/// Gets the height for this regions rendering area during the last successful arrang
		/// Since this value is measured AFTER layout, the actual height may be different than
		/// calls to GetRegionSize returns during whiteboard item collection change callbacks
		/// </summary>
		[SerializableMember]
        public double RegionActualHeight
        {
            get { return AppServiceRegistry.GetService<IFrameworkElementFacade>().GetRenderSize(_control).Height; }
        }

		/// <summary>
		/// Gets the width for this regions rendering area during the last successful arrange.
		/// </summary>
		[SerializableMember]
        public double RegionActualWidth =>
            AppServiceRegistry.GetService<IFrameworkElementFacade>().GetRenderSize(_control).Width;

        /// <summary>
        /// Gets the height occupied by the region area plus the tagging and drag area
        /// </summary>
        public double RegionHeightIncludingDragArea =>
            AppServiceRegistry.GetService<IFrameworkElementFacade>().GetDescendantBounds(_control).Height;

        /// <summary>
        /// The amount of space given below the WhiteboardItem to maintain active alignment’s appearance of vertical center. For charts, this value is usually positive such that it adds blank space at the bottom of the ContainerItem to keep the controls content vertically centered (where it should be) so that its rendered header is completely outside of this space. For plots this value is usually negative since the header is drawn with the control not outside.
        /// </summary>
        public double VerticalAlignmentOffset => WhiteboardItemInstance.VerticalAlignmentOffset;



        /// <summary>
        /// Sets the label for a control currently in the whiteboard
        /// </summary>
        /// <param name="label">The label to assign</param>
        /// <remarks>
        /// This function will throw an exception if this control's region type does not support Range Variable labels.
        /// </remarks>
        /// <exception cref="NotSupportedException">When the control doesn't support labels</exception>
        public void SetRegionLabel(string label)
        {
            // Throws NotSupportedException for region types that do not accept labels.
            DocumentAttachedProperties.SetLabel(_control, label);
        }

        /// <summary>
        /// Sets the width of the region
        /// </summary>
        public void SetRegionWidth(double width)
        {
            // NaN leaves the other dimension unchanged; the last argument is passed as true to all
            // three resize calls.
            RegionBorder.ResizeElement(_control, new Size(width, double.NaN), DragMode.ResizeRight, true);
        }

        /// <summary>
        /// Sets the height of the region
        /// </summary>
        public void SetRegionHeight(double height)
        {
            // NaN keeps the current width, so only the height changes.
            RegionBorder.ResizeElement(_control, new Size(double.NaN, height), DragMode.ResizeBottom, true);
        }

        /// <summary>
        /// Sets the size (width and height) of the region
        /// </summary>
        public void SetRegionSize(double width, double height)
        {
            // The top-right resize applies both dimensions in one resize.
            RegionBorder.ResizeElement(_control, new Size(width, height), DragMode.ResizeTopRight, true);
        }




        /// <summary>
        /// Activates this region in the whiteboard if not already active, ensuring visibility and overriding any mimic behavior.
        /// </summary>
        public override void Activate()
        {
            // Whiteboard items use their own activation with the flag set to true; other elements
            // fall back to the plain input-element activation.
            if (_control is IWhiteboardItem whiteboardItem)
            {
                whiteboardItem.Activate(true);
            }
            else
            {
                base.Activate();
            }


            //Need to do events to allow animations to finish
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Activates this region in the whiteboard if not already active, ensuring visibility and overriding any mimic behavior.
        /// </summary>
		public void ActivateRegion()
        {
            // Same as Activate, under the name test scripts use for regions.
            Activate();
        }

        /// <summary>
        /// Moves the top left of this region to the given location
        /// </summary>
        /// <param name="strPoint">Location coordinate (x, y) down and to the right of whiteboard anchor</param>
        public void MoveRegion(string strPoint)
        {
            MoveRegion(StringToPointConverter.Convert(strPoint));
        }

        /// <summary>
        /// Moves the top left of this region to the given location
        /// </summary>
        /// <param name="pt">Location coordinate (x, y) down and to the right of whiteboard anchor</param>
        public void MoveRegion(Point pt)
        {
            SetRegionAnchor(pt);
        }

        /// <summary>
        /// Adds this region to the selection without removing others, except that a previously
        /// active item (other than this one) is deselected.
        /// </summary>
        public void SelectRegion()
        {
            // Embedded objects in text have no selectable whiteboard, so this fails early with a
            // pointer to the text API.
            if (ParentContainer != null && ParentWhiteboard == null)
            {
                throw new Exception("For embedded objects in text regions please use TextBaseApi.SetSelection");
            }

            if (ParentWhiteboard != null)
            {
                //the active region has shortcuts to functions and dialogs defined for it.
                //If the active region has a temp insert/split point defined, then those functions/dialogs will use the insert/split methods
                //instead of the active region.  It wasn't obvious to me why we did this (possibly so that if you accidentally had a split
                //point active somewhere else, that you could still rely on these functions/dialogs to work?), but to avoid bugs with the
                //shortcut functions/dialogs, we set the active region to be the same as the current insert/split point.
                if (ParentWhiteboard.ActiveItem != null)
                {
                    // Assigning the insertion point to itself is meant to line the active region
                    // up with the current insert/split point before the selection changes.
                    ParentWhiteboard.InsertionPoint = ParentWhiteboard.InsertionPoint;
                }

                // The active item is captured before the selection changes, so the deselect below
                // still refers to the item that was active on entry.
                var oldActiveItem = ParentWhiteboard.ActiveItem;
                var whiteboardItem = _control as IWhiteboardItem;
				// ToggleItemSelection would deselect an item that is already selected, so the
				// check keeps this call selecting only.
				if (!ParentWhiteboard.SelectedItems.Contains(whiteboardItem))
				{
					ParentWhiteboard.ToggleItemSelection(whiteboardItem, true);
				}

                // Toggling again deselects the old active item, so the two regions do not stay
                // selected together.
                if (oldActiveItem != null && ParentWhiteboard.SelectedItems.Contains(oldActiveItem) && oldActiveItem != _control)
                {
                    ParentWhiteboard.ToggleItemSelection(oldActiveItem, true);
                }
            }
            else
            {
                // On the worksheet itself, selection is held by the worksheet view model; this
                // cast throws if the DataContext is of another type.
                var vm = (IWorksheetViewModel)ParentWorksheet.DataContext;
                var whiteboardItem = _control as IWhiteboardItem;

                //If the item is not already selected, then toggle it selection
				if (!vm.SelectedItems.Contains(whiteboardItem))
				{
					vm.ToggleItemSelection(whiteboardItem, true);
				}
                    
            }
            
            
        }


        /// <summary>
        /// Initiates a shift-click operation on the given <see cref="IRegionApi"/> instance.
        /// </summary>
        /// <remarks>
        /// This function selects the region in a manner simulating a shift-click.
        /// </remarks>
        public void ShiftSelectRegion()
        {
            // Inside a nested whiteboard, contiguous selection is limited to that whiteboard;
            // otherwise the worksheet view model does it.
            if (ParentWhiteboard != null && ParentWhiteboard as IWorksheetPageBody == null)
            {
                ParentWhiteboard.SelectContiguous(_control as IWhiteboardItem);
            }
            else
            {
                var vm = (IWorksheetViewModel)ParentWorksheet.DataContext;
                vm.SelectContiguous(_control as IWhiteboardItem);
            }
        }

        /// <summary>
        /// Initiates a Control-click operation on the given <see cref="IRegionApi"/> instance.<br/>
        /// </summary>
        /// <remarks>
        /// This function selects the region in a manner simulating a CTRL+Click.
        /// </remarks>
        public void CtrlSelectRegion()
        {
            // Toggles, so calling twice returns the region to its original selection state.
            if (ParentWhiteboard != null && ParentWhiteboard as IWorksheetPageBody == null)
            {
                ParentWhiteboard.ToggleItemSelection(_control as IWhiteboardItem, true);
            }
            else
            {
                var vm = (IWorksheetViewModel)ParentWorksheet.DataContext;
                vm.ToggleItemSelection(_control as IWhiteboardItem, true);
            }
        }

		/// <summary>
		/// Selects the given region.<br/>
		/// </summary>
		/// <remarks>
		/// This function selects the region in a manner simulating the SpaceBar being pressed.
		/// </remarks>
		public void ToggleSelection()
        {
            // Same toggle as CtrlSelectRegion; the two differ only in the input they are meant to
            // mimic.
            if (ParentWhiteboard != null && ParentWhiteboard as IWorksheetPageBody == null)
            {
                ParentWhiteboard.ToggleItemSelection(_control as IWhiteboardItem, true);
            }
            else
            {
                var vm = (IWorksheetViewModel)ParentWorksheet.DataContext;
                vm.ToggleItemSelection(_control as IWhiteboardItem, true);
            }
        }

        /// <summary>
        /// Sets the top left anchor of this region to the given string representation of a point
        /// </summary>
        /// <param name="ptStr">The string version of a point e.g. '20, 30' where 20 is the x coordinate and 30 the y coordinate of the worksheet grid location</param>
        public void SetRegionAnchor(string ptStr)
        {
            SetRegionAnchor(StringToPointConverter.Convert(ptStr));
        }

        /// <summary>
        /// Sets the top left anchor of this region to the given point value
        /// </summary>
        /// <param name="pt">Point value to write</param>
        public void SetRegionAnchor(Point pt)
        {
            // Always moves through the worksheet, even for nested regions, so this throws when
            // there is no parent worksheet.
            ParentWorksheet.MoveItem(_control as IWhiteboardItem, pt);
        }

		/// <summary>
		/// Move an item to the indicated gridPosition.
		/// Indicates the 0-based grid position( x, y) where x is the number of grid columns from left of screen to the right and y is the number of grid rows from top of screen to the bottom.
		/// This should closely mimic the worksheet location grid that is rendered on the screen. Note that if you are in RealGrid = true grid mode, each of these coordinates will be one apart while in 
		/// RealGrid=False, these coordinates will 4 apart. Regardless of the mode, maintains the relative position of the item with respect to other items.
		/// </summary>
		/// <param name="x">Value of x coordinate</param>
		/// <param name="y">Value of y coordinate</param>
		public void MoveRegionGridPosition(double x, double y)
        {
            MoveRegionGridPosition(new Point(x, y));
        }

        /// <summary>
        /// Move an item to the indicated gridPosition.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Indicates the 0-based grid position( x, y) where x is the number of grid columns from left of screen to the right and y is the number of grid rows from top of screen to the bottom.
        /// This should closely mimic the worksheet location grid that is rendered on the screen. Note that if you are in RealGrid = true grid mode, each of these coordinates will be one apart while in 
        /// RealGrid=False, these coordinates will 4 apart. Regardless of the mode, maintains the relative position of the item with respect to other items.
        /// </para>
        /// </remarks>
        /// <param name="gridPositionStr">A string representation of the desired grid position.</param>
        public void MoveRegionGridPosition(string gridPositionStr)
        {
            MoveRegionGridPosition(StringToPointConverter.Convert(gridPositionStr));
        }

        /// <summary>
        /// Move an item to the indicated gridPosition. Indicates the 0-based grid position( x, y) where x is the number of grid columns from left of screen to the right and y is the number of grid rows from top of screen to the bottom.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Indicates the 0-based grid position( x, y) where x is the number of grid columns from left of screen to the right and y is the number of grid rows from top of screen to the bottom.
        /// This should closely mimic the worksheet location grid that is rendered on the screen. Note that if you are in RealGrid = true grid mode, each of these coordinates will be one apart while in 
        /// RealGrid=False, these coordinates will 4 apart. Regardless of the mode, maintains the relative position of the item with respect to other items.
        /// </para>
        /// </remarks>
        /// <param name="gridPosition">A point representation of the desired grid position.</param>
        public void MoveRegionGridPosition(Point gridPosition)
        {
            // Nested whiteboards use their own grid; the worksheet path applies the worksheet grid
            // location.
            if (ParentWhiteboard != null && ParentWhiteboard as IWorksheetPageBody == null)
            {
                ParentWhiteboard.SetItemGridPosition(_control as IWhiteboardItem, gridPosition);
            }
            else
            {
                ParentWorksheet.MoveItemGridLocation(_control as IWhiteboardItem, gridPosition);
            }
        }

        /// <summary>
        /// Gets a bitmap of the region.
        /// </summary>
        /// <remarks>
        /// <para>
        /// To get bitmap to match screenshot, we need to use the DPI settings of the main display (usually the primary one),
        /// regarldess of the DPI settings of the container element's display (that could be a secondary one with a different DPI).
        /// </para>
		/// <para>, there are couple issues with this:
		/// </para>
		/// <para>WPF API doesn't provide a way to access display DPI settings directly. 
		/// There is a way using system calls (either through PresentationCore.PresentationSource.DpiChanged or PresentationCore.VisualTarget.RootChanging callbacks or GetDpiForWindow Win32 API if available) but it is somewhat involved and error prone.</para>
		/// <para>The method does not work if on-demand var calculation is in progress. (this has probably existed before)</para>
		/// </remarks>
		/// <returns>A PNG of the region in the control's current state. The control should be loaded before calling this function.</returns>
		public RegionImageApi CreateRegionImage()
        {
            // Null means capture the whole control.
            Rect? clipRect = null;

            // If this is a component control (e.g. Excel)...
            var oleComponentControl = _control as IOleBaseComponentControl;
            // An inactive component with no border and no input or output section shows only its
            // OLE content, so the capture is trimmed to that content.
            if (oleComponentControl != null
                && !IsActiveRegion
                && !IsRegionBorderVisible
                && !oleComponentControl.IsInputSectionVisible
                && !oleComponentControl.IsOutputSectionVisible)
            {
                // ...then clip the rect to just the OLE container size, relative to the component's parent
                var componentContainer = (FrameworkElement)oleComponentControl.OleContainerItem;
                // Bounds are taken in the container's own coordinates and then mapped into the
                // region's coordinates, the space the capture uses.
                clipRect = VisualTreeHelper.GetDescendantBounds(componentContainer);
                clipRect = componentContainer.TransformToAncestor(_control).TransformBounds(clipRect.Value);
            }

			// The clip rectangle, when set, is applied in the control's coordinate space.
			var bitmap = ImageUtils.CreateBitmapFromElementUsingScreenDpi(_control, _control.GetSnappableRootVisual(), clipRect);
			return new RegionImageApi(bitmap);
		}

        /// <summary>
        /// Gets the parent worksheet control for this automation region API instance.
        /// Returns null if the _control is not actually on a worksheet.
        /// </summary>
        private WorksheetControl ParentWorksheet => _parentWorksheet ?? (_parentWorksheet = _control.TryFindVisualAncestor<WorksheetControl>());

        /// <summary>
        /// Gets a whiteboard control for the current object instance.
        /// This function returns null if there is no suitable parent whiteboard container for the item being automated.
        /// </summary>
        private IWhiteboardControl ParentWhiteboard => ParentContainer as IWhiteboardControl;

        /// <summary>
        /// Gets a whiteboard item container for the current object instance. This function returns null if
        /// there is no suitable parent whiteboard container for the item being automated.
        /// </summary>
        private IWhiteboardItemContainer ParentContainer => _parentContainer ?? (_parentContainer = _control.TryFindVisualAncestorLimited<IWhiteboardItemContainer, WorksheetControl>());


        /// <summary>
        /// Throws if the wrapped control is not a whiteboard item, since the item passed on would
        /// be null.
        /// </summary>
        public bool CanActivate => _itemManager.GetCanActivate(WhiteboardItemInstance);

        public bool CanSelect => WhiteboardItemInstance.GetCanSelect();

        internal static void SaveImage(string path, BitmapSource bitmap)
        {
            //Special workaround: We have to clear a read-only attribute before we can overwrite the contents
            if (File.Exists(path))
            {
                // File.Open with FileMode.Create fails on a read-only file, so the flag is cleared
                // first; the other attributes are kept.
                File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
            }

            // An extension-less path is encoded as PNG, but the file is still written at the name
            // as given, without ".png" added.
            var extension = string.IsNullOrEmpty(Path.GetExtension(path)) ? ".png" : Path.GetExtension(path);
            using (var stream = File.Open(path, FileMode.Create))
            {
                // Substring(1) drops the leading dot, so ".png" becomes "png" for the encoder.
                ImageUtils.EncodeImage(bitmap, extension.Substring(1), stream);
                stream.Flush();
            }

            // A forced collection after each save keeps image memory from piling up over long
            // automation runs.
            GC.Collect();
        }

        internal static bool IsBitmapSameAsImage(string path, BitmapSource bitmap)
        {
            // OnLoad with IgnoreImageCache reads the file fully now and not from cache, so the
            // file is not held open and a rewritten file is not compared stale.
            BitmapSource imageFromFile = new BitmapImage();
            ((BitmapImage)imageFromFile).BeginInit();
            ((BitmapImage)imageFromFile).CacheOption = BitmapCacheOption.OnLoad;
            ((BitmapImage)imageFromFile).CreateOptions = BitmapCreateOptions.PreservePixelFormat |
                                                         BitmapCreateOptions.IgnoreImageCache;
            ((BitmapImage)imageFromFile).UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            ((BitmapImage)imageFromFile).EndInit();
            ((BitmapImage)imageFromFile).Freeze();
            // The final true is the only difference from RegionImageApi.Equals, which passes
            // false.
            var result = ImageUtils.CompareBitmapsHash(imageFromFile, bitmap, true);
            GC.Collect();
            return result;
        }

        /// <summary>
        /// True if this scaled equation control's Hide From Calculation button is enabled
        /// and invoking it will toggle to unhide the equation if called.  Otherwise, false.<br/>
        /// </summary>
        public bool IsHideFromCalculationButtonEnabled =>
            (_control as IHideFromCalculationButtonStatus)?.HideFromCalculationButtonEnabled ?? false;

        /// <summary>
        /// True if this scaled equation control's Hide From Calculation button is checked
        /// and invoking it will toggle to unhide the equation if called.  Otherwise, false.<br/>
        /// </summary>
        public bool IsHideFromCalculationButtonChecked =>
            (_control as IHideFromCalculationButtonStatus)?.HideFromCalculationButtonChecked ?? false;

        /// <summary>
        /// Returns true if the visible shape of the region border is visible
        /// </summary>
        /// <returns>true if visible; otherwise, false</returns>
        public bool IsRegionBorderVisible => Border.IsBorderShapeVisible;

        /// <summary>
        /// Returns true if the border header is visible
        /// </summary>
        /// <returns>true if visible; otherwise, false</returns>
        public bool IsRegionHeaderVisible => Border.IsBorderHeaderVisible;

        /// <summary>
        /// Gets the region border color
        /// </summary>
        /// <returns>A string in the form of Color*opacity (e.g. #FFFF0000*0.75)</returns>
        public string RegionBorderColor => $"{Border.BorderShapeColor}*{Border.BorderShapeColor.Opacity}";

        /// <summary>
        /// True if this item is currently displayed in the worksheet's current view
        /// </summary>
        public bool IsInView => ParentWorksheet.PageManager.VisualHelper.IsItemInView(WhiteboardItemInstance, ParentWorksheet);
    }
}
