/*
 * Describes a worksheet region to automation: its grid position, size, label, type, index, page
 * and anchor, and whether it is selected, active, input or output, annotated or in view. It adds
 * to the keyboard and clipboard actions of IInputElementApi the methods to move, resize, activate
 * and select the region. Positions come both as grid cells and as window coordinates, and several
 * setters accept either a Point or a string form of it.
 */
using System;
using System.Windows;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.SpiritAutomation
{
    public interface IRegionApi :  IInputElementApi
    {
        // REGION TOP LEVEL
        Point RegionGridPosition { get; } // GRID - 4mm Cells
        Size RegionSize { get; }
        double RegionWidth { get; } // GRID - 4mm Cells
        double RegionHeight { get; } // GRID - 4mm Cells
        void SetRegionLabel(string label);
        void SetRegionWidth(double width);
        void SetRegionHeight(double height);
        void SetRegionSize(double width, double height);
        void Activate();
        void ActivateRegion();

        void MoveRegion(string strPoint);
        void MoveRegion(Point pt);

        void SelectRegion();
        void ShiftSelectRegion();
        void CtrlSelectRegion();
        void ToggleSelection();

        // WINDOWS coordinates
        Type RegionType { get; }
        String RegionLabel { get; }
        bool IsSelectedRegion { get; }
        Boolean IsActiveRegion { get; }
        Boolean IsInputRegion { get; }
        bool IsRegionAnnotated { get; }
        AnnotationTypeList AnnotationCodeList { get; }
        Boolean IsOutputRegion { get; }
        int RegionIndex { get; }
        Point RegionAnchor { get; }
        /// <summary>
        /// The anchor and the grid position each take a Point or its string form, and the grid
        /// position also takes separate x and y values.
        /// </summary>
        void SetRegionAnchor(string ptStr);
        void SetRegionAnchor(Point pt);
        void MoveRegionGridPosition(double x, double y);
        void MoveRegionGridPosition(string gridPositionStr);
        void MoveRegionGridPosition(Point gridPosition);
        Point RegionXy { get; }
        int RegionPage { get; }
        Boolean IsInView { get; }
        double RegionActualHeight { get; }
        double RegionActualWidth { get; }
        double RegionHeightIncludingDragArea { get; }
        double VerticalAlignmentOffset { get; }
    }
}
