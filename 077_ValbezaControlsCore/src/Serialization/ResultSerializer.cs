using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Valbeza.Calculation.Core;
using Enum = System.Enum;

namespace Valbeza.Controls.Core.Serialization
{
  /// <summary>
  /// This class serialize an IResultNode to xmcd, errors and warning informations
  /// It is used to write and read this information to/from result.xml in the package. 
  /// </summary>
  public class ResultSerializer : IXElementSerializable
  {
    #region transformation Xmcd to xaml
    /// <summary>
    /// Shared by all instances. It turns each stored result document back into an IResultNode on
    /// read.
    /// </summary>
    private static readonly XmcdToIResultNodeTransform _xmcdToResultNodeTransform = new XmcdToIResultNodeTransform(new SimpleResultNodeFactory());
    #endregion

    #region errors
    /// <summary>
    /// Maps the error ids written in the file to errors, so previous-error-id can refer to another
    /// error. The map is not cleared between calls, so ids stay unique across all writes made by
    /// one instance.
    /// </summary>
    private readonly Dictionary<int, EngineError> _errorMap = new Dictionary<int, EngineError>(); //key -> error id
    private int _nextKey = -1;
    #endregion

    #region children tags
    private const string ErrorId = "error-id";
    private const string NodeHandleAttr = "error-node-handle";
    private const string Argument="errorArgument";
    private const string ResourceStringElement = "resource-string";
    private const string OriginalEngineErrorIdAttr = "previous-error-id";
    private const string ErrorCodeElem = "errorCode";

    //Element tags:
    private const string ResultData = "resultData";
    //result namespace: "http://schemas.selnozo.com/result10"
    public const string Result = "result";
    public const string Trace2dResult = "Trace2dResult";
    private const string SymbolicResult = "symResult";

    //attributes
    private const string CalculationStatusAttr = "calculation-status";
    private const string ResultIdAttr = "result-id";
    private const string ResultTagAttr = "tag";

    //element tag for each engine error
    private const string EngineErrorElem = "engineError";
    private const string EngineErrorsElem = "engineErrors";

    //The warnings created 
    private const string WarningsElem = "Warnings";
    private const string WarningElem = "Warning";
    private const string NodeId = "nodeId";
    private const string OldType = "oldType";
    private const string OldLocation = "oldLocation";

    #endregion

    #region private methods
    private void AddError(EngineError error, int id)
    {
      _errorMap.Add(id, error);
    }

    /// <summary>
    /// Adds the EngineError to the error map and then returns the id - useful for using the returned id to 
    /// reference the error while writing to the xml file
    /// </summary>
    /// <param name="error">The error to add to the map</param>
    /// <returns>the key to the error map</returns>
    private int AddError(EngineError error)
    {
      // Pre-increment from -1: the first error gets id 0, the next 1, and so on.
      _nextKey++;
      AddError(error, _nextKey);
      return _nextKey;
    }

    private EngineError FindError(int id)
    {
      // An unknown id gives null, so a dangling previous-error-id leaves OriginalError null.
      return _errorMap.ContainsKey(id) ? _errorMap[id] : null;
    }

    /// <summary>
    /// The first equivalent entry wins. Returns -1 when the error was not written earlier; on read
    /// that -1 resolves to null.
    /// </summary>
    private int FindError(EngineError error)
    {
      foreach (KeyValuePair<int, EngineError> pair in _errorMap)
      {
        //Check with equivalence not equals, becasue Deep Inspected objects store copies of the engine errors
        //and they need to be stitched back up on the read path
        if (pair.Value.IsEquivalentTo(error, false))
        {
          return pair.Key;
        }
      }
      return -1;
    }

    #endregion

    #region IXElementSerializable implementation
    public void WriteXml(XElement xElement)
    {
      //Writer everything except XNodes, since these are not actually type 'Object'
      WriteXml(xElement, ResultManager.Instance);
    }

