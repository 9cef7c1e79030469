/*
 * Loads a worksheet file that an include region points to, and writes it into or reads it back
 * from a cached part inside a host package. OpenFile checks the path and opens the file as a
 * package. It then reads the optional calculation settings part, deserializes the main part's
 * regions and reads the core metadata. WriteIncludedWorksheetToPackage and
 * ReadIncludedWorksheetFromPackage round-trip those regions through a part whose URI comes from
 * PathIndexes. The _isInCacheSerialization flag makes the epilog hooks also write or read the
 * calculation settings under the cachedWorksheet root. During writing, packing calls for nested
 * content are forwarded to the active serializer, with ids prefixed by PathIndexes.
 */
using System;
using System.Xml;
using System.Windows;
using System.IO.Packaging;
using System.Collections.Generic;
using System.Xml.Schema;
using Valbeza.PersistentDataObjects;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Settings;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.IO;
using static Valbeza.DebugTools;
using Valbeza.Xml;
using Valbeza.Wpf;
using System.Windows.Documents;
using System.IO;

namespace Valbeza.Controls.Include
{
  /// <summary>
  /// Implements IS11NProvider and passes itself to both strategies, so the serializer's epilog and
  /// packing calls come back to this instance.
  /// </summary>
  public class IncludeWorksheetFileManager : IS11NProvider
  {
    private SerializationHelper _serializationHelper;
    private IncludeFileDeserializationStrategy _deserializationStrategy;
    private IncludeWorksheetSerializationStrategy _serializationStrategy;
    private Valbeza.Controls.Core.Serialization.IMetadataModel _metadataModel;
    private readonly IPackageOperationsProvider _packageOpsProvider;
    private CalculationOptions _calcOptions;
    private CalculationVariables _calcVariables;
    /// <summary>
    /// True only while a cached part is being written or read, so OpenFile's deserialization never
    /// runs the calculation-settings epilogs.
    /// </summary>
    private bool _isInCacheSerialization;
    /// <summary>
    /// The {0} placeholder is replaced by PathIndexes, so PathIndexes "2" yields a part file named
    /// include2.xml.
    /// </summary>
    private const string IncludeUri = @"/mathcad/include/include{0}.xml";
    private const string IncludeMimeType = @"application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.include+xml";
    /// <summary>
    /// Non-null only inside WriteIncludedWorksheetToPackage; the forwarding members go through
    /// S11NProvider, which asserts on it.
    /// </summary>
    private McdxSerializer _serializer;
    public ITextStyleChangedHandler TextStyleChangedHandler { get; }

    public IncludeWorksheetFileManager()
    {
      // Regions is still null here, so Reset only builds the serialization objects and clears the
      // calculation settings.
      Reset();
      _packageOpsProvider = PackageOperationsProvider.Instance;
    }

    internal IRegionFactory RegionFactory { get; set; }
    internal IList<UIElement> Regions { get; set; }
    public string PathIndexes { get; set; }

    /// <summary>
    /// Replaces the helper, both strategies and the metadata model with fresh instances and drops
    /// the calculation settings. Regions is emptied in place with Clear rather than replaced, so
    /// any other holder of the same list also sees it empty.
    /// </summary>
    internal void Reset()
    {
      InitializeSerialization();
      ResetCalcSettings();
      if (Regions != null)
        Regions.Clear();
    }

    internal CalculationVariables DocCalculationVariables
    {
      get { return _calcVariables; }
      set { _calcVariables = value; }
    }

    internal CalculationOptions DocCalculationOptions
    {
      get { return _calcOptions; }
      set { _calcOptions = value; }
    }

    private void InitializeSerialization()
    {
      _serializationHelper = new SerializationHelper();
      _deserializationStrategy = new IncludeFileDeserializationStrategy(this);
      _serializationStrategy = new IncludeWorksheetSerializationStrategy(this);
      _metadataModel = new MetadataModel();
    }

    private void ResetCalcSettings()
    {
      _calcOptions = null;
      _calcVariables = null;
    }

