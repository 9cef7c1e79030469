/*
 * Restores a rich-text region through the common deserialization, then applies the saved width
 * unless the text is a Paragraph.
 */
using System;
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
    public class RichTextBaseRegionPersistentData : RegionPersistentData
    {
        readonly IRichTextWithEmbeddedItem _text;
        public RichTextBaseRegionPersistentData(RichTextWithEmbeddedItem text) : base(text)
        {
            _text = text;
        }

        protected override void Deserialize()
        {
            base.Deserialize();

            // Paragraphs keep their own width; every other rich-text region gets its saved width
            // after children are restored. Height is never applied here.
            if (!(_text is Paragraph))
                DeserializeWidth();
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData regionVisitor))
                throw new ArgumentException("Unknown visitor type to RichTextBaseRegionPersistentData");

            return regionVisitor.Visit(this);
        }
    }
}
