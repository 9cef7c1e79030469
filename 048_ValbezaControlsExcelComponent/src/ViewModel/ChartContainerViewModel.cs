/*
 * View model for a chart OLE container holding a ChartContainerModel. It takes its initial size
 * from the OLE viewport, putting in a default size when the viewport is empty. It also forwards a
 * changed help server path from the worksheet properties into the model, as a local path or an
 * absolute URI.
 */
using System;
using System.Linq;
using System.Windows;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.PersistentData;


namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    //-------------------------------------------------------------------------
    public class ChartContainerViewModel : OleContainerItemViewModel<ChartContainerModel, IPublicChartContainerModel, chartContainerType>, IChartContainerViewModel
    {
        private ChartContainerModel _model;

        /// <summary>
        /// Passes 96x96 to the base as the default minimum size.
        /// </summary>
        public ChartContainerViewModel(ChartContainerModel model) : base(model, new Size(96.00000000000001, 96.00000000000001))
        {
            _model = model;
        }

        public override Size EstablishInitialSize()
        {
            const double defaultWidthInDips = 480.00000000000006;  // 5" in dips
            const double defaultHeightInDips = 288.00000000000006; // 3" in dips
            var oleContainerInitialSize = new Size(defaultWidthInDips, defaultHeightInDips);
            // An empty viewport is set to 480x288, and an assertion flags the case without
            // throwing.
            if (OleViewportSize.IsEmpty)
            {
                OleViewportSize = oleContainerInitialSize;
                DebugTools.FailAssertionDoNotThrow();
            }
            // The viewport size still passes through the size limits, so a larger
            // minimum size wins.
            return ApplySizeRestrictions(OleViewportSize);
        }

        public override void OnWorksheetPropertiesChanged(string[] propertyNames, IWorksheetProperties oldProperties, IWorksheetProperties newProperties)
        {
            base.OnWorksheetPropertiesChanged(propertyNames, oldProperties, newProperties);

            if (propertyNames.Contains("HelpServerPath"))
            {
                Uri uri;
                // Only an absolute URI is accepted. A file URI is stored as its local path and any
                // other as its absolute form. A relative or invalid value only triggers an
                // assertion and leaves the model unchanged, and an exception from the setter is
                // caught and asserted.
                if (Uri.TryCreate(newProperties.HelpServerPath, UriKind.Absolute, out uri))
                {
                    try
                    {
                        _model.HelpServerPath = uri.IsFile ? uri.LocalPath : uri.AbsoluteUri;
                    }
                    catch (Exception ex)
                    {
                        DebugTools.FailAssertion(ex);
                    }
                }
                else
                {
                    DebugTools.FailAssertion("Failed to create URI: " + newProperties.HelpServerPath);
                }
            }
        }
    }
}
