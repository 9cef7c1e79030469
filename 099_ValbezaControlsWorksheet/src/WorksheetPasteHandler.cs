/*
 * Turns whatever is on the clipboard into worksheet items, each paired with an offset for pasting.
 * ProcessClipboardContents tries the formats in a fixed order: native object, S-expression, XML
 * spreadsheet, text (first as worksheet XML, then as plain or formatted text) and image. It stops
 * at the first format that yields a dictionary and collects the failures so it can assert them and
 * rethrow one. Offsets are measured from the top-left of the pasted group, so the caller can place
 * the items relative to a target point. A separate path returns a clone of one item that can be
 * embedded in text, using a static cache keyed by a hash of the clipboard XAML.
 * PasteDeS11NProvider supplies the shared XmlDocument and settings used when pasted XML is
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Undo;
using Valbeza.Xml;
using IDataObject = System.Windows.IDataObject;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Builds pasted items for a worksheet. The resource dictionary supplies localized error
    /// messages, and the text style handler is attached to the rich text items it creates.
    /// </summary>
    public class WorksheetPasteHandler : IWorksheetPasteHandler
    {
        private readonly ResourceDictionary _resourceDictionary;
        private readonly ITextStyleChangedHandler _textStyleChangedHandler;
        public WorksheetPasteHandler(ResourceDictionary resourceDictionary, ITextStyleChangedHandler textStyleChangedHandler)
        {
            _resourceDictionary = resourceDictionary;
            _textStyleChangedHandler = textStyleChangedHandler;
        }
        /// <summary>
        /// Exposes the same dictionary that ErrorResourceKeyToMessage looks messages up in.
        /// </summary>
        public ResourceDictionary WorksheetMessages { get { return _resourceDictionary; } }

        /// <summary>
        /// Items are created, located, activated and selected through the view model's static
        /// managers, so every handler instance works with the same ones.
        /// </summary>
        private static IWorksheetItemManager ItemManager
        {
            get { return WorksheetViewModel.ItemManager; }
        }

        private static IControlFactory ControlCreator
        {
            get { return WorksheetViewModel.ControlCreator; }
        }

        /// <summary>
        /// True when any of the five formats that ProcessClipboardContents handles is present. Any
        /// exception raised while reading the clipboard yields false instead of propagating.
        /// </summary>
        public bool ClipboardContainsRecognizedFormat
        {
            get
            {
                try
                {
                    IClipboard ClipboardContents = WpfClipboard.Current;
                    return  (ClipboardContents.HasPrimeObject() ||
                             ClipboardContents.HasSExpression() ||
                             ClipboardContents.HasXMLSpreadsheet() ||
                             ClipboardContents.HasText() ||
                             ClipboardContents.HasImage());
                }
                catch
                {
                    // May have been HRESULT: 0x800401D3 (CLIPBRD_E_BAD_DATA)
                    return false;
                }
            }
        }

        /// <summary>
        /// These fields are static, so they are shared by all instances. They hold the hash of the
        /// last prime XAML stream and the item built from it, so repeated reads of an unchanged
        /// clipboard reuse the cached item instead of parsing again.
        /// </summary>
        private static byte[] _clipboardPrimeObjectHash;
        private static IWhiteboardItemInText _clipboardPrimeObject;
        /// <summary>
        /// Yields the one clipboard item that can be embedded in text, or null. For a prime object
        /// the XAML stream is hashed and parsed only when the hash differs from the cached one. A
        /// collection that does not hold exactly one item, or whose item is not
        /// IWhiteboardItemInText, caches null. Without a prime object the cache is reset, and an
        /// S-expression, if present, becomes a new equation on every read.
        /// </summary>
        private IWhiteboardItemInText SingleEmbeddableItemForTextFromClipboard
        {
            get
            {
                IClipboard ClipboardContents = WpfClipboard.Current;
                if (ClipboardContents.HasPrimeObject())
                {
                    byte[] hash = Services.AppServiceRegistry.GetService<IHashAlgorithmProvider>().ComputeHash(ClipboardContents.GetPrimeXamlStream());
                    if (_clipboardPrimeObjectHash == null || !_clipboardPrimeObjectHash.SequenceEqual(hash))
                    {
                        _clipboardPrimeObjectHash = hash;
                        var xamlObject = ClipboardContents.GetPrimeObject() as WhiteboardItemsCollection;
                        if (xamlObject == null || xamlObject.Count != 1)
                        {
                            _clipboardPrimeObject = null;
                        }
                        else
                        {
                            _clipboardPrimeObject = xamlObject[0] as IWhiteboardItemInText;
                            var dependencyObject = _clipboardPrimeObject as DependencyObject;
                            if (dependencyObject != null)
                            {
                                // Removes the previous-location value the copied item carried, so
                                // an embedded item keeps no copy-time position.
                                dependencyObject.ClearPreviousLocation();
                            }
                        }
                    }
                }
                else
                {
                    // Clearing the hash forces a fresh parse the next time a prime object appears,
                    // even if its XAML matches the earlier one.
                    _clipboardPrimeObjectHash = null;
                    _clipboardPrimeObject = null;
                    if (ClipboardContents.HasSExpression())
                    {
                        _clipboardPrimeObject = EquationFromSExpression(ClipboardContents.GetSExpression());
                    }
                }
                return _clipboardPrimeObject;
            }
        }

        /// <summary>
        /// Checks only whether an S-expression is on the clipboard.
        /// </summary>
        public bool ClipboardContainsSingleEmbeddableItemForText
        {
            get { return WpfClipboard.Current.HasSExpression(); }
        }

        /// <summary>
        /// Each later format is tried only while addItemsWithOffset is still null. A format that
        /// returns null or throws adds a localized error, wrapping the exception if there is one,
        /// and control falls through to the next format. All collected errors are asserted even
        /// when a later format succeeds. If nothing succeeds, the first recorded error is thrown,
        /// or a general error if no format was present at all.
        /// </summary>
        public IDictionary<IWhiteboardItem, Vector> ProcessClipboardContents(XmlLanguage proofingLanguage, TextFormat currentTextFormat)
        {
            IClipboard ClipboardContents = WpfClipboard.Current;

            var errors = new List<Exception>();
            IDictionary<IWhiteboardItem, Vector> addItemsWithOffset = null;

            if (ClipboardContents.HasPrimeObject())
            {
                try
                {
                    // ProcessXamlObject returns null when the object is not a
                    // WhiteboardItemsCollection, which is recorded as a PrimeObject error.
                    addItemsWithOffset = ProcessXamlObject(ClipboardContents.GetPrimeObject(), _textStyleChangedHandler);
                    if (addItemsWithOffset == null)
                    {
                        errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.PrimeObject")));
                    }
                }
                catch (Exception e)
                {
                    errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.PrimeObject"), e));
                }
            }

            if (addItemsWithOffset == null && ClipboardContents.HasSExpression())
            {
                try
                {
                    addItemsWithOffset = ProcessSExpression(ClipboardContents.GetSExpression());
                    if (addItemsWithOffset == null)
                    {
                        errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.SExpression")));
                    }
                }
                catch (Exception e)
                {
                    errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.SExpression"), e));
                }
            }
            if (addItemsWithOffset == null && ClipboardContents.HasXMLSpreadsheet())
            {
                try
                {
                    XmlDocument doc = ClipboardContents.GetXMLSpreadsheet();
                    // A null document records no error, and control simply moves on to the text
                    // and image formats.
                    if (doc != null)
                    {
                        addItemsWithOffset = XmlSpreadsheetPasteHandler.ProcessXmlSpreadsheet(doc);
                        if (addItemsWithOffset == null)
                        {
                            errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.XMLSpreadsheet")));
                        }
                    }
                }
                catch (Exception e)
                {
                    errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.XMLSpreadsheet"), e));
                }
            }

            if (addItemsWithOffset == null && ClipboardContents.HasText())
            {
                try
                {
                    string formattedText;
                    string dataFormat;
                    bool isTryFormattedText;
                    // GetFormattedText also reports the data format and the isTryFormattedText
                    // flag. When the flag is true, the formatted string is used for the XML
                    // attempt and for the multi-line test; otherwise the plain text is used.
                    formattedText = ClipboardContents.GetFormattedText(out dataFormat, out isTryFormattedText);
                    string text = isTryFormattedText ? formattedText : ClipboardContents.GetText();
                    // Text that parses as a worksheet or region XML document is pasted as regions.
                    // Malformed XML or another root element returns null and falls back to plain
                    // text handling.
                    addItemsWithOffset = ProcessPrimeXml(text, _textStyleChangedHandler);
                    if (addItemsWithOffset == null)
                    {
                        var textFormat = DataFormats.Text;
                        // The text is trimmed before searching, so a trailing newline alone does
                        // not count: "a\n" is a single line, while "a\nb" has multiple lines and
                        // becomes a text block instead of a text box.
                        var hasMultipleLines = !(text.Trim().IndexOf('\n') == -1);
                        try
                        {
                            // The first attempt passes the formatted string with its reported data
                            // format, or with the Text format when isTryFormattedText is true.
                            addItemsWithOffset = ProcessText(currentTextFormat, formattedText, isTryFormattedText ? textFormat : dataFormat, proofingLanguage, hasMultipleLines, _textStyleChangedHandler);
                        }
                        catch
                        {
                            // When isTryFormattedText is true, the failure propagates to the outer
                            // catch and is recorded as a Text error. Otherwise the paste is
                            // retried once with the plain text as the Text format.
                            if (isTryFormattedText)
                                throw;
                            addItemsWithOffset = ProcessText(currentTextFormat, text, textFormat, proofingLanguage, hasMultipleLines, _textStyleChangedHandler);
                        }
                        if (addItemsWithOffset == null)
                        {
                            errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.Text")));
                        }
                    }
                }
                catch (Exception e)
                {
                    errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.Text"), e));
                }
            }

            if (addItemsWithOffset == null && ClipboardContents.HasImage())
            {
                try
                {
                    addItemsWithOffset = ProcessImage(ClipboardContents.GetImage());
                    if (addItemsWithOffset == null)
                    {
                        errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.Image")));
                    }
                }
                catch (Exception e)
                {
                    errors.Add(new Exception(ErrorResourceKeyToMessage("WorksheetMessages.Image"), e));
                }
            }

            foreach (Exception error in errors)
            {
                // Reports every failure, including failures of earlier formats when a later one
                // succeeded.
                error.Message.FailAssertion();
            }
            if (addItemsWithOffset == null)
            {
                // errors.First() is the error of the highest-priority format that was present and
                // failed.
                throw errors.IsNotEmpty()
                    ? errors.First()
                    : new Exception(ErrorResourceKeyToMessage("WorksheetMessages.General"));
            }
                
            return addItemsWithOffset;
        }

        /// <summary>
        /// Falls back to returning the key itself when the dictionary has no entry for it, so a
        /// message string is always produced.
        /// </summary>
        private string ErrorResourceKeyToMessage(string errorResourceKey)
        {
            if (!_resourceDictionary.Contains(errorResourceKey))
            {
                return errorResourceKey;
            }
            return _resourceDictionary[errorResourceKey].ToString();
        }
        
        /// <summary>
        /// Returns a clone, so the cached item stays untouched for later pastes. Returns null, with
        /// a failed assertion, when nothing embeddable is on the clipboard. The pasting flag is set
        /// around Clone and cleared in finally, even if cloning throws.
        /// </summary>
        public IWhiteboardItemInText ProcessSingleEmbeddableItemForTextInClipboard()
        {
            IWhiteboardItemInText item = SingleEmbeddableItemForTextFromClipboard;
            if (DebugTools.AssertNotNull(item).Failed)
            {
                return null;
            }
            ItemManager.SetItemIsInPasting(item, true);
            try
            {
                return item.Clone() as IWhiteboardItemInText;
            }
            finally
            {
                ItemManager.ClearItemIsInPasting(item);
            }
        }

        /// <summary>
        /// Converts a collection of copied items into offsets from the group's top-left corner; any
        /// other object returns null. Rich text items get the handler attached, including those one
        /// level down inside a control's whiteboard view model, and each item is deselected.
        /// </summary>
        static IDictionary<IWhiteboardItem, Vector> ProcessXamlObject(object xamlObject, ITextStyleChangedHandler textStyleChangedHandler)
        {
            // Prefers the location stored on the item at copy time and clears it, so it is used
            // only once. Otherwise it asks the item manager, and an unplaced (NaN, NaN) location
            // maps to the origin.
            Point GetPastedItemLocation(IWhiteboardItem pastedItem)
            {
                var dependencyObject = pastedItem as DependencyObject;
                Point location;
                if (dependencyObject != null && dependencyObject.PreviousLocationHasLocalValue())
                {
                    Point previousLocation1 = dependencyObject.GetPreviousLocation();
                    dependencyObject.ClearPreviousLocation();
                    return previousLocation1;
                }
                location = ItemManager.GetItemLocation(pastedItem);
                if (location.Equals(new Point(double.NaN, double.NaN)))
                {
                    return new Point(0, 0);
                }
                return location;
            }

            var collection = xamlObject as WhiteboardItemsCollection;
            if (collection == null)
            {
                return null;
            }
            var previousLocations = new Dictionary<IWhiteboardItem, Point>();
            // Starts at MaxValue so the first item sets both coordinates. Example: items at
            // (10,40) and (30,20) give a top-left of (10,20) and offsets of (0,20) and (20,0).
            var pastedItemsTopLeft = new Point(double.MaxValue, double.MaxValue);
            foreach (IWhiteboardItem pastedItem in collection)
            {
                var richTextEquation = pastedItem as RichTextWithEmbeddedItem;
                if (richTextEquation != null)
                {
                    richTextEquation.TextStyleChangedHandler = textStyleChangedHandler;
                }
                var itemGroup = pastedItem as Control;
                if (itemGroup != null)
                {
                    var viewModel = itemGroup.DataContext as IWhiteboardViewModel;
                    if (viewModel != null)
                    {
                        // Only the direct children of the group's view model are visited; deeper
                        // nesting gets no handler.
                        foreach (IWhiteboardItem innerItem in viewModel.WhiteboardItems)
                        {
                            var innerRichTextEquation = innerItem as RichTextWithEmbeddedItem;
                            if (innerRichTextEquation != null)
                            {
                                innerRichTextEquation.TextStyleChangedHandler = textStyleChangedHandler;
                            }
                        }
                    }
                }
                Point itemLocation = GetPastedItemLocation(pastedItem);
                previousLocations[pastedItem] = itemLocation;
                if (itemLocation.X < pastedItemsTopLeft.X)
                {
                    pastedItemsTopLeft.X = itemLocation.X;
                }
                if (itemLocation.Y < pastedItemsTopLeft.Y)
                {
                    pastedItemsTopLeft.Y = itemLocation.Y;
                }
                ItemManager.DeselectItem(pastedItem);
            }
            var addItemsWithOffset = new Dictionary<IWhiteboardItem, Vector>();
            // Every item has an entry in previousLocations because the first loop visited the same
            // collection. Dictionary.Add throws if the collection holds the same item twice.
            collection.Each(item => addItemsWithOffset.Add(item, previousLocations[item] - pastedItemsTopLeft));
            return addItemsWithOffset;
        }

        /// <summary>
        /// Rewrites a negative numeric literal as a negation expression: "-5" becomes "(" plus the
        /// NEGATION operator's S-expression name plus " 5)". Non-numeric text stays unchanged, and
        /// so does "-0", because it parses to negative zero, which is not less than 0.
        /// </summary>
        static String ConvertToValidSExpressionIfANegativeNumber(String value)
        {
            double number;
            if (Double.TryParse(value, out number) && number < 0 && value.StartsWith("-"))
            {
                return "(" + DefaultDescriptorTable.Default["NEGATION"].OperatorSExpName + " " + value.Substring(1) + ")";
            }
            return value;
        }
        
        /// <summary>
        /// Wraps the image in a new image control placed at zero offset.
        /// </summary>
        static IDictionary<IWhiteboardItem, Vector> ProcessImage(ImageSource imageSource)
        {
            IImageControl imageControlCopy = ControlCreator.CreateImageControl(false);
            imageControlCopy.Source = imageSource;
            return new Dictionary<IWhiteboardItem, Vector> { { imageControlCopy, new Vector(0, 0) } };
        }

        /// <summary>
        /// Parses the text as worksheet XML using the provider's shared XmlDocument, which is
        /// initialized for the Worksheet50 schema before each load. A "worksheet" root yields every
        /// region that deserializes. A "region" root yields one item at zero offset. Any other
        /// root, a region that fails to convert, or malformed XML yields null. Exceptions other
        /// than XmlException propagate to the caller.
        /// </summary>
        static IDictionary<IWhiteboardItem, Vector> ProcessPrimeXml(String primeXml, ITextStyleChangedHandler textStyleChangedHandler = null)
        {
            try
            {
                XmlDocument doc = PasteDeS11NProvider.Instance.XmlContentDocument;
                doc.InitializeDocument(SchemasManager.Worksheet50);
                doc.LoadXml(primeXml);
                XmlElement tempRoot = doc.DocumentElement;
                if (tempRoot != null)
                {
                    IWhiteboardItem pastedItem;
                    switch (tempRoot.LocalName)
                    {
                        case "worksheet":
                            var regions = new worksheetRegionCollectionSerializer();
                            regions.Deserialize(tempRoot, PasteDeS11NProvider.Instance.UseOverrides);
                            // Positions come from each region's stored location, normalized to the
                            // group's top-left.
                            return ProcessRegionPersistentDataList(DeserializeIRegions(regions.Regions));

                        case "region":
                            IRegionPersistentData regionData = DeserializeIRegion(worksheetRegionType.Deserialize(tempRoot, PasteDeS11NProvider.Instance.UseOverrides));
                            if (regionData == null)
                            {
                                return null;
                            }
                            pastedItem = (IWhiteboardItem)regionData.Accept(InitializedRegionFactory.Instance);
                            if (pastedItem == null)
                            {
                                return null;
                            }
                            break;
                        default:
                            return null;
                    }
                    var addItemsWithOffset = new Dictionary<IWhiteboardItem, Vector>();
                    addItemsWithOffset.Add(pastedItem, new Vector(0, 0));
                    return addItemsWithOffset;
                }
            }
            catch (XmlException)
            {
                return null;
            }
            return null;
        }

        private static IEnumerable<IRegionPersistentData> DeserializeIRegions(IEnumerable<IRegionType> regionTypes)
        {
            // Regions that fail to convert are dropped. ToList makes the conversion run once;
            // without it, the two passes in ProcessRegionPersistentDataList would convert each
            // region twice.
            return regionTypes.Select(DeserializeIRegion).Where(data => data != null).ToList();
        }

        /// <summary>
        /// Any exception during conversion yields null, and DeserializeIRegions filters that null
        /// out.
        /// </summary>
        private static IRegionPersistentData DeserializeIRegion(IRegionType regionType)
        {
            try
            {
                return RegionFactory.Instance.ConvertFromIRegionType(PasteDeS11NProvider.Instance,
                    null, regionType, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Applies the same top-left normalization as ProcessXamlObject, but uses the stored data
        /// locations. A null or empty list returns null, so the caller records an error. Items are
        /// created through InitializedRegionFactory only in the second pass.
        /// </summary>
        private static IDictionary<IWhiteboardItem, Vector> ProcessRegionPersistentDataList(
            IEnumerable<IRegionPersistentData> dataList)
        {
            if (dataList.IsNullOrEmpty())
            {
                return null;
            }
            // Example: regions at (50,100) and (80,60) give a top-left of (50,60) and offsets of
            // (0,40) and (30,0).
            var pastedItemsTopLeft = new Point(double.MaxValue, double.MaxValue);
            foreach (IRegionPersistentData data in dataList)
            {
                Point itemLocation = data.Location;
                if (itemLocation.X < pastedItemsTopLeft.X)
                {
                    pastedItemsTopLeft.X = itemLocation.X;
                }
                if (itemLocation.Y < pastedItemsTopLeft.Y)
                {
                    pastedItemsTopLeft.Y = itemLocation.Y;
                }
            }
            var addItemsWithOffset = new Dictionary<IWhiteboardItem, Vector>();
            dataList.Each(data => addItemsWithOffset.Add(
                (IWhiteboardItem)data.Accept(InitializedRegionFactory.Instance),
                data.Location - pastedItemsTopLeft));
            return addItemsWithOffset;
        }

        /// <summary>
        /// Creates an equation control and sets its S-expression inside a command scope that holds
        /// a new compound command. It then moves the caret to the region end and activates the
        /// item. Any exception returns null, and the created control is discarded.
        /// </summary>
        static IEquationControl EquationFromSExpression(String sexp)
        {
            IEquationControl equationCopy = ControlCreator.CreateEquationControl(null);
            try
            {
                using (new CommandScope(new CompoundCommand()))
                {
                    // Negative literals are rewritten first, so a pasted "-3" becomes a negation
                    // of 3.
                    equationCopy.EquationSExpression = ConvertToValidSExpressionIfANegativeNumber(sexp);
                }
                equationCopy.NavigateRegionEnd();
                ItemManager.ActivateItem(equationCopy);
            }
            catch
            {
                return null;
            }
            return equationCopy;
        }
        /// <summary>
        /// A successful equation is returned alone at zero offset; null means the S-expression
        /// could not be applied.
        /// </summary>
        static IDictionary<IWhiteboardItem, Vector> ProcessSExpression(String sexp)
        {
            IEquationControl equationCopy = EquationFromSExpression(sexp);
            if (equationCopy == null)
            {
                return null;
            }
            return new Dictionary<IWhiteboardItem, Vector> {{equationCopy, new Vector(0, 0)}};
        }

        /// <summary>
        /// Multi-line text becomes a text block control and single-line text becomes a text box.
        /// Either one has the caret navigated in from the left, is activated, and is returned alone
        /// at zero offset.
        /// </summary>
        private static IDictionary<IWhiteboardItem, Vector> ProcessText(TextFormat currentTextFormat,
            string formattedText, string dataFormat, XmlLanguage proofingLanguage,
            bool hasMultipleLines,
            ITextStyleChangedHandler textStyleChangedHandler = null)
        {
            if (hasMultipleLines)
            {
                IParagraphControl textBlockItem = ControlCreator.CreateTextBlockControl(currentTextFormat,
                    proofingLanguage, formattedText, dataFormat, textStyleChangedHandler);
                textBlockItem.NavigateIntoItem(Direction.Left);
                ItemManager.ActivateItem(textBlockItem);
                var addItemsWithOffset = new Dictionary<IWhiteboardItem, Vector>();
                addItemsWithOffset.Add(textBlockItem, new Vector(0, 0));
                return addItemsWithOffset;
            }
            IRichTextBase textboxControl = ControlCreator.CreateTextboxControl(currentTextFormat, proofingLanguage,
                formattedText, dataFormat, false, textStyleChangedHandler, false);
            textboxControl.NavigateIntoItem(Direction.Left);
            ItemManager.ActivateItem(textboxControl);
            var addItemsWithOffset2 = new Dictionary<IWhiteboardItem, Vector>();
            addItemsWithOffset2.Add(textboxControl, new Vector(0, 0));
            return addItemsWithOffset2;
        }
    }

    /// <summary>
    /// Deserialization context for clipboard content: it has no package part, reports "Clipboard"
    /// as its file path, turns overrides on and keeps regions that do not affect calculation.
    /// </summary>
    internal class PasteDeS11NProvider : IDeS11NProvider
    {
        /// <summary>
        /// A single shared instance, so every ProcessPrimeXml call loads into the same XmlDocument.
        /// </summary>
        public static PasteDeS11NProvider Instance = new PasteDeS11NProvider();
        public ITextStyleChangedHandler TextStyleChangedHandler { get; set; }

        public PackagePart PackagePart { get { return null; } }

        public ISerializationHelper Helper { get { return _helper; } }

        public XmlNamespaceManager NameSpaceManager { get { return XmlWorksheetData.McdxNameSpaceManager; } }

        public XmlDocument XmlContentDocument { get { return _xmlDocument; } }

        public bool UseOverrides { get { return true; } }
        public string FilePath { get { return "Clipboard"; } }

        public string UnpackExternalObject(string itemidref)
        {
            throw new NotImplementedException();
        }

        public bool SkipRegionsNotAffectingCalculation { get { return false; } }

        public void UnpackFlowDocument(ref FlowDocument document, string itemidref)
        {
            throw new NotImplementedException();
        }

        public Stream UnpackProtectedPart(string itemIdRef)
        {
            throw new NotImplementedException();
        }

        private readonly ISerializationHelper _helper = new Valbeza.Controls.Core.Serialization.SerializationHelper();
        /// <summary>
        /// The one document that XmlContentDocument returns; ProcessPrimeXml initializes it and
        /// loads new XML into it on each paste.
        /// </summary>
        private readonly XmlDocument _xmlDocument = new XmlDocument();
    }
}
