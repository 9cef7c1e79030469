using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Valbeza.EquationEditor.Tree;
using Valbeza.PersistentDataObjects;

namespace Valbeza.PersistentData
{
    /// <summary>
    /// Finds what in converted legacy math does not work as it did in the legacy worksheet, as
    /// conversion-loss annotations for the region.
    /// </summary>
    public static class MC14MathConversionValidation
    {
        // Functions of the legacy worksheet that read or write files by themselves.
        private static readonly string[] FileReadFunctions = { "READPRN", "READFILE", "READBIN", "READBMP", "READRGB", "READWAV" };
        private static readonly string[] FileWriteFunctions = { "WRITEPRN", "APPENDPRN", "WRITEBIN", "WRITEBMP", "WRITERGB", "WRITEWAV" };

        /// <summary>
        /// The annotations for the legacy math: reading or writing files, a differential-equation
        /// solver. The s-expression is the converted math.
        /// </summary>
        public static List<MC14ConversionAnnotationType> MathValidate(XmlNode mathXml, string sexpression)
        {
            var annotations = new List<MC14ConversionAnnotationType>();
            if (mathXml == null)
            {
                return annotations;
            }
            var functions = new HashSet<string>(FunctionNames(mathXml));
            if (FileReadFunctions.Any(functions.Contains))
            {
                annotations.Add(MC14ConversionAnnotationType.FileReadFunction);
            }
            if (FileWriteFunctions.Any(functions.Contains))
            {
                annotations.Add(MC14ConversionAnnotationType.FileWriteFunction);
            }
            if (functions.Contains("odesolve") || functions.Contains("Odesolve"))
            {
                annotations.Add(MC14ConversionAnnotationType.Odesolve);
            }
            return annotations;
        }

        /// <summary>
        /// Whether any element of the document with the local name has the attribute with the value.
        /// </summary>
        public static bool ContainsAttributeWithValue(string elementLocalName, string attributeName, string value, XDocument document)
        {
            return document.Descendants()
                .Where(e => e.Name.LocalName == elementLocalName)
                .Any(e => (string)e.Attribute(attributeName) == value);
        }

        /// <summary>
        /// The names applied as functions: the identifiers heading an &lt;ml:apply&gt;.
        /// </summary>
        private static IEnumerable<string> FunctionNames(XmlNode mathXml)
        {
            var root = mathXml as XmlElement ?? (mathXml as XmlDocument)?.DocumentElement;
            if (root == null)
            {
                return Enumerable.Empty<string>();
            }
            return root.SelectNodes("descendant-or-self::*[local-name()='apply']/*[1][local-name()='id']")
                .OfType<XmlElement>()
                .Select(e => e.InnerText.Trim());
        }
    }
}
