/*
 * Region for a spreadsheet component. It marks itself as a component that needs a region image,
 * then receives through its setters the input and output expressions as XML, the cell ranges, a
 * storage file path, a size and a draw aspect. GetAdaptedRegion passes this object, holding those
 * values, together with the region XML and the DataObjectHelper to
 * ExcelComponentTypeDataObjectCreator. The result is stored as the region's item.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using MCDXConverter.ConverterShared.AddedValueFeatures.Storage;
using Valbeza.PersistentDataObjects;
using Ptc.Wpf;

namespace MCDXConverter
{
    [ComVisible(false)]
    [Guid("A2228107-6878-42cf-81E2-C71F593C4518")]
    public class ExcelComponent : BaseRegion, IExcelComponent, IMathcad14ExcelComponent
    {
        public ExcelComponent(string regionData)
            : base(regionData)
        {
            // Both flags are set here, so IsComponentRegion and IsRegionImageNeeded return true
            // for every instance of this type.
            IsComponentRegionStatus = true;
            IsRegionImageNeededStatus = true;
        }

        #region Implementation of IExcelComponent

        public XmlElement InputExpression { get; private set; }
        public void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input)
        {
            InputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(input);
        }

        public XmlElement OutputExpression { get; private set; }
        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output)
        {
            OutputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(output);
        }

        public string[] InputRanges { get;  private set; }
        public void SetInputRanges([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] string[] inputRanges)
        {
            InputRanges = inputRanges;
        }

        public string[] OutputRanges { get;  private set; }
        public void SetOutputRanges([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] string[] outputRanges)
        {
            OutputRanges = outputRanges;
        }

        public string StoragePath { get;  private set; }
        public void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath)
        {
            // The storage file is registered with the temporary file collector before the path is
            // kept.
            McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(storagePath);
            StoragePath = storagePath;
        }

        public Size ExcelComponentSize { get; private set; }

        public void SetExcelComponentSize(double width, double height)
        {
            // Width and height arrive in device-independent pixels and are stored in points
            // through WpfUtils.DipsToPoints.
            ExcelComponentSize = new Size(WpfUtils.DipsToPoints(width), WpfUtils.DipsToPoints(height));
        }

        public Mathcad14DrawAspect DrawAspect { get; private set; }
        public void SetDrawAspect(DrawAspect drawAspect)
        {
            // A plain cast of the numeric enum value; the value is not checked against the members
            // of Mathcad14DrawAspect.
            DrawAspect = (Mathcad14DrawAspect)drawAspect;
        }

        #endregion

        public override object GetAdaptedRegion(object settings)
        {
            // settings is cast with as, so a value that is not a DataObjectHelper reaches the
            // creator as null instead of throwing here.
            NewRegion.Item = 
                ExcelComponentTypeDataObjectCreator.CreateMC14ExcelComponentTypeDataObject(NewRegion,
                                                                                           this, 
                                                                                           XmlRegionData, 
                                                                                           settings as DataObjectHelper);

            return NewRegion;
        }
    }
}
