namespace MCDXConverter12
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Xml;

    using Valbeza;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Wpf;

    using File = System.IO.File;

    /// <summary>
    /// Represents a Microsoft Excel Component.
    /// </summary>
    [Guid("BBC894D4-F0FA-4128-9884-CE5A1D0AE92E")]
    [ComVisible(false)]
    public class ExcelComponent : BaseRegion, IExcelComponent, IMathcad14ExcelComponent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelComponent"/> class.
        /// </summary>
        /// <param name="regionData">Xml string that defines the region.</param>
        public ExcelComponent(string regionData)
            : base(regionData)
        {
            // Both flags are fixed for Excel components: the caller is always asked for a region
            // image and is told this is a component region.
            IsComponentRegionStatus = true;
            IsRegionImageNeededStatus = true;
        }

        /// <summary>
        /// Gets the XML data of the input expression.
        /// </summary>
        public XmlElement InputExpression { get; private set; }

        /// <summary>
        /// Sets the input expression.
        /// </summary>
        /// <param name="input">XML data of the input expression.</param>
        public void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input)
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
        private void TrySetInputExpression([MarshalAs(UnmanagedType.BStr)] string input)
        {
            try
            {
                InputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(input);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the XML data of the output expression.
        /// </summary>
        public XmlElement OutputExpression { get; private set; }

        /// <summary>
        /// Sets the output expression.
        /// </summary>
        /// <param name="output">XML data of the output expression.</param>
        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetOutputExpression, output);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetOutputExpression method.
        /// </summary>
        /// <param name="output">XML data of the output expression.</param>
        private void TrySetOutputExpression(string output)
        {
            try
            {
                OutputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(output);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the input ranges.
        /// </summary>
        public string[] InputRanges { get; private set; }

        /// <summary>
        /// Sets the input ranges.
        /// </summary>
        /// <param name="inputRanges">The collection of all input ranges.</param>
        public void SetInputRanges([MarshalAs(UnmanagedType.SafeArray)] string[] inputRanges)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetInputRanges, inputRanges);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetInputRanges method.
        /// </summary>
        /// <param name="inputRanges">The collection of all input ranges.</param>
        private void TrySetInputRanges(string[] inputRanges)
        {
            try
            {
                InputRanges = inputRanges;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the output ranges.
        /// </summary>
        public string[] OutputRanges { get; private set; }

        /// <summary>
        /// Sets the output ranges.
        /// </summary>
        /// <param name="outputRanges">The collection of all output ranges.</param>
        public void SetOutputRanges([MarshalAs(UnmanagedType.SafeArray)] string[] outputRanges)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetOutputRanges, outputRanges);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetOutputRanges method.
        /// </summary>
        /// <param name="outputRanges">The collection of all output ranges.</param>
        private void TrySetOutputRanges(string[] outputRanges)
        {
            try
            {
                OutputRanges = outputRanges;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the storage path.
        /// </summary>
        public string StoragePath { get; private set; }

        /// <summary>
        /// Sets the storage path.
        /// </summary>
        /// <param name="storagePath">The storage path.</param>
        public void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetStoragePath, storagePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetStoragePath.
        /// </summary>
        /// <param name="storagePath">The storage path.</param>
        private void TrySetStoragePath(string storagePath)
        {
            // Registered outside the try block, so a failure here propagates to Invoke. The public
            // setter swallows it, and StoragePath is then never assigned.
            McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(storagePath);

            try
            {
                StoragePath = storagePath;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the Excel comppnent size.
        /// </summary>
        public Size ExcelComponentSize { get; private set; }

        /// <summary>
        /// Sets the excel component size.
        /// </summary>
        /// <param name="width">Size width.</param>
        /// <param name="height">Size height.</param>
        public void SetExcelComponentSize(double width,double height)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetExcelComponentSize, width, height);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetExcelComponentSize method.
        /// </summary>
        /// <param name="width">Size width.</param>
        /// <param name="height">Size height.</param>
        private void TrySetExcelComponentSize(double width, double height)
        {
            try
            {
                // The incoming size is in device-independent pixels and is stored in points.
                ExcelComponentSize = new Size(WpfUtils.DipsToPoints(width), WpfUtils.DipsToPoints(height));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the drawing aspect.
        /// </summary>
        public Mathcad14DrawAspect DrawAspect { get; private set; }

        /// <summary>
        /// Sets the drawing aspect.
        /// </summary>
        /// <param name="drawAspect">The drawing aspect.</param>
        public void SetDrawAspect(DrawAspect drawAspect)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetDrawAspect, drawAspect);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetDrawAspect method.
        /// </summary>
        /// <param name="drawAspect">The drawing aspect.</param>
        private void TrySetDrawAspect(DrawAspect drawAspect)
        {
            try
            {
                // The incoming DrawAspect is stored in a Mathcad14DrawAspect property; the two
                // enums have the same values.
                DrawAspect = (Mathcad14DrawAspect)drawAspect;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the an Excel component type data object with the processed.
        /// </summary>
        /// <param name = "settings">The DatabObjectHelper object for convertions.</param>
        /// <returns>Returns a Microsoft Excel component type data object.</returns>
        public override object GetAdaptedRegion(object settings)
        {
            // settings is cast with "as", so a non-DataObjectHelper argument passes null to the
            // creator instead of throwing here.
            NewRegion.Item = ExcelComponentTypeDataObjectCreator.CreateMC14ExcelComponentTypeDataObject(NewRegion, this, XmlRegionData, settings as DataObjectHelper);
            return NewRegion;
        }
    }
}
