/*
 * Wraps an MC14 OLE object as an oleObjectRegionType that keeps the serialization provider and the
 * object's storage path, with auto-resize turned on.
 */
using System.Xml;
using Valbeza.PersistentData;
using Valbeza.Serialization;

namespace Valbeza.PersistentDataObjects
{
    public class OleObjectRegionTypeDataObjectCreator
    {
        public static oleObjectRegionType CreateMC14OleRegionTypeDataObject(IS11NProvider s11NProvider,
            IMathcad14OleObject oleObject, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
        {
            var oleObjectRegion = new oleObjectRegionType
            {
                S11NProvider = s11NProvider,
                StorageFileName = oleObject.StoragePath,
                AutoResize = true
            };
            return oleObjectRegion;
        }
    }
}
