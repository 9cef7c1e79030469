namespace MCDXConverter
{
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Xml;
  using Valbeza.Controls.Core.Serialization;
  using Valbeza.Controls.RegionPersistentData;
  using Valbeza.PersistentDataObjects;

  /// <summary>
  /// The MathRegion class.
  /// </summary>
  [Guid("AEB8684E-52B8-40db-ABB2-8E0B9861DA3C")]
  [ComVisible(false)]
  public class MathRegion : BaseRegion, IMathRegion
  {
    /// <summary>
    /// Initializes a new instance of the MathRegion class.
    /// </summary>
    /// <param name="regionData">The region data.</param>
    public MathRegion(string regionData)
      : base(regionData)
    {
      // A region whose math is a global definition is flagged for an image.
      IsRegionImageNeededStatus = IsGlobalDefine();
    }

    /// <summary>
    /// Determines whether global define.
    /// </summary>
    /// <returns>A value indicating whether global define.</returns>
    private bool IsGlobalDefine()
    {
      // Expected shape: a math element whose first child is either the expression or a provenance
      // wrapper holding it as its last child.
      var topElement = GetXmlElementIfLocalNameIsSuitable(XmlRegionData.FirstChild, "math");
      if (topElement != null)
      {
        // Provenance is looked through by taking its last child; a non-element child gives null
        // and the result is false.
        topElement = GetXmlElementIfLocalNameIsSuitable(topElement.FirstChild, "provenance") != null
                       ? topElement.FirstChild.LastChild as XmlElement
                       : topElement.FirstChild as XmlElement;

        if (topElement != null)
        {
          return topElement.LocalName == "globalDefine";
        }
      }

      return false;
    }

    /// <summary>
    /// Replaces vector by matrix.
    /// </summary>
    private void ReplaceVectorByMatrix()
    {
      // Rewrites a definition whose left side applies an indexer and whose right side is a
      // sequence, turning the sequence into a one-column matrix.
      var topElement = GetXmlElementIfLocalNameIsSuitable(XmlRegionData.FirstChild, "math");
      if (topElement != null)
      {
        topElement = GetXmlElementIfLocalNameIsSuitable(topElement.FirstChild, "provenance") != null
                       ? topElement.FirstChild.LastChild as XmlElement
                       : topElement.FirstChild as XmlElement;

        if (topElement != null)
        {
          var defineElement = GetXmlElementIfLocalNameIsSuitable(topElement, "define");

          // The condition short-circuits in this order, so each FirstChild it dereferences has
          // already been checked for null.
          bool isVector = defineElement != null && 
                          GetXmlElementIfLocalNameIsSuitable(defineElement.FirstChild, "apply") != null &&
                          GetXmlElementIfLocalNameIsSuitable(defineElement.FirstChild.FirstChild, "indexer") != null &&
                          defineElement.ChildNodes.Count > 1 &&
                          defineElement.ChildNodes[1].LocalName == "sequence";

          if (isVector)
          {
            var document = defineElement.OwnerDocument;
            if (document != null)
            {
              // The children are copied out first, because RemoveAll below would otherwise empty
              // the list being moved.
              var list = defineElement.ChildNodes[1].ChildNodes.Cast<XmlNode>().ToList();

              // Remove sequence from define child nodes
              defineElement.ChildNodes[1].RemoveAll();
              defineElement.RemoveChild(defineElement.ChildNodes[1]);

              // Create new single-column matrix holding the sequence items
              var matrixElement = document.CreateElement("matrix", "http://schemas.mathsoft.com/math30");
              // Example: a sequence of three items becomes a matrix with rows 3 and cols 1.
              matrixElement.SetAttribute("rows", list.Count.ToString());
              matrixElement.SetAttribute("cols", "1");

              foreach (var node in list)
              {
                matrixElement.AppendChild(node);
              }

              // The matrix replaces the sequence as the last child of define, which keeps the
              // right side in second place.
              defineElement.AppendChild(matrixElement);
            }
          }
        }
      }    
    }

    /// <summary>
    /// Gets the XML element if local name is suitable.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="expectedLocalName">The expected local name.</param>
    /// <returns>The result.</returns>
    private static XmlElement GetXmlElementIfLocalNameIsSuitable(XmlNode element, string expectedLocalName)
    {
      // A match on local name alone ignores the namespace, and a non-element node with a matching
      // name still gives null.
      if (element == null || element.LocalName != expectedLocalName)
      {
        return null;
      }

      return element as XmlElement;
    }

    /// <summary>
    /// Gets Adapted region.
    /// </summary>
    /// <param name="settings">The settings.</param>
    /// <returns>The region.</returns>
    public override object GetAdaptedRegion(object settings)
    {
      // The XML is rewritten in place before conversion, so a second call works on XML that has
      // already been rewritten.
      ReplaceVectorByMatrix();
      NewRegion.Item = MathTypeCreator.CreateFromMathXml(XmlRegionData.FirstChild, NewRegion, (DataObjectHelper)settings, XmlRegionData);
      return NewRegion;
    }
  }
}
