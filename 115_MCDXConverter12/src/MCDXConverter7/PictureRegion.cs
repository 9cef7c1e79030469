/*
 * Adapts a picture region from an image file supplied through AddPicture, which must be called
 * first. The file is registered as temporary, and GetAdaptedRegion builds a PNG or JPG picture
 * item from it.
 */
using System.Runtime.InteropServices;

using McdxConverterHelper;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    /// <inheritdoc/> 
    [ComVisible(false)]
    [Guid("A267CB93-CC80-4AA1-B49C-B15D318EFECF")]
    public class PictureRegion : BaseRegion, IPictureRegion
    {
        private string _imagePath;
        private ImageType _imageType;
        /// <summary>
        /// Used only when the image type is Jpg.
        /// </summary>
        private int _imageQuality;

        /// <inheritdoc/> 
        public PictureRegion(string regionData) : base(regionData)
        {
        }

        /// <inheritdoc/> 
        public void AddPicture([MarshalAs(UnmanagedType.BStr)]string imagePath, ImageType imageType, int imageQuality)
        {
            TemporaryFileCollector.AddTemporaryFilePath(imagePath);
            _imagePath = imagePath;
            _imageType = imageType;
            _imageQuality = imageQuality;
        }

        /// <inheritdoc/> 
        public override object GetAdaptedRegion(object settings)
        {
            pictureType pictureTypeObject;
            switch (_imageType)
            {
                case ImageType.Png:
                    pictureTypeObject = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(_imagePath);
                    break;
                case ImageType.Jpg:
                    pictureTypeObject = PictureTypeDataObjectsCreator.CreateJPGPictureDataObject(_imagePath, _imageQuality);
                    break;
                // Any image type other than Png and Jpg is written as PNG, and the quality value
                // is ignored.
                default:
                    pictureTypeObject = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(_imagePath);
                    break;
            }
            NewRegion.Item = pictureTypeObject;
            SetPictureRegionAttributes();
            return NewRegion;
        }
    }
}
