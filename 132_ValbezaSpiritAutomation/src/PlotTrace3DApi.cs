/*
 * Exposes one 3D trace to automation. Calculation status comes from the base CalculatableApi,
 * built on the trace view model's CalculatableInfo, while appearance properties read the trace
 * directly.
 */
using System;
using System.Windows.Media;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Plot3D.Model;
using Valbeza.Controls.Plots.Plot3D.View;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;

namespace Valbeza.SpiritAutomation
{
    public class PlotTrace3DApi : CalculatableApi, IPrimeApi
    {
        private readonly PlotTrace3D _trace;
        /// <summary>
        /// Transparent white (alpha 0, full red, green and blue). It stands for "no fill" here and
        /// in PlotControl3DApi.SetTraceSurfaceFill.
        /// </summary>
        internal static readonly Color NoSurfaceFill = new Color { ScA = 0f, ScB = 1f, ScG = 1f, ScR = 1f };

        public PlotTrace3DApi(PlotTrace3D trace) : base(trace.ViewModel.CalculatableInfo)
        {
            _trace = trace;
        }

        public int NumberOfPoints
        {
            get { return _trace.ViewModel.NumberOfPoints; }
        }

        public bool IsSelected
        {
            get { return false; }
        }

        public void Select()
        {
            DebugTools.DevAssert(false, "Not implemented yet");
        }

        [SerializableMember]
        public string Color
        {
            get
            {
                return _trace.RenderColor.ToString();
            }
        }

        [SerializableMember]
        public double LineWeight
        {
            get { return _trace.Thickness; }
        }

        [SerializableMember]
        public LineStyle LineStyle
        {
            get { return _trace.LineStyle; }
        }

        [SerializableMember]
        public TraceSymbol Symbol
        {
            get { return _trace.Symbol; }
        }

        public TraceType3D Type
        {
            get
            {
                // Reports Point when there is no visual data; otherwise reports the view model's
                // visual data type or its default.
                return _trace.ViewModel.VisualData == null ? TraceType3D.Point : _trace.ViewModel.VisualDataTypeOrDefault;
            }
        }

        [SerializableMember]
        public string SurfaceFill
        {
            // A null fill is reported as the NoSurfaceFill colour string.
            get { return (_trace.SurfaceFill ?? NoSurfaceFill).ToString(); }
        }

        public object WrappedObject
        {
            get { return _trace; }
        }
    }
}
