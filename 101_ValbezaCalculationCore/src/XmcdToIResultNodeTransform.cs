/*
 * Turns result XML back into result nodes. Transform(string) loads a document,
 * Transform(XmlDocument) takes its root, and Transform(XmlElement) dispatches on the element's
 * local name, calling itself again for each matrix cell and for the value inside a united value.
 * Simple values take one factory call each, while the Read helpers build matrices, united values,
 * traces and vector lists from child elements and attributes. A missing child, attribute or enum
 * name shows up as an exception from the lookup or parse, not as a null.
 */
namespace Valbeza.Calculation.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Valbeza.Calculation.Core.Trace2DResults;
    using Valbeza.PersistentDataObjects;

    /// <summary>
    /// Reads result XML, as <see cref="ResultNodeToXmcdTransform"/> writes it, back into result
    /// nodes made by the given factory. An element it does not know throws FormatException.
    /// </summary>
    public class XmcdToIResultNodeTransform : IStringToIResultNodeTransform
    {
        private readonly IResultNodeFactory _factory;

        public XmcdToIResultNodeTransform(IResultNodeFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Null or empty text gives null.
        /// </summary>
        public IResultNode Transform(string xml)
        {
            // Only null and empty text are caught here; whitespace-only text still reaches
            // LoadXml, which throws XmlException because there is no root element.
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return Transform(doc);
        }

        public IResultNode Transform(XmlDocument doc)
        {
            return doc?.DocumentElement == null ? null : Transform(doc.DocumentElement);
        }

        public IResultNode Transform(XmlElement element)
        {
            // LocalName ignores any namespace prefix, so prefixed and unprefixed tags match alike;
            // the error text reports the qualified Name instead.
            switch (element.LocalName)
            {
                case "placeholder":
                    return _factory.CreateEmptyResultNode();
                case "real":
                    return _factory.CreateRealResultNode(ParseDouble(element.InnerText));
                case "imag":
                    return _factory.CreateImaginaryResultNode(ParseDouble(element.InnerText));
                case "complex":
                    // Both a real and an imag child are required; Child throws
                    // InvalidOperationException if either is absent.
                    return _factory.CreateComplexResultNode(ParseDouble(Child(element, "real").InnerText),
                        ParseDouble(Child(element, "imag").InnerText));
                case "str":
                    return _factory.CreateStringResultNode(element.InnerText);
                case "functionValue":
                    return _factory.CreateFunctionResultNode(element.GetAttribute("description"));
                case "symResult":
                    // InnerXml keeps the child markup, so the content of symResult is passed on
                    // intact rather than flattened to text.
                    return _factory.CreateSymbolicResultNode(element.InnerXml);
                case "matrix":
                    return ReadMatrix(element);
                case "unitedValue":
                    return ReadUnitedValue(element);
                case "Trace2dResult":
                    return ReadTrace(element);
                case "DataVectors":
                    return ReadVectors(element);
                default:
                    throw new FormatException(string.Format("Unknown result element '{0}'", element.Name));
            }
        }

        private IResultNode ReadMatrix(XmlElement element)
        {
            // A missing rows or cols attribute reads as an empty string, which int.Parse rejects
            // with FormatException.
            int rows = ParseInt(element.GetAttribute("rows"));
            int cols = ParseInt(element.GetAttribute("cols"));
            var items = Elements(element).ToList();
            // A display child marks a matrix shown through a viewport; it is removed from the list
            // so the cell indexing below sees cells only.
            var display = items.FirstOrDefault(e => e.LocalName == "display");
            IEagerMatrixResultNode target;
            IResultNode result;
            if (display != null)
            {
                items.Remove(display);
                var size = (TableSize)new TableSizeConverter().ConvertFromInvariantString(display.GetAttribute("size"));
                var offset = (TableCoordinate)new TableCoordinateConverter().ConvertFromInvariantString(display.GetAttribute("offset"));
                var displayMatrix = _factory.CreateDisplayMatrixResultNode(rows, cols, offset, size);
                target = displayMatrix.Viewport;
                result = displayMatrix;
            }
            else
            {
                target = _factory.CreateEagerMatrixResultNode(rows, cols);
                result = target;
            }

            // The cells come column by column.
            int index = 0;
            // The loop bounds come from the target, so for a display matrix they are the
            // viewport's own Rows and Columns. With 2 rows and 3 columns, items[0] goes to (0,0),
            // items[1] to (1,0) and items[2] to (0,1). Too few cell elements throw
            // ArgumentOutOfRangeException, and any extra ones are ignored.
            for (int col = 0; col < target.Columns; col++)
            {
                for (int row = 0; row < target.Rows; row++)
                {
                    target.SetElementAt(row, col, Transform(items[index++]));
                }
            }
            return result;
        }

        private IResultNode ReadUnitedValue(XmlElement element)
        {
            var unitedValue = _factory.CreateUnitedValueResultNode();
            var children = Elements(element).ToList();
            // Position matters: the first child element is the value and the second is the unit
            // monomial. Fewer than two throws ArgumentOutOfRangeException.
            unitedValue.Value = Transform(children[0]);
            foreach (var unit in ReadUnits(children[1]))
            {
                unitedValue.AddUnit(unit.CanonicalName, unit.PowerNumerator, unit.PowerDenominator);
            }
            return unitedValue;
        }

        private static IEnumerable<Unit> ReadUnits(XmlElement unitMonomial)
        {
            // The unit attribute fills both CanonicalName and Symbol. The sequence is lazy, so the
            // attributes are parsed only when it is enumerated.
            return Elements(unitMonomial).Select(reference => new Unit
            {
                CanonicalName = reference.GetAttribute("unit"),
                Symbol = reference.GetAttribute("unit"),
                PowerNumerator = ParseInt(reference.GetAttribute("power-numerator")),
                PowerDenominator = ParseInt(reference.GetAttribute("power-denominator"))
            });
        }

        private IResultNode ReadTrace(XmlElement element)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown or
            // empty TraceType.
            var type = (Trace2DResultType)Enum.Parse(typeof(Trace2DResultType), element.GetAttribute("TraceType"));
            var data = Child(element, "Data");
            // A Data element with any child elements must hold both RangePoints and ResultPoints,
            // each read from its first child element. An empty Data element gives empty trace
            // points.
            var points = Elements(data).Any()
                ? new TraceDataPoints((IVectorListResultNode)ReadVectors(Elements(Child(data, "RangePoints")).First()),
                    (IVectorListResultNode)ReadVectors(Elements(Child(data, "ResultPoints")).First()))
                : new TraceDataPoints();
            return new Trace2DResultNode(ReadAxis(Child(element, "RangeInfo")), ReadAxis(Child(element, "ResultInfo")), points, type);
        }

        private static TraceAxisInfo ReadAxis(XmlElement element)
        {
            var unitMonomial = Elements(element).FirstOrDefault();
            // Min and Max are written as XML doubles (NaN, INF).
            return new TraceAxisInfo(XmlConvert.ToDouble(element.GetAttribute("Min")), XmlConvert.ToDouble(element.GetAttribute("Max")),
                unitMonomial == null ? Enumerable.Empty<Unit>() : ReadUnits(unitMonomial));
        }

        private static IResultNode ReadVectors(XmlElement element)
        {
            var vectorsType = (VectorsType)Enum.Parse(typeof(VectorsType), element.GetAttribute("VectorsType"));
            int vectorLength = ParseInt(element.GetAttribute("VectorLength"));
            // ValuesType is compared with the enum member names as plain strings, so its spelling
            // and case must match exactly.
            var valuesType = element.GetAttribute("ValuesType");
            IList<IListResultNode> vectors;
            using (var json = new MemoryStream(Encoding.UTF8.GetBytes(element.InnerText)))
            {
                if (valuesType == ValuesTypeEnum.String.ToString())
                {
                    vectors = VectorsListJSonSerializer<string>.Read(json, vectorLength);
                }
                else if (valuesType == ValuesTypeEnum.Numeric.ToString())
                {
                    vectors = VectorsListJSonSerializer<double>.Read(json, vectorLength);
                }
                else
                {
                    // Any other ValuesType, including a missing one, gives no vectors but keeps
                    // the stated length and vectors type.
                    vectors = new List<IListResultNode>();
                }
            }
            return new VectorListResultNode(vectors, vectorLength, vectorsType);
        }

        private static IEnumerable<XmlElement> Elements(XmlElement element)
        {
            // Only element nodes count, so whitespace, text and comments between children never
            // shift the positional indexing in ReadMatrix and ReadUnitedValue.
            return element.ChildNodes.OfType<XmlElement>();
        }

        private static XmlElement Child(XmlElement element, string localName)
        {
            // First throws InvalidOperationException when no child has the name.
            return Elements(element).First(e => e.LocalName == localName);
        }

        private static double ParseDouble(string text)
        {
            // With the invariant culture the decimal point is always '.', whatever the machine's
            // locale. Float allows an exponent and surrounding whitespace but no thousands
            // separators.
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static int ParseInt(string text)
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
