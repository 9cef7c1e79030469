/*
 * Holds the data of an embedded OLE object region. A COM caller supplies a CLSID, a storage path
 * and a draw aspect through public setters. Each setter routes through
 * MCDXConverterComHelper.Invoke to a private Try method that stores the value, and exceptions are
 * swallowed at both levels. GetAdaptedRegion passes the region itself, its XML data and the
 * settings to OleObjectRegionTypeDataObjectCreator, so the setters must run before it.
 */
using static MCDXConverter12.McdxConverterHelper;
using Valbeza;
using Valbeza.PersistentDataObjects;
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("BD1B9A66-2647-4C71-A9B0-26FC9E6BDEDF")]
    [ComVisible(false)]
    public class OleObjectRegion : BaseRegion, IOleObjectRegion, IOleObjectRegion2, IMathcad14OleObject
    {
        #region [constructor]
        public OleObjectRegion(string regionData) : base(regionData) { }
        #endregion

        #region [PTC.PersistentDataObjects.IMathcad14OleObject]
        public string OleObjectClsid { get; private set; }
        public string StoragePath { get; private set; }
        #endregion

        #region [IOleObjectRegion]
        public void AddOleObjectData(string clsid, string storagePath)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string, string>(new Delegate2<string, string>(TryAddOleObjectData), clsid, storagePath);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TryAddOleObjectData(string clsid, string storagePath)
        {
            try
            {
                // The path is registered before either property is set, so if registration throws,
                // the catch leaves OleObjectClsid and StoragePath at their previous values.
                TemporaryFileCollector.AddTemporaryFilePath(storagePath);
                OleObjectClsid = clsid;
                StoragePath = storagePath;
            }
            catch { /* exception shielding (COM) */ }
        }

        //[IOleObjectRegion2]
        #region [IMathcad14OleObject]
        public Mathcad14DrawAspect DrawAspect { get; private set; }
        #endregion

        public void SetDrawAspect(DrawAspect drawAspect)
        {
            try
            {
                MCDXConverterComHelper.Invoke<DrawAspect>(new Delegate1<DrawAspect>(TrySetDrawAspect), drawAspect);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetDrawAspect(DrawAspect drawAspect)
        {
            try
            {
                // Converts by underlying value, and C# enum casts do not check range, so a value
                // with no named member is stored as is.
                DrawAspect = (Mathcad14DrawAspect)drawAspect;
            }
            catch { /* exception shielding (COM) */ }
        }
        #endregion

        #region [override public object GetAdaptedRegion(object settings)]
        public override object GetAdaptedRegion(object settings)
        {
            // settings is cast with as, so null or anything other than a DataObjectHelper reaches
            // the creator as null instead of throwing.
            NewRegion.Item = OleObjectRegionTypeDataObjectCreator.CreateMC14OleRegionTypeDataObject(NewRegion, this, XmlRegionData, settings as DataObjectHelper);
            return NewRegion;
        }
        #endregion
    }
}
