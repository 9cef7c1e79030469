using System.IO.Packaging;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// A document part that can be redefined in a compound file.
    /// For example, a inclusion part embeded in the document and identified by ID.
    /// </summary>
    public interface IPackagePartSerializable
    {
        /// <summary>
        /// Writes to or reads from one package part; useTempFile writes through a temporary file.
        /// </summary>
        void Write(PackagePart part, bool useTempFile);
        void Read(PackagePart part);
    }
}
