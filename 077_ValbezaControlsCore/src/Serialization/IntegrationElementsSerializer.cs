/*
 * Maps the integration XML to and from the input/output tags and aliases of regions in a
 * container. IntegrationElementsSerializer is the root "regions" element: it validates against the
 * Integration10 schema on both read and write, and it uses Integration10Repairer to add the
 * namespace to documents that lack one. IntegrationRegionSerializer does the per-region work. On
 * read, each "region" element is matched by id to a region in the area, its tag flags are applied
 * or a conversion annotation is added, its aliases are set, and the tagged regions are then passed
 * to the manager's toggle calls. On write, containers are walked recursively and each tagged
 * region becomes one element.
 */
#region Using directives

using System.Collections.Generic;
using System.Linq;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Xml;
using Valbeza.Controls.Core.IORegions;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Windows;

#endregion

namespace Valbeza.Controls.Core.Serialization
{
    class IntegrationElementsSerializer : XElementSerializable, IShouldValidate, IXDocumentRepairer
    {
        /// <summary>
        /// The root is the namespaced "regions" element, and its single child serializer reads and
        /// writes all the "region" entries beneath it.
        /// </summary>
        public IntegrationElementsSerializer(IIORegionContainer area, ISerializationHelper helper)
            : base(IntegrationDataSerializer.GetXNameWithIntegrationNameSpace(IntegrationDataSerializer.Regions),
                   new IntegrationRegionSerializer(area, helper))
        {
        }

        public override XmlSchema GetSchema() => SchemasManager.Integration10.Schema;
        public bool ShouldValidateOnWrite => true;
        public bool ShouldValidateOnRead => true;

        /// <summary>
        /// Adds the integration namespace to documents whose root has none, so they can still be
        /// read against the namespaced schema.
        /// </summary>
        public void RepairXDocument(XDocument xDocument)
        {
            Integration10Repairer.RepairXDocument(xDocument);
        }
    }

    #region IntegrationRegionSerializer

    class IntegrationRegionSerializer : IXElementSerializable
    {
        IIORegionContainer _documentArea;
        private ISerializationHelper _serializationHelper;

        #region Ctor

        public IntegrationRegionSerializer(IIORegionContainer area, ISerializationHelper serializationHelper)
        {
            _documentArea = area;
            _serializationHelper = serializationHelper;
        }

        #endregion

        #region [IXElementSerializable]

        // Called when deserializing.
        public void ReadXml(XElement xElement)
        {
            // Only regions whose tag was actually applied are collected here; they are toggled
            // together after the loop.
            List<IInputRegion> updatedInp = new List<IInputRegion>();
            List<IOutputRegion> updatedOut = new List<IOutputRegion>();

            IEnumerable<XElement> ioRegions = xElement.Elements(IntegrationDataSerializer.GetXNameWithIntegrationNameSpace(IntegrationDataSerializer.Region));
            // The candidate regions are gathered into a list once, and each id read from the XML
            // is then looked up in this list.
            List<UIElement> area = _documentArea.IORegions.OfType<UIElement>().ToList();

            foreach (XElement ioRegion in ioRegions)
            {
                // convResult stays false when the id is missing or not a number, no region has
                // that id, the tag attribute is missing or unparsable, or no flag matches the
                // region's kind; the DevAssert then fires.
                bool convResult = false;
                XAttribute attr = ioRegion.Attribute(IntegrationDataSerializer.RegionId);
                var strRegionId = attr != null ? attr.Value : null;
                long intRegionId;
                UIElement updatedIO = null;
                // TryParse fails on a null string, so a missing region-id attribute leaves
                // updatedIO null.
                if (long.TryParse(strRegionId, out intRegionId))
                {
                    updatedIO = _serializationHelper.GetRegionById(area, intRegionId);
                }
                attr = ioRegion.Attribute(IntegrationDataSerializer.IOTagType);
                IOTagType entry;
                if (updatedIO != null && (attr != null) && EnumHelper.TryParse(attr.Value, out entry, true))
                {
                    IInputRegion inp = updatedIO as IInputRegion;
                    IOutputRegion outp = updatedIO as IOutputRegion;

                    // The input and output checks are independent, so a region that is both kinds
                    // and has both flags is handled by both branches.
                    if (inp != null && entry.HasFlag(IOTagType.Input))
                    {
                        if (inp.IsSuitableForInputTagging())
                        {
                            ReadIOAliases(updatedIO, ioRegion, true);
                            updatedInp.Add(inp);
                        }
                        // Like in Prizm 5+: add annotation as it couldn't be tagged. But feature is specified as don't.
                        else
                        {
                            // A region that can't take an input tag is left untagged and gets a
                            // conversion annotation instead; convResult is still set, so the
                            // assert does not fire for it.
                            MC14ConversionAnnotationType annotation = (MC14ConversionAnnotationType)95; //string resource ResString.MathSourceBlock_ConversionAnnotation_95 / "Input" tagging is disabled
                            MC14ConversionAnnotation.AddConversionAnnotation(updatedIO, annotation);
                        }
                        convResult = true;
                    }
                    if (outp != null && entry.HasFlag(IOTagType.Output))
                    {
                        if (outp.IsSuitableForOutputTagging())
                        {
                            ReadIOAliases(updatedIO, ioRegion, false);
                            updatedOut.Add(outp);
                        }
                        else
                        {
                            MC14ConversionAnnotationType annotation = (MC14ConversionAnnotationType)96; //string resource ResString.MathSourceBlock_ConversionAnnotation_96 / "Output" tagging is disabled
                            MC14ConversionAnnotation.AddConversionAnnotation(updatedIO, annotation);
                        }
                        convResult = true;
                    }
                }
                DebugTools.DevAssert(convResult);
            }
            // The toggle calls run once per read with the collected lists, even when those lists
            // are empty.
            _documentArea.InputOutputRegionManager.ToggleInputRegions(updatedInp);
            _documentArea.InputOutputRegionManager.ToggleOutputRegions(updatedOut);
        }

