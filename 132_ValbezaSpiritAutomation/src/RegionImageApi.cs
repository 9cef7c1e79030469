using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using MindTouch.IO;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// An automation api allowing access to a bitmap of a region in a worksheet.
    /// </summary>
    /// <seealso cref="SpiritSessionApi.CaptureWholeWorksheetRegion"/>
    public class RegionImageApi
    {
        private readonly BitmapSource _regionImage;

        public RegionImageApi(BitmapSource regionImage)
        {
            _regionImage = regionImage;
        }

        /// <summary>
        /// Compares RegionImageApi by calling <see cref="Equals">Equals</see> method.
        /// </summary>
        /// <param name="lhs">Left hand side object to compare.</param>
        /// <param name="rhs">Right hand side object to compare.</param>
        /// <returns>Returns the result of calling <see cref="Equals">Equals</see> method.</returns>
        public static bool operator ==(RegionImageApi lhs, RegionImageApi rhs)
        {
            // Static Equals treats two nulls as equal and one null as unequal before the instance
            // Equals runs.
            return Equals(lhs, rhs);
        }

        /// <summary>
        /// Compares RegionImageApi by calling <see cref="Equals">Equals</see> method.
        /// </summary>
        /// <param name="lhs">Left hand side object to compare.</param>
        /// <param name="rhs">Right hand side object to compare.</param>
        /// <returns>Returns true if RegionImageApi objects are not equal. False, otherwise.</returns>
        public static bool operator !=(RegionImageApi lhs, RegionImageApi rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            var image = other as RegionImageApi;
            if (image == null)
            {
                return false;
            }

            // Equality is by image content hash, not by reference.
            return ImageUtils.CompareBitmapsHash(_regionImage, image._regionImage, false);
        }

        public override int GetHashCode()
        {
            // The hash comes from the bitmap object, so two wrappers that Equals calls equal by
            // content can still have different hash codes; do not use these as dictionary keys.
            return _regionImage?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Returns a string in the form "Bitmap #*# pixels"<br/>
        /// e.g. "Bitmap 857*824 pixels"
        /// </summary>
        public override string ToString()
        {
            // Throws NullReferenceException if the wrapper was built with a null bitmap.
            return $"Bitmap {_regionImage.PixelWidth}*{_regionImage.PixelHeight} pixels";
        }

        /// <summary>
        /// Returns this image as a PNG byte array that has been base-64 encoded
        /// </summary>
        public string ToBase64String()
        {
            using (var stream = new ChunkedMemoryStream())
            {
                // For BitmapSources to be correctly CommandEncodeImage'd, they must be BitmapFrames
                BitmapFrame frame = _regionImage as BitmapFrame ?? BitmapFrame.Create(_regionImage) ;
                // Always PNG, whatever format the source came from.
                var encoder = new PngBitmapEncoder { Frames = { frame } };
                encoder.Save(stream);
                return Convert.ToBase64String(stream.ToArray());
			}
        }

        /// <summary>
        /// Returns true if this region's image is same as the image contents in path.
        /// </summary>
        /// <param name="path">path of image.</param>
        public bool IsSameAsImage(string path)
        {
            return RegionApi.IsBitmapSameAsImage(path, _regionImage);
        }

        /// <summary>
        /// Saves the region's RegionImageApi instance to a specified path.
        /// </summary>
        /// <remarks>
        /// <para>This image should not be used after calling SaveImage since the SaveImage
        /// function may have a variety of side effects.</para>
        /// </remarks>
        /// <param name="path">The path to save to</param>
        public void SaveImage(string path)
        {
            // Shares the read-only clearing, PNG default and forced collection of
            // RegionApi.SaveImage.
            RegionApi.SaveImage(path, _regionImage);
        }
    }
}
