/*
 * Turns the regions handed in through RegionsToSerialize into stored region records, and leaves
 * the end-of-document step to the shared file manager. RegionsToSerialize must be set before
 * GetRegions runs. Each element is converted by the file manager's region factory, and its
 * location is taken from the attached property that the deserialization strategy sets.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using System.Collections.Generic;
using System.Xml;
using Valbeza.Serialization;
using Valbeza.PersistentData;

namespace Valbeza.Controls.Include
{
    public class IncludeWorksheetSerializationStrategy : ISerializationStrategy
    {
        private IList<UIElement> _regionsToSerialize;
        private readonly IncludeWorksheetFileManager _fileManager;

        public IncludeWorksheetSerializationStrategy(IncludeWorksheetFileManager fileManager)
        {
            _fileManager = fileManager;
        }

        public void SerializeRegionsEpilog(XmlDocument xmlDocument)
        {
            _fileManager.SerializationEpilog(xmlDocument);
        }

        public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
        {
            IList<IRegionType> regions = new List<IRegionType>();

            DebugTools.AssertNotNull(_regionsToSerialize);
            // The provider argument is only checked against the file manager's own provider and
            // plays no other part here.
            DebugTools.DevAssert(s11NProvider == _fileManager.S11NProvider);

            foreach (var currentElement in _regionsToSerialize)
            {
                // Results that are not whiteboard region types are dropped, so such elements leave
                // no record.
                var regionType = _fileManager.RegionFactory.ConvertToIRegionType(() =>
                                                    new cachedWorksheetRegionType(), _fileManager,
                                                    currentElement) as IRegionInWhiteboardType;
                if (regionType != null)
                {

                    regionType.Location = DocumentAttachedProperties.GetLocation(currentElement);
                    regions.Add(regionType);
                }
                
            }
            return regions;
        }

        public IList<UIElement> RegionsToSerialize
        {
            set { _regionsToSerialize = value; }
        }
    }
}
