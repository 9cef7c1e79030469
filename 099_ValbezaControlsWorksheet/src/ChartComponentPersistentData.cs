/*
 * Restores a chart component region. The work runs through the container deserialization in the
 * base class. After loading finishes, the epilog asks the chart component to recompute its errors.
 */
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.PersistentData;

namespace Valbeza.Controls.Worksheet
{
    public class ChartComponentPersistentData : ContainerRegionPersistentData
    {
        readonly ChartComponentControl _chartComponent;
        public ChartComponentPersistentData(ChartComponentControl chartComponent) : base(chartComponent)
        {
            _chartComponent = chartComponent;
        }

        public override void DeserializeEpilog()
        {
            base.DeserializeEpilog();
            // This runs after the base epilog, so the error update sees the fully restored
            // container state.
            _chartComponent.UpdateAllErrors();
        }
    }
}
