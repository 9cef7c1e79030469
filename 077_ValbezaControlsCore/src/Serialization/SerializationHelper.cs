/*
 * Holds the state shared across one save or load of a worksheet. A counter stamps regions with ids
 * through an attached property. Per-image-type tables map image content bytes to a stored path,
 * and a cache maps a worksheet's file path and timestamp to its stored path. It also keeps
 * application and schema version data and the region lists read back for each page part.
 * InitializeForWrite fills the version data, and the Add/Get pairs record and look up paths as
 * parts are written or read. Reset clears all of this except MC14TextStyles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Xml;
using SchemaNameEnum = Valbeza.Xml.SchemasManager.SchemaNameEnum;

namespace Valbeza.Controls.Core.Serialization
{
    public class SerializationHelper : ISerializationHelper
    {
        /// <summary>
        /// Indicates that the region is loaded from the another version of Mathcad file
        /// </summary>
        public static readonly DependencyProperty ConvertedFromProperty =
            DependencyProperty.RegisterAttached("ConvertedFrom",
                typeof(applicationVersionType?),
                typeof(SerializationHelper));


        /// <summary>
        /// The attached property has no metadata, so a region that never got an id reads as 0, the
        /// same value the first AssignNextRegionId after Reset hands out.
        /// </summary>
        public static readonly DependencyProperty RegionIdProperty =
            DependencyProperty.RegisterAttached("RegionId", typeof(long), typeof(SerializationHelper));

        /// <summary>
        /// A single shared comparer, used as the key comparer of every per-type image table that
        /// AddImagePath creates.
        /// </summary>
        private static readonly BytesComparer _byteArraysComparer = new BytesComparer();

        /// <summary>
        /// Compares byte arrays by content, so two separately produced hash arrays with equal bytes
        /// find the same table entry.
        /// </summary>
        public class BytesComparer : IEqualityComparer<byte[]>
        {
            public bool Equals(byte[] x, byte[] y)
            {
                if (x.Length != y.Length)
                {
                    return false;
                }

                for (int i = 0; i < x.Length; i++)
                {
                    if (x[i] != y[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// The hash is the plain sum of the bytes, so order is ignored: {1, 2} and {2, 1} both
            /// give 3, and only Equals tells them apart.
            /// </summary>
            public int GetHashCode(byte[] values)
            {
                int sum = 0;
                foreach (byte data in values)
                {
                    sum += data;
                }

                return sum;
            }
        }


        public string ApplicationName { get; set; }

        public Version AppVersion { get; set; }

        public string Release { get; set; }

        public Version FormatVersion { get; set; }

        public string EngineVersion { get; set; }

        /// <summary>
        /// The outer key is the image type, the inner key is the hash bytes compared by content,
        /// and the value is the stored path pair.
        /// </summary>
        private readonly Dictionary<string, Dictionary<byte[], Pair<string, Uri>>> _imagesHashTable = new Dictionary<string, Dictionary<byte[], Pair<string, Uri>>>();

        private readonly Dictionary<Pair<string, DateTime>, Pair<string, Uri>> _cachedWorksheetsTable = new Dictionary<Pair<string, DateTime>, Pair<string, Uri>>();

        public IDictionary<SchemaNameEnum, Version> SerializedSchemaVersions
        {
            get { return _serializedSchemaVersions ?? (_serializedSchemaVersions = new Dictionary<SchemaNameEnum, Version>()); }
        }

        private Dictionary<SchemaNameEnum, Version> _serializedSchemaVersions;

        public long GetRegionId(UIElement region)
        {
            return (long)region.GetValue(RegionIdProperty);
        }

        /// <summary>
        /// Post-increment: the region gets the current counter value and the counter moves on, so
        /// ids run 0, 1, 2 after Reset. GetNextRegionId draws from the same counter without tagging
        /// a region.
        /// </summary>
        public void AssignNextRegionId(UIElement region)
        {
            region.SetValue(RegionIdProperty, _regionId++);
        }

        public long GetNextRegionId()
        {
            long nextRegionId = _regionId;
            _regionId++;
            return nextRegionId;
        }

        public void SetRegionId(UIElement region, long regionId)
        {
            region.SetValue(RegionIdProperty, regionId);
        }

        /// <summary>
        /// Searches depth-first: each region is tested before its whiteboard items are searched
        /// recursively. The first match wins, and null is returned when nothing matches.
        /// </summary>
        public UIElement GetRegionById(IEnumerable<UIElement> regions, long value)
        {
            foreach (UIElement region in regions)
            {
                if (value == GetRegionId(region))
                {
                    return region;
                }

                if (region is IWhiteboardItemContainer container)
                {
                    UIElement result = GetRegionById(container.WhiteboardItems.OfType<UIElement>(), value);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only regions in the list itself are cleared; whiteboard items nested inside them keep
        /// their attached values.
        /// </summary>
        public void CleanSerializerTempData(IList<UIElement> regions)
        {
            if (regions == null)
            {
                return;
            }

            foreach (UIElement region in regions)
            {
                region.ClearValue(RegionIdProperty);
                region.ClearValue(ConvertedFromProperty);
            }
        }

        public void Reset()
        {
            _regionId = 0;
            _imagesHashTable.Clear();
            _cachedWorksheetsTable.Clear();
            AppVersion = null;
            Release = null;
            FormatVersion = null;
            ApplicationName = null;
            EngineVersion = null;
            SerializedSchemaVersions.Clear();

            CleanupRegions();
        }

        /// <summary>
        /// Schema versions are added in alphabetical order of the enum names. The id counter and
        /// path caches are left as they are.
        /// </summary>
        public void InitializeForWrite(string appName)
        {
            ApplicationName = appName;
            AppVersion = XmlWorksheetData.CurrentAppVersion;
            FormatVersion = XmlWorksheetData.CurrentFormatVersion;

            SerializedSchemaVersions.Clear();

            Dictionary<SchemaNameEnum, SchemasManager.SchemaData> schemaVersions = SchemasManager.ConstantSchemaDatas;
            foreach (var key in schemaVersions.Keys.OrderBy(key => key.ToString()))
            {
                SerializedSchemaVersions.Add(key, new Version(schemaVersions[key].Schema.Version));
            }
        }

        /// <summary>
        /// A null hash is ignored. For a type already seen, Dictionary.Add throws if the same hash
        /// bytes are already recorded. For a new type, a content-compared table is created holding
        /// this one entry.
        /// </summary>
        public void AddImagePath(string imageType, byte[] imageHash, Pair<string, Uri> imagePath)
        {
            if (imageHash == null)
            {
                return;
            }

            if (_imagesHashTable.ContainsKey(imageType))
            {
                Dictionary<byte[], Pair<string, Uri>> imageTypeHashTable = _imagesHashTable[imageType];
                imageTypeHashTable.Add(imageHash, imagePath);
                imageTypeHashTable.ContainsKey(imageHash);
            }
            else
            {
                var imageTypeTable = new Dictionary<byte[], Pair<string, Uri>>(_byteArraysComparer)
                {
                    { imageHash, imagePath }
                };
                _imagesHashTable.Add(imageType, imageTypeTable);
            }
        }

        /// <summary>
        /// Returns a pair of two nulls when the hash is null, the type is unknown or the hash is
        /// not recorded.
        /// </summary>
        public Pair<string, Uri> GetImagePath(string imageType, byte[] imageHash)
        {
            var result = new Pair<string, Uri>(null, null);
            if (imageHash != null && _imagesHashTable.ContainsKey(imageType))
            {
                Dictionary<byte[], Pair<string, Uri>> imageTypeTable = _imagesHashTable[imageType];
                if (imageTypeTable.ContainsKey(imageHash))
                {
                    result = imageTypeTable[imageHash];
                }
            }
            return result;
        }

        /// <summary>
        /// On a miss, the result holds an empty string and a null Uri, unlike GetImagePath, which
        /// returns null for the string.
        /// </summary>
        public Pair<string, Uri> GetCachedWorksheetPath(Pair<string, DateTime> fullFilePathAndTimeStamp)
        {
            var result = new Pair<string, Uri>(string.Empty, null);
            if (_cachedWorksheetsTable.ContainsKey(fullFilePathAndTimeStamp))
            {
                result = _cachedWorksheetsTable[fullFilePathAndTimeStamp];
            }
            return result;
        }

        /// <summary>
        /// If the key is already present, the existing entry stays and the new path is ignored.
        /// </summary>
        public void AddCachedPartPath(Pair<string, DateTime> fullFilePathAndTimeStamp, Pair<string, Uri> includePath)
        {
            if (_cachedWorksheetsTable.ContainsKey(fullFilePathAndTimeStamp))
            {
                return;
            }
            _cachedWorksheetsTable.Add(fullFilePathAndTimeStamp, includePath);
        }
        
        private readonly Dictionary<string, Mathcad14TextStyle> _textStyles = new Dictionary<string, Mathcad14TextStyle>();
        public Dictionary<string, Mathcad14TextStyle> MC14TextStyles
        {
            get
            {
                return _textStyles;
            }
        }

        public IList<IRegionPersistentData> MainRegions { get; set; }

        public IList<IRegionPersistentData> HeaderRegions { get; set; }

        public IList<IRegionPersistentData> FooterRegions { get; set; }

        public IList<IRegionPersistentData> FirstPageHeaderRegions { get; set; }

        public IList<IRegionPersistentData> FirstPageFooterRegions { get; set; }

        /// <summary>
        /// Header and footer lists are optional, so null counts as no errors.
        /// </summary>
        private static bool OptionalPartHasErrors(IList<IRegionPersistentData> elements)
        {
            return elements != null && elements.HasDeserializationErrors();
        }

        /// <summary>
        /// The main list is required, so null is treated like a list with errors.
        /// </summary>
        private static bool CompulsoryPartHasErrors(IList<IRegionPersistentData> elements)
        {
            return elements == null || elements.HasDeserializationErrors();
        }

        /// <summary>
        /// Example: with every header and footer list null and MainRegions loaded without errors,
        /// this is false. With MainRegions null, it is true.
        /// </summary>
        public bool ErrorsOccurredWhenLoadingRegions
        {
            get
            {
                DebugTools.DevAssert(MainRegions != null);
                return OptionalPartHasErrors(HeaderRegions)
                       || OptionalPartHasErrors(FooterRegions)
                       || OptionalPartHasErrors(FirstPageHeaderRegions)
                       || OptionalPartHasErrors(FirstPageFooterRegions)
                       || CompulsoryPartHasErrors(MainRegions);
            }
        }

        long _regionId;

        void CleanupRegions()
        {
            MainRegions = null;
            HeaderRegions = null;
            FooterRegions = null;
            FirstPageHeaderRegions = null;
            FirstPageFooterRegions = null;
        }
    }
}
