/*
 * Builds a spec-table worksheet region from a list of worksheet setting defines. Each define's XML
 * is cloned, and its second child is moved into a new apply element that holds a scale element, a
 * one-by-one matrix around that child, and a placeholder. The apply element is then appended back
 * onto the define. The resulting mathType entries, in list order, become the table's math, and the
 * table is annotated for custom units.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using Valbeza.PersistentData;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    public static class SpecTableTypeDataObjectsCreator
    {
        private const string DefaultRowsAndColumn = "1";

        public const double MC14ToPrimeScaleFactor = 1.45;

        /// <summary>
        /// The point becomes the region's Location. The content is a spectable that holds one
        /// mathType per setting.
        /// </summary>
        public static worksheetRegionType CreateSpecTableFromWorksheetSettings(List<WorksheetSettingsDefinitionInfo> worksheetSettings, Point point)
        {
            IList<mathType> mathTypes = CreateMathTypeArraysFromWorksheetSettingsDefines(worksheetSettings);
            worksheetRegionTypeSpectable content = new worksheetRegionTypeSpectable { math = mathTypes.ToArray() };
            content.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.CustomUnits);
            return new worksheetRegionType { Location = point, Item = content };
        }

        /// <summary>
        /// Returns the largest EquationHeight. An empty list makes LINQ's Max throw
        /// InvalidOperationException.
        /// </summary>
        public static double GetMaxEquationHeightInWorksheetSettings(List<WorksheetSettingsDefinitionInfo> worksheetSettings)
        {
            return worksheetSettings.Max(equation => equation.EquationHeight);
        }

        private static IList<mathType> CreateMathTypeArraysFromWorksheetSettingsDefines(IEnumerable<WorksheetSettingsDefinitionInfo> defines)
        {
            List<mathType> mathTypes = new List<mathType>();
            foreach (WorksheetSettingsDefinitionInfo define in defines)
            {
                // The clone keeps the caller's define XML unchanged, because the correction below
                // moves a child node out of the node it is given.
                mathTypes.Add(CorrectXmlForWorksheetSettingDefine(define.WorksheetSettingDefineXml.Clone()));
            }
            return mathTypes;
        }

        private static mathType CorrectXmlForWorksheetSettingDefine(XmlNode node)
        {
            XmlNodeList innerNodes = node?.ChildNodes;
            // Only a define element with exactly two children is corrected. Anything else, null
            // included, is logged and wrapped as it stands. Example: children [a, b] become [a,
            // apply], with b now inside the apply's matrix.
            if (innerNodes != null && node.LocalName == "define" && innerNodes.Count == 2)
            {
                XmlNode wrappedNode = CreateEnwrappedApplyNode(innerNodes[1]);
                node.AppendChild(wrappedNode);
            }
            else
            {
                DebugTools.LogAssert(false, "Worksheet Setting Define was of incorrect format");
            }
            return new mathType { InnerXml = new[] { node } };
        }

        /// <summary>
        /// Every new element is created in realNode's owner document so it can be appended beside
        /// it. Appending realNode to the matrix detaches it from its previous parent.
        /// </summary>
        internal static XmlNode CreateEnwrappedApplyNode(XmlNode realNode)
        {
            XmlDocument maindoc = realNode.OwnerDocument;

            XmlNode applyNode = XmlWorksheetData.CreateMLElement(maindoc, "apply", "http://schemas.selnozo.com/math50");
            XmlNode scaleNode = XmlWorksheetData.CreateMLElement(maindoc, "scale", "http://schemas.selnozo.com/math50");
            XmlNode matrixNode = XmlWorksheetData.CreateMLElement(maindoc, "matrix", "http://schemas.selnozo.com/math50");
            XmlAttribute rows = maindoc.CreateAttribute("rows");
            rows.Value = DefaultRowsAndColumn;
            XmlAttribute cols = maindoc.CreateAttribute("cols");
            cols.Value = DefaultRowsAndColumn;
            matrixNode.Attributes.Append(rows);
            matrixNode.Attributes.Append(cols);
            matrixNode.AppendChild(realNode);
            XmlNode placeholderNode = XmlWorksheetData.CreateMLElement(maindoc, "placeholder", "http://schemas.selnozo.com/math50");

            applyNode.AppendChild(scaleNode);
            applyNode.AppendChild(matrixNode);
            applyNode.AppendChild(placeholderNode);
            return applyNode;
        }
    }
}