    internal void OpenFile(string filePath, bool cacheValid)
    {
      // An empty or null path does nothing. A missing file throws FileNotFoundException, and a
      // file that FileManager does not accept as a package throws FormatException.
      if (string.IsNullOrEmpty(filePath)) return;
      if (!File.Exists(filePath))
        throw new FileNotFoundException(filePath);
      var fileExtension = Path.GetExtension(filePath);
      if (FileManager.IsPackage(filePath, fileExtension, true))
        OpenPackage(filePath, cacheValid);
      else
        throw new FormatException(filePath);
    }

    private void OpenPackage(string filePath, bool cacheValid)
    {
      // The stream is opened with full sharing. A zero-length file is skipped, which leaves
      // Regions and the settings from any earlier load untouched.
      using (var input = PackageOperationsProvider.OpenFileStreamForReadWithFullShare(filePath))
        if (input.Length > 0)
          using (var package = Package.Open(input))
            Open(package, cacheValid);
    }

    private void Open(Package package, bool cacheValid)
    {
      try
      {
        // The settings part is optional. When it is absent, _calcOptions and _calcVariables keep
        // their current values, which are null after Reset.
        var calcPart = _packageOpsProvider.GetSinglePartByContentType(package, "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.settings.calculation+xml");
        if (calcPart != null)
        {
          _calcOptions = new CalculationOptions();
          _calcVariables = new CalculationVariables();
          var calculationSettings = new CalculationSettings(_calcVariables, _calcOptions, "http://schemas.vendor.example/mathcad/settings/calculation10");
          new SerializableXmlPackagePart(calculationSettings, SerializableXmlPackagePart.OnWriteValidationFailedDevAssert).Read(calcPart);
        }
        var packageMain = _packageOpsProvider.GetMainPartFromPackage(package);
        using (var mainStream = packageMain.GetStream(FileMode.Open))
        {
          // Must be set before Deserialize, because the same strategy instance is used by the
          // deserializer below.
          _deserializationStrategy.CacheValid = cacheValid;
          using (var deserializer = new McdxDeserializer(string.Empty, packageMain, _deserializationStrategy, _serializationHelper, new worksheetRegionCollectionSerializer(), true, null))
          {
            // Only regions that affect calculation are loaded from the main part.
            deserializer.SkipRegionsNotAffectingCalculation = true;
            deserializer.Deserialize(mainStream);
            // Runs after the whole stream is deserialized. If it throws, Regions is not reassigned
            // and the metadata is not read, but the finally block still runs.
            deserializer.ThrowFirstRegionDeserializationExceptionIfExists();
          }

          // Takes the list the strategy built, replacing the previous Regions reference.
          Regions = _deserializationStrategy.Regions;
        }

        //read mcdx metadata
        using (var metadataStream = _packageOpsProvider.GetCoreMetadataPartFromPackage(package).GetStream(FileMode.Open))
        {
          using (var reader = new StreamReader(metadataStream))
          {
            new SpiritMetadataSerializer().Deserialize(reader, _metadataModel);
          }
        }
      }
      finally
      {
        // Runs on success or failure, so the temporary serializer data is cleaned on whatever
        // Regions holds and the helper is reset for the next load or save.
        _serializationHelper.CleanSerializerTempData(Regions);
        _serializationHelper.Reset();
      }
    }

    private void SerializeCalculationSettings(XmlDocument xmlContentDocument)
    {
      // Nothing is written unless both the variables and the options are present.
      if (_calcVariables == null || _calcOptions == null)
        return;

      // The calculation element is written as a child of the document's root cachedWorksheet node
      // through an XmlNodeWriter positioned there.
      var path = SpiritResolver.SimpleXpathCreator("/", "ws", new[] { "cachedWorksheet" });
      var contentRoot = xmlContentDocument.SelectSingleNode(path, XmlWorksheetData.McdxNameSpaceManager);
      using (var writer = new XmlNodeWriter(contentRoot))
        calculation.XmlSerializer.Serialize(writer, SetCalculationData(_calcVariables, _calcOptions));
    }

    private void DeSerializeCalculationSettings(XmlDocument xmlContentDocument)
    {
      var path = SpiritResolver.SimpleXpathCreator("/", "ws", new[] { "cachedWorksheet" });
      var contentRoot = xmlContentDocument.SelectSingleNode(path, XmlWorksheetData.McdxNameSpaceManager);
      var path1 = SpiritResolver.SimpleXpathCreator(".//", "cl", new[] { "calculation" });
      // Searches any depth under the cachedWorksheet root. If no calculation element exists, the
      // current settings stay as they are.
      var pod = contentRoot.SelectSingleNode(path1, XmlWorksheetData.McdxNameSpaceManager);
      if (pod != null)
      {
        // Both fields are overwritten, and either can become null if its section is missing in the
        // element.
        using (var reader = new XmlNodeReader(pod))
          GetCalculationData((calculation)calculation.XmlSerializer.Deserialize(reader),
            out _calcVariables, out _calcOptions);
      }
    }

