using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Scripting wrapper over an image region: where its image came from and the image's size.
    /// </summary>
    public class ImageControlApi : RegionApi
    {
        private readonly ImageControl _control;

        public ImageControlApi(ImageControl imageControl) : base(imageControl, null)
        {
            _control = imageControl;
        }

        /// <summary>
        /// The URI the image was first loaded from, or null.
        /// </summary>
        [SerializableMember]
        public string OriginalImageUri => _control.OriginalImageUri?.OriginalString;

        /// <summary>
        /// The size of the image itself (not of the region), or an empty size without an image.
        /// </summary>
        [SerializableMember]
        public Size ImageSize => _control.Source == null ? Size.Empty : new Size(_control.Source.Width, _control.Source.Height);
    }
}
