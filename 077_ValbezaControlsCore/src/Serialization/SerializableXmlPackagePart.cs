/*
 * Reads and writes one package part as a whole XML document through an
 * IXmlAndXElementSerializable. Write fills a new XDocument, validates it when the serializable
 * asks for that, then saves it either through a temporary file or straight into the part stream.
 * Read loads the part, repairs it when the serializable is an IXDocumentRepairer, validates it
 * when asked, and finally hands the root element to ReadXml. Validation looks up a compiled schema
 * set whose target namespace matches the one from the serializable's GetSchema.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Serialization
{
  public class SerializableXmlPackagePart : IPackagePartSerializable
  {
    private readonly IXmlAndXElementSerializable _xmlSerializable;

    /// <summary>
    /// When this callback is null, a validation error on write is thrown instead of reported.
    /// </summary>
    protected Action<XmlSchemaException> OnWriteValidationFailed;

    public static void OnWriteValidationFailedDevAssert(XmlSchemaException ex)
    {
        //empty elment is not a valid state. e.g. empty calculationSet in mathcad file.
        DebugTools.DevAssert(false, ex.Message);
    }

    public SerializableXmlPackagePart(IXmlAndXElementSerializable xmlSerializable):this(xmlSerializable, null)
    {
    }

    public SerializableXmlPackagePart(IXmlAndXElementSerializable xmlSerializable, Action<XmlSchemaException> onWriteValidationFailed)
    {
      _xmlSerializable = xmlSerializable;
      OnWriteValidationFailed = onWriteValidationFailed;
    }

    public void Write(PackagePart part,bool useTempFile)
    {
      XDocument document = new XDocument();
      _xmlSerializable.WriteXml(document);

      // The serializable opts in to validation only by implementing IShouldValidate and returning
      // true.
      var shouldValidate =  _xmlSerializable is IShouldValidate && (_xmlSerializable as IShouldValidate).ShouldValidateOnWrite;
      if (shouldValidate)
      {
        // Validation runs on the in-memory document before anything is saved, so a thrown error
        // leaves the part untouched.
        Validate(document, OnWriteValidationFailedHandler, false);
      }

      if (useTempFile)
      {
        SerializationHelperUtils.SaveToPartUsingTemporaryFile(tempFile =>
                                          {
                                            document.Save(tempFile,SaveOptions.DisableFormatting);
                                          }, part, null);
        
      }
      else
      {
        // FileMode.Create truncates existing content; CloseOutput makes disposing the writer close
        // the part stream as well.
        var stream = part.GetStream(FileMode.Create);
        var xmlWriterSettings = new XmlWriterSettings{CloseOutput = true};
        using (var writer = XmlWriter.Create(stream, xmlWriterSettings))
        {
          document.Save(writer);
        }
      }
    }

    private void OnWriteValidationFailedHandler(object sender, ValidationEventArgs args)
    {
      if (OnWriteValidationFailed != null)
      {
        OnWriteValidationFailed.Invoke(args.Exception);
      }
      else
      {
        // Rethrows the schema exception, which aborts Write before saving.
        throw args.Exception;
      }
    }

    public void Read(PackagePart part)
    {
      Stream stream = part.GetStream(FileMode.Open);
      // CloseInput makes disposing the reader close the part stream.
      XmlReaderSettings xmlReaderSettings = new XmlReaderSettings {CloseInput = true};
      XDocument xDocument ;
      using (var reader = XmlReader.Create(stream, xmlReaderSettings))
      {
        // start document
        reader.Read();
        // Read the whole document
        xDocument = XDocument.Load(reader);
      }
      // The repair runs before validation and ReadXml, so both see the repaired document.
      if (_xmlSerializable is IXDocumentRepairer)
      {
        (_xmlSerializable as IXDocumentRepairer). RepairXDocument(xDocument);
      }
      if (_xmlSerializable is IShouldValidate && (_xmlSerializable as IShouldValidate).ShouldValidateOnRead)
      {
        // With a null handler, XDocument.Validate throws on the first schema error. Passing true
        // adds schema information to the nodes before ReadXml.
        Validate(xDocument, null, true);
      }
            _xmlSerializable.ReadXml(xDocument.Root);
    }

    /// <summary>
    /// If there is no schema, no target namespace or no matching registered schema, this only
    /// raises a dev assert and validation is skipped.
    /// </summary>
    private void Validate(XDocument xDocument, ValidationEventHandler validationFailedHandler, bool addSchemaInfo)
    {
      var xmlSchema = _xmlSerializable.GetSchema();
      var targetNamespace = xmlSchema?.TargetNamespace;
      if (!string.IsNullOrEmpty(targetNamespace))
      {
        var schemaData = SchemasManager.GetSchemaData(data => data.Schema.TargetNamespace == targetNamespace);
        if (schemaData != null)
        {
          xDocument.Validate(schemaData.CompiledSchemaSet, validationFailedHandler, addSchemaInfo);
        }
        else
        {
          DebugTools.DevAssert(false, $"Cannot find schema with target namespace: {targetNamespace}");
        }
      }
      else
      {
        DebugTools.DevAssert(false, $"No schema or target namespace for serializable: {_xmlSerializable.GetType()}");
      }
    }
  }
}
