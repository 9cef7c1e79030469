/*
 * Restores an Excel component region through the container deserialization. Once loading
 * completes, the epilog asks the Excel component to recompute all of its errors.
 */
using Valbeza.Controls.ExcelComponent;
using Valbeza.PersistentData;

namespace Valbeza.Controls.Worksheet
{
    public class ExcelComponentPersistentData : ContainerRegionPersistentData
    {
        readonly ExcelComponentControl _excelComponent;
        public ExcelComponentPersistentData(ExcelComponentControl excelComponent) : base(excelComponent)
        {
            _excelComponent = excelComponent;
        }

        public override void DeserializeEpilog()
        {
            base.DeserializeEpilog();
            _excelComponent.UpdateAllErrors();
        }
    }
}
