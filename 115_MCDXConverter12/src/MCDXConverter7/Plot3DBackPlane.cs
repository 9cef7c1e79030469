/*
 * Describes one back plane of a 3D plot and the grids drawn on it. The plane type is fixed at
 * construction. Each Create method builds a grid whose axis type comes from that plane type and
 * the grid's direction. It then stores the grid, replacing any grid created earlier for the same
 * slot. Plot3DBackPlaneGrid holds one grid's axis, its line and tick flags, its color and its
 * weight.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    [Guid("A25A2DD4-9745-46DF-81B4-6E3FFFF80003")]
    [ComVisible(false)]
    public class Plot3DBackPlane : IPlot3DBackPlane, IMathcad14Plot3DBackPlane
    {
        public Plot3DBackPlane(BackPlaneType backPlaneType)
        {
            BackPlaneType = (Mathcad14Plot3DBackPlaneType) backPlaneType;
        }

        public Mathcad14Plot3DBackPlaneType BackPlaneType { get; private set; }
        
        public bool FillBackPlane { get; private set; }

        /// <summary>
        /// VariantBool marshalling maps the COM VARIANT_BOOL, where true is -1, to a .NET bool. The
        /// other bool setters in this file do the same.
        /// </summary>
        public void SetFillBackPlane([MarshalAs(UnmanagedType.VariantBool)] bool fillBackPlane)
        {
            FillBackPlane = fillBackPlane;
        }
        
        public Mathcad14RgbaColor FillColor { get; private set; }

        public void SetFillColor(byte red, byte green, byte blue, byte alpha)
        {
            FillColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        public bool BackPlaneBorder { get; private set; }

        public void SetBackPlaneBorder([MarshalAs(UnmanagedType.VariantBool)] bool backPlaneBorder)
        {
            BackPlaneBorder = backPlaneBorder;
        }

        /// <summary>
        /// Picks the axis a grid runs along, starting from minusX. For a horizontal grid,
        /// vertical_x gives minusY and vertical_z gives z. For a vertical grid, horizontal gives
        /// minusY and vertical_x gives z. Any other pairing keeps minusX, for example a horizontal
        /// grid on a horizontal plane or a vertical grid on a vertical_z plane.
        /// </summary>
        private Mathcad14AxesTypes GetBackPlaneGridAxisType(bool isHorizontal)
        {
            Mathcad14AxesTypes axesType = Mathcad14AxesTypes.minusX;
            
            if (isHorizontal)
            {
                if (BackPlaneType == Mathcad14Plot3DBackPlaneType.vertical_x)
                {
                    axesType = Mathcad14AxesTypes.minusY;
                } 
                else if (BackPlaneType == Mathcad14Plot3DBackPlaneType.vertical_z)
                {
                    axesType = Mathcad14AxesTypes.z;
                }
            }
            else
            {
                if (BackPlaneType == Mathcad14Plot3DBackPlaneType.horizontal)
                {
                    axesType = Mathcad14AxesTypes.minusY;
                }
                else if (BackPlaneType == Mathcad14Plot3DBackPlaneType.vertical_x)
                {
                    axesType = Mathcad14AxesTypes.z;
                }
            }

            return axesType;
        }
        
        public IMathcad14Plot3DBackPlaneGrid HorizontalGrid { get; private set; }
        
        public IPlot3DBackPlaneGrid CreateHorizontalGrid()
        {
            // Because BackPlaneType is set in the constructor, the axis is resolved at creation
            // time. A later change of plane type could not affect grids that already exist.
            HorizontalGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(true));
            return HorizontalGrid as IPlot3DBackPlaneGrid;
        }

        public IMathcad14Plot3DBackPlaneGrid VerticalGrid { get; private set; }

        public IPlot3DBackPlaneGrid CreateVerticalGrid()
        {
            VerticalGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(false));
            return VerticalGrid as IPlot3DBackPlaneGrid;
        }

        public IMathcad14Plot3DBackPlaneGrid HorizontalSubGrid { get; private set; }

        public IPlot3DBackPlaneGrid CreateHorizontalSubGrid()
        {
            // Sub grids use the same direction rule as the main grids, so on a vertical_x plane
            // both horizontal grids get minusY. They differ only in which property holds them.
            HorizontalSubGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(true));
            return HorizontalSubGrid as IPlot3DBackPlaneGrid;
        }

        public IMathcad14Plot3DBackPlaneGrid VerticalSubGrid { get; private set; }

        public IPlot3DBackPlaneGrid CreateVerticalSubGrid()
        {
            VerticalSubGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(false));
            return VerticalSubGrid as IPlot3DBackPlaneGrid;
        }
    }

    [Guid("AB5DEFE8-BDE0-404B-A3E2-FADC341395BE")]
    [ComVisible(false)]
    public class Plot3DBackPlaneGrid : IPlot3DBackPlaneGrid, IMathcad14Plot3DBackPlaneGrid
    {
        /// <summary>
        /// The axis type arrives already resolved by the back plane, so no cast or mapping is
        /// needed here.
        /// </summary>
        public Plot3DBackPlaneGrid(Mathcad14AxesTypes axisType)
        {
            AxisType = axisType;
        }

        public Mathcad14AxesTypes AxisType { get; private set; }

        public bool DrawLines { get; private set; }

        public void SetDrawLines([MarshalAs(UnmanagedType.VariantBool)] bool drawLines)
        {
            DrawLines = drawLines;
        }

        public bool DrawTicks { get; private set; }

        public void SetDrawTicks([MarshalAs(UnmanagedType.VariantBool)] bool drawTicks)
        {
            DrawTicks = drawTicks;
        }

        public Mathcad14RgbaColor LineColor { get; private set; }

        public void SetLineColor(byte red, byte green, byte blue, byte alpha)
        {
            LineColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }
        
        public Int16 LineWeight { get; private set; }

        public void SetLineWeight(Int16 lineWeight)
        {
            LineWeight = lineWeight;
        }
    }
}
