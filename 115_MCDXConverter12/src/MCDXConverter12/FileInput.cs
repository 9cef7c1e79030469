namespace MCDXConverter12
{
    using System;
    using System.Runtime.InteropServices;

    using Valbeza.PersistentDataObjects;

    /// <summary>
    /// Represents a Microsoft Excel file input (Excel spreadsheet file).
    /// </summary>
    [Guid("B67B37F6-EFDC-46AC-8522-9A59A4A0A924")]
    [ComVisible(false)]
    public class FileInput : FileInputOutputBaseRegion, IFileInput, IMathcad14FileInput
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileInput"/> class.
        /// </summary>
        /// <param name="regionData">Xml string that defines the region.</param>
        public FileInput(string regionData)
            : base(regionData)
        {
        }

        /// <summary>
        /// Gets the file input expression.
        /// </summary>
        /// <param name = "settings">The DatabObjectHelper object for convertions.</param>
        /// <returns>Returns an input expression.</returns>
        public override object GetAdaptedRegion(object settings)
        {
            // The direct cast throws InvalidCastException if settings is not a DataObjectHelper,
            // unlike ExcelComponent's "as" cast.
            NewRegion.Item = InputOutputFileDataObjectCreator.CreateMathFromMC14FileInput(this, XmlRegionData, (DataObjectHelper)settings);
            return NewRegion;
        }
    }
}
