using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;


namespace Valbeza.Controls.Core.Serialization;

/// <summary>
/// Base class for metadata serializers
/// </summary>
public abstract class MetadataSerializer :  IMetadataSerializer
{
    /// <summary>
    /// Creates the document schema.
    /// </summary>
    /// <param name="xmlMetadata">The XML document.</param>
    protected abstract void CreateSchemas(XmlDocument xmlMetadata);

    /// <summary>
    /// Fills the metadata model.
    /// </summary>
    /// <param name="xmlMetadata">The XML document.</param>
    /// <param name="metadataModel">The metadata model.</param>
    protected abstract void FillInMetadataModel(XmlDocument xmlMetadata, IMetadataModel metadataModel);

    /// <summary>
    /// Fills the metadata XML.
    /// </summary>
    /// <param name="xmlMetadata">The XML document.</param>
    /// <param name="metadataModel">The metadata model.</param>
    protected abstract void FillInXmlMetadata(XmlDocument xmlMetadata, IMetadataModel metadataModel);
    
    /// <summary>
    /// Serialize metadata
    /// </summary>
    /// <param name="metadataModel">Instance of IMetadataModel, metadata model</param>
    /// <param name="writer">Instance of TextWriter, text stream writer</param>
    /// <exception cref="System.ArgumentNullException">Thrown if the metadata model or writer reference is null</exception>
    public void Serialize(IMetadataModel metadataModel, TextWriter writer)
    {
        if(metadataModel is null || writer is null)
        {
            throw new ArgumentNullException("metadataModel or writer cannot be null");
        }

        XmlDocument xmlMetadata=new XmlDocument();
        FillInXmlMetadata(xmlMetadata, metadataModel);
        // Output is not checked against any schema; only Deserialize validates.
        xmlMetadata.Save(writer);
    }
    
    /// <summary>
    /// Deserialize metadata
    /// </summary>
    /// <param name="reader">instance of TextReader, text stream reader</param>
    /// <param name="metadataModel">Instance of IMetadataModel, metadata model</param>
    /// <exception cref="System.ArgumentNullException">Thrown if the metadata model or reader reference is null</exception>
    /// <exception cref="System.FormatException">Thrown if deserialization fails</exception>
    public void Deserialize(TextReader reader, IMetadataModel metadataModel)
    {
        if(metadataModel is null || reader is null)
        {
            throw new ArgumentNullException("metadataModel or reader cannot be null");
        }

        // Any failure here, from the derived class's overrides as well as from loading or
        // validation, reaches the caller as a FormatException that keeps the cause as its inner
        // exception.
        try
        {
            XmlDocument xmlMetadata=new XmlDocument();
            // Schemas must be attached before Validate, which checks against the document's own
            // schema set.
            CreateSchemas(xmlMetadata);
            xmlMetadata.Load(reader);
            // With a null handler, the first validation error throws, so the model is filled only
            // from a valid document.
            xmlMetadata.Validate(null);
            FillInMetadataModel(xmlMetadata, metadataModel);
        }
        catch(Exception ex)
        {
            throw new FormatException("Incorrect serialization format", ex);
        }
    }

}