        /// <summary>
        /// Replaces a region's input or output aliases with the text of each "alias" child. When
        /// the aliases element is absent, the existing aliases stay unchanged; an empty element
        /// sets an empty list.
        /// </summary>
        private void ReadIOAliases(DependencyObject ioRegion, XElement xElement, bool isInp)
        {
            string elName = isInp
                ? IntegrationDataSerializer.InputAliases
                : IntegrationDataSerializer.OutputAliases;
            XElement aliasEl = xElement.Element(IntegrationDataSerializer.GetXNameWithIntegrationNameSpace(elName));
            if (aliasEl != null)
            {
                List<string> aliases = new List<string>();
                foreach (XElement el in aliasEl.Elements(IntegrationDataSerializer.GetXNameWithIntegrationNameSpace(IntegrationDataSerializer.Alias)))
                {
                    aliases.Add(el.Value);
                }
                if (isInp)
                {
                    IOItemsAliasManager.SetInputAliases(ioRegion, aliases);
                }
                else
                {
                    IOItemsAliasManager.SetOutputAliases(ioRegion, aliases);
                }
            }
        }

        // Called when serializing.
        public void WriteXml(XElement xElement)
        {
            WriteIORegionsFromContainer(xElement, _documentArea);
        }

        /// <summary>
        /// Walks the container tree depth first into one flat list. A region that is both tagged
        /// and a container is written first, and its nested regions follow it.
        /// </summary>
        private void WriteIORegionsFromContainer(XElement xElement, IIORegionContainer ioContainer)
        {
            foreach (IIORegionBase element in ioContainer.IORegions)
            {
                // Untagged regions are skipped, so only regions that carry a tag appear in the
                // XML.
                if (element is IIORegion && ((element as DependencyObject).IsIOTagged()))
                {
                    xElement.Add(WriteRegion(element as IIORegion));
                }
                if (element is IIORegionContainer)
                {
                    WriteIORegionsFromContainer(xElement, element as IIORegionContainer);
                }
            }
        }

        /// <summary>
        /// Builds one "region" element. Alias children come first and are added only when they are
        /// non-empty, then the id and tag attributes are set. ReadXml expects these same names.
        /// </summary>
        private XElement WriteRegion(IIORegion element)
        {
            XElement ioNode = new XElement(IntegrationDataSerializer.GetXNameWithIntegrationNameSpace(IntegrationDataSerializer.Region));
            XElement inpAliasNode, outAliasNode;
            inpAliasNode = WriteIOAliases(element, true);
            if (!inpAliasNode.IsEmpty)
            {
                ioNode.Add(inpAliasNode);
            }
            outAliasNode = WriteIOAliases(element, false);
            if (!outAliasNode.IsEmpty)
            {
                ioNode.Add(outAliasNode);
            }
            UIElement region = element as UIElement;
            ioNode.SetAttributeValue(IntegrationDataSerializer.RegionId, _serializationHelper.GetRegionId(region));
            // The tag value written here is the text that ReadXml later parses back into IOTagType
            // flags.
            ioNode.SetAttributeValue(IntegrationDataSerializer.IOTagType, region.GetIOTag());
            return ioNode;
        }

        /// <summary>
        /// Always returns an aliases element; it has no children when the region has no aliases,
        /// and WriteRegion then leaves it out.
        /// </summary>
        private XElement WriteIOAliases(IIORegion element, bool isInp)
        {
            var aliasIOTag = new XElement(IntegrationDataSerializer.GetXNameWithIntegrationNameSpace(isInp ? IntegrationDataSerializer.InputAliases : IntegrationDataSerializer.OutputAliases));
            var aliases = IOItemsAliasManager.GetAliases(element as DependencyObject, isInp);
            if (aliases != null && aliases.Count > 0)
            {
                foreach (var alias in aliases)
                {
                    var aliasNode = new XElement(IntegrationDataSerializer.GetXNameWithIntegrationNameSpace(IntegrationDataSerializer.Alias));
                    aliasNode.SetValue(alias);
                    aliasIOTag.Add(aliasNode);
                }
            }
            return aliasIOTag;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Fixes integration documents whose elements have no namespace by moving them into the
    /// Integration10 namespace.
    /// </summary>
    internal static class Integration10Repairer
    {
        #region Constants

        const string TargetNamespaceUri = IntegrationDataSerializer.Integration10;

        #endregion

        public static void RepairXDocument(XDocument xDocument)
        {
            // Stops without any change when the document is null, has no root, or its root is not
            // named "regions".
            if (DebugTools.DevAssert(xDocument != null && xDocument.Root != null && xDocument.Root.Name.LocalName == IntegrationDataSerializer.Regions) == AssertionE.Failed)
            {
                return;
            }

            // Only a root with no namespace triggers the rewrite; a root that already has any
            // namespace is left alone.
            if (string.IsNullOrEmpty(xDocument.Root.Name.Namespace.NamespaceName))
            {
                UpdateNameSpace(xDocument);
            }
        }

        private static void UpdateNameSpace(XDocument document)
        {
            XmlHelper.UpdateNameSpace(document.Elements(), TargetNamespaceUri);
        }
    }
}
