/*
 * Collects the whiteboard's items for saving. Each item, in the whiteboard's order, goes through a
 * subclass conversion, and the held control supplies item locations.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Include;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Whiteboard
{
    public abstract class WhiteBoardSerializationStrategy : ISerializationStrategy
    {
        private readonly WhiteboardControl _whiteboard;

        public abstract void SerializeRegionsEpilog(XmlDocument xmlDocument);

        protected WhiteBoardSerializationStrategy(WhiteboardControl control)
        {
            _whiteboard = control;
        }        

        /// <summary>
        /// Items whose conversion returns null are left out of the list, so a subclass can skip an
        /// item by returning null.
        /// </summary>
        public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
        {            
            IList<IRegionType> list = new List<IRegionType>();

            foreach (IWhiteboardItem item in _whiteboard.WhiteboardItems)
            {                               
                var  serializedItem = ConvertToRegionPersistantData(s11NProvider, item);
                if (serializedItem != null)
                {
                    list.Add(serializedItem);
                }                
            }
            return list;
        }

        protected abstract IRegionInWhiteboardType ConvertToRegionPersistantData(IS11NProvider s11NProvider, IWhiteboardItem item);

        /// <summary>
        /// Reads the location from the whiteboard control rather than from the item itself.
        /// </summary>
        public Point GetLocation(IWhiteboardItem element)
        {
            return _whiteboard.GetItemLocation(element);
        }        
    }
}
