/*
 * Writes a tree of result nodes as XML by visiting each node and emitting elements in a math
 * namespace, with unit monomials in a separate units namespace under the "ml" and "u" prefixes.
 * Callers use one of the static Transform methods, which wrap a writer and start the visit at the
 * root. Each node's Accept calls back the matching Visit, which writes the element and recurses
 * into children such as matrix cells, united values and trace data. Matrices are written column by
 * column, lazy matrices write themselves through their proxy, symbolic results are copied in as
 * ready-made XML, and vector lists are stored as JSON text inside an element. All output goes to
 * the single writer held in Writer, so elements nest in the order the visit reaches them.
 */
namespace Valbeza.Calculation.Core
{
    using System;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;
    using Valbeza.Calculation.Core.Trace2DResults;
    using Valbeza.PersistentDataObjects;

    public class ResultNodeToXmcdTransform : IResultNodeVisitor
    {
        #region Namespace URIs
        public const string MathNamespaceUri = "http://schemas.selnozo.com/math50";
        public const string UnitNamespaceUri = "http://schemas.selnozo.com/units10";
        #endregion Namespace URIs

        #region Element names
        private const string RealElementName = "real";
        private const string ImaginaryElementName = "imag";
        private const string ComplexElementName = "complex";
        private const string StringElementName = "str";
        private const string FunctionElementName = "functionValue";
        private const string MatrixElementName = "matrix";
        private const string SymbolicResultElementName = "symResult";
        private const string UnitedValueElementName = "unitedValue";
        private const string UnitMonomialElementName = "unitMonomial";
        private const string UnitReferenceElementName = "unitReference";
        private const string PlaceholderElementName = "placeholder";
        private const string MatrixViewportElementName = "display";
        #endregion

        #region Attribute names
        private const string UnitAttributeName = "unit";
        private const string PowerNumeratorAttributeName = "power-numerator";
        private const string PowerDenominatorAttributeName = "power-denominator";
        private const string RowsAttributeName = "rows";
        private const string ColsAttributeName = "cols";
        private const string DescriptionAttributeName = "description";
        private const string OffsetAttributeName = "offset";
        private const string SizeAttributeName = "size";
        private const string DataVectorsElementName = "DataVectors";
        private const string ResultValueTypeAttributeName = "ValuesType";
        private const string VectorsTypeAttributeName = "VectorsType";
        private const string CountAttributeName = "Count";
        #endregion Attribute names

        #region XML Prefix
        private const string MathPrefix = "ml";
        private const string UnitPrefix = "u";
        #endregion XML Prefix

        /// <summary>
        /// 2097152 bytes is 2 MiB; JSON at least this long is copied into the writer in blocks of
        /// this many characters instead of being read as one string.
        /// </summary>
        private const int MaximumChunkSizeInBytes = 2097152;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultNodeToXmcdTransform"/> class.
        /// </summary>
        public ResultNodeToXmcdTransform(XmlWriter writer)
        {
            // A writer is required because every Visit writes to it directly.
            if (writer == null)
            {
                throw new ArgumentNullException();
            }
            Writer = writer;
        }

        public XmlWriter Writer { get; private set; }

        /// <summary>
        /// Writes into a writer the caller owns and disposes; a null node writes nothing.
        /// </summary>
        public static void Transform(IResultNode resultNode, XmlWriter writer)
        {
            if (resultNode == null)
            {
                return;
            }
            ResultNodeToXmcdTransform transform = new ResultNodeToXmcdTransform(writer);
            resultNode.Accept(transform);
        }

