/*
 * Adapts a picture region from an image file that the caller supplies through AddPicture. The
 * image path is registered as a temporary file. GetAdaptedRegion builds a picture item and then
 * applies the region's picture attributes, so AddPicture should be called first.
 */
using System;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    [
        ComVisible(false),
        Guid("A1471ABF-452B-4aac-A7A5-CB11FDAD6E2B")
    ]
    public class PictureRegion : BaseRegion, IPictureRegion
    {
        private string _imagePath;
        private ImageType _imageType;
        private int _imageQuality;

        public PictureRegion(string regionData)
            : base(regionData)
        {
        }

        public void AddPicture(
            [MarshalAs(UnmanagedType.BStr)] string imagePath,
            ImageType imageType, 
            int imageQuality
            )
        {
            // The image file is registered for temporary-file collection as soon as it is
            // supplied.
            TemporaryFileCollector.AddTemporaryFilePath(imagePath);
            _imagePath = imagePath;
            _imageType = imageType;
            _imageQuality = imageQuality;
        }

        public override object GetAdaptedRegion(object settings)
        {
            pictureType pictureObjectType;

            // Only Jpg uses the quality value; Png, and any other image type, are written as PNG.
            switch (_imageType)
            {
                case ImageType.Png:
                    pictureObjectType = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(_imagePath);
                    break;
                case ImageType.Jpg:
                    pictureObjectType = PictureTypeDataObjectsCreator.CreateJPGPictureDataObject(_imagePath, _imageQuality);
                    break;
                default:
                    pictureObjectType = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(_imagePath);
                    break;
            }

            NewRegion.Item = pictureObjectType;

            // Runs after Item is assigned, once the picture item is already in place.
            SetPictureRegionAttributes();
            
            return NewRegion;
        }
    }
}
