/*
 * Turns the worksheet XML part of a package into region data. Deserialize(Stream) loads the XML
 * into a document set up with the worksheet schema, patches defects known from older files, and
 * validates it. It then hands the root node to the region collection serializer, whose regions the
 * deserialization strategy turns into DeserializedRegions. Any failure along that path is rethrown
 * as a FormatException carrying the original as inner exception. The instance is passed to the
 * strategy as the provider, and its Unpack methods read external objects, protected parts and flow
 * documents from the same package part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Xml;
using MindTouch.IO;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Serialization
{
   public class McdxDeserializer : IDeS11NProvider, IDisposable
   {
      #region fields

      readonly PackagePart _packagePart;
      readonly ITextStyleChangedHandler _textStyleChangedHandler;
      readonly ISerializationHelper _serializationHelper;
      readonly IDeserializationStrategy _deserializationStrategy;
      readonly string _filePath;

      XmlDocument _xmlContentDocument;
      readonly IRegionCollectionSerializer _regionCollectionSerializer;
      readonly string _worksheetNodeName;

      #endregion

      #region functions

      public void Deserialize(Stream stream)
      {
         if (stream == null) throw new ArgumentNullException("stream");

         try
         {
            _xmlContentDocument = new XmlDocument();
            SpiritResolver.InitializeDocument(_xmlContentDocument, SchemasManager.Worksheet50);
            _xmlContentDocument.Load(stream);

            // Repairs run before Validate so the patched document is what gets validated.
            RepairXmlDocument(_xmlContentDocument);
            _xmlContentDocument.Validate(null);
            Deserialize(_xmlContentDocument);
         }
         catch (Exception ex)
         {
            // The helper always throws, so this catch never returns normally.
            ThrowIncorrectSerializationFormatException(ex);
         }
      }

      public ITextStyleChangedHandler TextStyleChangedHandler
      {
         get { return _textStyleChangedHandler; }
      }

      void RepairXmlDocument(XmlDocument xmlContentDocument)
      {
         RepairPictureElements(xmlContentDocument);
         RepairNumberFormatPrecision(xmlContentDocument);
      }

      void RepairNumberFormatPrecision(XmlDocument xmlContentDocument) {
         if(_serializationHelper.AppVersion >= new Version(7,0,0,0) ) {
            return;
         }
         var prefix = "ws";

         var xpathToInvalidNumberFormatRegionsPrecision = "/" + prefix + ":" + _worksheetNodeName + "//" + prefix + ":"
            + "resultFormat" + "/*[@" + "precision" + " = \"\"]/@" + "precision";

         var nodeList = xmlContentDocument.SelectNodes(xpathToInvalidNumberFormatRegionsPrecision, NameSpaceManager);

         if (nodeList != null)
         {
            // Every matched empty precision is set to "3"; the assertion confirms each node really
            // is an empty precision attribute before it is written.
            var defaultValue = 3.ToString();
            foreach (XmlNode node in nodeList)
            {
               if (DebugTools.DevAssert(node is XmlAttribute attr
                     && attr.Name == "precision"
                     && attr.Value == string.Empty).Passed)
               {
                  node.Value = defaultValue;
               }
            }
         }
      }


      /// <summary>
      ///  Because of defect actual before Mathcad 12 serialization format (picture without defined subclass.)
      /// </summary>
      void RepairPictureElements(XmlDocument xmlContentDocument)
      {
        
         var version52 = new Version("5.2.10");
         // Repair is skipped only when recorded schema versions exist, include the worksheet
         // schema and reach 5.2.10; a missing map or entry means the repair runs.
         if (_serializationHelper.SerializedSchemaVersions != null
            && _serializationHelper.SerializedSchemaVersions.ContainsKey(SchemasManager.SchemaNameEnum.WorksheetSchema)
            && _serializationHelper.SerializedSchemaVersions[SchemasManager.SchemaNameEnum.WorksheetSchema] >= version52)
         {
            return;
         }

         var regionRoot = SpiritResolver.WorksheetRootNode(xmlContentDocument, NameSpaceManager, _worksheetNodeName);
         // Regions are taken as the children of the root node's first child; a region whose first
         // child is not named picture is left alone.
         var regions = regionRoot.FirstChild.ChildNodes;
         foreach (XmlNode region in regions)
         {
            if (region.FirstChild == null) continue;
            if (string.Equals(region.FirstChild.Name, "picture"))
            {
               RepairPictureElementIfNeed(region);
            }
         }
      }

      static void RepairPictureElementIfNeed(XmlNode region)
      {
         var picture = region.FirstChild;
         if (picture.FirstChild == null) return;
         ItemChoiceType unused;
         // Enum.TryParse is case-sensitive here, so a child whose name is not exactly an
         // ItemChoiceType member counts as unknown and is replaced.
         if (!Enum.TryParse(picture.FirstChild.Name, out unused))
         {
            var orgAttributes = picture.FirstChild.Attributes;
            if (DebugTools.AssertNotNull(picture.OwnerDocument).Passed)
            {
               var imgElement = picture.OwnerDocument.CreateElement("ws", ItemChoiceType.image.ToString(), "http://schemas.selnozo.com/worksheet50");
               if (DebugTools.AssertNotNull(orgAttributes).Passed)
               {
                  foreach (XmlAttribute unknownAttribute in orgAttributes)
                  {
                     // Attributes are copied by name and value; the old element's child nodes are
                     // not carried into the new image element.
                     imgElement.SetAttribute(unknownAttribute.Name, unknownAttribute.Value);
                  }

               }
               // ReplaceChild puts the new image element in the old child's place, so it stays the
               // picture's first child.
               picture.ReplaceChild(imgElement, picture.FirstChild);
            }
         }
      }

      protected void ThrowIncorrectSerializationFormatException(Exception ex)
      {
         throw new FormatException("Incorrect serialization format", ex);
      }

      #endregion

      #region IDeS11NProvider Members

      public IList<IRegionPersistentData> DeserializedRegions { get; private set; }

     

      public bool SkipRegionsNotAffectingCalculation { get; set; }


      #endregion


      public McdxDeserializer(string filePath, PackagePart part, IDeserializationStrategy deserializationStrategy, ISerializationHelper serializationHelper, IRegionCollectionSerializer regionCollectionSerializer, bool useOverrides, ITextStyleChangedHandler textStyleChangedHandler = null) {
         if (part == null) throw new ArgumentNullException("part");

         _packagePart = part;
         _deserializationStrategy = deserializationStrategy;
         _serializationHelper = serializationHelper;
         _filePath = filePath;
         _regionCollectionSerializer = regionCollectionSerializer;
         _textStyleChangedHandler = textStyleChangedHandler;
         // The root node name is read once here and used by every later XPath and root lookup.
         _worksheetNodeName = regionCollectionSerializer.RootNodeName;
         UseOverrides = useOverrides;
      }



      /// <summary>
      /// Order matters: the region serializer fills its Regions first, the strategy then receives
      /// them with this provider, and the epilog runs last on the same document. Called directly,
      /// this skips repair and validation and does not set XmlContentDocument.
      /// </summary>
      public void Deserialize(XmlDocument xmlContentDocument) {
         var rootNode = SpiritResolver.WorksheetRootNode(xmlContentDocument, NameSpaceManager, _worksheetNodeName);
         _regionCollectionSerializer.Deserialize(rootNode as XmlElement, UseOverrides);
         DeserializedRegions = _deserializationStrategy.SetRegions(_regionCollectionSerializer.Regions, this);
         _deserializationStrategy.DeserializeRegionsEpilog(xmlContentDocument);
      }

      #region IDeS11NProvider Members

      public PackagePart PackagePart
      {
         get { return _packagePart; }
      }

      public ISerializationHelper Helper
      {
         get { return _serializationHelper; }
      }

      public XmlNamespaceManager NameSpaceManager
      {
         get { return XmlWorksheetData.McdxNameSpaceManager; }
      }

      public XmlDocument XmlContentDocument
      {
         get
         {
            return _xmlContentDocument;
         }
      }

      public bool UseOverrides
      {
         get;
         private set;
      }
      #endregion

      public string FilePath
      {
         get { return _filePath; }
      }

      #region Unpack functions

      [JetBrains.Annotations.CanBeNullAttribute]
      public string UnpackExternalObject(string itemIdRef)
      {
         using (Stream source = PackageOperationsProvider.GetSourceStream(PackagePart, itemIdRef))
         {
            if (source != null)
            {
               // GetTempFileName creates an empty file, which OpenOrCreate then opens for writing;
               // the caller owns the returned file and its cleanup, and null is returned when
               // GetSourceStream yields no stream.
               var realPath = Path.GetTempFileName();
               using (Stream target = File.Open(realPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
               {
                  source.CopyTo(target);
                  return realPath;
               }
            }
         }

         return null;
      }

      public Stream UnpackProtectedPart(string itemIdRef)
      {
         using (var source = PackageOperationsProvider.GetSourceStream(PackagePart, itemIdRef))
         {
            // The caller owns and must dispose the returned stream; the source is disposed when
            // this method returns, so its data is copied out before the using block ends.
            var target = new ChunkedMemoryStream();

            SerializationHelperUtils.CopyObfuscatedStream(source, target, 16384);

            return target;
         }
      }

      [JetBrains.Annotations.CanBeNull]
      public void UnpackFlowDocument(ref FlowDocument flowDocument, string itemIdRef)
      {
         using (var source = PackageOperationsProvider.GetSourceStream(PackagePart, itemIdRef))
         {
            if (source != null)
            {
               // The ref parameter lets the method create the document when the caller passes
               // null; if no source stream is found, flowDocument is left as it was, possibly
               // null.
               if (flowDocument == null)
               {
                  flowDocument = new FlowDocument();
               }

               TextRegionSerializationHelper.GetTextRangeFromStartToEnd(flowDocument).Load(source, DataFormats.XamlPackage);
            }
         }
      }

      #endregion

      #region Internal functions

      /// <summary>
      /// Throws an exception if any region failed to deserialize due to an exception.
      /// Only throws the <i>first</i> found exception. This is because higher level
      /// code only reports the first exception and more info about the first exception
      /// is more interesting.
      /// </summary>
      public void ThrowFirstRegionDeserializationExceptionIfExists()
      {
         // Must follow Deserialize, since DeserializedRegions is unset before then; the found
         // exception becomes the inner exception of a FormatException.
         var firstDeserializationException = DeserializedRegions.AllDeserializationExceptions().FirstOrDefault();
         if (firstDeserializationException != null)
         {
            ThrowIncorrectSerializationFormatException(firstDeserializationException);
         }
      }

      #endregion


      #region IDisposable members

      public void Dispose()
      {
         // Only the document reference is released; the package part passed to the constructor is
         // not touched.
         _xmlContentDocument = null;
      }
      #endregion

   }
}