        public static string Transform(IResultNode resultNode)
        {
            // A null node yields an empty string.
            if (resultNode == null)
            {
                return string.Empty;
            }
            StringBuilder output = new StringBuilder();
            // Fragment conformance lets the output be a bare element or text without a document
            // wrapper.
            XmlWriterSettings settings = new XmlWriterSettings() { CloseOutput = true, ConformanceLevel = ConformanceLevel.Fragment };
            // Disposing the writer flushes everything into the builder before the builder is read.
            using (var writer = XmlWriter.Create(output, settings))
            {
                ResultNodeToXmcdTransform transform = new ResultNodeToXmcdTransform(writer);
                resultNode.Accept(transform);
            }
            return output.ToString();
        }

        private void WritePlaceholderXml()
        {
            // An empty result is written as an empty placeholder element.
            Writer.WriteElementString(MathPrefix, PlaceholderElementName, MathNamespaceUri, string.Empty);
        }

        private void WriteRealXml(double value)
        {
            Writer.WriteStartElement(MathPrefix, RealElementName, MathNamespaceUri);
            // The round-trip "R" format with the invariant culture gives text that parses back to
            // the same double and always uses '.' as the decimal separator.
            Writer.WriteValue(value.ToString("R", NumberFormatInfo.InvariantInfo));
            Writer.WriteEndElement();
        }

        private void WriteImaginaryXml(double value)
        {
            Writer.WriteStartElement(MathPrefix, ImaginaryElementName, MathNamespaceUri);
            Writer.WriteValue(value.ToString("R", NumberFormatInfo.InvariantInfo));
            Writer.WriteEndElement();
        }

        private void WriteMatrixXml(IMatrixResultNode matrix)
        {
            Writer.WriteStartElement(MathPrefix, MatrixElementName, MathNamespaceUri);
            Writer.WriteStartAttribute(RowsAttributeName);
            Writer.WriteValue(matrix.Rows);
            Writer.WriteEndAttribute();
            Writer.WriteStartAttribute(ColsAttributeName);
            Writer.WriteValue(matrix.Columns);
            Writer.WriteEndAttribute();

            // Cells are written column by column: for 2 rows and 3 columns the order is (0,0),
            // (1,0), (0,1), (1,1), (0,2), (1,2), and a reader rebuilds the matrix from the rows
            // and cols attributes.
            for (int col = 0; col < matrix.Columns; col++)
            {
                for (int row = 0; row < matrix.Rows; row++)
                {
                    // Each cell is visited, so a cell may be any node type, including a nested
                    // matrix.
                    matrix[row, col].Accept(this);
                }
            }

            Writer.WriteEndElement();
        }

        private void WriteDisplayMatrixXml(IDisplayMatrixResultNode displayMatrix)
        {
            // When the viewport covers the whole matrix, the plain matrix form is written.
            if (displayMatrix.Viewport.Size.Equals(displayMatrix.Size))
            {
                // No need to write a viewport
                WriteMatrixXml(displayMatrix);
                return;
            }

            Writer.WriteStartElement(MathPrefix, MatrixElementName, MathNamespaceUri);
            // The rows and cols attributes still give the full matrix size, even though only the
            // viewport's cells follow.
            Writer.WriteStartAttribute(RowsAttributeName);
            Writer.WriteValue(displayMatrix.Rows);
            Writer.WriteEndAttribute();
            Writer.WriteStartAttribute(ColsAttributeName);
            Writer.WriteValue(displayMatrix.Columns);
            Writer.WriteEndAttribute();

            // Write the viewport element
            Writer.WriteStartElement(MathPrefix, MatrixViewportElementName, MathNamespaceUri);
            Writer.WriteStartAttribute(OffsetAttributeName);
            Writer.WriteValue(displayMatrix.ViewportOffset.ToString());
            Writer.WriteEndAttribute();
            Writer.WriteStartAttribute(SizeAttributeName);
            Writer.WriteValue(displayMatrix.Viewport.Size.ToString());
            Writer.WriteEndAttribute();
            Writer.WriteEndElement();


            // Only viewport cells are written, column by column as in WriteMatrixXml; a 100 by 100
            // matrix shown through a 10 by 5 viewport gives 50 cells.
            for (int col = 0; col < displayMatrix.Viewport.Columns; col++)
            {
                for (int row = 0; row < displayMatrix.Viewport.Rows; row++)
                {
                    displayMatrix.Viewport[row, col].Accept(this);
                }
            }

            Writer.WriteEndElement();
        }

