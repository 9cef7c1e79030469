using System;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Binary data component data types.
    /// </summary>
    public enum Mathcad14ComponentBinaryDataType
    {
        Byte,
        Double,
        Float,
        Int16,
        Int32,
        Uint16,
        Uint32
    }
    /// <summary>
    /// Binary component input and output file formats.
    /// </summary>
    public enum Mathcad14ComponentInputOutputFileFormat
    {
        /// <summary>
        /// Values are explicit and not contiguous, for example Base is 6 and TabDelimitedText is
        /// 19, so 5 and 7 to 18 have no name and casting them gives unnamed values.
        /// </summary>
        None = 0,
        Text = 1,
        Matlab = 2,
        Excel = 3,
        Lotus = 4,
        Base = 6,
        TabDelimitedText = 19,
        FormattedText = 20,
        CommaSeparated = 21
    };
    /// <summary>
    /// Blank entry read enumeration.
    /// </summary>
    public enum Mathcad14ComponentBlank
    {
        Skip,
        Read,
        StopReading
    }
    /// <summary>
    /// ASCII read input file formats.
    /// </summary>
    public enum Mathcad14ComponentImportWizardFileFormat
    {
        Delimited,
        FixedWidth,
        Excel,
        Matlab,
        Binary,
        MathcadPrn,
        Lotus,
        Base
    }
    /// <summary>
    /// ASCII read input file missing value masks.
    /// </summary>
    public enum Mathcad14ComponentMissingValue
    {
        /// <summary>
        /// Custom is minus one, so it sits outside the zero-based run of the other masks and is not
        /// the default.
        /// </summary>
        Custom = -1,
        /// <summary>
        /// Nan is zero, which makes it the default for an unset field.
        /// </summary>
        Nan = 0,
        Zero = 1,
        MinusOne = 2,
        Empty = 3,
    }
    /// <summary>
    /// Delimited ASCII file column delimiters.
    /// </summary>
    public enum Mathcad14ComponentDelimiter
    {
        /// <summary>
        /// Auto is zero, so an unset delimiter means automatic detection.
        /// </summary>
        Auto,
        Tab,
        Space,
        Comma,
        Custom
    }
    /// <summary>
    /// ASCII file string column delimiters.
    /// </summary>
    public enum Mathcad14ComponentTextQualifier
    {
        None,
        DQuote,
        Quote
    }
    /// <summary>
    /// ASCII file decimal symbol masks
    /// </summary>
    public enum Mathcad14ComponentDecimalSymbol
    {
        Dot,
        Comma
    }
    /// <summary>
    /// ASCII file thousands separator mask.
    /// </summary>
    public enum Mathcad14ComponentThousandsSeparator
    {
        Comma,
        Dot,
        Space
    }
    /// <summary>
    /// Binary file endianess values.
    /// </summary>
    public enum Mathcad14ComponentBinaryEndian
    {
        /// <summary>
        /// Little is zero and is the default byte order for an unset field.
        /// </summary>
        Little,
        Big
    }
}
