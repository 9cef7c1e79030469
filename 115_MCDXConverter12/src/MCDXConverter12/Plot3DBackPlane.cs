/*
 * Models one back plane of a 3D plot: whether it is filled, its fill color, its border, and up to
 * four grids laid on it. Simple settings use a Set method that passes a private TrySet method to
 * McdxConverterHelper.MCDXConverterComHelper.Invoke, and any failure is dropped. The four Create
 * methods use the same route but let exceptions reach the caller. Each Create method builds a
 * Plot3DBackPlaneGrid whose axis comes from GetBackPlaneGridAxisType. The plane type is fixed in
 * the constructor, so each grid's axis depends only on that type and on which Create method was
 * called.
 */
using Valbeza;
using Valbeza.PersistentDataObjects;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B922CFBB-9EE1-43CB-966C-C20C4018F048"), ComVisible(false)]
    public class Plot3DBackPlane : IPlot3DBackPlane, IMathcad14Plot3DBackPlane
    {
        public Plot3DBackPlane(BackPlaneType backPlaneType)
        {
            // The cast converts by underlying value, so each BackPlaneType member lands on the
            // Mathcad14Plot3DBackPlaneType member with the same number.
            this.BackPlaneType = (Mathcad14Plot3DBackPlaneType)backPlaneType;
        }

        public Mathcad14Plot3DBackPlaneType BackPlaneType { get; private set; }

        public bool FillBackPlane { get; private set; }

        /// <summary>
        /// This is the only way to change FillBackPlane, which stays false until a call succeeds.
        /// Errors from the helper or from TrySetFillBackPlane are swallowed.
        /// </summary>
        public void SetFillBackPlane([MarshalAs(UnmanagedType.VariantBool)] bool fillBackPlane)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetFillBackPlane, fillBackPlane);
            }
            catch
            {
            }
        }

        private void TrySetFillBackPlane(bool fillBackPlane)
        {
            try
            {
                FillBackPlane = fillBackPlane;
            }
            catch
            {
            }
        }

        public Mathcad14RgbaColor FillColor { get; private set; }

        /// <summary>
        /// The channels in the array follow the parameter order of TrySetFillColor, and FillColor
        /// is replaced by a new Mathcad14RgbaColor each time.
        /// </summary>
        public void SetFillColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Delegate4<byte, byte, byte, byte>(TrySetFillColor), new object[] { red, green, blue, alpha });
            }
            catch
            {
            }
        }

        private void TrySetFillColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                FillColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }

        public bool BackPlaneBorder { get; private set; }

        public void SetBackPlaneBorder([MarshalAs(UnmanagedType.VariantBool)] bool backPlaneBorder)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetBackPlaneBorder, backPlaneBorder);
            }
            catch
            {
            }
        }

        private void TrySetBackPlaneBorder(bool backPlaneBorder)
        {
            try
            {
                BackPlaneBorder = backPlaneBorder;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks the axis a grid runs along from the plane type. Horizontal grids get Y on Yz, Z on
        /// Xz and X otherwise, so Xy gives X. Vertical grids get Y on Xy, Z on Yz and X otherwise,
        /// so Xz gives X. For example, a vertical grid on a Yz plane gets Z.
        /// </summary>
        private Mathcad14AxesTypes GetBackPlaneGridAxisType(bool isHorizontal)
        {
            // X is the result for every combination not matched below, including any plane type
            // other than Xy, Xz and Yz.
            Mathcad14AxesTypes result = Mathcad14AxesTypes.X;
            if (isHorizontal)
            {
                if (this.BackPlaneType == Mathcad14Plot3DBackPlaneType.Yz)
                {
                    result = Mathcad14AxesTypes.Y;
                }
                else if (this.BackPlaneType == Mathcad14Plot3DBackPlaneType.Xz)
                {
                    result = Mathcad14AxesTypes.Z;
                }
            }
            else
            {
                if (this.BackPlaneType == Mathcad14Plot3DBackPlaneType.Xy)
                {
                    result = Mathcad14AxesTypes.Y;
                }
                else if (this.BackPlaneType == Mathcad14Plot3DBackPlaneType.Yz)
                {
                    result = Mathcad14AxesTypes.Z;
                }
            }
            return result;
        }

        public IMathcad14Plot3DBackPlaneGrid HorizontalGrid { get; private set; }

        /// <summary>
        /// Unlike the Set methods, the create calls let exceptions out, so a caller learns when no
        /// grid was made. A successful call replaces any horizontal grid made before.
        /// </summary>
        public IPlot3DBackPlaneGrid CreateHorizontalGrid()
        {
            try
            {
                return McdxConverterHelper.MCDXConverterComHelper.Invoke<IPlot3DBackPlaneGrid>(TryCreateHorizontalGrid);
            }
            catch
            {
                // The bare throw rethrows the original exception and keeps its stack trace.
                throw;
            }
        }

        private IPlot3DBackPlaneGrid TryCreateHorizontalGrid()
        {
            try
            {
                // The property is assigned before the return, so HorizontalGrid already holds the
                // new grid when the caller gets it. Plot3DBackPlaneGrid implements
                // IPlot3DBackPlaneGrid, so the as-cast returns the same object.
                this.HorizontalGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(true));
                return this.HorizontalGrid as IPlot3DBackPlaneGrid;
            }
            catch
            {
                throw;
            }
        }

        public IMathcad14Plot3DBackPlaneGrid VerticalGrid { get; private set; }

        public IPlot3DBackPlaneGrid CreateVerticalGrid()
        {
            try
            {
                return McdxConverterHelper.MCDXConverterComHelper.Invoke<IPlot3DBackPlaneGrid>(TryCreateVerticalGrid);
            }
            catch
            {
                throw;
            }
        }

        private IPlot3DBackPlaneGrid TryCreateVerticalGrid()
        {
            try
            {
                // This uses the vertical mapping, so on an Xy plane the grid follows Y while the
                // horizontal grid follows X.
                this.VerticalGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(false));
                return this.VerticalGrid as IPlot3DBackPlaneGrid;
            }
            catch
            {
                throw;
            }
        }

        public IMathcad14Plot3DBackPlaneGrid HorizontalSubGrid { get; private set; }

        public IPlot3DBackPlaneGrid CreateHorizontalSubGrid()
        {
            try
            {
                return McdxConverterHelper.MCDXConverterComHelper.Invoke<IPlot3DBackPlaneGrid>(TryCreateHorizontalSubGrid);
            }
            catch
            {
                throw;
            }
        }

        private IPlot3DBackPlaneGrid TryCreateHorizontalSubGrid()
        {
            try
            {
                // This takes the same axis as the main horizontal grid and differs only in the
                // property it is stored in.
                this.HorizontalSubGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(true));
                return this.HorizontalSubGrid as IPlot3DBackPlaneGrid;
            }
            catch
            {
                throw;
            }
        }

        public IMathcad14Plot3DBackPlaneGrid VerticalSubGrid { get; private set; }

        public IPlot3DBackPlaneGrid CreateVerticalSubGrid()
        {
            try
            {
                return McdxConverterHelper.MCDXConverterComHelper.Invoke<IPlot3DBackPlaneGrid>(TryCreateVerticalSubGrid);
            }
            catch
            {
                throw;
            }
        }

        private IPlot3DBackPlaneGrid TryCreateVerticalSubGrid()
        {
            try
            {
                // This takes the same axis as VerticalGrid, and each call replaces the sub-grid
                // stored before.
                this.VerticalSubGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(false));
                return this.VerticalSubGrid as IPlot3DBackPlaneGrid;
            }
            catch
            {
                throw;
            }
        }
    }
}
