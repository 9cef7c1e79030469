/*
 * Generic WPF OLE container that acts as a whiteboard item and keeps its on-screen size locked to
 * the size set in its view model. A dimensions converter records each width or height the view
 * writes back through a binding, and view-model Width and Height changes are asserted against that
 * record. Arrange forces its result to the view model's size and asks the view model to resize the
 * OLE object when the arranged size differs from the render size. The whiteboard navigation and
 * activation members either return neutral values or assert.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.ExcelComponent.ViewModel;

namespace Valbeza.Controls.ExcelComponent.View
{
    //-------------------------------------------------------------------------
    public abstract class OleContainerItem<TViewModel, TModel, TIPublicModel, TPersistentData> : OleContainer<TViewModel, TModel, TIPublicModel, TPersistentData>, IOleContainerItem
        where TViewModel : OleContainerItemViewModel<TModel, TIPublicModel, TPersistentData>
        where TModel : OleContainerModel<TPersistentData>, TIPublicModel
        where TIPublicModel : IPublicOleContainerModel<TPersistentData>
        where TPersistentData : IOleObjectPersistentData
    {
        /// <summary>
        /// Last width and height written from the view through DimensionsConverter. It starts as
        /// the element's Width and Height at construction, which WPF leaves as NaN when unset.
        /// </summary>
        private Size _expectedSize;

        protected OleContainerItem(TViewModel viewModel, ResourceDictionary dictionary)
            : base(viewModel, dictionary)
        {
            _expectedSize = new Size(Width, Height);
        }

        public abstract ICalculationComponent Component { get; }

        #region IWhiteboardItem Members

        public event Action<IWhiteboardItem> OnGotFocusEvent;
        public event Action<IWhiteboardItem, Direction> RequestRemove;

        public double VerticalAlignmentOffset
        {
            get { return 0; }
        }

        public bool IsEmpty
        {
            get { return false; }
        }

        public void Activate(bool isActive)
        {
            DebugTools.FailAssertion("Should not be called.");
        }

        /// <summary>
        /// Returns null for every direction: the item offers no point to navigate into.
        /// </summary>
        public Vector? NavigateIntoItem(Direction direction)
        {
            return null;
        }

        public void SimulateMouseClick(Point location, int numberOfClicks)
        {
            DebugTools.FailAssertion("Should not be called.");
        }

        IOleContainerItemViewModel IOleContainerItem.ViewModel
        {
            get { return ViewModel; }
        }
        #endregion IWhiteboardItem Members

        /// <summary>
        /// Forwards to the view model, whose setter checks server availability when resizing starts
        /// while the OLE site is not running.
        /// </summary>
        public virtual bool IsResizing
        {
            get { return ViewModel.IsResizing; }
            set { ViewModel.IsResizing = value; }
        }

        /// <summary>
        /// Empty hook that subclasses can override to react to calculation engine errors.
        /// </summary>
        public virtual void OnEngineError(EngineError error)
        {
        }

        protected override IValueConverter GetDimensionsConverter()
        {
            return new DimensionsConverter(this);
        }

        /// <summary>
        /// Passes values through unchanged in both directions. ConvertBack also records the value
        /// as the expected width when the binding parameter is true, and as the expected height
        /// otherwise, so the parameter must be a boxed bool and the value a double.
        /// </summary>
        public class DimensionsConverter : IValueConverter
        {
            private readonly OleContainerItem<TViewModel, TModel, TIPublicModel, TPersistentData> _container;

            public DimensionsConverter(OleContainerItem<TViewModel, TModel, TIPublicModel, TPersistentData> oleContainer)
            {
                _container = oleContainer;
            }

            #region IValueConverter Members

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((bool)parameter)
                {
                    _container._expectedSize.Width = (double)value;
                }
                else
                {
                    _container._expectedSize.Height = (double)value;
                }
                return value;
            }

            #endregion IValueConverter Members
        }

        #region NotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// After base handling, a Width or Height change coming from the view model is only
        /// expected to match what the view last wrote through the converter. Any other value trips
        /// a dev assertion, because this container does not let the view model drive its
        /// dimensions.
        /// </summary>
        protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnViewModelPropertyChanged(sender, args);
            if (args.PropertyName == "Width" || args.PropertyName == "Height")
            {
                DebugTools.DevAssert(ViewModel.Width.IsEqualTo(_expectedSize.Width) &&
                                     ViewModel.Height.IsEqualTo(_expectedSize.Height),
                    "OLE Component doesn't support dimension change from ViewModel");
            }
        }

        #endregion // NotifyPropertyChanged Members


        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return ArrangeOverrideAux(arrangeBounds, true);
        }

        /// <summary>
        /// The base result is replaced by ExpectedSize whenever that size is valid and differs from
        /// it. For example, if base gives 100x50 while the view model holds 120x50, the assertion
        /// fails and 120x50 is returned. Then, if updating is requested and the result differs from
        /// the current RenderSize, the view model is told to resize the OLE object.
        /// </summary>
        protected Size ArrangeOverrideAux(Size arrangeBounds, bool updateOleSizeIfNeeded = true)
        {
            Size retVal = base.ArrangeOverride(arrangeBounds);
            Size expectedSize = ExpectedSize;
            if (!expectedSize.IsEmpty)
            {
                if (DebugTools.DevAssert(expectedSize.IsEqualTo(retVal)).Failed)
                {
                    // we don't want to surprise the container, but we really expect to get this size!
                    retVal = new Size(expectedSize.Width, expectedSize.Height);
                }
            }
            if (updateOleSizeIfNeeded && !retVal.IsEqualTo(RenderSize))
            {
                ViewModel.UpdateOleSizeIfNeeded();
            }
            return retVal;
        }
        

		/// <summary>
        /// This is the size as set by the user. The contents of the OLE component are not guaranteed to fill up
        /// all this space. The contents may be smaller than the reported size.
		/// </summary>
        protected Size ExpectedSize
        {
            get
            {
                // Both dimensions must be valid and positive. Otherwise the assertion fails and
                // Size.Empty is returned, which makes ArrangeOverrideAux keep the base size.
                bool validSizeByUser = ViewModel.Width.IsValid() && ViewModel.Width.IsGreaterThan(0) && ViewModel.Height.IsValid() && ViewModel.Height.IsGreaterThan(0);
                if (DebugTools.DevAssert(validSizeByUser).Failed)
                {
                    return Size.Empty;
                }
                return new Size(ViewModel.Width, ViewModel.Height);
            }
        }             

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Expects every render-size change to land on the view model's size, as
            // ArrangeOverrideAux enforces.
            DebugTools.DevAssert(sizeInfo.NewSize.Width.IsEqualTo(ViewModel.Width) && sizeInfo.NewSize.Height.IsEqualTo(ViewModel.Height));
            base.OnRenderSizeChanged(sizeInfo);
        }

        #region IHelpContext Members
        public string GetHelpContext()
        {
            DebugTools.FailAssertion("OleContainer help context shouldn't be exposed.");
            return null;
        }
		#endregion // IHelpContext Members

        protected override void HandleBeforeActiveStateToggled()
        {
            // Marks the item to be brought into view before its active state toggles.
            this.SetIsBringToView(true);
        }
    }
}
