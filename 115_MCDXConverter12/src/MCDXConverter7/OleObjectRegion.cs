/*
 * Carries an embedded OLE object's class id, storage file path and draw aspect, all set by
 * callers. It adapts the region by handing itself and the region XML to the OLE data object
 * creator. AddOleObjectData and SetDrawAspect have to run before GetAdaptedRegion, since the
 * creator can see these values only through this instance.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter7
{
    /// <inheritdoc/> 
    [ComVisible(false)]
    [Guid("AC027399-CCAE-4E25-A1FD-9AF4C80DAF68")]
    public class OleObjectRegion : BaseRegion, IOleObjectRegion, IOleObjectRegion2, IMathcad14OleObject
    {
        /// <inheritdoc/> 
        public OleObjectRegion(string regionData) : base(regionData)
        {
        }

        /// <inheritdoc/> 
        public string OleObjectClsid
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public string StoragePath
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void AddOleObjectData(string clsid, string storagePath)
        {
            // The storage file is registered with the temporary file collector before the path is
            // stored.
            TemporaryFileCollector.AddTemporaryFilePath(storagePath);

            OleObjectClsid = clsid;
            StoragePath = storagePath;
        }

        /// <inheritdoc/> 
        public Mathcad14DrawAspect DrawAspect
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetDrawAspect(DrawAspect drawAspect)
        {
            // The enum is converted by its underlying number, not by its name.
            DrawAspect = (Mathcad14DrawAspect)drawAspect;
        }

        /// <inheritdoc/> 
        public override object GetAdaptedRegion(object settings)
        {
            // A settings object that is not a DataObjectHelper reaches the creator as null rather
            // than causing an exception.
            NewRegion.Item = OleObjectRegionTypeDataObjectCreator.CreateMC14OleRegionTypeDataObject(NewRegion,
                                                                                                    this,
                                                                                                    XmlRegionData,
                                                                                                    settings as DataObjectHelper);
            return NewRegion;
        }
    }
}
