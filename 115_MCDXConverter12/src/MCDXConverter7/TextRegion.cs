/*
 * Collects the line layout and the embedded-region map of a text region; GetAdaptedRegion then
 * passes both, together with the region XML and the settings, to TextTypeDataObjectsCreator to
 * build the output text object.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;
using Valbeza.PersistentDataObjects.Mathcad14;
using Valbeza.PersistentDataObjects.Mathcad14.XmlDataObjectsMathcad11;
using Ptc.Wpf;

namespace MCDXConverter7
{
    [ComVisible(false)]
    [Guid("A1768C45-EA0C-4891-94BF-35B2DBD3E686")]
    public class TextRegion : BaseRegion, ITextRegion
    {
        #region Constructor

        public TextRegion(string regionData)
            : base(regionData)
        {

        }

        #endregion //Constructor

        private System.Collections.Generic.IDictionary<uint, string> _embeddedRegionsMap;
        private int[] _lines;

        #region ITextRegion

        public void SetTextLines([MarshalAs(UnmanagedType.SafeArray)] int[] lines)
        {
            _lines = new int[lines.Length];
            for(int i=0; i<lines.Length; i++)
            {
                // Each value is converted to points, and the cast to int drops any fraction; a
                // null array throws NullReferenceException at Length.
                _lines[i] = (int)WpfUtils.DipsToPoints(lines[i]);
            }
        }

        public void AddEmbeddedRegions(IEmbeddedRegions regions)
        {
            // regions must be an EmbeddedRegions instance, or the cast throws
            // InvalidCastException.
            _embeddedRegionsMap = ((EmbeddedRegions) regions).EmbeddedRegionsMap;
        }

        #endregion //ITextRegion

        public override object GetAdaptedRegion(object settings)
        {
            // If SetTextLines or AddEmbeddedRegions was never called, null is passed for that
            // argument.
            baseType textRegion = TextTypeDataObjectsCreator.CreateTextDataObjectFromMC14Xml(XmlRegionData, _embeddedRegionsMap, (DataObjectHelper)settings, _lines);

            NewRegion.Item = textRegion;
           
            return NewRegion;
        }
    }
}
