/*
 * Holds the display settings of one 3D plot axis as plain values: label, grid, number display,
 * weights, color and scale range. Every write goes through a public setter or Set method. That
 * setter hands a private TrySet method to McdxConverterHelper.MCDXConverterComHelper.Invoke, and
 * only that TrySet method changes state. Reads return the stored values directly. Exceptions from
 * either layer are caught and dropped, so a failed write leaves the earlier value in place and the
 * caller sees no error. No value depends on another, so the setters can be called in any order.
 */
using Valbeza;
using Valbeza.PersistentDataObjects;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B2BED9FB-A883-4B9C-9E29-F180362662FB"), ComVisible(false)]
    public class Plot3DAxis : IPlot3DAxis, IMathcad14Plot3DAxis
    {
        /// <summary>
        /// These backing fields are read by the public getters. Each stays at its type default
        /// (false or zero) until the TrySet method of its setter runs.
        /// </summary>
        private bool _ShowLabel;
        private bool _AutoGrid;
        private short _NumberGrids;
        private float _GridsLineWeight;
        private bool _ShowNumbers;
        private float _AxisWeight;
        private bool _AutoScale;
        private double _MinimumValue;
        private double _MaximumValue;

        /// <summary>
        /// The incoming AxisType is stored as the Mathcad14AxesTypes that the property exposes;
        /// the two enums have the same values.
        /// </summary>
        public Plot3DAxis(AxisType axisType)
        {
            this.AxisType = (Mathcad14AxesTypes)axisType;
        }

        /// <summary>
        /// The constructor is the only code that assigns this, so it stays fixed for the life of
        /// the axis.
        /// </summary>
        public Mathcad14AxesTypes AxisType { get; private set; }

        public bool ShowLabel
        {
            get
            {
                return _ShowLabel;
            }
            // The value reaches _ShowLabel only when the helper runs TrySetShowLabel. An exception
            // on the way is caught here and the old value is kept, and the other setters below
            // follow the same pattern.
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetShowLabel, value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This is the only code that assigns _ShowLabel. Its own catch means a failure here never
        /// reaches the helper.
        /// </summary>
        private void TrySetShowLabel(bool value)
        {
            try
            {
                _ShowLabel = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Label has no public setter, so this method is the only way to change it. Label stays
        /// null until a call here succeeds.
        /// </summary>
        public void SetLabel([MarshalAs(UnmanagedType.BStr)] string label)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<string>(TrySetLabel, label);
            }
            catch
            {
            }
        }

        private void TrySetLabel(string label)
        {
            try
            {
                Label = label;
            }
            catch
            {
            }
        }

        public string Label { get; private set; }

        public bool AutoGrid
        {
            get
            {
                return _AutoGrid;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoGrid, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetAutoGrid(bool value)
        {
            try
            {
                _AutoGrid = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any short is stored as given, including zero or negative counts. AutoGrid is not
        /// consulted or changed.
        /// </summary>
        public short NumberGrids
        {
            get
            {
                return _NumberGrids;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberGrids, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetNumberGrids(short value)
        {
            try
            {
                _NumberGrids = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The weight is stored as given, with no check on sign or NaN.
        /// </summary>
        public float GridsLineWeight
        {
            get
            {
                return _GridsLineWeight;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetGridsLineWeight, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetGridsLineWeight(float value)
        {
            try
            {
                _GridsLineWeight = value;
            }
            catch
            {
            }
        }

        public bool ShowNumbers
        {
            get
            {
                return _ShowNumbers;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetShowNumbers, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetShowNumbers(bool value)
        {
            try
            {
                _ShowNumbers = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The object array lists the channels in the same order as the parameters of
        /// TrySetAxisColor: red, green, blue, alpha.
        /// </summary>
        public void SetAxisColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Delegate4<byte, byte, byte, byte>(TrySetAxisColor), new object[] { red, green, blue, alpha });
            }
            catch
            {
            }
        }

        private void TrySetAxisColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                // A new color is built on each call, so AxisColor is replaced as a whole rather
                // than changed channel by channel.
                AxisColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only TrySetAxisColor assigns this, so it keeps its default until SetAxisColor succeeds.
        /// </summary>
        public Mathcad14RgbaColor AxisColor { get; private set; }

        public float AxisWeight
        {
            get
            {
                return _AxisWeight;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetAxisWeight, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetAxisWeight(float value)
        {
            try
            {
                _AxisWeight = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// This is stored apart from MinimumValue and MaximumValue, and setting it neither clears
        /// nor recomputes them.
        /// </summary>
        public bool AutoScale
        {
            get
            {
                return _AutoScale;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoScale, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetAutoScale(bool value)
        {
            try
            {
                _AutoScale = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The minimum is never compared with the maximum. For example, setting MinimumValue to 10
        /// and MaximumValue to 5 stores both as given.
        /// </summary>
        public double MinimumValue
        {
            get
            {
                return _MinimumValue;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<double>(TrySetMinimumValue, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetMinimumValue(double value)
        {
            try
            {
                _MinimumValue = value;
            }
            catch
            {
            }
        }

        public double MaximumValue
        {
            get
            {
                return _MaximumValue;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<double>(TrySetMaximumValue, value);
                }
                catch
                {
                }
            }
        }

        private void TrySetMaximumValue(double value)
        {
            try
            {
                _MaximumValue = value;
            }
            catch
            {
            }
        }
    }
}
