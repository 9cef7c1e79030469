/*
 * Normalizes an XPS fixed page held as an XDocument so that two printouts of the same content
 * compare as equal. Create returns an instance only when the document has a root, a root-declared
 * "x" namespace prefix and a readable resource dictionary. RemoveAndUpdateUnstableData swaps font
 * and image URIs through lookup dictionaries or strips them. ReduceXDocument annotates frames and
 * summarizes alignment-grid paths, removes path Data, prunes elements that carry no significant
 * data while lifting their kept descendants, and rounds Viewbox values. Every step edits the
 * caller's document in place through _root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valbeza.Wpf;

namespace Valbeza.TestFramework
{
  /// <summary>
  /// A helper class that makes get rid of informations that
  /// makes Xps documents always different despite they represent same
  /// printouts.
  /// </summary>
    public class XpsTransformer
  {
    /// <summary>
    /// The root's default namespace; every element lookup goes through FormDefaultNsName, so
    /// elements in any other namespace are not matched.
    /// </summary>
    private readonly XNamespace _xNamespace;

    /// <summary>
    /// Resource elements keyed by their x:Key value, read from the first ResourceDictionary; it is
    /// empty when the page has none. ResolveStaticResource reads it to follow Fill references.
    /// </summary>
    private readonly Dictionary<string, XElement> _resources;
    private readonly XElement _root;
    /// <summary>
    /// True only when a root and a key attribute name were found, because _resources is assigned
    /// only then; Create and ReduceXDocument check it.
    /// </summary>
    private readonly bool _properlyInitialized;

    /// <summary>
    /// The Key attribute in the namespace bound to prefix "x" on the root; null when the root
    /// declares no such prefix.
    /// </summary>
    private readonly XName _keyAttributeName;
    private const string XpsKeyNspPrefix = "x";

    /// <summary>
    /// Returns null rather than an instance whose fields were never set.
    /// </summary>
    public static XpsTransformer Create(XDocument xDocument)
    {
      var xpsTransformer = new XpsTransformer(xDocument);
      if (xpsTransformer._properlyInitialized == false)
      {
        return null;
      }
      return xpsTransformer;
    }

    /// <summary>
    /// The order matters: the key name needs _root, and the resource dictionary needs the key name.
    /// An early return leaves every field at its default, so _properlyInitialized stays false.
    /// </summary>
    private
      XpsTransformer(XDocument xDocument)
    {
      if (xDocument.Root == null)
      {
        return;
      }
      _root = xDocument.Root;
      _xNamespace = _root.GetDefaultNamespace();
      _keyAttributeName = GetKeyAttributeName();
      if (_keyAttributeName != null)
      {
        _resources = ReadResourceDictionary();
      }
      _properlyInitialized = _resources != null;
    }

    #region Replace AlignmentGrid Data With Summary
    /// <summary>
    /// Prepends a summary to each section. AddFirst places it ahead of the section's original
    /// children, which FilterNodes later prunes.
    /// </summary>
    private void ReplaceGridData(IList<XElement> sectionGridElements)
    {
      foreach (var sec in sectionGridElements)
      {
        var summary = CreateAlignmentGridSummaryXElement(SummarizePathData(sec));
        if (summary != null)
        {
          sec.AddFirst(summary);
        }
      }
    }

    /// <summary>
    /// Maps a Canvas to the element whose direct Path children hold grid lines. PageBody maps to
    /// its first child node if that node is an element. Header and Footer map to themselves, and
    /// any other Name value maps to null.
    /// </summary>
    private XElement FilterAlignmentGridDataNode(XElement el)
    {
      var nameAttrValue = el.Attribute(XpsAttributeNames.Name)?.Value;
      switch (nameAttrValue)
      {
        case "PageBody":
          return el.FirstNode as XElement;
        case "Header":
        case "Footer":
          return el;
        default:
          return null;
      }
    }

    /// <summary>
    /// Names of elements this class writes into the document; GetKeepByContent always keeps them,
    /// so they survive pruning.
    /// </summary>
    private static class CustomProcessorInsertedElementNames
    {
      public const string AlignmentGridDataSummary = "AlignmentGridDataSummary";
      public const string LinesData = "LinesData";
      public const string Frame = "Path-Frame";
    }

    private static class CustomProcessorInsertedAttributeNames
    {
      public const string Count = "Count";
      public const string NumberOfPointsInPath = "numberOfPointsInPath";
      public const string Stroke = XpsAttributeNames.Stroke;
      public const string StrokeThickness = XpsAttributeNames.StrokeThickness;
    }

    /// <summary>
    /// Writes one LinesData child per distinct key, with its count. If there are more than three
    /// keys, the DevAssert fails and an empty summary is returned. Example: five Paths with the
    /// same Stroke and StrokeThickness and two commas in Data give one LinesData with
    /// numberOfPointsInPath 2 and Count 5. AddFirst reverses the dictionary's enumeration order.
    /// </summary>
    private static XElement CreateAlignmentGridSummaryXElement(Dictionary<ValueTuple<string, string, int>, int> dictionary)
    {
      if (DebugTools.AssertNotNull(dictionary).Failed)
      {
        return null;
      }
      var summaryElement = new XElement(CustomProcessorInsertedElementNames.AlignmentGridDataSummary);
      if (DebugTools.DevAssert(dictionary.Count <= 3).Failed)
      {
        return summaryElement;
      }
      foreach (var keyValuePair in dictionary)
      {
        DebugTools.DevAssert(keyValuePair.Key.Item3 == 2 || keyValuePair.Value == 1);
        var lineElement = new XElement(
          CustomProcessorInsertedElementNames.LinesData,
          new XAttribute(CustomProcessorInsertedAttributeNames.Stroke, keyValuePair.Key.Item1),
          new XAttribute(CustomProcessorInsertedAttributeNames.StrokeThickness, keyValuePair.Key.Item2),
          new XAttribute(CustomProcessorInsertedAttributeNames.NumberOfPointsInPath, keyValuePair.Key.Item3),
          new XAttribute(CustomProcessorInsertedAttributeNames.Count, keyValuePair.Value));
        summaryElement.AddFirst(lineElement);
      }
      return summaryElement;
    }

    /// <summary>
    /// Groups only the direct Path children by (Stroke, StrokeThickness, number of commas in Data).
    /// A missing Data attribute counts as 0 commas. Paths lacking Stroke or StrokeThickness are
    /// skipped and not counted.
    /// </summary>
    private static Dictionary<ValueTuple<string, string, int>, int> SummarizePathData(XElement alignmentGridElement)
    {
      if (DebugTools.AssertNotNull(alignmentGridElement).Failed)
      {
        return null;
      }
      var dict = new Dictionary<ValueTuple<string, string, int>, int>();
      var elements = alignmentGridElement.Elements();
      foreach (var el in elements)
      {
        if (el.Name.LocalName == XpsNodeNames.Path)
        {
          var strokeAttrVal = el.Attribute(XpsAttributeNames.Stroke)?.Value;
          var strokeThicknessAttrVal = el.Attribute(XpsAttributeNames.StrokeThickness)?.Value;
          var dataAttrVal = el.Attribute(XpsAttributeNames.Data)?.Value;
          var commasCount = dataAttrVal?.Count(ch => ch.Equals(',')) ?? 0;
          if ((strokeThicknessAttrVal == null) || (strokeAttrVal == null))
          {
            continue;
          }
          var key = new ValueTuple<string, string, int>(strokeAttrVal, strokeThicknessAttrVal, commasCount);
          if (dict.ContainsKey(key))
          {
            dict[key]++;
          }
          else
          {
            dict.Add(key, 1);
          }
        }
      }
      return dict;
    }
    #endregion

    /// <summary>
    /// XpsDocument without those attributes should be always identical<br/>
    /// for different printouts with the same content
    /// </summary>
    /// <param name="update"></param>
    /// <param name="fontsDictionary"></param>
    /// <param name="imagesDictionary"></param>
    public void RemoveAndUpdateUnstableData(bool update, Dictionary<Uri, String> fontsDictionary, Dictionary<Uri, String> imagesDictionary)
    {
      // For each Glyphs FontUri and ImageBrush ImageSource, the mapped string replaces the value
      // when update is true, the dictionary is given and the URI is found; in every other case the
      // attribute is removed. This does not check _properlyInitialized and needs a non-null _root,
      // so it should only be called on an instance returned by Create.
      _root.Descendants(FormDefaultNsName(XpsNodeNames.Glyphs)).Each(glyph =>
      {
        var fontUriAttribute = glyph.Attribute(XpsAttributeNames.FontUri);
        string replacement = null;
        if ((update) && (fontsDictionary != null))
        {
          // The lookup key is the attribute text parsed as RelativeOrAbsolute, so dictionary keys
          // must equal that Uri. A miss fails the DevAssert and falls through to removal.
          if (DebugTools.DevAssert(
            fontUriAttribute != null
            && fontsDictionary.TryGetValue(
                new Uri(fontUriAttribute.Value, UriKind.RelativeOrAbsolute),
                out replacement)).Passed)
          {
            fontUriAttribute.SetValue(replacement);
            return;
          }
        }
        RemoveAttibute(glyph, XpsAttributeNames.FontUri);
      }
      );
      _root.Descendants(FormDefaultNsName(XpsNodeNames.ImageBrush)).Each(brush =>
      {
        var imageSource = brush.Attribute(XpsAttributeNames.ImageSource);
        string replacement = null;
        if ((update) && (imagesDictionary != null))
        {
          if(DebugTools.DevAssert(
              imageSource != null
              && imagesDictionary.TryGetValue(
                new Uri(imageSource.Value, UriKind.RelativeOrAbsolute), out replacement)).Passed)
          {
            imageSource.Value = replacement;
            return;
          }
        }
        RemoveAttibute(brush, XpsAttributeNames.ImageSource);
      }
      );
    }

    /// <summary>
    /// Removes unneded XPS file elements, so that printouts with the same content
    /// are identical, or inserts our custom processed data.
    /// </summary>
    public bool ReduceXDocument()
    {
      // An uninitialized instance leaves the document untouched and reports false.
      if (!_properlyInitialized)
      {
        return false;
      }
      // Must run before the Data removal below, because SummarizePathData counts commas in Data.
      // Frame paths are renamed to "Path-Frame" with no namespace, so the Path query below no
      // longer matches them and they keep their Data.
      ReplaceGridAndFrameData();
      //remove "Data" attribute, because it stores unifined path for letters
      //instead of glyphs, which can be different for the same font on the same computer.
      //Actually it does not propagate to the visual appearance of the symbol!
      _root.Descendants(FormDefaultNsName(XpsNodeNames.Path)).Each(path =>
      {
        RemoveAttibute(path, XpsAttributeNames.Data);
      });
      // Only the root's children are filtered; the root itself is always kept. ReplaceNodes swaps
      // its children for the kept elements, so kept descendants of dropped elements move up to the
      // nearest kept ancestor.
      var query = _root.Elements().SelectMany(FilterNodes);
      _root.ReplaceNodes(query);
      // Runs after pruning, so it reaches only the ImageBrush and VisualBrush elements that
      // remain.
      CorrectViewboxAttributeValues();
      return true;
    }

    private void
      ReplaceGridAndFrameData()
    {
      var mainSectionsQuery =
        _root
          .Descendants(FormDefaultNsName(XpsNodeNames.Canvas))
          .Select(el => FilterAlignmentGridDataNode(el))
          .Where(sec => sec != null);

      var mainSections = mainSectionsQuery.ToList();
      // Grid and frame handling happens only when exactly three Canvas elements map to sections,
      // such as a PageBody child plus a Header and a Footer. Any other count leaves the grid paths
      // as they are.
      if (mainSections.Count == 3)
      {
        AnnotateFrames(mainSections);
        ReplaceGridData(mainSections);
      }
    }

    /// <summary>
    /// Renames each section's frame Path to Path-Frame so that GetKeepByContent keeps it. For
    /// Header and Footer, the frame is the first child element of the first nested Canvas. For a
    /// PageBody child, it is the first child element of the PageBody's grandparent. A candidate is
    /// renamed only if it is a Path.
    /// </summary>
    private void AnnotateFrames(IList<XElement> sectionElements)
    {
      foreach (var sec in sectionElements)
      {
        var nameAttrVal = sec.Attribute(XpsAttributeNames.Name)?.Value;
        XElement pathFrame = null;
        if ((nameAttrVal == "Header") ||
            (nameAttrVal == "Footer"))
        {
          pathFrame = sec.Elements(FormDefaultNsName(XpsNodeNames.Canvas)).FirstOrDefault()
            ?.Elements().FirstOrDefault();
        }
        else
        {
          var parent = sec.Parent;
          if ((parent != null) && (ReadAttributeValueFromNoneNs(parent, XpsAttributeNames.Name) == "PageBody"))
          {
            var element = parent.Parent?.Parent?.Elements().FirstOrDefault();
            if (element != null)
            {
              pathFrame = element;
            }
          }
        }
        if (pathFrame?.Name.LocalName == XpsNodeNames.Path)
        {
          pathFrame.Name = CustomProcessorInsertedElementNames.Frame;
        }
      }
    }

    private void
      CorrectViewboxAttributeValues()
    {
      // Each ImageBrush and VisualBrush is expected to carry a Viewbox; one without it only fails
      // the assertion.
      var viewboxAttributeBearerType = new[] { XpsNodeNames.ImageBrush, XpsNodeNames.VisualBrush };

      var query = (from name in viewboxAttributeBearerType
                   select _root.Descendants(FormDefaultNsName(name))).SelectMany(el => el);

      foreach (var el in query)
      {
        var attr = el.Attribute(XpsAttributeNames.Viewbox);
        if (DebugTools.AssertNotNull(attr).Passed)
        {
          // Rounding to six decimals removes tiny floating-point differences; for example,
          // 96.00000012 becomes 96.
          var viewboxDoubles = StringToDoubleCollectionConverter.Instance.Convert(attr.Value);
          viewboxDoubles = viewboxDoubles
            .Select(dim => Math.Round(dim, 6));
          var viewboxDoublesString = StringToDoubleCollectionConverter.Instance.ConvertBack(viewboxDoubles);
          attr.SetValue(viewboxDoublesString);
        }
      }
    }

    /// <summary>
    /// Determines wheter an element should be contained in the simplified xps document
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    private bool KeepNode(XElement element)
    {
      // Keeps an element in three cases: its Value, which includes all descendant text, is not
      // blank; its Name attribute starts with PageBody, Header or Footer; or GetKeepByContent
      // accepts it. Because of the first case, any ancestor of text-bearing content is kept.
      var hasSignificantData = false;

      if (DebugTools.AssertNotNull(element).Failed)
      {
        return false;
      }

      if (element.Value.IsNotEmpty() && element.Value.Trim() != "")
      {
        hasSignificantData = true;
      }

      var nameAttrValue = ReadAttributeValueFromNoneNs(element, XpsAttributeNames.Name);

      if (nameAttrValue.IsNotEmpty())
      {
        if (nameAttrValue.StartsWith("PageBody")
          || nameAttrValue.StartsWith("Header")
          || nameAttrValue.StartsWith("Footer"))
        {
          hasSignificantData = true;
        }
      }
      if (!hasSignificantData)
      {
        hasSignificantData = GetKeepByContent(element);
      }
      return hasSignificantData;
    }

    private bool GetKeepByContent(XElement element)
    {
      var hasSignificantData = false;
      // Decides by local name, so renamed Path-Frame and inserted summary elements match even
      // though they have no namespace. Any unlisted name is dropped.
      switch (element.Name.LocalName)
      {
        case XpsNodeNames.FixedPage:
          hasSignificantData = true; //we always keep the root node
          break;
        case XpsNodeNames.FixedPageResources:
          hasSignificantData = true; //we always keep the dictionary node
          break;
        case XpsNodeNames.Glyphs:
          // The ToList snapshot lets attributes be removed while iterating. Only UnicodeString is
          // left, so the glyph compares by text alone.
          element.Attributes().ToList().Where(atr => atr.Name != (XName)XpsAttributeNames.UnicodeString).Each(atr => atr.Remove());
          hasSignificantData = true;
          break;
        case XpsNodeNames.ImageBrush:
        case XpsNodeNames.VisualBrush:
          hasSignificantData = true; //we always keep the content response naughty nodes
          break;
        case XpsNodeNames.Path:
          hasSignificantData = UsesBrush(element);
          if (hasSignificantData)
          {
            break;
          }
          var nameAttrValue = ReadAttributeValueFromNoneNs(element.Parent, XpsAttributeNames.Name);
          // A Path that does not use a brush is still kept when its parent's Name contains the
          // CollapsibleAreaControl type name.
          hasSignificantData = nameAttrValue.IsNotEmpty() && nameAttrValue.Contains(typeof(Valbeza.Controls.CollapsibleArea.CollapsibleAreaControl).Name);
          break;
        case CustomProcessorInsertedElementNames.AlignmentGridDataSummary:
        case CustomProcessorInsertedElementNames.LinesData:
          hasSignificantData = true;
          break;
        case CustomProcessorInsertedElementNames.Frame:
          hasSignificantData = true;
          break;
      }
      return hasSignificantData;
    }

    /// <summary>
    /// Fill is resolved as a static resource. An ImageBrush or VisualBrush counts directly; for any
    /// other resource, its descendant Paths are checked recursively. A literal color such as
    /// "#FF000000" has no matching key, so the result is false.
    /// </summary>
    private bool UsesBrush(XElement elementPath)
    {
      var hasSensitiveBrush = false;
      var fillAttrVal = ReadAttributeValueFromNoneNs(elementPath, XpsAttributeNames.Fill);
      if (fillAttrVal.IsNotEmpty())
      {
        var sc = ResolveStaticResource(fillAttrVal);
        if (sc != null)
        {
          if (sc.Name.LocalName == XpsNodeNames.ImageBrush ||
            sc.Name.LocalName == XpsNodeNames.VisualBrush)
          {
            hasSensitiveBrush = true;
          }
          else
          {
            hasSensitiveBrush = sc.Descendants(FormDefaultNsName(XpsNodeNames.Path)).Any(UsesBrush);
          }
        }
      }
      return hasSensitiveBrush;
    }

    private XElement ResolveStaticResource(string resourseMarkup)
    {
      // Example: "{StaticResource b0}" becomes "b0". A key that is not found leaves
      // referencedResource null.
      var resourceName = resourseMarkup.Replace("{StaticResource ", string.Empty).Replace("}", string.Empty).Trim();
      XElement referencedResource;
      _resources.TryGetValue(resourceName, out referencedResource);
      return referencedResource;
    }

    /// <summary>
    /// The filter that retains only elements with attributes 
    /// importat from xps comparison perspective (i.e. glyphing, geometry)
    /// together with preserving structual information about the document.
    /// </summary>
    /// <param name="currentNode">The current node filtered out to appropriate destination</param>
    /// <returns></returns>
    private XElement[] FilterNodes(XElement currentNode)
    {
      // Post-order: children are filtered first. A kept element adopts the filtered result as its
      // only children. A dropped element passes its kept descendants up; for example, a dropped
      // Canvas holding Glyphs hands the Glyphs to its nearest kept ancestor.
      var subNodes = currentNode.Elements().SelectMany(FilterNodes).ToArray(); //we keep all the subNodes anyway
      if (KeepNode(currentNode))
      {
        var el = currentNode;
        object[] nodes = subNodes;
        // ReplaceNodes with only the kept child elements also discards the element's own direct
        // text nodes.
        el.ReplaceNodes(nodes);
        return new[] { currentNode };
      }
      return subNodes;
    }

    /// <summary>
    /// Only the first ResourceDictionary is read, and each child is keyed by its x:Key value. A
    /// page without a dictionary yields an empty map, which still counts as initialized.
    /// </summary>
    private Dictionary<string, XElement> ReadResourceDictionary()
    {
      Dictionary<string, XElement> output = null;
      var resDictionarySeach = FormDefaultNsName(XpsNodeNames.ResourceDictionary);
      var dictionaries = _root.Descendants(resDictionarySeach);
      DebugTools.DevAssert(dictionaries.Count() <= 1);
      var dict = dictionaries.FirstOrDefault();
      if (dict != null)
      {
        output = dict.Elements().ToDictionary(ReadKeyAttribute);
      }
      else
      {
        output = new Dictionary<string, XElement>();
      }
      return output;
    }

    private static void RemoveAttibute(XElement element, string attributeName)
    {
      XAttribute attr = element.Attribute((XName)attributeName);
      if (attr != null)
      {
        attr.Remove();
      }
    }

    /// <summary>
    /// Local names of XPS markup elements; FixedPage.Resources includes the dot of the XAML
    /// property-element syntax.
    /// </summary>
    private static class XpsNodeNames
    {
      public const string FixedPage = nameof(FixedPage);
      public const string FixedPageResources = "FixedPage.Resources";
      public const string Glyphs = nameof(Glyphs);
      public const string ImageBrush = nameof(ImageBrush);
      public const string VisualBrush = nameof(VisualBrush);
      public const string Path = nameof(Path);
      public const string ResourceDictionary = nameof(ResourceDictionary);
      public const string Canvas = nameof(Canvas);
    }

    private static class XpsAttributeNames
    {
      public const string FontUri = nameof(FontUri);
      public const string UnicodeString = nameof(UnicodeString);
      public const string Name = nameof(Name);
      public const string ImageSource = nameof(ImageSource);
      public const string Fill = nameof(Fill);
      public const string Data = nameof(Data);
      public const string Key = nameof(Key);
      public const string Viewbox = nameof(Viewbox);
      public const string Stroke = nameof(Stroke);
      public const string StrokeThickness = nameof(StrokeThickness);
    }

    /// <summary>
    /// The string converts to an XName with no namespace, so only unprefixed attributes are found.
    /// The result is null when the attribute is missing.
    /// </summary>
    private static string ReadAttributeValueFromNoneNs(XElement element, string attributeName)
    {
      return ReadAttributeValueFromNode(element, attributeName);
    }

    private static string ReadAttributeValueFromNode(XElement element, XName attrName)
    {
      var attr = element.Attribute(attrName);
      return attr?.Value;
    }

    private string ReadKeyAttribute(XElement element)
    {
      return ReadAttributeValueFromNode(element, _keyAttributeName);
    }

    private XName GetKeyAttributeName()
    {
      // The prefix is resolved on the root only; if the root declares no "x" prefix, the result is
      // null and initialization fails.
      var nsp = _root.GetNamespaceOfPrefix(XpsKeyNspPrefix);
      return nsp?.GetName(XpsAttributeNames.Key);
    }

    /// <summary>
    /// Example: "Glyphs" becomes Glyphs in the root's default namespace, which is the name used for
    /// every Descendants query.
    /// </summary>
    private XName FormDefaultNsName(string name)
    {
      return _xNamespace.GetName(name);
    }
  }
}
