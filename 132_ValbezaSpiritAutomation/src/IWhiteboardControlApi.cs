using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Represents whiteboard control API.
    /// </summary>
    public interface IWhiteboardControlApi : IInputElementApi, IPrimeApi
    {
        /// <summary>
        /// Gets insertion point.
        /// </summary>
        Point InsertionPoint
        {
            // Read-only here. It is changed only through SetInsertionPoint, which takes a string
            // rather than a Point.
            get;
        }

        /// <summary>
        /// Gets limbo grid position.
        /// </summary>
        Point LimboGridPosition
        {
            // Reported as a Point of doubles, while SetLimboGridPosition accepts only whole-number
            // grid coordinates.
            get;
        }

        /// <summary>
        /// Gets active region.
        /// </summary>
        object ActiveRegion
        {
            // Typed as object, so callers must cast it. It is chosen by list index through
            // SetActiveRegion.
            get;
        }

        /// <summary>
        /// Gets value indicating if limbo is active.
        /// </summary>
        bool IsInLimbo
        {
            // There is no setter. Limbo is entered through SetLimbo or SetLimboGridPosition.
            get;
        }

        /// <summary>
        /// Gets grid cell size.
        /// </summary>
        Size GridCellSize
        {
            get;
        }

        /// <summary>
        /// Gets regions contained in this control.
        /// </summary>
        IList Regions
        {
            // This is a non-generic IList, so every item comes back as object and has to be cast
            // before use.
            get;
        }

        /// <summary>
        /// Gets number of regions contained in this control.
        /// </summary>
        int RegionCount
        {
            get;
        }

        /// <summary>
        /// Gets number of selected regions within this control.
        /// </summary>
        int SelectedRegionCount
        {
            // This can only be raised to the full count through SelectAllRegions, which clears the
            // current selection first.
            get;
        }

        /// <summary>
        /// Clears current selection and selects all regions within this control.
        /// </summary>
        void SelectAllRegions();

        /// <summary>
        /// Sets limbo to the given coordinates.
        /// </summary>
        void SetLimbo(double x, double y);

        /// <summary>
        /// Sets insertion point to the given string.
        /// </summary>
        void SetInsertionPoint(string strPt);

        /// <summary>
        /// Sets limbo grid position.
        /// </summary>
        void SetLimboGridPosition(int x, int y);

        /// <summary>
        /// Sets active region to the region at the given index.
        /// </summary>
        void SetActiveRegion(int itemIndex);

        /// <summary>
        /// Inserts the given number of lines after the active region.
        /// </summary>
        void InsertVerticalSpace(int numberOfLines);

        /// <summary>
        /// Inserts one page above after the active region.
        /// </summary>
        void InsertVerticalSpacePage();

        /// <summary>
        /// Removes number of lines below cursor or active item.
        /// </summary>
        void DeleteVerticalSpaceBelow(int numberOfLines);

        /// <summary>
        /// Removes number of lines above cursor or active item.
        /// </summary>
        void DeleteVerticalSpaceAbove(int numberOfLines);

        /// <summary>
        /// Removes a gap above the active item or the cursor.
        /// </summary>
        void DeleteVerticalSpace();

        /// <summary>
        /// Sets position of the given <see cref="RegionApi"/> within the grid.
        /// </summary>
        void SetRegionGridPosition(RegionApi regionApi, double x, double y);

        /// <summary>
        /// Gets position of the given <see cref="RegionApi"/> within the grid.
        /// </summary>
        Point GetRegionGridPosition(RegionApi regionApi);
    }
}
