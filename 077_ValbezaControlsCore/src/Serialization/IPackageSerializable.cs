using System.Diagnostics.CodeAnalysis;
using System.IO.Packaging;

namespace Valbeza.Controls.Core.Serialization
{
    // methods names follows the convention Write & Read that is used across all package compoments
    /// <summary>
    /// Interface to be implemented by all package serializers
    /// Memebers names follows convention for methods Write/Read 
    /// </summary>
    public interface IPackageSerializable
    {
        /// <summary>
        /// Writes or reads the whole package; useTempFile defaults to false.
        /// </summary>
        void Write(Package package, bool useTempFile = false);
        void Read(Package package);
    }
}
