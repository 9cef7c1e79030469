/*
 * Restores an image region. After the common deserialization it applies saved dimensions and
 * derives the missing one from the image source's aspect ratio.
 */
using System;
using Valbeza.Controls.Core;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Worksheet
{
    public class ImageRegionPersistentData : RegionPersistentData
    {
        public ImageRegionPersistentData(ImageControl image):base(image)
        {
        }

        protected override void Deserialize()
        {
            base.Deserialize();
            // Dimensions come after base.Deserialize, which runs the override below rather than
            // the plain height-and-width step.
            DeserializeDimensions();
        }

        protected override void DeserializeDimensions()
        {
            base.DeserializeDimensions();
            ImageControl imageControl = (ImageControl)Control;
            if ((imageControl.Source != null) )
            {
                // The base call has already set whichever side was saved; this fills in the other
                // side. Example: with a 200 by 100 source the ratio is 2, so a saved width of 300
                // gives a height of 150, and a saved height of 50 gives a width of 100. When both
                // sides or neither were saved, nothing changes here.
                var aspectRatio = imageControl.Source.Width / imageControl.Source.Height;
                if (RegionData.widthSpecified && !RegionData.heightSpecified)
                    imageControl.Height = RegionData.width / aspectRatio;
                else if (RegionData.heightSpecified && !RegionData.widthSpecified)
                    imageControl.Width = RegionData.height * aspectRatio;
            }
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData))
                throw new ArgumentException("Unknown visitor type to ImageRegionPersistentData");
            return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
        }
    }
}
