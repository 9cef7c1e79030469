/*
 * Restores a spec table region, hiding it from the calculation context before running the common
 * deserialization.
 */
using System;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
    public class SpecTableRegionPersistentData : RegionPersistentData
    {
        public SpecTableRegionPersistentData(SpecTableControl tbl) : base(tbl)
        {
        }

        protected override void Deserialize()
        {
            // The table is hidden before base.Deserialize, so it is already excluded when the
            // control receives its item.
            HideFromCalculationContext = true;
            base.Deserialize();
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData))
                throw new ArgumentException("Unknown visitor type to SpecTableRegionPersistentData");
            return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
        }
    }
}