        #region IResultNodeVisitor Members

        public void Visit(IEmptyResultNode empty)
        {
            WritePlaceholderXml();
        }

        public void Visit(IRealResultNode real)
        {
            WriteRealXml(real.Value);
        }

        public void Visit(IImaginaryResultNode imag)
        {
            WriteImaginaryXml(imag.Value);
        }

        public void Visit(IComplexResultNode complex)
        {
            // The real part comes before the imaginary part inside the complex element.
            Writer.WriteStartElement(MathPrefix, ComplexElementName, MathNamespaceUri);
            WriteRealXml(complex.RValue);
            WriteImaginaryXml(complex.IValue);
            Writer.WriteEndElement();
        }

        public void Visit(IStringResultNode str)
        {
            Writer.WriteStartElement(MathPrefix, StringElementName, MathNamespaceUri);
            // WriteString escapes markup characters in the value.
            Writer.WriteString(str.Value);
            Writer.WriteEndElement();
        }

        public void Visit(IFunctionResultNode function)
        {
            Writer.WriteStartElement(MathPrefix, FunctionElementName, MathNamespaceUri);
            Writer.WriteStartAttribute(DescriptionAttributeName);
            // Only the function's description is written.
            Writer.WriteString(function.Description);
            Writer.WriteEndAttribute();
            Writer.WriteEndElement();
        }

