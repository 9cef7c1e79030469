/*
 * Walks worksheet XML elements up to and including the first one that uses a solver function, and
 * offers static checks for such functions. Solver calls are found by XPath searches for descendant
 * elements in the ml prefix, which the shared worksheet namespace managers resolve.
 */
using Valbeza.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Valbeza.Controls.Core.MC14Conversion
{
    /// <summary>
    /// Wraps an enumerator that the caller supplies. Every enumeration advances that same
    /// enumerator without resetting it, so a second enumeration continues where the first stopped.
    /// </summary>
    public class SolveBlockXmlElements : IEnumerable
    {
        private readonly IEnumerator _enumerator;

        private static string MlDescendant(string localName)
        {
            return string.Format(".//{0}:{1}", "ml", localName);
        }

        public SolveBlockXmlElements(IEnumerator enumerator)
        {
            _enumerator = enumerator;
        }

        public IEnumerator GetEnumerator()
        {
            // Stops after yielding the first element that contains a solver function, when the
            // source runs out, or at the first item that is not an XmlElement; that item is
            // consumed but not yielded.
            bool stop = false;
            do
            {
                var moveNextReslut = _enumerator.MoveNext();
                if (!moveNextReslut)
                { 
                    stop = true;
                    continue;
                }

                var current = _enumerator.Current;
                var currentElement = current as XmlElement;
                if (currentElement == null)
                {
                    stop = true;
                    continue;
                }

                stop = ContainsSolverFunction(currentElement);
                yield return currentElement;
            }
            while (!stop);
        }

        /// <summary>
        /// Each entry is a relative descendant XPath such as .//ml:Find.
        /// </summary>
        private static readonly string[] SolverFunctions =
        {
            MlDescendant("Find"),
            MlDescendant("Maximize"),
            MlDescendant("Minerr"),
            MlDescendant("Minimize"),
            MlDescendant("Odesolve"),
            MlDescendant("Pdesolve")
        };

        private static bool ContainNode(XmlNode xmlElement, string xPath)
        {
            return xmlElement.SelectSingleNode(xPath, XmlWorksheetData.Mathcad14NameSpaceManager) != null;
        }

        private static bool ContainNodes(XmlNode xmlElement, IEnumerable<string> xPaths)
        {
            return xPaths.Any((xpath) => ContainNode(xmlElement, xpath));
        }

        public static bool ContainsSolverFunction(XmlNode xmlNode)
        {
            return ContainNodes(xmlNode, SolverFunctions);
        }

        /// <summary>
        /// Same check with Find excluded, so only the other five solver functions count.
        /// </summary>
        public static bool ContainsSolverFunctionWithFilter(XmlNode xmlNode)
        {
            var filterFunctions = new[]
            {
                MlDescendant("Find")
            };

            return ContainNodes(xmlNode, SolverFunctions.Except(filterFunctions));
        }

        public static bool ContainsMCDXMinMaxSolverFunction(XmlNode xmlNode)
        {
            // Looks for an ml:id element whose text is Maximize or Minimize, using the Mcdx
            // namespace manager instead of matching element names.
            return xmlNode.SelectSingleNode(@".//ml:id[. = ""Maximize"" or . = ""Minimize""]", XmlWorksheetData.McdxNameSpaceManager) != null;
        }
    }
}
