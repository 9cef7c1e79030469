/*
 * Restores a container region onto a Mathboard control. It applies saved width and height before
 * the common region deserialization, and accepts only region visitors.
 */
using System;
using Valbeza.Controls.Mathboard;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
    public class ContainerRegionPersistentData : RegionPersistentData
    {
        public ContainerRegionPersistentData(MathboardControl mathBoardControl) : base(mathBoardControl)
        {
        }

        protected override void Deserialize()
        {
            // Dimensions are applied before base.Deserialize. The chart and Excel containers do
            // the reverse, so here size is in place before location, common properties and
            // children are restored.
            DeserializeDimensions();
            base.Deserialize();
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData))
                throw new ArgumentException("Unknown visitor type to ContainerRegionPersistentData");
            return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
        }
    }
}
