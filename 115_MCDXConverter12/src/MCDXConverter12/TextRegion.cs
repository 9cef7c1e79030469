/*
 * Holds a text region's line positions and embedded-region map, set through COM-facing methods
 * that route private Try counterparts through MCDXConverterComHelper.Invoke and drop any failure.
 * When the region is adapted, both values go with the region XML to TextTypeDataObjectsCreator.
 * Neither value is required: if its setter never ran or failed, the field stays null and is passed
 * as null.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;
using static MCDXConverter12.McdxConverterHelper;

namespace MCDXConverter12
{
    [ComVisible(false)]
    [Guid("B929C0C8-A6A9-47E5-AB63-6CA2B7173B55")]
    public class TextRegion : BaseRegion, ITextRegion
    {
        #region Fields

        private IDictionary<uint, string> _embeddedRegionsMap;
        private int[] _lines;

        #endregion

        public TextRegion(string regionData): base(regionData){}

        public void SetTextLines([MarshalAs(UnmanagedType.SafeArray)]int[] lines)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int[]>(TrySetTextLines, lines);
            }
            catch
            {
            }
        }

        private void TrySetTextLines(int[] lines)
        {
            try
            {
                // A null array throws here and is caught, leaving _lines untouched. Otherwise each
                // value goes through WpfUtils.DipsToPoints, and the int cast drops any fractional
                // part.
                this._lines = new int[lines.Length];
                for (int i = 0; i < lines.Length; i++)
                    this._lines[i] = (int)WpfUtils.DipsToPoints(lines[i]);
            }
            catch
            {
            }
        }

        public void AddEmbeddedRegions(IEmbeddedRegions regions)
        {
            try
            {
                MCDXConverterComHelper.Invoke(TryAddEmbeddedRegions, regions);
            }
            catch
            {
            }
        }

        private void TryAddEmbeddedRegions(IEmbeddedRegions regions)
        {
            try
            {
                // Only the map is kept, by reference. A null argument, or one that is not
                // EmbeddedRegions, makes the dereference throw, and the exception is caught.
                this._embeddedRegionsMap = (regions as EmbeddedRegions).EmbeddedRegionsMap;
            }
            catch
            {
            }
        }

        public override object GetAdaptedRegion(object settings)
        {
            // A non-null settings value of another type throws InvalidCastException out of this
            // method.
            var textDataObject = TextTypeDataObjectsCreator.CreateTextDataObjectFromMC14Xml(
                this.XmlRegionData,
                this._embeddedRegionsMap,
                (DataObjectHelper)settings,
                this._lines);
            this.NewRegion.Item = textDataObject;
            return NewRegion;
        }
    }
}
