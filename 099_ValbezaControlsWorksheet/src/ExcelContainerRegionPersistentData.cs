/*
 * Restores an Excel container region. It runs the common region deserialization and then applies
 * only the saved height, leaving width untouched.
 */
using System;
using Valbeza.Controls.ExcelComponent;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
    public class ExcelContainerRegionPersistentData : RegionPersistentData
    {
        public ExcelContainerRegionPersistentData(ExcelContainer excelContainer) : base(excelContainer)
        {
        }

        protected override void Deserialize()
        {
            base.Deserialize();
            // Height comes after base.Deserialize, so the control has already received its item
            // and produced its children's persistent data.
            DeserializeHeight();
        }

        public override object Accept(IVisitor visitor)
        {
            // Visitors of any other type are rejected with an ArgumentException.
            if (!(visitor is IVisitorFuncOfRegionPersistentData))
                throw new ArgumentException("Unknown visitor type to ExcelContainerRegionPersistentData");
            return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
        }
    }
}
