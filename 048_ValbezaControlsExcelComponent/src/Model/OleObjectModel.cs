/*
 * Model for a plain embedded OLE object region. It loads the object from the persisted item
 * reference and saves it back as a region that carries the size data and a packed item reference,
 * with an unknown external object type.
 */
using System;
using System.Collections.Generic;
using Valbeza.Controls.Core.Ole;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using ZaltaVan;

namespace Valbeza.Controls.ExcelComponent.Model
{
    public class OleObjectModel : OleContainerModel<oleObjectRegionType>, IOleObjectModel
    {
        public OleObjectModel (bool autoResize) : 
            base(new OleSite(), autoResize)
        {}


        protected override EnumFunctionalityKey ToggleActivateStateFunctionalityKey => EnumFunctionalityKey.FK_OleContainerToggleActivate;

        override public IList<IRegionPersistentData> SetRegionPersistentData (
            IDeS11NProvider d11NProvider,
            oleObjectRegionType ole)
        {
            // Only the referenced item is unpacked, and null is returned, so no further region
            // data comes from this region.
            Unpack(d11NProvider, ole.itemidref);
            return null;
        }

        override public oleObjectRegionType GetRegionPersistentData(
            IS11NProvider s11NProvider,
            string uniqueId,
            Action onServerBusy)
        {
            oleObjectRegionType region = new oleObjectRegionType(SizeData);

            // Geometry and preview
            region.itemidref = Pack(s11NProvider, uniqueId, ExternalObjectType.NAM_UNKNOWN, onServerBusy);
            return region;
        }
    }
}
