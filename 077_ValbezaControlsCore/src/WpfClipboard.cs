using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The formats the worksheet reads from the clipboard when pasting, richest first: its own
    /// items (as XAML), a math expression (s-expression), a spreadsheet range, text, an image.
    /// </summary>
    public interface IClipboard
    {
        bool HasPrimeObject();

        /// <summary>
        /// The XAML of the copied worksheet items, as written by
        /// <see cref="WpfClipboard.CopyPrimeXamlToDataObject"/>.
        /// </summary>
        Stream GetPrimeXamlStream();

        /// <summary>
        /// The copied worksheet items read back (a <see cref="WhiteboardItemsCollection"/>).
        /// </summary>
        object GetPrimeObject();

        bool HasSExpression();

        string GetSExpression();

        void SetSExpression(string sExpression);

        bool HasXMLSpreadsheet();

        XmlDocument GetXMLSpreadsheet();

        bool HasText();

        string GetText();

        /// <summary>
        /// The richest text on the clipboard: XAML, else RTF, else plain text; <paramref
        /// name="dataFormat"/> names its format, and <paramref name="isPlainText"/> is set when
        /// only plain text was there.
        /// </summary>
        string GetFormattedText(out string dataFormat, out bool isPlainText);

        bool HasImage();

        ImageSource GetImage();
    }

    /// <summary>
    /// The system clipboard in the formats of <see cref="IClipboard"/>, and the helpers that put
    /// copied items on it.
    /// </summary>
    public static class WpfClipboard
    {
        /// <summary>Worksheet items as XAML.</summary>
        public const string PrimeXamlDataFormat = "Valbeza.WhiteboardItems.Xaml";

        /// <summary>A math expression as an s-expression.</summary>
        public const string SExpressionDataFormat = "Valbeza.SExpression";

        /// <summary>A spreadsheet range as the spreadsheet application puts it.</summary>
        public const string XmlSpreadsheetDataFormat = "XML Spreadsheet";

        public static IClipboard Current { get; } = new SystemClipboard();

        /// <summary>
        /// Adds the items, written as XAML, to the data object; nothing for no items.
        /// </summary>
        public static void CopyPrimeXamlToDataObject(IDataObject dataObject, WhiteboardItemsCollection items, int count)
        {
            if (dataObject == null || items == null || count == 0)
            {
                return;
            }
            dataObject.SetData(PrimeXamlDataFormat, XamlWriter.Save(items));
        }

        public static void CopyRtfStringToDataObject(IDataObject dataObject, string rtf)
        {
            if (dataObject != null && !string.IsNullOrEmpty(rtf))
            {
                dataObject.SetData(DataFormats.Rtf, rtf);
            }
        }

        /// <summary>
        /// Adds a picture of the element, at its rendered size and screen resolution, to the data
        /// object; false when the element has no size.
        /// </summary>
        public static bool CopyItemAsImageToDataObject(IDataObject dataObject, FrameworkElement element)
        {
            if (dataObject == null || element == null)
            {
                return false;
            }
            var size = element.RenderSize;
            if (size.Width <= 0 || size.Height <= 0)
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                size = element.DesiredSize;
                element.Arrange(new Rect(size));
            }
            var pixelWidth = (int)System.Math.Ceiling(size.Width);
            var pixelHeight = (int)System.Math.Ceiling(size.Height);
            if (pixelWidth <= 0 || pixelHeight <= 0)
            {
                return false;
            }
            var bitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            bitmap.Freeze();
            dataObject.SetData(DataFormats.Bitmap, bitmap);
            return true;
        }

        /// <summary>
        /// Puts the data object on the clipboard; with <paramref name="copying"/> the data stays
        /// there after the program ends.
        /// </summary>
        public static void SetDataObjectToClipboard(IDataObject dataObject, bool copying)
        {
            if (dataObject != null)
            {
                Clipboard.SetDataObject(dataObject, copying);
            }
        }

        private sealed class SystemClipboard : IClipboard
        {
            public bool HasPrimeObject() => Clipboard.ContainsData(PrimeXamlDataFormat);

            public Stream GetPrimeXamlStream()
            {
                var xaml = Clipboard.GetData(PrimeXamlDataFormat) as string;
                return xaml == null ? null : new MemoryStream(Encoding.UTF8.GetBytes(xaml));
            }

            public object GetPrimeObject()
            {
                using (var stream = GetPrimeXamlStream())
                {
                    return stream == null ? null : XamlReader.Load(stream);
                }
            }

            public bool HasSExpression() => Clipboard.ContainsData(SExpressionDataFormat);

            public string GetSExpression() => Clipboard.GetData(SExpressionDataFormat) as string;

            public void SetSExpression(string sExpression)
            {
                var dataObject = new DataObject();
                dataObject.SetData(SExpressionDataFormat, sExpression);
                dataObject.SetText(sExpression);
                Clipboard.SetDataObject(dataObject, true);
            }

            public bool HasXMLSpreadsheet() => Clipboard.ContainsData(XmlSpreadsheetDataFormat);

            public XmlDocument GetXMLSpreadsheet()
            {
                var data = Clipboard.GetData(XmlSpreadsheetDataFormat);
                var document = new XmlDocument();
                switch (data)
                {
                    case Stream stream:
                        document.Load(stream);
                        return document;
                    case string xml:
                        document.LoadXml(xml);
                        return document;
                    default:
                        return null;
                }
            }

            public bool HasText() => Clipboard.ContainsText();

            public string GetText() => Clipboard.GetText();

            public string GetFormattedText(out string dataFormat, out bool isPlainText)
            {
                isPlainText = false;
                foreach (var format in new[] { DataFormats.Xaml, DataFormats.Rtf })
                {
                    if (Clipboard.ContainsData(format) && Clipboard.GetData(format) is string formatted)
                    {
                        dataFormat = format;
                        return formatted;
                    }
                }
                isPlainText = true;
                dataFormat = DataFormats.UnicodeText;
                return Clipboard.GetText();
            }

            public bool HasImage() => Clipboard.ContainsImage();

            public ImageSource GetImage() => Clipboard.GetImage();
        }
    }
}
