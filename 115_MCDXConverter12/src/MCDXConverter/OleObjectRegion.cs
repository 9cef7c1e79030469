/*
 * Adapts an OLE object region. AddOleObjectData stores the object's class ID and storage file
 * path, and registers that file as temporary. SetDrawAspect records how the object is drawn.
 * GetAdaptedRegion passes this object, the region XML and the settings to
 * OleObjectRegionTypeDataObjectCreator, which builds the output item.
 */
using System;
using System.Runtime.InteropServices;

using Valbeza.Serialization;
using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    [
        ComVisible(false),
        Guid("A804CFC4-B6FE-4bac-B6E1-079469CD3EF9")
    ]
    public class OleObjectRegion : BaseRegion, IOleObjectRegion, IOleObjectRegion2, IMathcad14OleObject
    {
        #region Constructor

        public OleObjectRegion(String regionData)
            : base(regionData)
        {
        }

        #endregion

        #region IOleObjectRegion2 Members

        public string OleObjectClsid { get; private set; }

        public string StoragePath { get; private set; }

        public void AddOleObjectData(string clsid, string storagePath)
        {
            // The storage file is registered for temporary-file collection before its path is
            // stored.
            TemporaryFileCollector.AddTemporaryFilePath(storagePath);
            OleObjectClsid = clsid;
            StoragePath = storagePath;
        }

        public Mathcad14DrawAspect DrawAspect { get; private set; }
        public void SetDrawAspect(DrawAspect drawAspect)
        {
            // Converts between the two enum types by their underlying numeric value.
            DrawAspect = (Valbeza.PersistentDataObjects.Mathcad14DrawAspect)drawAspect;
        }

        #endregion

        /// <summary>
        /// Both arguments use as, so a NewRegion that does not implement IS11NProvider, or settings
        /// that are not a DataObjectHelper, reach the creator as null and do not throw here.
        /// </summary>
        public override object GetAdaptedRegion(object settings)
        {
            //pass the functionality to the data objects Creator
            NewRegion.Item = OleObjectRegionTypeDataObjectCreator.CreateMC14OleRegionTypeDataObject(
                                                        NewRegion as IS11NProvider,
                                                        this,
                                                        XmlRegionData,
                                                        settings as DataObjectHelper);
            return NewRegion;
        }

    }  // end of public class OleObjectRegion : BaseRegion

}
