using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using Valbeza.Xml;

namespace Valbeza.TestFramework
{
  public class ResultsXmlGenerator : IResultsXmlGenerator
  {
    private const string StartTimeAttribute = "start-time";
    // ReSharper disable once CommentTypo
    // ReSharper disable once StringLiteralTypo
    private const string CTestPath = "/ctest";

    private DateTime _startTime;

    public void GenerateTestResults(XmlDocument document, ICustomerTest customerTest)
    {
      // Add the globally available custom test XML to the results XML
      document.LastChild!.AppendChild(customerTest.ToXml(document));
    }

    public XmlDocument CreateResultsXmlDocument(string title, string? fileName, string source)
    {
      var document = new XmlDocument();

      // Header info, so the xml file is interpretable
      var declaration = document.CreateXmlDeclaration("1.0", "UTF-8", null);
      document.AppendChild(declaration);
      // Points viewers at the XSL file by a relative name, so it must sit beside the results file.
      var xslData = string.Format("type='text/xsl' href='{0}'", XmlToHtmlStyleSheet);
      var xsl = document.CreateProcessingInstruction("xml-stylesheet", xslData);
      document.AppendChild(xsl);

      // Add the main element
      var rootElement = document.CreateElement("ctest");
      document.AppendChild(rootElement);

      // Add the element attributes
      // ReSharper disable once AssignNullToNotNullAttribute
      rootElement.AddAttribute("title", title);
      rootElement.AddAttribute("alias", title);
      rootElement.AddAttribute("xml-file", fileName);
      rootElement.AddAttribute("name", Path.GetFileNameWithoutExtension(fileName));
      rootElement.AddAttribute("source", source);

      return document;
    }

    /// <summary>
    /// Sets the start time attribute of a results XML document.
    /// </summary>
    /// <param name="doc">Results XML document</param>
    /// <param name="startTime">Time that the document started.</param>
    public void SetStartTime(XmlDocument doc, DateTime startTime)
    {
      // Kept so that SetEndTime can compute the duration without reading the document back.
      _startTime = startTime;
      (doc.SelectSingleNode(CTestPath) as XmlElement)!.AddAttribute(StartTimeAttribute, _startTime.ToString("s"));
    }

    public void SetEndTime(XmlDocument doc, DateTime endTime)
    {
      var root = doc.SelectSingleNode(CTestPath) as XmlElement;
      root!.AddAttribute("end-time", endTime.ToString("s"));
      var timeSpan = endTime.Subtract(_startTime);
      // Gives mm:ss, with hh prepended only past an hour: 1 h 2 min 3 s gives "01:02:03". Days are
      // dropped.
      var duration = $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
      if (timeSpan.Hours > 0)
      {
        duration = string.Format("{0:00}:{1}", timeSpan.Hours, duration);
      }

      root.AddAttribute("duration", duration);
    }

    public XmlDocument LoadResultsXmlDocument(string fileName)
    {
      FileStream stream = null!;
      XmlDocument document = null!;
      try
      {
        // Open Results file
        stream = File.OpenRead(fileName);

        // Build XmlDocument
        document = new XmlDocument();
        document.Load(stream);
        var startTimeAttribute = document.SelectSingleNode($"{CTestPath}/@{StartTimeAttribute}");
        // A missing or unparsable start time falls back to MinValue, which makes a later duration
        // huge.
        if (startTimeAttribute == null || DateTime.TryParse(startTimeAttribute.Value, out _startTime) == false)
        {
          _startTime = DateTime.MinValue;
        }
      }
      catch (FileNotFoundException)
      {
        //Do nothing, we need something to represent the new file that is about to be written
      }
      catch(XmlException)
      {
        document = null!;
      }
      finally
      {
        stream?.Dispose();
      }
      return document;
    }

    public static string CSSFileName = "style.css";

    public const string XmlToHtmlStyleSheet = "CustomerTestResultXmlToHtml.xsl";
    public static string CSSResourceName = "Valbeza.TestFramework.Resources.style.css";
    public static string XmlToHtmlStyleSheetResourceName = "Valbeza.TestFramework.Resources.CustomerTestResultXmlToHtml.xsl";
  }
}
