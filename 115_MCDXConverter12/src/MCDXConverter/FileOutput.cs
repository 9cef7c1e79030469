/*
 * File-output region. Besides the file settings it inherits, it keeps an input expression parsed
 * from XML. GetAdaptedRegion builds its item with
 * InputOutputFileDataObjectCreator.CreateMathFromMC14FileOutput from the region itself and its
 * XML.
 */
using System.Runtime.InteropServices;
using System.Xml;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
    [ComVisible(false)]
    [Guid("A28CE835-43DF-48a5-95D7-F32FF54C7B18")]
    public class FileOutput : FileInputOutputBaseRegion, IFileOutput, IMathcad14FileOutput
    {
        public FileOutput(string regionData) : base(regionData) {}

        #region Implementation of IFileOutput

        public XmlElement InputExpression { get; private set; }
        public void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input)
        {
            InputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(input);
        }

        #endregion

        public override object GetAdaptedRegion(object settings)
        {
            // settings is cast directly, so a value of another type throws InvalidCastException
            // instead of becoming null.
            NewRegion.Item = 
                InputOutputFileDataObjectCreator.CreateMathFromMC14FileOutput(this, 
                                                                              XmlRegionData, 
                                                                              (DataObjectHelper)settings);
            return NewRegion;
        }
    }
}
