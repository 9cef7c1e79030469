/*
 * Restores a templated text box with only the common region deserialization and accepts only
 * region visitors; no dimensions are applied.
 */
using System;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
    public class TemplatedTextBoxPersistentData : RegionPersistentData
    {
        public TemplatedTextBoxPersistentData(TemplatedTextBox templatedTextBox) : base(templatedTextBox)
        {
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData))
                throw new ArgumentException("Unknown visitor type to TemplatedTextBoxPersistentData");
            return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
        }
    }
}