    /// <summary>
    /// Writes one resultData element per result: id, optional tag, status, result content, then
    /// errors and warnings. An error's original gets a real id only if it was written earlier, in
    /// this or a previous result.
    /// </summary>
    public void WriteXml(XElement xElement, IResultManager resultManager)
    {
      //Add constant XMLNS namespace attributes static namespaces for inner XmlWriter
      XAttribute[] xNamespaces = new XAttribute[]{
          new XAttribute(XNamespace.Xmlns + "ml", "http://schemas.selnozo.com/math50"),
          new XAttribute(XNamespace.Xmlns + "u", "http://schemas.selnozo.com/units10")};

      //Set starting namespace for outermost element
      foreach (XAttribute ns in xNamespaces)
      {
        // Declares the ml and u prefixes on the root so they stay in scope after the per-element
        // copies are removed below.
        xElement.SetAttributeValue(ns.Name, ns.Value);
      }

      //Initialize XmlWriter to serialize this instance of ResultSerializer
      using (XmlWriter writer = xElement.CreateWriter())
      {
        foreach (var res in resultManager.Results)
        {
          EngineResult engineResult = res.Value.First;
          //Write resultData element if appropriate
          writer.WriteStartElement(ResultDataSerializer.GetXNameWithResultNameSpace(ResultData).LocalName,ResultDataSerializer.GetXNameWithResultNameSpace(ResultData).NamespaceName);

          //Write static xmlns namespace for resutData element
          foreach (var ns in xNamespaces)
          {
            //All springs names are omitted so that the default namespace prefixes are used
            writer.WriteAttributeString("xmlns", ns.Name.LocalName, null, ns.Value);
          }

          // result-id is required on read; an element without a numeric one is skipped.
          writer.WriteAttributeString(ResultIdAttr, res.Key.ToString());
          if (engineResult.SerializationTag.IsNotEmpty())
            writer.WriteAttributeString(ResultTagAttr, engineResult.SerializationTag);
          // Stored as the enum member name and read back with Enum.Parse, so renaming a
          // SynchronizationStatus member makes older files fail to load that result.
          writer.WriteAttributeString(CalculationStatusAttr, engineResult.SynchronizationStatus.ToString());
          //Write the xmcd to the result xml element
          AddResultToElement(engineResult.ResultNode, writer);

          //Write the original errors and warnings 
          if (engineResult.Errors != null)
            WriteEngineErrors(engineResult.Errors, writer);

          if (engineResult.Warnings.IsNotEmpty())
            WriteEngineWarnings(engineResult.Warnings, writer);

          //End resultData element
          writer.WriteEndElement();
        }
      }

      //Cut out illegal xmlns attributes - else XmlWriter will remove required attributes inaccurately.
      //This needs to be done after XmlWriter is closed
      RemoveNsFromChildren(xElement);
    }

    /**
     * Adds the xmcd node to the result element as the appropriate type.
     */
    private static void AddResultToElement(IResultNode node, XmlWriter writer)
    {
      //If the node is empty, don't write anything to the result element because the result element will be empty after xml parsing when reading
      if (node is EmptySimpleResultNode)
        return;

      //symResult and trace2dResult are root elements with the actual Xml being a child.
      //This is why we have to have a special case here because normal type of result depend on the result element.
      bool isSpecialCaseResult = node is ISymbolicResultNode || node is ITrace2DResultNode;

      // Plain results are wrapped in ml:result. Symbolic and 2D trace results write their own root
      // element, which the reader looks for directly under resultData.
      if (!isSpecialCaseResult)
        writer.WriteStartElement("ml", Result, "http://schemas.selnozo.com/math50");

      ResultNodeToXmcdTransform.Transform(node, writer);

      if (!isSpecialCaseResult)
        writer.WriteEndElement();
    }

