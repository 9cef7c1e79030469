using System.Windows;

namespace Valbeza.Controls.Core.Ole
{
    // This version of IOleSizeData does not implement Equals, GetHashCode and ToString,
    // and does not notify of changes.  In this state, it can be used when serializing
    // with the XmlSerializer.

    public class OleSizeDataForXamlSerialization : Valbeza.PersistentData.IOleSizeData {
        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public OleSizeDataForXamlSerialization() {
        }

        /// <summary>
        /// Copies all three members; sizeData must not be null.
        /// </summary>
        public OleSizeDataForXamlSerialization(Valbeza.PersistentData.IOleSizeData sizeData) {
            CopyFrom(sizeData);
        }

        public bool AutoResize { get; set; }

        public Size OleViewportSize { get; set; }

        public bool HasFakeOleViewportSize { get; set; }

        void CopyFrom(Valbeza.PersistentData.IOleSizeData data) {
            AutoResize = data.AutoResize;
            OleViewportSize = data.OleViewportSize;
            HasFakeOleViewportSize = data.HasFakeOleViewportSize;
        }
    }
}
