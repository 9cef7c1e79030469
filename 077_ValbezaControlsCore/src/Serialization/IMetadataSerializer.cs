using System.IO;
using JetBrains.Annotations;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Read and write method for the metadata part in the MathCAD document. 
    /// </summary>
    public interface IMetadataSerializer
    {
        /// <summary>
        /// Serialize metadata model to TextWriter
        /// </summary>
        /// <param name="model">Metadata model of the document</param>
        /// <param name="writer">TextWriter to which the serialized metadata will be sent to</param>
        void Serialize([NotNull]IMetadataModel model, [NotNull]TextWriter writer);

        /// <summary>
        /// Deserialize metadata model from TextWriter
        /// </summary>
        /// <param name="reader">TextReader</param>
        /// <param name="model">Metadata model to set data to</param>
        void Deserialize([NotNull]TextReader reader, [NotNull]IMetadataModel model);
    }
}