    internal PackagePart WriteIncludedWorksheetToPackage(Package package)
    {
      // PathIndexes must be set before this call, because it names the new part.
      var partUri = string.Format(IncludeUri, PathIndexes);

      _serializationStrategy.RegionsToSerialize = Regions;
      // Set before serializing so that SerializationEpilog appends the calculation settings to the
      // cached content.
      _isInCacheSerialization = true;
      var part = _packageOpsProvider.AddPartToPackage(package, partUri, IncludeMimeType);
      // Stored in the field so that the S11NProvider forwarding members reach this serializer
      // while Serialize is running.
      _serializer = new McdxSerializer(part, _serializationStrategy, _serializationHelper, new cachedWorksheetRegionCollectionSerializer(), SerializableXmlPackagePart.OnWriteValidationFailedDevAssert, true,null);
      _serializer.Serialize(part, false);
      _serializer = null;
      _isInCacheSerialization = false;
      return part;
    }


    internal void ReadIncludedWorksheetFromPackage(PackagePart cachedPart)
    {
      try
      {
        // Set before deserializing so that DeserializationEpilog restores the calculation settings
        // from the cached part.
        _isInCacheSerialization = true;

        using (var cachedStream = cachedPart.GetStream(FileMode.Open))
        using (var deserializer = new McdxDeserializer(string.Empty, cachedPart, _deserializationStrategy, _serializationHelper, new cachedWorksheetRegionCollectionSerializer(), true, null))
        {
          deserializer.Deserialize(cachedStream);
          Regions = _deserializationStrategy.Regions;
        }
      }
      finally
      {
        _serializationHelper.CleanSerializerTempData(Regions);
        _serializationHelper.Reset();
        _isInCacheSerialization = false;
      }
    }

    /// <summary>
    /// Integer variables are stored as strings, so IndexOrigin 1 becomes "1". The single
    /// UnitsAndConstantsInSymbolics option feeds both the unitsinsymbolics and constantsinsymbolics
    /// attributes.
    /// </summary>
    private static calculation SetCalculationData(CalculationVariables variables, CalculationOptions options)
    {
      return new calculation
      {
        builtInVariables = new calculationBuiltInVariables()
        {
          arrayorigin = variables.IndexOrigin.ToString(),
          constrainttolerance = variables.CTol,
          convergencetolerance = variables.Tol,
          prncolwidth = variables.PRNColWidth.ToString(),
          prnprecision = variables.PRNPrecision.ToString(),
          randomseed = variables.RandSeed.ToString()
        },
        
        calculationBehavior = new calculationCalculationBehavior()
        {
          automaticrecalculation = options.IsAutoCalcOn,
          exactboolean = options.StrictComparisions,
          matrixstrictsingularitycheck = options.StrictSingularityChecking,
          stringsuseorigin = options.StringsIndexedFromOrigin,
          unitsinsymbolics = options.UnitsAndConstantsInSymbolics,
          constantsinsymbolics = options.UnitsAndConstantsInSymbolics,
          symbolicengine = options.SymbolicEngineType,
          binocthexmode = options.BinOctHexMode
        }
      };
    }

