/*
 * Serializes Excel component regions. For each whiteboard item, the strategy builds region data
 * through the control's region factory and records the item's location. The control's constructors
 * supply a creator producing excelComponentRegionType.
 */
using System.Windows;

using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Serialization;
using static Valbeza.DebugTools;
using Valbeza.Controls.ExcelComponent.View;

namespace Valbeza.Controls.ExcelComponent
{
    public class ExcelComponentSerializationStrategy : OleBaseComponentSerializationStrategy
    {
        public ExcelComponentSerializationStrategy(ExcelComponentControl control, DelegateFunction0<IRegionType> regionCreator) : base(control, regionCreator)
        {
        }

        /// <summary>
        /// If the factory result is not an excelComponentRegionType, including null, a debug
        /// assertion fires and null is returned. Otherwise the item's location is copied onto the
        /// region data.
        /// </summary>
        protected override IRegionInWhiteboardType ConvertToRegionPersistantData(IS11NProvider s11NProvider, IWhiteboardItem item)
        {
            if (_control.RegionFactory.ConvertToIRegionType(_regionCreator, s11NProvider, item as UIElement) is not excelComponentRegionType regionData)
            {
                DevAssert(false);
                return null;
            }
            regionData.Location = GetLocation(item);
            return regionData;
        }
    }
}
