namespace MCDXConverter12
{
    using System;
    using System.Runtime.InteropServices;
    using System.Xml;

    using Valbeza.PersistentDataObjects;

    /// <summary>
    /// Represents a Microsoft Excel file output (Excel spreadsheet file).
    /// </summary>
    [Guid("B84ACB09-98BE-4AE3-A35F-9300461B4B96")]
    [ComVisible(false)]
    public class FileOutput : FileInputOutputBaseRegion, IFileOutput, IMathcad14FileOutput
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileOutput"/> class.
        /// </summary>
        /// <param name="regionData">Xml string that defines the region.</param>
        public FileOutput(string regionData)
            : base(regionData)
        {
        }

        /// <summary>
        /// Gets the XML data of the input expression.
        /// </summary>
        public XmlElement InputExpression { get; private set; }

        /// <summary>
        /// Sets the input expression.
        /// </summary>
        /// <param name="input">XML data of the input expression.</param>
        public void SetInputExpression([MarshalAs(UnmanagedType.BStr)]string input)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetInputExpression, input);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetInputExpression method.
        /// </summary>
        /// <param name="input">XML data of the input expression.</param>
        private void TrySetInputExpression(string input)
        {
            try
            {
                // Failed XML loading is swallowed, so InputExpression stays null and the creator
                // called from GetAdaptedRegion receives no input expression.
                InputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(input);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the file output expression.
        /// </summary>
        /// <param name= "settings">The DatabObjectHelper object for convertions.</param>
        /// <returns>Returns an file output expression.</returns>
        public override object GetAdaptedRegion(object settings)
        {
            // The direct cast throws InvalidCastException if settings is not a DataObjectHelper.
            // InputExpression may still be null when this is called.
            NewRegion.Item = InputOutputFileDataObjectCreator.CreateMathFromMC14FileOutput(this, XmlRegionData, (DataObjectHelper)settings);
            return NewRegion;
        }
    }
}
