/*
 * Holds the look of one grid on a 3D plot back plane: the axis it follows, whether lines and ticks
 * are drawn, and line color and weight. The axis is fixed by the constructor. Every other value
 * has a Set method that routes a private TrySet method through
 * McdxConverterHelper.MCDXConverterComHelper.Invoke and drops any exception, so a failed call
 * keeps the previous value.
 */
using Valbeza;
using Valbeza.PersistentDataObjects;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B27D3F3E-E0FF-4225-9246-AD8DBCF6AC5B"), ComVisible(false)]
    public class Plot3DBackPlaneGrid : IPlot3DBackPlaneGrid, IMathcad14Plot3DBackPlaneGrid
    {
        /// <summary>
        /// Plot3DBackPlane passes in the axis it derives from its plane type and from the grid's
        /// direction.
        /// </summary>
        public Plot3DBackPlaneGrid(Mathcad14AxesTypes axisType)
        {
            this.AxisType = axisType;
        }

        public Mathcad14AxesTypes AxisType { get; private set; }

        /// <summary>
        /// This stays false until SetDrawLines succeeds, and it is set apart from DrawTicks, so
        /// lines and ticks can be on or off in any mix.
        /// </summary>
        public bool DrawLines { get; private set; }

        public void SetDrawLines([MarshalAs(UnmanagedType.VariantBool)] bool drawLines)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetDrawLines, drawLines);
            }
            catch
            {
            }
        }

        private void TrySetDrawLines(bool drawLines)
        {
            try
            {
                DrawLines = drawLines;
            }
            catch
            {
            }
        }

        public bool DrawTicks { get; private set; }

        public void SetDrawTicks([MarshalAs(UnmanagedType.VariantBool)] bool drawTicks)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetDrawTicks, drawTicks);
            }
            catch
            {
            }
        }

        private void TrySetDrawTicks(bool drawTicks)
        {
            try
            {
                DrawTicks = drawTicks;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The color is replaced whole by a new Mathcad14RgbaColor whose channels follow the order
        /// of the arguments to SetLineColor.
        /// </summary>
        public Mathcad14RgbaColor LineColor { get; private set; }

        public void SetLineColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Delegate4<byte, byte, byte, byte>(TrySetLineColor), new object[] { red, green, blue, alpha });
            }
            catch
            {
            }
        }

        private void TrySetLineColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                LineColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }

        /// <summary>
        /// This is a short, unlike the float weights on plot axes. Any value, including zero or a
        /// negative one, is stored unchecked.
        /// </summary>
        public short LineWeight { get; private set; }

        public void SetLineWeight(short lineWeight)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetLineWeight, lineWeight);
            }
            catch
            {
            }
        }

        private void TrySetLineWeight(short lineWeight)
        {
            try
            {
                LineWeight = lineWeight;
            }
            catch
            {
            }
        }
    }
}
