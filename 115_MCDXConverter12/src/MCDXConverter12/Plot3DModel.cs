/*
 * Holds the display settings of a three-dimensional plot: fill, wireframe, contour, point, bar,
 * mesh, colour, range and grid options. Each value can be read back through a public getter. Every
 * write goes through one path: a public setter or Set method hands a private TrySet method and the
 * new value to McdxConverterHelper.MCDXConverterComHelper.Invoke. Whether and when the value is
 * stored depends on Invoke calling that TrySet method. Both the public entry and the TrySet method
 * discard any exception, so a failed write leaves the old value in place and reports nothing to
 * the caller. Members share no state and need no order of calls; anything never set keeps its
 * type's default (false, 0, 0.0).
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;


namespace MCDXConverter12
{
    /// <summary>
    /// The Guid attribute fixes the COM class identifier, and ComVisible(false) keeps this class
    /// from being exposed to COM. Callers reach it through the three plot-model interfaces it
    /// implements. The members come in two shapes. Some are properties with a public setter and a
    /// private backing field. Others are auto-properties with a private setter plus a public Set
    /// method. Both shapes funnel writes through Invoke and a TrySet method.
    /// </summary>
    [Guid("BA8E277E-8C1C-4CC9-96DD-0A646F6A8E73")]
    [ComVisible(false)]
    public class Plot3DModel : IPlot3DModel, IPlot3DModel2, IMathcad14Plot3DModel
    {
        /// <summary>
        /// Takes the plot type as a short rather than as the enum, so the caller passes a raw
        /// number. TrySetPlotType turns that number into Mathcad14Plot3DType. PlotType has no
        /// public setter, so this method is the only way to change it from outside.
        /// </summary>
        public void SetPlotType(short plotType)
        {
            try
            {
                // Hands the delegate and the raw short to the helper rather than assigning
                // directly, so every change to this model follows the same route. The outer catch
                // discards anything Invoke throws, including failures before TrySetPlotType ever
                // runs.
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetPlotType, plotType);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Backing fields for the properties that have public setters. Each starts at its type's
        /// default (false or 0) until the matching TrySet method runs. The getters read these
        /// fields directly, without going through Invoke.
        /// </summary>
        private bool _IsFillSurface;
        private bool _IsFillContours;
        private bool _IsFillArrows;
        private bool _IsFillBars;
        private bool _IsFillPatches;
        private bool _IsAlternateMeshSurface;
        private bool _IsAlternateMeshBar;
        private bool _IsAlternateMeshPatch;
        private bool _IsSmoothShading;
        private bool _IsWireFrame;
        private bool _IsScatterLines;
        private bool _IsWireArrows;
        private bool _IsWireBars;
        private bool _IsWirePatches;
        private bool _ShowContours;
        private bool _HideLines;
        /// <summary>
        /// Stored as a float with no range check. A negative or zero weight passed to LineWeight is
        /// stored as given.
        /// </summary>
        private float _LineWeight;
        private bool _UseLineColorMap;
        private bool _IsFillContoursX;
        private bool _IsFillContoursY;
        private bool _IsFillContoursZ;
        private bool _IsDrawLinesX;
        private bool _IsDrawLinesY;
        private bool _IsDrawLinesZ;
        private bool _IsContourNumbered;
        /// <summary>
        /// The per-axis contour counts and the overall count are separate fields. Setting
        /// NumberOfContours does not change the X, Y or Z counts, and setting those does not change
        /// it.
        /// </summary>
        private short _NumberOfContoursX;
        private short _NumberOfContoursY;
        private short _NumberOfContoursZ;
        private short _NumberOfContours;
        private bool _QuickPlotEnable;
        /// <summary>
        /// Axis range limits, default 0.0. Nothing here checks that the minimum is below the
        /// maximum. For example, setting XMin to 5 and XMax to 1 stores both values as given.
        /// </summary>
        private double _XMin;
        private double _XMax;
        private double _YMin;
        private double _YMax;
        /// <summary>
        /// Grid counts per axis as shorts. Values are stored unchecked, including zero or negative
        /// numbers.
        /// </summary>
        private short _NumberOfGridsX;
        private short _NumberOfGridsY;

        /// <summary>
        /// Runs as the delegate target of Invoke, so this is where PlotType actually changes. The
        /// try block here guards the assignment a second time, beyond the catch in SetPlotType.
        /// </summary>
        private void TrySetPlotType(short plotType)
        {
            try
            {
                // A C# cast from an integer to an enum never fails for an undefined value. For
                // example, a short of 99 with no matching member is stored as
                // (Mathcad14Plot3DType)99. Because of this, the catch does not filter out unknown
                // plot types.
                this.PlotType = (Mathcad14Plot3DType)plotType;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The private setter means SetPlotType, through TrySetPlotType, is the only writer. Until
        /// that succeeds, the getter returns the enum value whose number is 0.
        /// </summary>
        public Valbeza.PersistentDataObjects.Mathcad14Plot3DType PlotType
        { get; private set; }

        /// <summary>
        /// This is the template for the field-backed boolean properties. The getter returns
        /// _IsFillSurface straight from the field. The setter only forwards the value to Invoke
        /// with TrySetIsFillSurface. A set followed at once by a get returns the new value only if
        /// Invoke has already run the delegate.
        /// </summary>
        public bool IsFillSurface
        {
            get
            {
                return _IsFillSurface;
            }
            set
            {
                try
                {
                    // The generic argument bool matches TrySetIsFillSurface's single parameter,
                    // and the value is passed on to it unchanged.
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillSurface, value);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A plain field store, wrapped in its own try. It swallows any exception raised while it
        /// runs under Invoke, so the outer catch in the setter does not see it.
        /// </summary>
        private void TrySetIsFillSurface(bool value)
        {
            try
            {
                this._IsFillSurface = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same route as IsFillSurface, but the value lands in _IsFillContours. This flag is
        /// independent of the per-axis IsFillContoursX, Y and Z flags below; setting it leaves them
        /// untouched.
        /// </summary>
        public bool IsFillContours
        {
            get
            {
                return _IsFillContours;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillContours, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsFillContours(bool value)
        {
            try
            {
                this._IsFillContours = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed like the other fill flags, stored in _IsFillArrows through
        /// TrySetIsFillArrows.
        /// </summary>
        public bool IsFillArrows
        {
            get
            {
                return _IsFillArrows;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillArrows, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsFillArrows(bool value)
        {
            try
            {
                this._IsFillArrows = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed fill flag stored in _IsFillBars. It is kept separately from the wire flag
        /// IsWireBars, and the code ties no rule between the two.
        /// </summary>
        public bool IsFillBars
        {
            get
            {
                return _IsFillBars;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillBars, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsFillBars(bool value)
        {
            try
            {
                this._IsFillBars = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed fill flag stored in _IsFillPatches, written only through
        /// TrySetIsFillPatches.
        /// </summary>
        public bool IsFillPatches
        {
            get
            {
                return _IsFillPatches;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillPatches, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsFillPatches(bool value)
        {
            try
            {
                this._IsFillPatches = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The three alternate-mesh flags (surface, bar, patch) each have their own field. Setting
        /// one leaves the other two unchanged.
        /// </summary>
        public bool IsAlternateMeshSurface
        {
            get
            {
                return _IsAlternateMeshSurface;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsAlternateMeshSurface, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsAlternateMeshSurface(bool value)
        {
            try
            {
                this._IsAlternateMeshSurface = value;
            }
            catch (Exception)
            {
            }
        }

        public bool IsAlternateMeshBar
        {
            get
            {
                return _IsAlternateMeshBar;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsAlternateMeshBar, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsAlternateMeshBar(bool value)
        {
            try
            {
                this._IsAlternateMeshBar = value;
            }
            catch (Exception)
            {
            }
        }

        public bool IsAlternateMeshPatch
        {
            get
            {
                return _IsAlternateMeshPatch;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsAlternateMeshPatch, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsAlternateMeshPatch(bool value)
        {
            try
            {
                this._IsAlternateMeshPatch = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Smooth-shading flag, stored in _IsSmoothShading through the same Invoke route as the
        /// fill flags.
        /// </summary>
        public bool IsSmoothShading
        {
            get
            {
                return _IsSmoothShading;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsSmoothShading, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsSmoothShading(bool value)
        {
            try
            {
                this._IsSmoothShading = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is the auto-property shape: a public getter, a private setter and a separate
        /// SetUseFillColorMap method. Unlike UseLineColorMap, it cannot be assigned as a property
        /// from outside. UseLineColorMap has a public setter backed by a field.
        /// </summary>
        public bool UseFillColorMap
        { get; private set; }

        /// <summary>
        /// MarshalAs(UnmanagedType.VariantBool) makes the bool cross COM interop as a 16-bit
        /// VARIANT_BOOL, where true is -1 and false is 0. The same attribute is on every bool
        /// parameter of the Set methods in this class.
        /// </summary>
        public void SetUseFillColorMap([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetUseFillColorMap, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetUseFillColorMap(bool value)
        {
            try
            {
                this.UseFillColorMap = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// An RGBA colour with no public setter. It changes only when SetFillColor succeeds; before
        /// that it holds the default of Mathcad14RgbaColor.
        /// </summary>
        public Mathcad14RgbaColor FillColor
        { get; private set; }

        /// <summary>
        /// The four channel bytes travel together in one Delegate4 call, so the colour is replaced
        /// as a whole rather than channel by channel. Each channel is a byte, so values outside
        /// 0–255 cannot be passed.
        /// </summary>
        public void SetFillColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Valbeza.Delegate4<byte, byte, byte, byte>(TrySetFillColor), red, green, blue, alpha);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a new colour from the four channels each time and replaces the stored one. For
        /// example, (255, 0, 0, 255) replaces whatever FillColor held before in a single
        /// assignment.
        /// </summary>
        private void TrySetFillColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                this.FillColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wireframe flag stored in _IsWireFrame. No other member reads it or changes it.
        /// </summary>
        public bool IsWireFrame
        {
            get
            {
                return _IsWireFrame;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsWireFrame, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsWireFrame(bool value)
        {
            try
            {
                this._IsWireFrame = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Scatter-line flag stored in _IsScatterLines. It is distinct from IsScatterPlot, which
        /// uses the Set-method shape near the end of the class.
        /// </summary>
        public bool IsScatterLines
        {
            get
            {
                return _IsScatterLines;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsScatterLines, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsScatterLines(bool value)
        {
            try
            {
                this._IsScatterLines = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed wire flag for arrows, written through TrySetIsWireArrows.
        /// </summary>
        public bool IsWireArrows
        {
            get
            {
                return _IsWireArrows;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsWireArrows, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsWireArrows(bool value)
        {
            try
            {
                this._IsWireArrows = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed wire flag for bars, written through TrySetIsWireBars.
        /// </summary>
        public bool IsWireBars
        {
            get
            {
                return _IsWireBars;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsWireBars, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsWireBars(bool value)
        {
            try
            {
                this._IsWireBars = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed wire flag for patches, written through TrySetIsWirePatches.
        /// </summary>
        public bool IsWirePatches
        {
            get
            {
                return _IsWirePatches;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsWirePatches, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsWirePatches(bool value)
        {
            try
            {
                this._IsWirePatches = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Contour visibility flag in _ShowContours. It does not change the contour counts or the
        /// per-axis contour flags.
        /// </summary>
        public bool ShowContours
        {
            get
            {
                return _ShowContours;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetShowContours, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetShowContours(bool value)
        {
            try
            {
                this._ShowContours = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hidden-line flag stored in _HideLines, using the same Invoke route as every other
        /// field-backed setter.
        /// </summary>
        public bool HideLines
        {
            get
            {
                return _HideLines;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetHideLines, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetHideLines(bool value)
        {
            try
            {
                this._HideLines = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The float counterpart of the boolean properties: Invoke is called with float, and the
        /// value goes unchecked into _LineWeight.
        /// </summary>
        public float LineWeight
        {
            get
            {
                return _LineWeight;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetLineWeight, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetLineWeight(float value)
        {
            try
            {
                this._LineWeight = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed, with a public setter. The colour map flags for fill and points use the
        /// Set-method shape instead, so callers must write each one in its own way.
        /// </summary>
        public bool UseLineColorMap
        {
            get
            {
                return _UseLineColorMap;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetUseLineColorMap, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetUseLineColorMap(bool value)
        {
            try
            {
                this._UseLineColorMap = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets LineColor from four channel bytes via Delegate4, following the same route as
        /// SetFillColor and SetPointColor.
        /// </summary>
        public void SetLineColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Valbeza.Delegate4<byte, byte, byte, byte>(TrySetLineColor), red, green, blue, alpha);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a new Mathcad14RgbaColor from the four channels and replaces the stored line
        /// colour in one assignment.
        /// </summary>
        private void TrySetLineColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                this.LineColor = new Valbeza.PersistentDataObjects.Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Declared after the methods that write it. The private setter limits changes to
        /// TrySetLineColor.
        /// </summary>
        public Mathcad14RgbaColor LineColor
        { get; private set; }

        /// <summary>
        /// The four draw-points flags (surface, data points, bar, patch) each have their own Set
        /// method and auto-property. Setting one does not affect the others.
        /// </summary>
        public bool SurfaceDrawPoints
        { get; private set; }

        /// <summary>
        /// Passes the VARIANT_BOOL-marshalled flag on to TrySetSurfaceDrawPoints through Invoke.
        /// </summary>
        public void SetSurfaceDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetSurfaceDrawPoints, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetSurfaceDrawPoints(bool value)
        {
            try
            {
                this.SurfaceDrawPoints = value;
            }
            catch (Exception)
            {
            }
        }

        public bool DataPointsDrawPoints
        { get; private set; }

        /// <summary>
        /// Same shape as SetSurfaceDrawPoints, targeting DataPointsDrawPoints.
        /// </summary>
        public void SetDataPointsDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetDataPointsDrawPoints, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetDataPointsDrawPoints(bool value)
        {
            try
            {
                this.DataPointsDrawPoints = value;
            }
            catch (Exception)
            {
            }
        }

        public bool BarDrawPoints
        { get; private set; }

        /// <summary>
        /// Same shape as SetSurfaceDrawPoints, targeting BarDrawPoints.
        /// </summary>
        public void SetBarDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetBarDrawPoints, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetBarDrawPoints(bool value)
        {
            try
            {
                this.BarDrawPoints = value;
            }
            catch (Exception)
            {
            }
        }

        public bool PatchDrawPoints
        { get; private set; }

        /// <summary>
        /// Same shape as SetSurfaceDrawPoints, targeting PatchDrawPoints.
        /// </summary>
        public void SetPatchDrawPoints([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetPatchDrawPoints, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetPatchDrawPoints(bool value)
        {
            try
            {
                this.PatchDrawPoints = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The symbol arrives as a short and is stored as Mathcad14Plot3DPointSymbols.
        /// SetPointSymbol is the only public way to change it.
        /// </summary>
        public Mathcad14Plot3DPointSymbols PointSymbol
        { get; private set; }

        public void SetPointSymbol(short symbol)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetPointSymbol, symbol);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetPointSymbol(short symbol)
        {
            try
            {
                // The cast keeps any short, defined or not, so PointSymbol may hold a number with
                // no named member.
                this.PointSymbol = (Mathcad14Plot3DPointSymbols)symbol;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Point size is stored as a float with no range check. It is set only through
        /// SetPointSize.
        /// </summary>
        public float PointSize
        { get; private set; }

        public void SetPointSize(float size)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetPointSize, size);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetPointSize(float size)
        {
            try
            {
                this.PointSize = size;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Point colour-map flag, in the Set-method shape, with VARIANT_BOOL marshalling on
        /// SetUsePointColorMap.
        /// </summary>
        public bool UsePointColorMap
        { get; private set; }

        public void SetUsePointColorMap([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetUsePointColorMap, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetUsePointColorMap(bool value)
        {
            try
            {
                this.UsePointColorMap = value;
            }
            catch (Exception)
            {
            }
        }

        public Mathcad14RgbaColor PointColor
        { get; private set; }

        /// <summary>
        /// Replaces PointColor as a whole from four channel bytes, following the same Delegate4
        /// route as the other colour setters.
        /// </summary>
        public void SetPointColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Valbeza.Delegate4<byte, byte, byte, byte>(TrySetPointColor), red, green, blue, alpha);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetPointColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                this.PointColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The per-axis contour fill flags read their fields through this, unlike the earlier
        /// getters, but they behave the same. Each axis has its own field and TrySet method.
        /// </summary>
        public bool IsFillContoursX
        {
            get
            {
                return this._IsFillContoursX;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillContoursX, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsFillContoursX(bool value)
        {
            try
            {
                this._IsFillContoursX = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis contour fill flag, independent of the X and Z flags.
        /// </summary>
        public bool IsFillContoursY
        {
            get
            {
                return this._IsFillContoursY;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillContoursY, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsFillContoursY(bool value)
        {
            try
            {
                this._IsFillContoursY = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Z-axis contour fill flag, independent of the X and Y flags.
        /// </summary>
        public bool IsFillContoursZ
        {
            get
            {
                return this._IsFillContoursZ;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsFillContoursZ, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsFillContoursZ(bool value)
        {
            try
            {
                this._IsFillContoursZ = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Per-axis contour line flags for X, Y and Z. Each has its own field, and none is derived
        /// from the contour fill flags.
        /// </summary>
        public bool IsDrawLinesX
        {
            get
            {
                return this._IsDrawLinesX;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsDrawLinesX, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsDrawLinesX(bool value)
        {
            try
            {
                this._IsDrawLinesX = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis line flag, stored in _IsDrawLinesY.
        /// </summary>
        public bool IsDrawLinesY
        {
            get
            {
                return this._IsDrawLinesY;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsDrawLinesY, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsDrawLinesY(bool value)
        {
            try
            {
                this._IsDrawLinesY = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Z-axis line flag, stored in _IsDrawLinesZ.
        /// </summary>
        public bool IsDrawLinesZ
        {
            get
            {
                return this._IsDrawLinesZ;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsDrawLinesZ, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsDrawLinesZ(bool value)
        {
            try
            {
                this._IsDrawLinesZ = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The automatic-contour flags per axis are auto-properties set through Set methods. The
        /// bool parameter is named autoContour rather than value.
        /// </summary>
        public bool IsAutoContourX
        { get; private set; }

        public void SetAutoContourX([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoContourX, autoContour);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetAutoContourX(bool autoContour)
        {
            try
            {
                this.IsAutoContourX = autoContour;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis automatic-contour flag, written only through SetAutoContourY.
        /// </summary>
        public bool IsAutoContourY
        { get; private set; }

        public void SetAutoContourY([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoContourY, autoContour);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetAutoContourY(bool autoContour)
        {
            try
            {
                this.IsAutoContourY = autoContour;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Z-axis automatic-contour flag, written only through SetAutoContourZ.
        /// </summary>
        public bool IsAutoContourZ
        { get; private set; }

        public void SetAutoContourZ([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoContourZ, autoContour);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetAutoContourZ(bool autoContour)
        {
            try
            {
                this.IsAutoContourZ = autoContour;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// An overall automatic-contour flag, kept apart from the per-axis ones. Setting it does
        /// not change IsAutoContourX, Y or Z.
        /// </summary>
        public bool IsAutoContour
        { get; private set; }

        public void SetAutoContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoContour, autoContour);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetAutoContour(bool autoContour)
        {
            try
            {
                this.IsAutoContour = autoContour;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Contour numbering flag, field-backed with a public setter. The per-axis numbering flags
        /// further down use the Set-method shape.
        /// </summary>
        public bool IsContourNumbered
        {
            get
            {
                return _IsContourNumbered;
            }

            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsContourNumbered, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetIsContourNumbered(bool value)
        {
            try
            {
                this._IsContourNumbered = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The contour count per axis is a short. Values are stored unchecked, so zero or negative
        /// counts are kept as given.
        /// </summary>
        public short NumberOfContoursX
        {
            get
            {
                return _NumberOfContoursX;
            }

            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfContoursX, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetNumberOfContoursX(short value)
        {
            try
            {
                this._NumberOfContoursX = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis contour count in _NumberOfContoursY.
        /// </summary>
        public short NumberOfContoursY
        {
            get
            {
                return _NumberOfContoursY;
            }

            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfContoursY, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetNumberOfContoursY(short value)
        {
            try
            {
                this._NumberOfContoursY = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Z-axis contour count in _NumberOfContoursZ.
        /// </summary>
        public short NumberOfContoursZ
        {
            get
            {
                return _NumberOfContoursZ;
            }

            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfContoursZ, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetNumberOfContoursZ(short value)
        {
            try
            {
                this._NumberOfContoursZ = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The overall contour count, in its own field, separate from the per-axis counts.
        /// </summary>
        public short NumberOfContours
        {
            get
            { return _NumberOfContours; }

            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfContours, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetNumberOfContours(short value)
        {
            try
            {
                this._NumberOfContours = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The ForContour family holds a second set of per-axis contour settings, for X and Y only.
        /// Each member has a read-only auto-property, a Set method and a TrySet method. It stays
        /// separate from the IsFillContoursX and Y properties above.
        /// </summary>
        public bool IsFillContoursXForContour
        { get; private set; }

        public void SetFillContoursXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetFillContoursXForContour, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetFillContoursXForContour(bool value)
        {
            try
            {
                this.IsFillContoursXForContour = value;
            }
            catch (Exception)
            {
            }
        }

        public bool IsFillContoursYForContour
        { get; private set; }

        public void SetFillContoursYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetFillContoursYForContour, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetFillContoursYForContour(bool value)
        {
            try
            {
                this.IsFillContoursYForContour = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// X-axis line flag in the ForContour family, separate from IsDrawLinesX.
        /// </summary>
        public bool IsDrawLinesXForContour
        { get; private set; }

        public void SetDrawLinesXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetDrawLinesXForContour, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetDrawLinesXForContour(bool value)
        {
            try
            {
                this.IsDrawLinesXForContour = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis line flag in the ForContour family, separate from IsDrawLinesY.
        /// </summary>
        public bool IsDrawLinesYForContour
        { get; private set; }

        public void SetDrawLinesYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetDrawLinesYForContour, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetDrawLinesYForContour(bool value)
        {
            try
            {
                this.IsDrawLinesYForContour = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Per-axis numbering flags for the ForContour set. The general IsContourNumbered flag
        /// above is stored independently.
        /// </summary>
        public bool IsContourNumberedXForContour
        { get; private set; }

        public void SetContourNumberedXForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetContourNumberedXForContour, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetContourNumberedXForContour(bool value)
        {
            try
            {
                this.IsContourNumberedXForContour = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis numbering flag in the ForContour set.
        /// </summary>
        public bool IsContourNumberedYForContour
        { get; private set; }

        public void SetContourNumberedYForContour([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetContourNumberedYForContour, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetContourNumberedYForContour(bool value)
        {
            try
            {
                this.IsContourNumberedYForContour = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A contour count stored as a short with no range check. It is separate from
        /// NumberOfContoursX, so both may hold different values.
        /// </summary>
        public short NumberOfContoursXForContour
        { get; private set; }

        public void SetNumberOfContoursXForContour(short number)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfContoursXForContour, number);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetNumberOfContoursXForContour(short number)
        {
            try
            {
                this.NumberOfContoursXForContour = number;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis count in the ForContour set, separate from NumberOfContoursY.
        /// </summary>
        public short NumberOfContoursYForContour
        { get; private set; }

        public void SetNumberOfContoursYForContour(short number)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfContoursYForContour, number);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetNumberOfContoursYForContour(short number)
        {
            try
            {
                this.NumberOfContoursYForContour = number;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Automatic-contour flags in the ForContour set, separate from IsAutoContourX and
        /// IsAutoContourY.
        /// </summary>
        public bool IsAutoContourXForContour
        { get; private set; }

        public void SetAutoContourXForContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoContourXForContour, autoContour);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetAutoContourXForContour(bool autoContour)
        {
            try
            {
                this.IsAutoContourXForContour = autoContour;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis automatic-contour flag in the ForContour set.
        /// </summary>
        public bool IsAutoContourYForContour
        { get; private set; }

        public void SetAutoContourYForContour([MarshalAs(UnmanagedType.VariantBool)] bool autoContour)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetAutoContourYForContour, autoContour);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetAutoContourYForContour(bool autoContour)
        {
            try
            {
                this.IsAutoContourYForContour = autoContour;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Bar layout enum, set from a raw short through SetBarPlotLayout.
        /// </summary>
        public Mathcad14Plot3DBarPlotLayout BarPlotLayout
        { get; private set; }

        public void SetBarPlotLayout(short value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetBarPlotLayout, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetBarPlotLayout(short value)
        {
            try
            {
                // The cast accepts any short without complaint, so an undefined layout number is
                // stored as that number.
                this.BarPlotLayout = (Mathcad14Plot3DBarPlotLayout)value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Bar spacing is stored as the raw short, with no conversion or range check.
        /// </summary>
        public short BarPlotSpacing
        { get; private set; }

        public void SetBarPlotSpacing(short spacing)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetBarPlotSpacing, spacing);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetBarPlotSpacing(short spacing)
        {
            try
            {
                this.BarPlotSpacing = spacing;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mesh row and column counts are separate shorts, stored unchecked. For example,
        /// SetMeshRows(0) leaves MeshRows at 0.
        /// </summary>
        public short MeshRows
        { get; private set; }

        public void SetMeshRows(short rows)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetMeshRows, rows);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetMeshRows(short rows)
        {
            try
            {
                this.MeshRows = rows;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Column count of the mesh, written only through SetMeshColumns.
        /// </summary>
        public short MeshColumns
        { get; private set; }

        public void SetMeshColumns(short columns)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetMeshColumns, columns);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetMeshColumns(short columns)
        {
            try
            {
                this.MeshColumns = columns;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Connectivity enum for data points, set from a short and cast like the other enum
        /// settings.
        /// </summary>
        public Mathcad14Plot3DConnectivity DataPointsConnectivity
        { get; private set; }

        public void SetDataPointsConnectivity(short connectivity)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetDataPointsConnectivity, connectivity);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetDataPointsConnectivity(short connectivity)
        {
            try
            {
                this.DataPointsConnectivity = (Mathcad14Plot3DConnectivity)connectivity;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Its property, LineStyle, is declared after its writer. The short is cast to
        /// Mathcad14Plot3DLineStyle in TrySetLineStyle.
        /// </summary>
        public void SetLineStyle(short lineStyle)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetLineStyle, lineStyle);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetLineStyle(short lineStyle)
        {
            try
            {
                this.LineStyle = (Mathcad14Plot3DLineStyle)lineStyle;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Read-only from outside. It holds the enum value for 0 until SetLineStyle succeeds.
        /// </summary>
        public Mathcad14Plot3DLineStyle LineStyle
        { get; private set; }

        /// <summary>
        /// The IncreasingX, IncreasingY and IncreasingZ flags are per-axis booleans, each with its
        /// own Set method and TrySet method.
        /// </summary>
        public bool IncreasingX
        { get; private set; }

        public void SetIncreasingX([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIncreasingX, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetIncreasingX(bool value)
        {
            try
            {
                this.IncreasingX = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Y-axis flag, written only through SetIncreasingY.
        /// </summary>
        public bool IncreasingY
        { get; private set; }

        public void SetIncreasingY([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIncreasingY, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetIncreasingY(bool value)
        {
            try
            {
                this.IncreasingY = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Z-axis flag, written only through SetIncreasingZ.
        /// </summary>
        public bool IncreasingZ
        { get; private set; }

        public void SetIncreasingZ([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIncreasingZ, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetIncreasingZ(bool value)
        {
            try
            {
                this.IncreasingZ = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Takes the colour scheme as a short. TrySetColorScheme casts it to
        /// Mathcad14ColorSchemeType with no check of the range.
        /// </summary>
        public void SetColorScheme(short colorScheme)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetColorScheme, colorScheme);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetColorScheme(short colorScheme)
        {
            try
            {
                this.ColorScheme = (Mathcad14ColorSchemeType)colorScheme;
            }
            catch (Exception)
            {
            }
        }

        public Mathcad14ColorSchemeType ColorScheme
        { get; private set; }

        /// <summary>
        /// Shininess is stored as a raw short, unchecked.
        /// </summary>
        public short Shininess
        { get; private set; }

        public void SetShininess(short shininess)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetShininess, shininess);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetShininess(short shininess)
        {
            try
            {
                this.Shininess = shininess;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is the one setting stored as an int, so Invoke is called with int here. The value
        /// is kept exactly as passed.
        /// </summary>
        public int Transparency
        { get; private set; }

        public void SetTransparency(int transparency)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<int>(TrySetTransparency, transparency);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetTransparency(int transparency)
        {
            try
            {
                this.Transparency = transparency;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A float stored as given through SetPolygonOffset and TrySetPolygonOffset.
        /// </summary>
        public float PolygonOffset
        { get; private set; }

        public void SetPolygonOffset(float polygonOffset)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetPolygonOffset, polygonOffset);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetPolygonOffset(float polygonOffset)
        {
            try
            {
                this.PolygonOffset = polygonOffset;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field-backed flag with a public setter, stored in _QuickPlotEnable.
        /// </summary>
        public bool QuickPlotEnable
        {
            get
            {
                return _QuickPlotEnable;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetQuickPlotEnable, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetQuickPlotEnable(bool value)
        {
            try
            {
                this._QuickPlotEnable = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The X range limits are independent field-backed doubles. Each setter stores only its own
        /// bound, so any order of setting works and no swap or clamp takes place.
        /// </summary>
        public double XMin
        {
            get
            {
                return _XMin;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<double>(TrySetXMin, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetXMin(double value)
        {
            try
            {
                this._XMin = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Upper X bound, with no comparison to XMin.
        /// </summary>
        public double XMax
        {
            get
            {
                return _XMax;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<double>(TrySetXMax, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetXMax(double value)
        {
            try
            {
                this._XMax = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lower Y bound, stored through TrySetYMin.
        /// </summary>
        public double YMin
        {
            get
            {
                return _YMin;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<double>(TrySetYMin, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetYMin(double value)
        {
            try
            {
                this._YMin = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Upper Y bound, with no comparison to YMin.
        /// </summary>
        public double YMax
        {
            get
            {
                return _YMax;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<double>(TrySetYMax, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetYMax(double value)
        {
            try
            {
                this._YMax = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Grid counts for X and Y are field-backed shorts, stored without validation.
        /// </summary>
        public short NumberOfGridsX
        {
            get
            {
                return _NumberOfGridsX;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfGridsX, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetNumberOfGridsX(short value)
        {
            try
            {
                this._NumberOfGridsX = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Grid count along Y, in _NumberOfGridsY.
        /// </summary>
        public short NumberOfGridsY
        {
            get
            {
                return _NumberOfGridsY;
            }
            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetNumberOfGridsY, value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void TrySetNumberOfGridsY(short value)
        {
            try
            {
                this._NumberOfGridsY = value;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Takes the coordinate system as a short and stores it through TrySetCoordinateSystem.
        /// CoordinateSystem has no public setter.
        /// </summary>
        public void SetCoordinateSystem(short value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<short>(TrySetCoordinateSystem, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetCoordinateSystem(short value)
        {
            try
            {
                // The namespace-qualified type name makes the cast target the enum type plainly
                // rather than the property of the same name. An undefined number is kept as is.
                this.CoordinateSystem = (Valbeza.PersistentDataObjects.CoordinateSystem)value;
            }
            catch (Exception)
            {
            }
        }

        public CoordinateSystem CoordinateSystem
        { get; private set; }

        /// <summary>
        /// Scatter-plot flag in the Set-method shape, with its property declared after the TrySet
        /// method. It is independent of IsScatterLines.
        /// </summary>
        public void SetIsScatterPlot([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetIsScatterPlot, value);
            }
            catch (Exception)
            {
            }
        }

        private void TrySetIsScatterPlot(bool value)
        {
            try
            {
                this.IsScatterPlot = value;
            }
            catch (Exception)
            {
            }
        }

        public bool IsScatterPlot
        { get; private set; }
    }
}
