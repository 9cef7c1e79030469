/*
 * Restores an OLE object region. When the saved viewport size is missing or zero, it substitutes
 * one from the region's width and height, then runs the common deserialization and applies
 * dimensions.
 */
using System;
using System.Windows;
using Valbeza.Controls.ExcelComponent;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
    public class OleObjectPersistentData : RegionPersistentData
    {
        public OleObjectPersistentData(OleObjectControl oleObject) : base(oleObject)
        {
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData))
                throw new ArgumentException("Unknown visitor type to OleObjectPersistentData");
            return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
        }

        protected override void Deserialize()
        {
            var oleBase = RegionData.Item as oleObjectRegionType;
            // The substitute applies when the item is an oleObjectRegionType and its viewport is
            // null or exactly 0 by 0. A 0 by 50 viewport, for example, is kept as is.
            if (DebugTools.AssertNotNull(oleBase).Passed &&
                (oleBase.OleViewportSize == null ||
                (oleBase.OleViewportSize.width == 0 && oleBase.OleViewportSize.height == 0)))
            {
                // A null viewport is expected only for records flagged ConvertedFromMC14. A
                // fallback needs both width and height saved; otherwise the assertion fails and no
                // substitute is set.
                DebugTools.DevAssert((oleBase.OleViewportSize != null) || RegionData.ConvertedFromMC14);
                if (RegionData.widthSpecified && RegionData.heightSpecified)
                    oleBase.FakeOleViewportSize = new Size { Width = RegionData.width, Height = RegionData.height };
                else
                    DebugTools.FailAssertion();
            }
            // Size is applied after base deserialization, so children are restored first.
            base.Deserialize();
            DeserializeDimensions();
        }
    }
}
