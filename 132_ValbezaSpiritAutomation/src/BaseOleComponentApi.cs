using System;
using System.Collections;
using System.Windows;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Core.Ole;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using Valbeza.Controls.Whiteboard;
using Dimension = Valbeza.Controls.Core.Dimension;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// A class that contains the properties of a OleBaseComponentControl as seen by Background Workers. E.g. that the obc is in view mode, has a certain width, etc.
	/// </summary>
	public abstract class BaseOleComponentApi : RegionApi, ICalculatableApi, IWhiteboardControlApi
	{
		/// <summary>
		/// The control is kept as the concrete OLE base type so derived wrappers can downcast it to
		/// their own control type.
		/// </summary>
		protected readonly OleBaseComponentControl Control;
		protected readonly CalculatableApi CalculatableApi;
		protected readonly WhiteboardControlApi WhiteboardControlApi;

		/// <summary>
		/// The constructor for the OleBaseComponent class.
		/// </summary>
		/// <param name="component">An OleBaseComponent.</param>
		public BaseOleComponentApi(OleBaseComponentControl component)
			: base(component, null)
		{
			Control = component;

			// Both helpers wrap the same control, so calculation and whiteboard members here
			// forward to one instance rather than re-reading the control.
			CalculatableApi = new CalculatableApi(Control);
			WhiteboardControlApi = new WhiteboardControlApi(Control);
		}

		/// <summary>
		/// The cast throws if the container item is not an OleContainerBase; every image method
		/// below depends on it.
		/// </summary>
		protected OleContainerBase OleContainerBase =>	(OleContainerBase)Control.OleContainerItem; 
		/// <summary>
		/// This function saves the OBC as an image.
		/// </summary>
		public void SaveOleImage(string path)
		{
			// Saves the bitmap the OLE container currently holds, so the image reflects its last
			// rendered state.
			SaveImage(path, OleContainerBase.Bitmap);
		}

		/// <summary>
		/// Check if the given image equals this OBC.
		/// </summary>
		public bool IsOleSameAsImage(string path)
		{
			return IsBitmapSameAsImage(path, OleContainerBase.Bitmap);
		}


		/// <summary>
		/// If the OBC is inactive, this function activates it out of place. Else, it de-activates the OBC. 
		/// </summary>
		public void ToggleActivate()
		{
			// The same command both activates and deactivates, so calling it twice returns the
			// component to its starting state.
			OleContainerViewModelBase.ToggleActiveState.Execute(null, OleContainerBase);
		}

		/// <summary>
		/// Returns true if the ole active state of OleComponent is opened or not.
		/// </summary>
		public bool IsOleActive
		{
			// Reads the out-of-place flag through the IOleContainer interface, so "active" here
			// means out-of-place activation.
			get { return Control.OleContainerItem.IsOutOfPlaceActive; }
		}
		

		/// <summary>
		/// Height of the OleComponent.
		/// </summary>
		[UsedImplicitly]
		public double OleContainerItemHeight
		{
			get
			{
				return Control.OleContainerItemHeight;
			}
		}

		/// <summary>
		/// Width of the OleComponent.
		/// </summary>
		[UsedImplicitly]
		public double OleContainerItemWidth
		{
			get
			{
				return Control.OleContainerItemWidth;
			}
		}

		/// <summary>
		/// The input indicator top.
		/// </summary>
		[SerializableMember]
		[UsedImplicitly]
		public double InputsIndicatorTop
		{
			get { return Control.InputsIndicatorTop; }
		}

		/// <summary>
		/// The input indicator bottom.
		/// </summary>
		[SerializableMember]
		[UsedImplicitly]
		public double InputsIndicatorBottom
		{
			get { return Control.InputsIndicatorBottom; }
		}
		
		/// <summary>
		/// Get if the input is expanded.
		/// </summary>
		[UsedImplicitly]
		public bool IsInputSectionVisible
		{
			get { return Control.IsInputSectionVisible; }
		}

		/// <summary>
		/// This function toggles the view state of the Input area of the OBC.
		/// </summary>
		[UsedImplicitly]
		public void ToggleInputSectionVisibility()
		{
			OleBaseComponentViewModel.ToggleInputSectionVisibility.Execute(null, Control);
		}


		/// <summary>
		/// This function separate the overlapping elements horizontally or vertically.
		/// 0 refers to horizontal and 1 refers to vertical.
		/// </summary>
		[UsedImplicitly]
		public void SeparateRegions(Dimension dimension)
		{
			// Any value other than Horizontal, including undefined enum values, takes the vertical
			// branch.
			if (dimension == Dimension.Horizontal)
			{
				new InputBindingFunctionalityCommandWrapper(WhiteboardCommands.SeparateOverlappedItemsHorizontally).Execute(null, Control);
			}
			else
			{
				new InputBindingFunctionalityCommandWrapper(WhiteboardCommands.SeparateOverlappedItemsVertically).Execute(null, Control);
			}
		}


		#region Calculatable Members

		public SynchronizationStatus SynchronizationStatus
		{
			get { return CalculatableApi.SynchronizationStatus; }
		}

		public CalculatingStatus CalculatingStatus
		{
			get { return CalculatableApi.CalculatingStatus; }
		}

		[SerializableMember]
		public string RegionErrorSExp
		{
			get { return CalculatableApi.RegionErrorSExp; }
		}

		[SerializableMember]
		public int RegionErrorCount
		{
			get { return CalculatableApi.RegionErrorCount; }
		}

		[SerializableMember]
		public string RegionErrorCode
		{
			get { return CalculatableApi.RegionErrorCode; }
		}

		public string RegionErrorText
		{
			get { return CalculatableApi.RegionErrorText; }
		}


		public bool IsCommitted
		{
			get { return CalculatableApi.IsCommitted; }
		}

		/// <summary>
		/// Returns if this region is enabled.
		/// </summary>
		/// <value><c>true</c> if this region is enabled; otherwise, <c>false</c>.</value>
		[SerializableMember]
		public bool IsEnabled
		{
			get
			{
				return CalculatableApi.IsEnabled;
			}
		}
		/// <summary>
		/// Evaluates this region, and all of its child regions one after another.
		/// </summary>
		public void EvaluateRegion()
		{
			CalculatableApi.EvaluateRegion();
		}

		/// <summary>
		/// Sets the enabled.
		/// </summary>
		/// <param name="enable">if set to <c>true</c> [enable].</param>
		public void SetIsEnabled(bool enable)
		{
			CalculatableApi.SetIsEnabled(enable);
		}

		/// <summary>
		/// Gets the insertion point.
		/// </summary>
		/// <value>The insertion point.</value>
		public Point InsertionPoint
		{
			get
			{
				return WhiteboardControlApi.InsertionPoint;
			}
		}

		/// <summary>
		/// Gets the limbo grid position.
		/// </summary>
		/// <value>The limbo grid position.</value>
		public Point LimboGridPosition
		{
			get
			{
				return WhiteboardControlApi.LimboGridPosition;
			}
		}

		/// <summary>
		/// Gets the active item.
		/// </summary>
		/// <value>The active item.</value>
		public object ActiveRegion
		{
			get
			{
				return WhiteboardControlApi.ActiveRegion;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in limbo.
		/// </summary>
		/// <value><c>true</c> if this instance is in limbo; otherwise, <c>false</c>.</value>
		public bool IsInLimbo
		{
			get
			{
				return WhiteboardControlApi.IsInLimbo;
			}
		}

		/// <summary>
		/// Gets the size of the grid cell.
		/// </summary>
		/// <value>The size of the grid cell.</value>
		public Size GridCellSize
		{
			get
			{
				return WhiteboardControlApi.GridCellSize;
			}
		}

		/// <summary>
		/// Gets the regions.
		/// </summary>
		/// <value>The regions.</value>
		[SerializableMember]
		public IList Regions
		{
			get
			{
				return WhiteboardControlApi.Regions;
			}
		}

		/// <summary>
		/// Gets the count of regions.
		/// </summary>
		/// <value>The count of regions.</value>
		public int RegionCount
		{
			get
			{
				return WhiteboardControlApi.RegionCount;
			}
		}

		/// <summary>
		/// Gets the count of selected regions.
		/// </summary>
		/// <value>The count of selected regions.</value>
		public int SelectedRegionCount
		{
			get
			{
				return WhiteboardControlApi.SelectedRegionCount;
			}
		}

		/// <summary>
		/// Selects all including regions.
		/// </summary>
		public void SelectAllRegions()
		{
			WhiteboardControlApi.SelectAllRegions();
		}

		/// <summary>
		/// Sets the limbo.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public void SetLimbo(double x, double y)
		{
			WhiteboardControlApi.SetLimbo(x, y);
		}

		/// <summary>
		/// Sets the insertion point.
		/// </summary>
		/// <param name="strPt">The insertion point.</param>
		public void SetInsertionPoint(string strPt)
		{
			WhiteboardControlApi.SetInsertionPoint(strPt);
		}

		/// <summary>
		/// Sets the limbo grid position.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public void SetLimboGridPosition(int x, int y)
		{
			WhiteboardControlApi.SetLimboGridPosition(x, y);
		}

		/// <summary>
		/// Sets the active region.
		/// </summary>
		/// <param name="itemIndex">Index of the item.</param>
		public void SetActiveRegion(int itemIndex)
		{
			WhiteboardControlApi.SetActiveRegion(itemIndex);
		}

		/// <summary>
		/// Inserts N number of vertical spaces where N is numberOfLines param. The vertical space will be inserted in the current insertion point.
		/// </summary>
		/// <param name="numberOfLines">The number of lines.</param>
		public void InsertVerticalSpace(int numberOfLines)
		{
			WhiteboardControlApi.InsertVerticalSpace(numberOfLines);
		}

		/// <summary>
		/// Inserts the vertical space page. This will insert vertical space till Pole position is reached.
		/// </summary>
		public void InsertVerticalSpacePage()
		{
			WhiteboardControlApi.InsertVerticalSpacePage();
		}

		/// <summary>
		/// Deletes N number of vertical spaces where N is numberOfLines param, below the insertion point.
		/// </summary>
		/// <param name="numberOfLines">The number of lines.</param>
		public void DeleteVerticalSpaceBelow(int numberOfLines)
		{
			WhiteboardControlApi.DeleteVerticalSpaceBelow(numberOfLines);
		}

		/// <summary>
		/// Deletes N number of vertical spaces where N is numberOfLines param, above the insertion point.
		/// </summary>
		/// <param name="numberOfLines">The number of lines.</param>
		public void DeleteVerticalSpaceAbove(int numberOfLines)
		{
			WhiteboardControlApi.DeleteVerticalSpaceAbove(numberOfLines);
		}

		/// <summary>
		/// Deletes vertical space at the insertion point.
		/// </summary>
		public void DeleteVerticalSpace()
		{
			WhiteboardControlApi.DeleteVerticalSpace();
		}

		/// <summary>
		/// Sets the grid position for the given region in this overlaymath instance.
		/// </summary>		
		public void SetRegionGridPosition(RegionApi regionApi, double x, double y)
		{
            Control.SetItemGridPosition(regionApi.WhiteboardItemInstance, new Point(x, y));
		}

		/// <summary>
		/// Gets the grid position for the given region in this overlaymath instance.
		/// </summary>
		/// <param name="regionApi"></param>
		/// <returns></returns>
		public Point GetRegionGridPosition(RegionApi regionApi)
		{
			// The cast throws InvalidCastException when the wrapped control is not a
			// WhiteboardControl.
			return Control.GetItemGridPosition(regionApi.WhiteboardItemInstance);
		}


		#endregion
	}
}
