/*
 * File-input region whose GetAdaptedRegion builds its item through
 * InputOutputFileDataObjectCreator.CreateMathFromMC14FileInput, passing the region itself with its
 * file settings and the region XML.
 */
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
    [ComVisible(false)]
    [Guid("A75F3DE4-AB0B-41cf-A2DA-BF2C82EA5950")]
    public class FileInput : FileInputOutputBaseRegion, IFileInput, IMathcad14FileInput
    {
        public FileInput(string regionData) : base(regionData) { }

        public override object GetAdaptedRegion(object settings)
        {
            // The direct cast throws InvalidCastException when settings is not a DataObjectHelper.
            NewRegion.Item = 
                InputOutputFileDataObjectCreator.CreateMathFromMC14FileInput(this, 
                                                                             XmlRegionData, 
                                                                             (DataObjectHelper)settings);
            return NewRegion;
        }
    }
}
