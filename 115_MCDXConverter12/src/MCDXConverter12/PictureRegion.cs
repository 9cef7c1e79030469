/*
 * Stores a picture's file path, image type and quality, then turns them into a picture data object
 * in GetAdaptedRegion. AddPicture routes through MCDXConverterComHelper.Invoke to TryAddPicture,
 * which registers the path with TemporaryFileCollector and stores the three values.
 * GetAdaptedRegion reads these fields back, so AddPicture must run first.
 */
using static MCDXConverter12.McdxConverterHelper;
using Valbeza;
using Valbeza.PersistentDataObjects;
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B003C00A-4E57-42AB-993E-676104A1E4A2")]
    [ComVisible(false)]
    public class PictureRegion : BaseRegion, IPictureRegion
    {
        #region [private fields]
        private string _imagePath;
        #endregion

        #region [constructor]
        public PictureRegion(string regionData) : base(regionData) { }
        #endregion

        #region [IPictureRegion]
        public void AddPicture([MarshalAs(UnmanagedType.BStr)] string imagePath, ImageType imageType, int imageQuality)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string, ImageType, int>(new Delegate3<string, ImageType, int>(TryAddPicture), imagePath, imageType, imageQuality);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TryAddPicture(string imagePath, ImageType imageType, int imageQuality)
        {
            try
            {
                // If registration throws, none of the three fields change.
                TemporaryFileCollector.AddTemporaryFilePath(imagePath);
                _imagePath = imagePath;
                _imageType = imageType;
                _imageQuality = imageQuality;
            }
            catch { /* exception shielding (COM) */ }
        }

        /// <summary>
        /// Set only by TryAddPicture, and until then they hold the enum's default value and zero.
        /// </summary>
        private ImageType _imageType;
        private int _imageQuality;

        #endregion

        #region [override public object GetAdaptedRegion(object settings)]
        public override object GetAdaptedRegion(object settings)
        {
            pictureType pic;

            // Only Jpg uses _imageQuality. Png and any other value, including an unset type,
            // produce a PNG picture from the same path.
            switch (_imageType)
            {
                case ImageType.Png:
                    pic = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(_imagePath);
                    break;
                case ImageType.Jpg:
                    pic = PictureTypeDataObjectsCreator.CreateJPGPictureDataObject(_imagePath, _imageQuality);
                    break;
                default:
                    pic = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(_imagePath);
                    break;
            }

            NewRegion.Item = pic;
            SetPictureRegionAttributes();
            return NewRegion;
        }
        #endregion
    }
}
