/*
 * Converts a NumberFormat to and from XML elements and to and from a resultFormatType data object,
 * writing every change straight into the wrapped format. Private string-typed properties translate
 * single NumberFormat fields to and from attribute text, and the XML readers, the XML writers and
 * the data-object methods all go through them. ReadXml dispatches on the element name the reader
 * is positioned on, and WriteXml dispatches on the current NumberStyle, so each style has a
 * matching reader and writer. NumberFormatWasRead reports whether the last ReadXml or
 * SetDataObject recognised its input. With a null format, the reading, writing and data-object
 * methods do nothing, and GetDataObject returns an empty result.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Valbeza.PersistentDataObjects;
using Valbeza.Calculation.Core;
using System.Xml.Schema;

namespace Valbeza.Controls.Core.Serialization
{
	public class NumberFormatSerializer : IXmlSerializable
	{
		/// <summary>
		/// Set to true before dispatching and back to false when the element name or data-object
		/// type is not recognised; it keeps its previous value when the wrapped format is null.
		/// </summary>
		public bool NumberFormatWasRead { get; private set; }

		/// <summary>
		/// The format is changed in place by every setter below, so callers see read results
		/// through their own reference.
		/// </summary>
		private readonly NumberFormat _numberFormat;
		/// <summary>
		/// Namespace given to every element written by WriteXml.
		/// </summary>
		private readonly string _nameSpace;

		public NumberFormatSerializer(NumberFormat numberFormat, string nameSpace)
		{
			_numberFormat = numberFormat;
			_nameSpace = nameSpace;
		}

		#region Non-gneric properties

		/// <summary>
		/// The getter unwraps the nullable NumberStyle with .Value, so it requires the format to
		/// have a style set.
		/// </summary>
		private NumberFormat.NumberStyles NumberStyle
		{
			get { return _numberFormat.NumberStyle.Value; }
			set { _numberFormat.NumberStyle = value; }
		}

		private string ShowTrailingZeros
		{
			// Written lowercased ("true"/"false"); bool.Parse accepts either case but throws on
			// null, so a show-trailing-zeros attribute is needed whenever it is read.
			get { return _numberFormat.ShowTrailingDecimalZeros.ToString().ToLower(); }
			set { _numberFormat.ShowTrailingDecimalZeros = bool.Parse(value); }
		}

		/// <summary>
		/// Attribute text standing for DecimalPlaces = -1.
		/// </summary>
		public const string roundTripDecimalPlaces = "round-trip-decimal-places";
		private string Precision
		{
			// Null DecimalPlaces is written as "3", -1 as the round-trip text, and anything else
			// as its number, e.g. 6 gives "6".
			get
			{
				var dp = _numberFormat.DecimalPlaces;
				if (dp != null && dp.Value == -1)
					return roundTripDecimalPlaces;
				if (dp == null)
					return 3.ToString();

				return _numberFormat.DecimalPlaces.ToString();
			}
			set
			{
				// A null value, such as a missing precision attribute, leaves DecimalPlaces
				// unchanged.
				if (value == null)
					return;
				if (value == roundTripDecimalPlaces) {
					_numberFormat.DecimalPlaces = -1;
					return;
				}

				// An ArgumentException raised while parsing or assigning falls back to -1, the
				// round-trip setting.
				try {
					_numberFormat.DecimalPlaces = int.Parse(value);
				}
				catch (ArgumentException) {
					_numberFormat.DecimalPlaces = -1;
				}
			}
		}

		private string ZeroThreshold
		{
			get { return _numberFormat.ZeroThreshold.ToString(); }
			// int.Parse throws on null, which is why ReadZeroThreshold supplies a default before
			// calling this.
			set { _numberFormat.ZeroThreshold = int.Parse(value); }
		}

		private string ExponentialThreshold
		{
			get { return _numberFormat.ExponentialThreshold.ToString(); }
			// No default is supplied for this one, so a general element is read with an
			// exponential-threshold attribute present; SetDataObject keeps the current value
			// instead when its field is null.
			set { _numberFormat.ExponentialThreshold = int.Parse(value); }
		}

		private string ComplexThreshold
		{
			get { return _numberFormat.ComplexThreshold.ToString(); }
			// Like ZeroThreshold, a null value would throw, so ReadComplexThreshold supplies a
			// default.
			set { _numberFormat.ComplexThreshold = int.Parse(value); }
		}

		private string UseENotation
		{
			get { return ExponentStyleIsENotation.ToString().ToLower(); }

			// Only the exact text "true" selects E notation; null, "True" or any other text
			// selects Exponent style.
			set { ExponentStyleIsENotation = value == "true"; }
		}

		private bool ExponentStyleIsENotation
		{
			get { return _numberFormat.ExponentStyle == NumberFormat.ExponentStyles.ENotation; }

			// False always maps to Exponent style, so reading this back gives true only for
			// ENotation.
			set { _numberFormat.ExponentStyle = value ? NumberFormat.ExponentStyles.ENotation : NumberFormat.ExponentStyles.Exponent; }
		}

		private string ImaginaryValue
		{
			get
			{
				// Any ComplexStyle not listed falls through and is written as "i".
				switch (_numberFormat.ComplexStyle) {
					case NumberFormat.ComplexStyles.CartesianI: return "i";
					case NumberFormat.ComplexStyles.CartesianJ: return "j";
					case NumberFormat.ComplexStyles.PolarRadians: return "polarRadians";
					case NumberFormat.ComplexStyles.PolarPiRadians: return "polarPiRadians";
					case NumberFormat.ComplexStyles.PolarDegrees: return "polarDegrees";
				}

				return "i";
			}
			set
			{
				// Null or unrecognised text, including a missing imaginary-value attribute, resets
				// the style to CartesianI rather than leaving it unchanged.
				switch (value) {
					case "i": _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.CartesianI; break;
					case "j": _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.CartesianJ; break;
					case "polarRadians": _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.PolarRadians; break;
					case "polarPiRadians": _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.PolarPiRadians; break;
					case "polarDegrees": _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.PolarDegrees; break;
					default: _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.CartesianI; break;
				}
			}
		}

		private string RadixStyle
		{
			get
			{
				// Both a null style and an unmatched style return null after a non-throwing
				// assertion.
				if (null == _numberFormat.RadixStyle) {
					DebugTools.FailAssertionDoNotThrow("NumberForamt.RadixStyle is not recognized");
					return null;
				}

				switch ((NumberFormat.RadixStyles)_numberFormat.RadixStyle) {
				case NumberFormat.RadixStyles.Decimal:
					return "dec";
				case NumberFormat.RadixStyles.Binary:
					return "bin";
				case NumberFormat.RadixStyles.Octal:
					return "oct";
				case NumberFormat.RadixStyles.Hexadecimal:
					return "hex";
				}
				DebugTools.FailAssertionDoNotThrow("NumberForamt.RadixStyle is not recognized");
				return null;
			}
			set
			{
				// Unlike ImaginaryValue, unrecognised or null text leaves RadixStyle unchanged and
				// only raises a non-throwing assertion.
				switch (value) {
				case "dec":
					_numberFormat.RadixStyle = NumberFormat.RadixStyles.Decimal;
					break;
				case "bin":
					_numberFormat.RadixStyle = NumberFormat.RadixStyles.Binary;
					break;
				case "oct":
					_numberFormat.RadixStyle = NumberFormat.RadixStyles.Octal;
					break;
				case "hex":
					_numberFormat.RadixStyle = NumberFormat.RadixStyles.Hexadecimal;
					break;
				default:
					DebugTools.FailAssertionDoNotThrow("NumberForamt.RadixStyle is not recognized");
					break;
				}
			}
		}

		#endregion

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			// No schema is provided for this type.
			return null;
		}

		/// <summary>
		/// Expects the reader on the format element; only its attributes are read, never child
		/// content.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			if (_numberFormat == null) return;
			NumberFormatWasRead = true;

			switch (reader.LocalName) {
				case "engineering":
					ReadEngineeringXml(reader);
					break;
				case "scientific":
					ReadScientificXml(reader);
					break;
				// Decimal sets its style here, whereas the other branches set it inside their
				// helper methods.
				case "decimal":
					NumberStyle = NumberFormat.NumberStyles.Decimal;
					ReadDecimalXml(reader);
					break;
				case "fraction":
					ReadFractionalXml(reader);
					break;
				case "percent":
					ReadPercentXml(reader);
					break;
				case "general":
					ReadGeneralXml(reader);
					break;
				default:
					// Returns before reader.Read(), so an unrecognised element leaves the reader
					// where it was.
					NumberFormatWasRead = false;
					return;
			}

			// Moves the reader one node on from the element whose attributes were read.
			reader.Read();
		}

		private void ReadGeneralXml(XmlReader reader)
		{
			// Reads the same seven attributes that WriteGeneral writes.
			ReadPrecision(reader);
			ReadShowTrailingZeros(reader);
			ReadRadix(reader);
			ReadZeroThreshold(reader);
			ImaginaryValue = reader.GetAttribute("imaginary-value");
			ReadExponentialThreshold(reader);
			ReadComplexThreshold(reader);
		}

		private void ReadScientificXml(XmlReader reader)
		{
			// Scientific and engineering differ only in the style set before the shared exponent
			// reader.
			NumberStyle = NumberFormat.NumberStyles.Scientific;
			ReadExpXml(reader);
		}

		private void ReadEngineeringXml(XmlReader reader)
		{
			NumberStyle = NumberFormat.NumberStyles.Engineering;
			ReadExpXml(reader);
		}

		private void ReadPercentXml(XmlReader reader)
		{
			NumberStyle = NumberFormat.NumberStyles.Percent;
			ReadPrecision(reader);
			ReadShowTrailingZeros(reader);
			reader.GetAttribute("radix");
			ImaginaryValue = reader.GetAttribute("imaginary-value");
			ReadZeroThreshold(reader);
			ReadComplexThreshold(reader);
		}

		private void ReadShowTrailingZeros(XmlReader reader)
		{
			ShowTrailingZeros = reader.GetAttribute("show-trailing-zeros");
		}

		private void ReadPrecision(XmlReader reader)
		{
			Precision = reader.GetAttribute("precision");
		}

		private void ReadZeroThreshold(XmlReader reader)
		{
			// A missing zero-threshold attribute defaults to 15.
			var val = reader.GetAttribute("zero-threshold") ?? (15).ToString();
			ZeroThreshold = val;
		}

		private void ReadExponentialThreshold(XmlReader reader)
		{
			ExponentialThreshold = reader.GetAttribute("exponential-threshold");
		}

		private void ReadComplexThreshold(XmlReader reader)
		{
			// A missing complex-threshold attribute defaults to 10.
			var val = reader.GetAttribute("complex-threshold") ?? (10).ToString();
			ComplexThreshold = val;
		}

		private void ReadFractionalXml(XmlReader reader)
		{
			ReadPrecision(reader);
			ReadShowTrailingZeros(reader);
			// The radix attribute picks the style itself here; a missing or unknown radix leaves
			// NumberStyle unchanged.
			switch (reader.GetAttribute("radix")) {
				case "bin":
					NumberStyle = NumberFormat.NumberStyles.Binary;
					break;
				case "oct":
					NumberStyle = NumberFormat.NumberStyles.Octal;
					break;
				case "dec":
					NumberStyle = NumberFormat.NumberStyles.Decimal;
					break;
				case "hex":
					NumberStyle = NumberFormat.NumberStyles.Hexadecimal;
					break;
			}
			ImaginaryValue = reader.GetAttribute("imaginary-value");
			ReadZeroThreshold(reader);
			ReadComplexThreshold(reader);
		}

		private void ReadDecimalXml(XmlReader reader)
		{
			ReadPrecision(reader);
			ReadShowTrailingZeros(reader);
			ReadRadix(reader);
			ImaginaryValue = reader.GetAttribute("imaginary-value");
			ReadZeroThreshold(reader);
			ReadComplexThreshold(reader);
		}

		private void ReadExpXml(XmlReader reader)
		{
			UseENotation = reader.GetAttribute("use-e-notation");
			// Precision is read only when the attribute exists; MoveToAttribute also leaves the
			// reader positioned on that attribute, and GetAttribute still finds the element's
			// other attributes by name.
			if (reader.MoveToAttribute("precision"))
				ReadPrecision(reader);
			ReadShowTrailingZeros(reader);
			reader.GetAttribute("radix");
			ImaginaryValue = reader.GetAttribute("imaginary-value");
			ReadZeroThreshold(reader);
			ReadComplexThreshold(reader);
		}

		private void ReadRadix(XmlReader reader)
		{
			RadixStyle = reader.GetAttribute("radix");
		}

		public void WriteXml(XmlWriter writer)
		{
			if (_numberFormat == null) return;
			// Exactly one element is written per call, chosen by style; Binary, Octal, Hexadecimal
			// and any unlisted style write nothing.
			switch (NumberStyle) {
				case NumberFormat.NumberStyles.General:
					WriteGeneral(writer);
					break;
				case NumberFormat.NumberStyles.Binary:
				case NumberFormat.NumberStyles.Octal:
				case NumberFormat.NumberStyles.Hexadecimal:
					break;
				case NumberFormat.NumberStyles.Engineering:
					WriteEngineering(writer);
					break;
				case NumberFormat.NumberStyles.Scientific:
					WriteScientific(writer);
					break;
				case NumberFormat.NumberStyles.Decimal:
					WriteDecimal(writer);
					break;
				case NumberFormat.NumberStyles.Percent:
					WritePercent(writer);
					break;
			}
		}

		private void WriteGeneral(XmlWriter writer)
		{
			writer.WriteStartElement("general", _nameSpace);
			writer.WriteAttributeString("precision", Precision);
			writer.WriteAttributeString("show-trailing-zeros", ShowTrailingZeros);
			writer.WriteAttributeString("radix", RadixStyle);
			writer.WriteAttributeString("zero-threshold", ZeroThreshold);
			writer.WriteAttributeString("imaginary-value", ImaginaryValue);
			writer.WriteAttributeString("exponential-threshold", ExponentialThreshold);
			writer.WriteAttributeString("complex-threshold", ComplexThreshold);
			writer.WriteEndElement();
		}

		private void WritePercent(XmlWriter writer)
		{
			// Percent, scientific and engineering always write radix "dec", and like decimal they
			// omit both thresholds, so reading them back sets zero-threshold to 15 and
			// complex-threshold to 10.
			writer.WriteStartElement("percent", _nameSpace);
			writer.WriteAttributeString("precision", Precision);
			writer.WriteAttributeString("show-trailing-zeros", ShowTrailingZeros);
			writer.WriteAttributeString("radix", "dec");
			writer.WriteAttributeString("imaginary-value", ImaginaryValue);
			writer.WriteEndElement();
		}

		private void WriteDecimal(XmlWriter writer)
		{
			writer.WriteStartElement("decimal", _nameSpace);
			writer.WriteAttributeString("precision", Precision);
			writer.WriteAttributeString("show-trailing-zeros", ShowTrailingZeros);
			// Decimal writes the format's own radix, which RadixStyle returns as null for a null
			// or unrecognised style.
			writer.WriteAttributeString("radix", RadixStyle);
			writer.WriteAttributeString("imaginary-value", ImaginaryValue);
			writer.WriteEndElement();
		}

		private void WriteScientific(XmlWriter writer)
		{
			writer.WriteStartElement("scientific", _nameSpace);
			writer.WriteAttributeString("use-e-notation", UseENotation);
			writer.WriteAttributeString("precision", Precision);
			writer.WriteAttributeString("show-trailing-zeros", ShowTrailingZeros);
			writer.WriteAttributeString("radix", "dec");
			writer.WriteAttributeString("imaginary-value", ImaginaryValue);
			writer.WriteEndElement();
		}

		private void WriteEngineering(XmlWriter writer)
		{
			writer.WriteStartElement("engineering", _nameSpace);
			writer.WriteAttributeString("use-e-notation", UseENotation);
			writer.WriteAttributeString("precision", Precision);
			writer.WriteAttributeString("show-trailing-zeros", ShowTrailingZeros);
			writer.WriteAttributeString("radix", "dec");
			writer.WriteAttributeString("imaginary-value", ImaginaryValue);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Builds one item type per style, filled from the same properties the XML path uses;
		/// styles without a case give a null Item.
		/// </summary>
		public resultFormatType GetDataObject(IResultManager resultManager)
		{
			var resultFormat = new resultFormatType();
			if (_numberFormat == null)
				return resultFormat;

			switch (NumberStyle) {
				case NumberFormat.NumberStyles.Engineering:
					// Exponent and percent items always get a decimal radix; the cast to radixType
					// relies on the two enums sharing numeric values.
					resultFormat.Item = new resultFormatEngineeringType {
											useenotation = ExponentStyleIsENotation,
											precision = Precision,
											showtrailingzeros = _numberFormat.ShowTrailingDecimalZeros,
											radix = (radixType)NumberFormat.RadixStyles.Decimal,
											imaginaryvalue = ResultFormatImaginaryValue
										};
					break;
				case NumberFormat.NumberStyles.Scientific:
					resultFormat.Item = new resultFormatScientificType {
											useenotation = ExponentStyleIsENotation,
											precision = Precision,
											showtrailingzeros = _numberFormat.ShowTrailingDecimalZeros,
											radix = (radixType)NumberFormat.RadixStyles.Decimal,
											imaginaryvalue = ResultFormatImaginaryValue
										};
					break;
				case NumberFormat.NumberStyles.Decimal:
					// Decimal and general items take the format's radix, falling back to Decimal
					// when it is null.
					resultFormat.Item = new resultFormatDecimalType {
											precision = Precision,
											showtrailingzeros = _numberFormat.ShowTrailingDecimalZeros,
											radix = (radixType)(_numberFormat.RadixStyle ?? NumberFormat.RadixStyles.Decimal),
											imaginaryvalue = ResultFormatImaginaryValue
										};
					break;
				case NumberFormat.NumberStyles.Percent:
					resultFormat.Item = new resultFormatPercentType {
											precision = Precision,
											showtrailingzeros = _numberFormat.ShowTrailingDecimalZeros,
											radix = (radixType)NumberFormat.RadixStyles.Decimal,
											imaginaryvalue = ResultFormatImaginaryValue
										};
					break;
				case NumberFormat.NumberStyles.General:
					resultFormat.Item = new resultFormatTypeGeneral {
											precision = Precision,
											showtrailingzeros = _numberFormat.ShowTrailingDecimalZeros,
											radix = (radixType)(_numberFormat.RadixStyle ?? NumberFormat.RadixStyles.Decimal),
											zerothreshold = ZeroThreshold,
											imaginaryvalue = ResultFormatImaginaryValue,
											exponentialthreshold = ExponentialThreshold
										};
					break;
				default:
					resultFormat.Item = null;
					break;
			}

			return resultFormat;
		}

		/// <summary>
		/// Enum counterpart of ImaginaryValue: unlisted styles map to i, and unlisted values set
		/// CartesianI.
		/// </summary>
		private resultFormatGeneralTypeImaginaryvalue ResultFormatImaginaryValue
		{
			get
			{
				switch (_numberFormat.ComplexStyle) {
					case NumberFormat.ComplexStyles.CartesianI: return resultFormatGeneralTypeImaginaryvalue.i;
					case NumberFormat.ComplexStyles.CartesianJ: return resultFormatGeneralTypeImaginaryvalue.j;
					case NumberFormat.ComplexStyles.PolarRadians: return resultFormatGeneralTypeImaginaryvalue.polarRadians;
					case NumberFormat.ComplexStyles.PolarPiRadians: return resultFormatGeneralTypeImaginaryvalue.polarPiRadians;
					case NumberFormat.ComplexStyles.PolarDegrees: return resultFormatGeneralTypeImaginaryvalue.polarDegrees;
				}

				return resultFormatGeneralTypeImaginaryvalue.i;
			}
			set
			{
				switch (value) {
					case resultFormatGeneralTypeImaginaryvalue.i: _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.CartesianI; break;
					case resultFormatGeneralTypeImaginaryvalue.j: _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.CartesianJ; break;
					case resultFormatGeneralTypeImaginaryvalue.polarRadians: _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.PolarRadians; break;
					case resultFormatGeneralTypeImaginaryvalue.polarPiRadians: _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.PolarPiRadians; break;
					case resultFormatGeneralTypeImaginaryvalue.polarDegrees: _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.PolarDegrees; break;
					default: _numberFormat.ComplexStyle = NumberFormat.ComplexStyles.CartesianI; break;
				}
			}
		}

		/// <summary>
		/// Inverse of GetDataObject: the item's runtime type picks the style, which is set before
		/// the item's other fields are copied.
		/// </summary>
		public void SetDataObject(resultFormatType resultFormat, IResultManager resultManager)
		{
			if (_numberFormat == null || resultFormat == null || resultFormat.Item == null)
				return;

			NumberFormatWasRead = true;
			// A null precision keeps the current DecimalPlaces, because the Precision setter
			// ignores null.
			if (resultFormat.Item is resultFormatEngineeringType) {
				NumberStyle = NumberFormat.NumberStyles.Engineering;
				var fmt = resultFormat.Item as resultFormatEngineeringType;
				ExponentStyleIsENotation = fmt.useenotation;
				Precision = fmt.precision;
				_numberFormat.ShowTrailingDecimalZeros = fmt.showtrailingzeros;
				ResultFormatImaginaryValue = fmt.imaginaryvalue;
			}
			else if (resultFormat.Item is resultFormatScientificType) {
				NumberStyle = NumberFormat.NumberStyles.Scientific;
				var fmt = resultFormat.Item as resultFormatScientificType;
				ExponentStyleIsENotation = fmt.useenotation;
				Precision = fmt.precision;
				_numberFormat.ShowTrailingDecimalZeros = fmt.showtrailingzeros;
				ResultFormatImaginaryValue = fmt.imaginaryvalue;
			}
			else if (resultFormat.Item is resultFormatDecimalType) {
				NumberStyle = NumberFormat.NumberStyles.Decimal;
				var fmt = resultFormat.Item as resultFormatDecimalType;
				Precision = fmt.precision;
				_numberFormat.ShowTrailingDecimalZeros = fmt.showtrailingzeros;
				ResultFormatImaginaryValue = fmt.imaginaryvalue;
				// The radix enum name goes through the RadixStyle setter, so it must spell "dec",
				// "bin", "oct" or "hex"; any other name keeps the current radix and asserts.
				RadixStyle = fmt.radix.ToString();
			}
			else if (resultFormat.Item is resultFormatPercentType) {
				NumberStyle = NumberFormat.NumberStyles.Percent;
				var fmt = resultFormat.Item as resultFormatPercentType;
				Precision = fmt.precision;
				_numberFormat.ShowTrailingDecimalZeros = fmt.showtrailingzeros;
				ResultFormatImaginaryValue = fmt.imaginaryvalue;
			}
			else if (resultFormat.Item is resultFormatGeneralType) {
				NumberStyle = NumberFormat.NumberStyles.General;
				var fmt = resultFormat.Item as resultFormatGeneralType;
				Precision = fmt.precision;
				_numberFormat.ShowTrailingDecimalZeros = fmt.showtrailingzeros;
				ZeroThreshold = fmt.zerothreshold;
				ResultFormatImaginaryValue = fmt.imaginaryvalue;
				// A null exponential threshold keeps the current value instead of reaching
				// int.Parse.
				ExponentialThreshold = fmt.exponentialthreshold ?? ExponentialThreshold;
				RadixStyle = fmt.radix.ToString();
			}
			else {
				// Unknown item types leave the format untouched and mark the read as not done.
				DebugTools.DevAssert(false, "resultFormat.Item is of unexpected type.");
				NumberFormatWasRead = false;
			}
		}

		#endregion
	}
}