        public void Visit(IUnitedValueResultNode unitedValue)
        {
            // A lazy matrix value is written bare, without the unitedValue wrapper, so its units
            // are not written.
            if (unitedValue.Value is ILazyMatrixResultNode)
            {
                unitedValue.Value.Accept(this);
                return;
            }

            // The value comes first, followed by its unit monomial.
            Writer.WriteStartElement(MathPrefix, UnitedValueElementName, MathNamespaceUri);
            unitedValue.Value.Accept(this);
            Visit(unitedValue.Units);
            Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unitMonomial element holding a unitReference for each unit in list order; an
        /// empty list gives an empty monomial.
        /// </summary>
        private void Visit(IList<Unit> units)
        {
            Writer.WriteStartElement(UnitPrefix, UnitMonomialElementName, UnitNamespaceUri);

            foreach (Unit unit in units)
            {
                Visit(unit);
            }
            Writer.WriteEndElement();
        }

        public void Visit(IDisplayMatrixResultNode displayMatrix)
        {
            WriteDisplayMatrixXml(displayMatrix);
        }

        public void Visit(IEagerMatrixResultNode eagerMatrix)
        {
            WriteMatrixXml(eagerMatrix);
        }

        public void Visit(ILazyMatrixResultNode lazyMatrix)
        {
            // The proxy writes its own XML to the same writer.
            lazyMatrix.MatrixProxy.WriteXml(Writer);
        }

        public void Visit(ISymbolicResultNode symbolic)
        {
            Writer.WriteStartElement(MathPrefix, SymbolicResultElementName, MathNamespaceUri);

            // The symbolic XML fragment may use the ml and u prefixes without declaring them; the
            // parser context binds both in advance so the reader can resolve them.
            NameTable nt = new NameTable();
            var nsmgr = new XmlNamespaceManager(nt);
            nsmgr.AddNamespace(MathPrefix, MathNamespaceUri);
            nsmgr.AddNamespace(UnitPrefix, UnitNamespaceUri);

            var context = new XmlParserContext(nt, nsmgr, null, XmlSpace.Default);

            XmlReaderSettings settings = new XmlReaderSettings()
            {
                NameTable = nt,
                ConformanceLevel = ConformanceLevel.Fragment
            };

            using (StringReader sr = new StringReader(symbolic.Xml))
            using (XmlReader reader = XmlReader.Create(sr, settings, context))
            {
                // Copies the whole fragment into the symResult element; false means no default
                // attributes from a schema are added.
                Writer.WriteNode(reader, false);
            }

            Writer.WriteEndElement();
        }

        public void Visit(ITrace2DResultNode traceResult)
        {
            Writer.WriteStartElement(MathPrefix, "Trace2dResult", MathNamespaceUri);

            // The trace result type is converted to the persisted enum; if the conversion fails,
            // the nullable has no value and the attribute is written empty.
            Trace2DResultType? tracetype = ConvertAndGetNullableValue<Trace2DResultType>(traceResult.TraceResultType);
            Writer.WriteAttributeString("TraceType", tracetype.ToString());

            // Range axis info, result axis info and data points always appear in this order.
            WriteAxisInfoNode("RangeInfo", traceResult.RangeAxisInfo);
            WriteAxisInfoNode("ResultInfo", traceResult.ResultAxisInfo);
            WritePlotDataPoints(traceResult.DataPoints);

            Writer.WriteEndElement();
        }

        private void WriteAxisInfoNode(string xmlNodeName, ITraceAxisInfo axisInfo)
        {
            Writer.WriteStartElement(MathPrefix, xmlNodeName, MathNamespaceUri);

            Writer.WriteStartAttribute("Min");
            Writer.WriteValue(axisInfo.Min);
            Writer.WriteEndAttribute();

            Writer.WriteStartAttribute("Max");
            Writer.WriteValue(axisInfo.Max);
            Writer.WriteEndAttribute();

            // The unit monomial is written only when the axis has units.
            if (!(axisInfo.Units.IsNullOrEmpty()))
            {
                Visit(axisInfo.Units);
            }

            Writer.WriteEndElement();
        }

        private void WritePlotDataPoints(ITraceDataPoints dataDataPoints)
        {
            Writer.WriteStartElement(MathPrefix, "Data", MathNamespaceUri);
            // The Data element is always written, but its range and result children appear only
            // when there are points.
            if (!dataDataPoints.IsEmpty)
            {
                Writer.WriteStartElement(MathPrefix, "RangePoints", MathNamespaceUri);
                dataDataPoints.RangePoints.Accept(this);
                Writer.WriteEndElement();

                Writer.WriteStartElement(MathPrefix, "ResultPoints", MathNamespaceUri);
                dataDataPoints.ResultPoints.Accept(this);
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();
        }

        public void Visit(IVectorListResultNode vectorList)
        {
            Writer.WriteStartElement(MathPrefix, DataVectorsElementName, MathNamespaceUri);

            // As with trace types, a vectors type that cannot be converted gives an empty
            // attribute.
            VectorsTypeEnum? vectorsType = ConvertAndGetNullableValue<VectorsTypeEnum>(vectorList.VectorsType);
            Writer.WriteAttributeString(VectorsTypeAttributeName, vectorsType.ToString());

            Writer.WriteStartAttribute(CountAttributeName);
            Writer.WriteValue(vectorList.Count);
            Writer.WriteEndAttribute();
            Writer.WriteStartAttribute("VectorLength");
            Writer.WriteValue(vectorList.SingleVectorLength);
            Writer.WriteEndAttribute();

            // All attributes must be written before any content, so ValuesType is written after
            // the switch but before the JSON text is added.
            Action<IVectorListResultNode> serializeVectorsAndWrite = null;
            ValuesTypeEnum? jsonValuesType = default;
            switch (vectorList.CommonValuesType)
            {
                case ResultValueType.String:
                    {
                        serializeVectorsAndWrite = WriteVectorsAsJson<string>;
                        jsonValuesType = ValuesTypeEnum.String;
                        break;
                    }

                // Lists holding only NaNs are serialized as numbers, the same as numeric lists.
                case ResultValueType.NaNs:
                case ResultValueType.Numeric:
                    {
                        serializeVectorsAndWrite = WriteVectorsAsJson<double>;
                        jsonValuesType = ValuesTypeEnum.Numeric;
                        break;
                    }

                // Any other value type is reported by assertion; the serializer stays null, no
                // JSON is written and ValuesType is written empty.
                default:
                    {
                        DebugTools.FailAssertion(vectorList.CommonValuesType.ToString());
                        break;
                    }
            }

            Writer.WriteAttributeString(ResultValueTypeAttributeName, jsonValuesType.ToString());

            serializeVectorsAndWrite?.Invoke(vectorList);

            Writer.WriteEndElement();
        }

        /// <summary>
        /// Converts between enum types through EnumHelper and returns null, rather than failing,
        /// when there is no matching value.
        /// </summary>
        private static TTarget? ConvertAndGetNullableValue<TTarget>(Enum sourceEnumValue) where TTarget : struct
        {
            if (EnumHelper.TryParse(sourceEnumValue, out TTarget covertedValue, EnumHelper.SettingsWithCacheAndAssert))
            {
                return covertedValue;
            }
            return null;
        }

        /// <summary>
        /// Writes the vectors as a JSON string type of value.
        /// </summary>
        private void WriteVectorsAsJson<T>(IVectorListResultNode vectorsList)
        {
            var currentXmlWriter = Writer;
            using (MindTouch.IO.ChunkedMemoryStream tempMemoryStream = new MindTouch.IO.ChunkedMemoryStream())
            {
                StreamWriter tempStreamWriter = new StreamWriter(tempMemoryStream);
                // The JSON is first written to a chunked in-memory stream, so its length is known
                // before choosing how to copy it into the XML.
                VectorsListJSonSerializer<T>.Write(tempMemoryStream, vectorsList.Vectors, vectorsList.SingleVectorLength);
                tempStreamWriter.Flush();


                // saving the memory stream to the xmdc
                StreamReader tempStreamReader = new StreamReader(tempMemoryStream);
                // The stream is rewound so that the reader starts at the first byte.
                tempMemoryStream.Position = 0;

                // The threshold is checked against the stream's byte length, while the block size
                // below counts characters.
                if (tempMemoryStream.Length < MaximumChunkSizeInBytes)
                {
                    // there is no need to split that
                    currentXmlWriter.WriteValue(tempStreamReader.ReadToEnd());
                }
                else
                {
                    char[] buffer = new char[MaximumChunkSizeInBytes];
                    // Loops until the reader has no characters left, whether buffered or still in
                    // the stream. The final short block is written by count.
                    while (!tempStreamReader.EndOfStream)
                    {
                        int chunkSize = tempStreamReader.ReadBlock(buffer, 0, MaximumChunkSizeInBytes);
                        currentXmlWriter.WriteChars(buffer, 0, chunkSize);
                    }
                }

                // Closing the reader and the writer also closes the memory stream, before the
                // using block disposes it.
                tempStreamWriter.Close();
                tempStreamReader.Close();
            }
        }

        private void Visit(Unit unit)
        {
            Writer.WriteStartElement(UnitPrefix, UnitReferenceElementName, UnitNamespaceUri);

            // The unit is identified by its canonical name, not its display symbol.
            Writer.WriteAttributeString(UnitAttributeName, unit.CanonicalName);

            // A rational power is stored as a numerator and a denominator; a square root of
            // seconds, for example, is numerator 1 and denominator 2.
            Writer.WriteStartAttribute(PowerNumeratorAttributeName);
            Writer.WriteValue(unit.PowerNumerator);
            Writer.WriteEndAttribute();

            Writer.WriteStartAttribute(PowerDenominatorAttributeName);
            Writer.WriteValue(unit.PowerDenominator);
            Writer.WriteEndAttribute();

            Writer.WriteEndElement();
        }

        #endregion IResultNodeVisitor Members
    }
}
