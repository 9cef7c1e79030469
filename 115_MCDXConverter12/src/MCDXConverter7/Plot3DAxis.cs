/*
 * Stores one axis of a 3D plot. The axis type is fixed when the axis is constructed, and Label and
 * AxisColor change only through their Set methods. The grid, number, weight and scaling options
 * are plain settable properties.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    [Guid("A0E7FC6E-ED0F-4219-9D54-B1B11D2BE345")]
    [ComVisible(false)]
    public class Plot3DAxis : IPlot3DAxis, IMathcad14Plot3DAxis
    {
        public Plot3DAxis(AxisType axisType)
        {
            // The argument is cast by numeric value with no range check, so the stored axis is the
            // member with the same underlying number.
            AxisType = (Mathcad14AxesTypes)axisType;
        }
        
        public Mathcad14AxesTypes AxisType { get; private set; }
        
        public bool ShowLabel { get; set; }
        
        public void SetLabel([MarshalAs(UnmanagedType.BStr)] string label)
        {
            Label = label;
        }
        
        public string Label { get; private set; }
        
        public bool AutoGrid { get; set; }

        public Int16 NumberGrids { get; set; }
        
        public float GridsLineWeight { get; set; }
        
        public bool ShowNumbers { get; set; }
        
        public void SetAxisColor(byte red, byte green, byte blue, byte alpha)
        {
            AxisColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }
        
        public Mathcad14RgbaColor AxisColor { get; private set; }

        public float AxisWeight { get; set; }

        public bool AutoScale { get; set; }
        
        /// <summary>
        /// MinimumValue and MaximumValue are stored independently. Nothing here keeps the minimum
        /// below the maximum or ties either value to AutoScale.
        /// </summary>
        public double MinimumValue { get; set; }
        
        public double MaximumValue { get; set; }
    }
}