    /// <summary>
    /// This reverses SetCalculationData. The string variables go through int.Parse, so "1" becomes
    /// 1 and non-integer text throws FormatException. Only unitsinsymbolics is read back into
    /// UnitsAndConstantsInSymbolics, and constantsinsymbolics is ignored.
    /// </summary>
    private static void GetCalculationData(calculation calculationData, out CalculationVariables variables,
      out CalculationOptions options)
    {
      // A null calculation yields null for both outputs. Each section that is missing yields null
      // for its output alone.
      variables = null;
      options = null;
      if (calculationData == null)
        return;

      if (calculationData.builtInVariables != null)
        variables = new CalculationVariables
        {
          IndexOrigin = int.Parse(calculationData.builtInVariables.arrayorigin),
          CTol = calculationData.builtInVariables.constrainttolerance,
          Tol = calculationData.builtInVariables.convergencetolerance,
          PRNColWidth = int.Parse(calculationData.builtInVariables.prncolwidth),
          PRNPrecision = int.Parse(calculationData.builtInVariables.prnprecision),
          RandSeed = int.Parse(calculationData.builtInVariables.randomseed),
        };

      if (calculationData.calculationBehavior != null)
        options = new CalculationOptions
        {
          IsAutoCalcOn = calculationData.calculationBehavior.automaticrecalculation,
          StrictComparisions = calculationData.calculationBehavior.exactboolean,
          StrictSingularityChecking = calculationData.calculationBehavior.matrixstrictsingularitycheck,
          StringsIndexedFromOrigin = calculationData.calculationBehavior.stringsuseorigin,
          UnitsAndConstantsInSymbolics = calculationData.calculationBehavior.unitsinsymbolics,
          SymbolicEngineType = calculationData.calculationBehavior.symbolicengine,
          BinOctHexMode = calculationData.calculationBehavior.binocthexmode
        };
    }

    //IS11NProvider
    public void SerializationEpilog(XmlDocument xmlDocument)
    {
      // Outside a cached write, nothing extra is added to the serialized document.
      if (_isInCacheSerialization)
        SerializeCalculationSettings(xmlDocument);
    }
    /// <summary>
    /// Outside a cached read, for example during OpenFile, any calculation element in the content
    /// is ignored here.
    /// </summary>
    public void DeserializationEpilog(XmlDocument xmlDocument)
    {
      if (_isInCacheSerialization)
        DeSerializeCalculationSettings(xmlDocument);
    }

    /// <summary>
    /// These properties forward to the active serializer and are only usable during
    /// WriteIncludedWorksheetToPackage.
    /// </summary>
    public PackagePart PackagePart => S11NProvider.PackagePart;
    public ISerializationHelper Helper => S11NProvider.Helper;
    public XmlNamespaceManager NameSpaceManager => S11NProvider.NameSpaceManager;
    public XmlDocument XmlContentDocument => S11NProvider.XmlContentDocument;

    private string ConstructUniqueIdForIncluded(string includedId)
    {
      // For example, PathIndexes "2" and id "abc" give "2_abc", which keeps ids from different
      // included worksheets apart in the host package.
      return PathIndexes + "_" + includedId;
    }

    public string PackImage(ImagePackagingInformation pictureInfo)
    {
      // Images are rejected outright with NotSupportedException instead of being forwarded.
      throw new NotSupportedException("include region shouldn't contain image");
    }

    public string PackExternalObject(string sourceFileName, string objectUniqueId,
      ExternalObjectType objectType)
    {
      // Only the id is rewritten; the source file and object type pass through unchanged.
      return S11NProvider.PackExternalObject(sourceFileName, ConstructUniqueIdForIncluded(objectUniqueId), objectType);
    }

    public string PackIncludedWorksheet(string fullFilePath, DateTime lastSavedDate, string includedUniqueId, Func<Package, string, PackagePart> writePackagePart)
    {
      // Nested includes are forwarded with the prefixed id, so the nested part's PathIndexes-based
      // naming builds on this level's prefix.
      return S11NProvider.PackIncludedWorksheet(fullFilePath, lastSavedDate, ConstructUniqueIdForIncluded(includedUniqueId), writePackagePart);
    }

    public string PackFlowDocument(FlowDocument flowDocument, string flowUniqueId)
    {
      return S11NProvider.PackFlowDocument(flowDocument, ConstructUniqueIdForIncluded(flowUniqueId));
    }

    public string PackProtectedPart(Stream content, string uniqueId, string regionType)
    {
      return S11NProvider.PackProtectedPart(content, ConstructUniqueIdForIncluded(uniqueId), regionType);
    }

    /// <summary>
    /// Forwarded like the other members, so it is valid only while _serializer is set.
    /// </summary>
    public bool UseOverrides => S11NProvider.UseOverrides;

    public IS11NProvider S11NProvider
    {
      get
      {
        // Asserts that a cached write is in progress before handing out the serializer.
        AssertNotNull(_serializer);
        return _serializer;
      }
    }
  }
}