    /// <summary>
    /// Loops over all of the errors passed in, calling WriteEngineError on each error to save it to the xml tree
    /// </summary>
    /// <param name="errors"></param>
    private void WriteEngineErrors(IEnumerable<EngineError> errors, XmlWriter writer)
    {
      // The wrapper opens only on the first non-null error, so an empty or all-null list writes no
      // engineErrors element. Reading that back gives an empty collection.
      bool started = false;
      foreach (var err in errors)
      {
        if (err != null)
        {
          if (!started)
          {
            writer.WriteStartElement(EngineErrorsElem, ResultDataSerializer.Result10);
            started = true;
          }

          WriteEngineError(err, writer);
        }
      }
      //What if all the engineErreros were null?
      if (started)
        writer.WriteEndElement();
    }

    private void WriteEngineWarnings(EngineRedefInfo[] resultWarnings, XmlWriter writer)
    {
      // A null or empty array writes nothing. Reading a missing Warnings element gives a null
      // list, not an empty one.
      var warnings = resultWarnings?.ToList();

      if (warnings.IsNullOrEmpty())
        return;

      writer.WriteStartElement(WarningsElem, ResultDataSerializer.Result10);
      warnings.Each(warning => WriteWarning(warning, writer));
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a warning to the xml tree - utilizes attributes to store data
    /// </summary>
    /// <param name="warningRedefInfo"></param>
    private void WriteWarning(EngineRedefInfo warningRedefInfo, XmlWriter writer)
    {
      writer.WriteStartElement(WarningElem, ResultDataSerializer.Result10);
      // nodeId and oldType are always written. oldLocation is written only when set and reads back
      // as null when absent.
      writer.WriteAttributeString(NodeId, warningRedefInfo.Name);
      if (warningRedefInfo.OldLocation != null)
      {
        writer.WriteAttributeString(OldLocation, warningRedefInfo.OldLocation);
      }
      // Stored as the enum member name and parsed back by name.
      writer.WriteAttributeString(OldType, warningRedefInfo.OldType.ToString());
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an EngineError and its AdditionalInfo to the xml tree. 
    /// </summary>
    private void WriteEngineError(EngineError error, XmlWriter writer)
    {
      writer.WriteStartElement(EngineErrorElem, ResultDataSerializer.Result10);
      // The id comes from AddError, so errors are numbered in write order starting at 0.
      writer.WriteAttributeString(ErrorId, AddError(error).ToString());
      writer.WriteAttributeString(NodeHandleAttr, error.NodeHandle.ToString());
      if (error.OriginalError != null)
      {
        // Looks only among errors already written. It gives -1 when the original comes later or
        // was never written.
        writer.WriteAttributeString(OriginalEngineErrorIdAttr, FindError(error.OriginalError).ToString());
      }
      if (error.ErrorCode != null)
      {
        var message = error.Message;
        // Characters not allowed in XML cannot be saved, so they are stripped from the message
        // first.
        if(!message.IsValidXmlString())
        {
            message = message.StripInvalidXmlChars();
        }
        WriteElement(ErrorCodeElem, message, writer);
      }
      // Always written, because the reader parses it with uint.Parse and throws when it is
      // missing.
      WriteElement(Argument, error.Argument.ToString(), writer);
      if (error.ResourceString != null)
      {
        WriteElement(ResourceStringElement, error.ResourceString, writer);
      }
      writer.WriteEndElement();
    }

    private static void WriteElement(string name, string valueString, XmlWriter writer)
    {
      writer.WriteStartElement(name, ResultDataSerializer.Result10);
      writer.WriteString(valueString);
      writer.WriteEndElement();
    }

    #region XmlSerialization helpers
    //XmlWriter adds duplicated/unnecesary namespaces - it might be that our own version of 
    //WriteStartElement might stop the cruft being written to the result file but for the moment 
    //just delete any offending namespaces
    //I have to do this because we need to have the same namespaces written (as in
    //actual text prefixes) as we open and save so the XmlWriter won't do this for us - and we need proper comparison when we check in
    private static void RemoveNsFromChildren(XElement element)
    {
      // Only direct children of the root, the resultData elements, are cleaned; deeper elements
      // keep their declarations. Every child node is cast to XElement, so the root must hold only
      // elements. Removing these duplicates leaves the root's declarations in scope, so the ml and
      // u prefixes keep resolving to the same namespaces.
      foreach (XElement xElement in element.Nodes())
      {
        //Clear the unnecessary namespace added by the XmlWriter
        var mlns = xElement.Attribute(XNamespace.Xmlns + "ml");
        var unitns = xElement.Attribute(XNamespace.Xmlns + "u");
        var defaultns = xElement.Attribute(XName.Get("xmlns"));
        foreach (var ns in new[]{mlns, unitns, defaultns})
        {
          if (ns != null)
          {
            ns.Remove();
          }
        }
      }
    }

    #endregion

    #region read result.xml

    ///<summary>
    /// Read the xElement
    ///</summary>
    ///<param name="xElement">The outer XElement in result.xml</param>
    public void ReadXml(XElement xElement)
    {
      ReadXml(xElement, ResultManager.Instance);
    }

    /// <summary>
    /// Read the xElement into the resultManager passed in
    /// </summary>
    /// <param name="xElement"></param>
    /// <param name="resultManager"></param>
    public void ReadXml(XElement xElement, IResultManager resultManager)
    {
      // Only resultData elements in the result10 namespace are read. Older files without
      // namespaces must be repaired before this runs.
      XNamespace math50 = "http://schemas.selnozo.com/math50";

      //query all resultData elements -> for each element in XName
      foreach (XElement resultElement in xElement.Elements(ResultDataSerializer.GetXNameWithResultNameSpace(ResultData)))
      {
        // Each resultData is read on its own. An exception asserts and skips only that result.
        try
        {
          //Read resultID from xml, parse to int32
          int resultId;
          // A missing or non-numeric result-id skips the element silently.
          if (!int.TryParse(resultElement.Attribute(ResultIdAttr)?.Value, out resultId))
          {
            continue;
          }

          //Query result xml element -> namespace math50 -> result name -> find first xml child of result element
          XNode xmcdResultNode = null;
          // Tried in write order. For ml:result the content is its first child; for symResult and
          // Trace2dResult it is the element itself. With none of them, no content is passed on.
          XElement result = resultElement.Element(math50 + Result);
          if (result != null) {
            xmcdResultNode = result.FirstNode;
          }
          else
          {
            XElement symResult = resultElement.Element(math50 + SymbolicResult);
            if (symResult != null)
            {
              xmcdResultNode = symResult;
            }
            else
            {
              XElement trace2dResult = resultElement.Element(math50 + Trace2dResult);
              if (trace2dResult != null)
              {
                xmcdResultNode = trace2dResult;
              }
            }
          }

          //Query errors element -> null okay, returns an XElement
          XElement errorMap = resultElement.Element(ResultDataSerializer.GetXNameWithResultNameSpace(EngineErrorsElem));
          //with this error-id map, now for each engineError element, make an EngineError
          var engineErrors = ReadEngineErrors(errorMap, resultId);

          XElement warningsElement = resultElement.Element(ResultDataSerializer.GetXNameWithResultNameSpace(WarningsElem));
          var engineWarnings = ReadEngineWarnings(warningsElement, resultId);

          XAttribute calculationStatus = resultElement.Attribute(CalculationStatusAttr);
          SynchronizationStatus syncStatus = SynchronizationStatus.RenderingDone; // default or old legacy
          if (calculationStatus != null)
          {
            // Files without the attribute count as RenderingDone. An unknown name throws, and the
            // whole result is dropped by the catch below.
            syncStatus = (SynchronizationStatus)Enum.Parse(typeof (SynchronizationStatus), calculationStatus.Value);
          }

          XmlDocument doc = null;
          if (xmcdResultNode != null)
          {
            using (XmlReader reader = xmcdResultNode.CreateReader())
            {
              doc = new XmlDocument(reader.NameTable);
              doc.Load(reader);
            }
          }

          // doc is null when the result had no content.
          IResultNode engineResult = _xmcdToResultNodeTransform.Transform(doc);
          // Symbolic results are stored with a null node; their errors, warnings and status are
          // still kept.
          if (engineResult is ISymbolicResultNode)
          {
            engineResult = null;
          }

          XAttribute tag = resultElement.Attribute(ResultTagAttr);
          var result2 = new EngineResult(engineResult, engineErrors, engineWarnings, syncStatus)
          {
            SerializationTag = tag != null ? tag.Value : null
          };

          resultManager.SetEngineResult(resultId, result2);
        }
        catch (Exception ex)
        {
          DebugTools.DevAssert(false, ex.Message);
        }
      }
    }

    /// <summary>
    /// Returns null, not an empty list, when the Warnings element is missing.
    /// </summary>
    private List<EngineRedefInfo> ReadEngineWarnings(XContainer element, int resultId)
    {
      return element?.Elements(ResultDataSerializer.GetXNameWithResultNameSpace(WarningElem)).Select(
          warningElement => ReadWarning(warningElement, resultId)).ToList();
    }

    private EngineRedefInfo ReadWarning(XElement warningXElement, int resultId)
    {
      EnumHelper.TryParse(ReadXAttribute(warningXElement, OldType), out EngineDefType oldType);
      return new EngineRedefInfo
      {
        Name = ReadXAttribute(warningXElement, NodeId),
        OldLocation = ReadXAttribute(warningXElement, OldLocation),
        OldType = oldType
      };
    }

    /// <summary>
    /// Always returns a collection, empty when engineErrors is missing.
    /// </summary>
    private EngineErrorCollection ReadEngineErrors(XContainer element, int resultId)
    {
      EngineErrorCollection engineErrors = new EngineErrorCollection();
      if (element != null)
      {
        foreach (XElement engineErrorElement in element.Elements(ResultDataSerializer.GetXNameWithResultNameSpace(EngineErrorElem)))
        {
          EngineError err = ReadEngineError(engineErrorElement, resultId);
          engineErrors.Add(err);
        }
      }

      return engineErrors;
    }

    /// <summary>
    /// A missing or non-numeric error-id, error-node-handle or errorArgument throws here, which
    /// drops the whole result in ReadXml.
    /// </summary>
    private EngineError ReadEngineError(XElement element, int resultId)
    {
      //Reads information pertaining to each EngineError from xml mapping <id, error> 
      var error = new EngineError();

      int id = int.Parse(ReadXAttribute(element, ErrorId));
      error.Message = ReadElement(element, ErrorCodeElem);
      error.NodeHandle= uint.Parse(ReadXAttribute(element, NodeHandleAttr));
      error.Argument = uint.Parse(ReadElement(element, Argument));
      error.ResourceString = ReadElement(element, ResourceStringElement);
      // Resolves only to errors already read, because each error joins the map after its own
      // fields are read.
      if (element.Attribute(OriginalEngineErrorIdAttr) != null)
      {
        int tmpId = int.Parse(ReadXAttribute(element, OriginalEngineErrorIdAttr));
        error.OriginalError = FindError(tmpId);
      }

      //Set the error source
      error.ErrorSource = ResultManager.Instance.FindCalculatable(resultId);
      error.ResourceString = EngineErrorMessages.GetStringByKey(error.ErrorCode);

      // Dictionary.Add throws on an id already in the map, including ids left from an earlier call
      // on this instance.
      AddError(error, id);
      return error;
    }

    /// <summary>
    /// Returns null when the child element is missing.
    /// </summary>
    private static string ReadElement(XContainer errorElement, string name)
    {
      XElement element = errorElement.Element(ResultDataSerializer.GetXNameWithResultNameSpace(name));
      if (element != null)
      {
        return element.Value;
      }
      return null;
    }

    /// <summary>
    /// Returns null when the attribute is missing. The int and uint parses that use it then throw.
    /// </summary>
    private static string ReadXAttribute(XElement errorElement, string attributeName)
    {
      XAttribute attribute = errorElement.Attribute(attributeName);
      if (attribute != null)
      {
        return attribute.Value;
      }
      return null;
    }
    #endregion
    #endregion
  }
}
