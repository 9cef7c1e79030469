using System.Collections.Generic;
using Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The service that gathers selected regions into one <see cref="RegionCollectionWithProperty"/>,
    /// so a format change applies to all of them (group editing in text and mathboard regions).
    /// </summary>
    public class RegionCollectionWithPropertyCreator : IRegionCollectionWithPropertyCreator
    {
        public bool IsConnected { get; set; }

        public IRegionCollectionWithProperty CreateRegionCollection(IEnumerable<IWhiteboardItem> regions)
        {
            return new RegionCollectionWithProperty(regions);
        }
    }
}
