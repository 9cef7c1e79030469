/*
 * Reads and writes a MatrixFormat as a matrix element whose attributes hold size, offset,
 * show-indices and expand-nested-arrays. Nested formats are written recursively as
 * nestedMatrixFormat children inside a nestedMatrixFormats wrapper, each tagged with its position.
 * Reading fills the MatrixFormat passed to the constructor in place rather than creating one, and
 * MatrixFormatWasRead tells the caller whether the reader was on a matrix element. A null format
 * makes both directions do nothing.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Valbeza.PersistentData;

namespace Valbeza.Controls.Core.Serialization
{
   public class MatrixFormatSerializer : IXmlSerializable
   {
      private readonly MatrixFormat matrixFormat;
      private readonly string nameSpace;

      private const string NestedMatrixFormatsElemName = "nestedMatrixFormats";
      private const string NestedMatrixFormatElemName = "nestedMatrixFormat";

      private const string SizeAttrName = "size";
      private const string OffsetAttrName = "offset";
      private const string ShowIndicesAttrName = "show-indices";
      private const string ExpandNestedArraysAttrName = "expand-nested-arrays";
      private const string PositionAttrName = "position";

      /// <summary>
      /// Stays false when the format is null or the reader is positioned on any element other than
      /// matrix.
      /// </summary>
      public bool MatrixFormatWasRead { get; private set; }

      public MatrixFormatSerializer(MatrixFormat matrixFormat, string nameSpace)
      {
         this.matrixFormat = matrixFormat;
         this.nameSpace = nameSpace;
      }

      public XmlSchema GetSchema()
      {
         return null;
      }
      
      public void ReadXml(XmlReader reader)
      {
         if (matrixFormat == null)
         {
            return;
         }

         // Only the local name is compared, so a matrix element in any namespace is accepted.
         if ("matrix" == reader.LocalName)
         {
            MatrixFormatWasRead = true;
            ReadMatrixFormatAttrs(reader, matrixFormat);
            ReadNestedMatrixFormats(reader, matrixFormat);
         }
      }

      private void ReadMatrixFormatAttrs(XmlReader reader, MatrixFormat format)
      {
         // Each attribute is optional; an absent one leaves the existing property value in place.
         if (reader.MoveToAttribute(SizeAttrName))
         {
            format.Size = (TableSize) new TableSizeConverter().ConvertFromString(reader.GetAttribute(SizeAttrName));
         }
         if (reader.MoveToAttribute(OffsetAttrName))
         {
            format.Offset = (TableCoordinate) new TableCoordinateConverter().ConvertFromString(reader.GetAttribute(OffsetAttrName));
         }
         if (reader.MoveToAttribute(ShowIndicesAttrName))
         {
            format.ShowIndices = bool.Parse(reader.GetAttribute(ShowIndicesAttrName));
         }
         if (reader.MoveToAttribute(ExpandNestedArraysAttrName))
         {
            // The file stores the inverse flag: expand-nested-arrays="false" reads back as
            // CollapseNestedMatrices true, matching the negation in WriteMatrixFormatAttrs.
            format.CollapseNestedMatrices = !bool.Parse(reader.GetAttribute(ExpandNestedArraysAttrName));
         }
      }

      private void ReadNestedMatrixFormats(XmlReader reader, MatrixFormat format)
      {
         // Attribute reads left the reader on an attribute node, so it returns to the element
         // before searching descendants.
         reader.MoveToElement();
         if (reader.ReadToDescendant(NestedMatrixFormatsElemName))
         {
            reader.ReadToDescendant(NestedMatrixFormatElemName);
            do
            {
               ReadNestedMatrixFormat(reader, format);
            } while (reader.ReadToNextSibling(NestedMatrixFormatElemName));
         
            reader.ReadEndElement();
         }
      }

      private void ReadNestedMatrixFormat(XmlReader reader, MatrixFormat format)
      {
         var nestedFormat = new MatrixFormat();
         ReadMatrixFormatAttrs(reader, nestedFormat);
         // A nested entry without a position attribute is still parsed, descendants included, but
         // is not stored.
         if (reader.MoveToAttribute(PositionAttrName))
         {
            var position = (TableCoordinate) new TableCoordinateConverter().ConvertFromString(reader.GetAttribute(PositionAttrName));
            format.NestedMatrixFormats[position] = nestedFormat;
         }
         // Recursion lets nested formats carry their own nested formats to any depth.
         ReadNestedMatrixFormats(reader, nestedFormat);
      }

      public void WriteXml(XmlWriter writer)
      {        
         if (matrixFormat == null)
         {
            return;
         }

         writer.WriteStartElement("matrix", nameSpace);
         WriteMatrixFormatAttrs(writer, matrixFormat);
         WriteNestedMatrixFormats(writer, matrixFormat);
         writer.WriteEndElement();
      }

      private void WriteMatrixFormatAttrs(XmlWriter writer, MatrixFormat format)
      {
         writer.WriteAttributeString(SizeAttrName, format.Size.ToString());
         writer.WriteAttributeString(OffsetAttrName, format.Offset.ToString());
         writer.WriteStartAttribute(ShowIndicesAttrName);
         // WriteValue writes the bool as lowercase true or false, which bool.Parse reads back.
         writer.WriteValue(format.ShowIndices);
         writer.WriteEndAttribute();
         writer.WriteStartAttribute(ExpandNestedArraysAttrName);
         writer.WriteValue(!format.CollapseNestedMatrices);
         writer.WriteEndAttribute();
      }

      private void WriteNestedMatrixFormats(XmlWriter writer, MatrixFormat format)
      {
         // No wrapper is written for a format without nested entries, and the reader only descends
         // when it finds that wrapper.
         if (format.NestedMatrixFormats.PopulatedCount == 0)
         {
            return;
         }

         writer.WriteStartElement(NestedMatrixFormatsElemName, nameSpace);

         foreach (var position in format.NestedMatrixFormats.PopulatedPositions)
         {
            WriteNestedMatrixFormat(writer, format.NestedMatrixFormats[position], position);
         }

         writer.WriteEndElement();
      }

      private void WriteNestedMatrixFormat(XmlWriter writer, MatrixFormat format, TableCoordinate position)
      {
         writer.WriteStartElement(NestedMatrixFormatElemName, nameSpace);
         WriteMatrixFormatAttrs(writer, format);
         // Position comes after the shared attributes; the reader looks attributes up by name, so
         // their order does not matter.
         writer.WriteAttributeString(PositionAttrName, position.ToString());
         WriteNestedMatrixFormats(writer, format);
         writer.WriteEndElement();
      }
   }
}
