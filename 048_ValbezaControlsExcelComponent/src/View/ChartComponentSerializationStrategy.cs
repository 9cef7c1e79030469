using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Controls.Core;
// The chart component's regions are of the spreadsheet component's region type (its items include the chart container).
using chartComponentRegionType = Valbeza.PersistentData.excelComponentRegionType;

namespace Valbeza.Controls.ExcelComponent.View
{
    /// <summary>
    /// Component Control: Serialization strategy for the chart component.
    /// </summary>    
    public class ChartComponentSerializationStrategy : OleBaseComponentSerializationStrategy
    {
        public ChartComponentSerializationStrategy(ChartComponentControl control, DelegateFunction0<IRegionType> regionCreator) : base(control, regionCreator)
        {
        }

        /// <summary>
        /// Returns null, after a debug assertion, when the factory does not produce a
        /// chartComponentRegionType.
        /// </summary>
        protected override IRegionInWhiteboardType ConvertToRegionPersistantData(IS11NProvider s11NProvider, IWhiteboardItem item)
        {
            var result = _control.RegionFactory
                .ConvertToIRegionType(_regionCreator, s11NProvider, item as System.Windows.UIElement)
                as chartComponentRegionType;
            if (result == null)
            {
                DebugTools.DevAssert(false);
                return null;
            }
            result.Location = GetLocation(item);
            return result;
        }
    }
}
