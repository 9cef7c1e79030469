/*
 * OLE container item hosting the chart. It tracks a pixel render rectangle that is persisted as
 * SizeInPixels and passed to the public model whenever it changes. During resizing and arrange it
 * adds image freeze sources to the model and removes them afterwards. Any non-null engine error
 * clears the chart's traces and limits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Wpf;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.ExcelComponent.View
{
    using Valbeza.Controls.ExcelComponent.ViewModel;
    using Valbeza.Controls.ExcelComponent.Model;
    public class ChartContainer :
        OleContainerItem<ChartContainerViewModel, ChartContainerModel, IPublicChartContainerModel, chartContainerType>,
        IChartContainer
    {
        #region Implementation of IChartContainer
        IChartContainerViewModel IChartContainer.ViewModel => ViewModel;
        IPublicChartContainerModel IChartContainer.Model => PublicModel;
        #endregion

        /// <summary>
        /// Makes this type its own default style key, so its template comes from a style keyed by
        /// ChartContainer.
        /// </summary>
        static ChartContainer()
        {
            typeOfThis = typeof(ChartContainer);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeOfThis, new FrameworkPropertyMetadata(typeOfThis));
        }

        public ChartContainer()
            : this(new ChartContainerViewModel(new ChartContainerModel()))
        {
        }

        public ChartContainer(ChartContainerViewModel viewModel)
            : base(viewModel,
                   new ChartContainerErrorsDictionary())
        {
            // Registers the view model's command bindings on this element.
            AttachedProperties.SetRegisterCommandBindings(this, this.ViewModel.CommandBindings);
        }

        protected override void OnIsInPrintingPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            DebugTools.DevAssert(IsOleCreated && IsStorageEmpty != CanPrint);
        }

        /// <summary>
        /// The resize freeze source is added before the base flag turns on and removed after it
        /// turns off. Unchanged values return early, so adds and removes stay paired.
        /// </summary>
        public override bool IsResizing {
            get => base.IsResizing;
            set
            {
                if (value == IsResizing)
                {
                    return;
                }
                if (value)
                {
                    PublicModel.AddImageFreezeSource(ImageFreezeSources.AsynchronousResize);
                }
                base.IsResizing = value;
                if (!value)
                {
                    PublicModel.RemoveImageFreezeSource(ImageFreezeSources.AsynchronousResize);
                }
            }
        }

        public override void OnEngineError(EngineError error)
        {
            if (error != null)
            {
                PublicModel.ClearTracesAndLimits();
            }
        }

        #region Implementation of ISerilalizableRegionControl
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            return SetOlePersistentData(d11NProvider, (chartContainerType)data);
        }

        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            return GetOlePersistentData(s11NProvider, s11NProvider.Helper.GetRegionId(this).ToString());
        }
        #endregion

        #region Implementation of IExcelComponentContainer
        public override ICalculationComponent Component => PublicModel;

        protected override bool IsZoomAware => true;

        /// <summary>
        /// A stored pixel size is restored as a rectangle at the origin before the base class loads
        /// the rest.
        /// </summary>
        public override IList<IRegionPersistentData> SetOlePersistentData(IDeS11NProvider d11NProvider,
            chartContainerType data)
        {
            if (data.SizeInPixels != null)
            {
                RenderRectInPixels = new Int32Rect(0, 0, data.SizeInPixels.width, data.SizeInPixels.height);
            }
            return base.SetOlePersistentData(d11NProvider, data);
        }

        public override chartContainerType GetOlePersistentData(IS11NProvider s11NProvider, string uniqueId)
        {
            var result = base.GetOlePersistentData(s11NProvider, uniqueId);
            result.SizeInPixels = new IntegerSizeType
            {
                width = RenderRectInPixels.Width,
                height = RenderRectInPixels.Height
            };
            // Only width and height are saved, so the rectangle is expected to sit at the origin.
            DebugTools.DevAssert(RenderRectInPixels.X == 0 && RenderRectInPixels.Y == 0);
            return result;
        }

        protected override void ApplyPrintingZoom(double? zoom)
        {
            // Forces an unfrozen image whenever a printing zoom is set, and clears the force when
            // the zoom is null.
            ForceUnfreezeImage(zoom.HasValue);
            base.ApplyPrintingZoom(zoom);
        }

        protected override void OnZoomChanged()
        {
            ApplyRect(RenderSize);
        }

        public Int32Rect RenderRectInPixels
        {
            get => _renderRectInPixels;
            set
            {
                if (value == _renderRectInPixels)
                {
                    return;
                }
                _renderRectInPixels = value;
            }
        }

        public void ForceUnfreezeImage(bool force)
        {
            PublicModel.ForceUnfreezeImage(force);
        }
        /// <summary>
        /// When the site exists, the synchronous update freeze source is added with a flag that is
        /// true only if a previous RenderSize exists and the new size differs. The finally block
        /// always removes the source, even when the site is missing or arrange throws.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            try
            {
                Size retVal = ArrangeOverrideAux(arrangeBounds);
                if (SiteCreated)
                {
                    PublicModel.AddImageFreezeSource(ImageFreezeSources.SynchronousUpdate,
                        ((RenderSize != default(Size)) && !retVal.IsEqualTo(RenderSize)));
                    this.ViewModel.UpdateOleSizeIfNeeded();
                    ApplyRect(retVal, false);
                }
                return retVal;
            }
            finally
            {
                PublicModel.RemoveImageFreezeSource(ImageFreezeSources.SynchronousUpdate);
            }
        }

        /// <summary>
        /// Converts the size to a pixel rectangle. An empty rectangle changes nothing and is
        /// asserted as allowed, and arrange disallows it. A changed rectangle is stored and sent to
        /// the model; an equal one is ignored.
        /// </summary>
        private void ApplyRect(Size size, bool allowEmpty = true)
        {
            if (!SiteCreated)
            {
                DebugTools.LogData("ChartContainer.ApplyRect: Early return (siteCreated == false)");
                return;
            }
            Size unused = default(Size);
            var rect = GetRenderRectInPixels(size, out unused);
            DebugTools.LogData($"ChartContainer.ApplyRect: Start: {rect} (was: {RenderRectInPixels})");
            if (rect.IsEmpty)
            {
                DebugTools.DevAssert(allowEmpty);
            }
            else if (rect != RenderRectInPixels)
            {
                RenderRectInPixels = rect;
                PublicModel.SetRect(rect);
            }
            DebugTools.LogData($"ChartContainer.ApplyRect: End: {rect}");
        }        
        #endregion

        /// <summary>
        /// Set by the static constructor before any instance exists.
        /// </summary>
        private static readonly Type typeOfThis;
        private Int32Rect _renderRectInPixels;
    }
}
