/*
 * A board control that acts as a collapsible container of whiteboard items and keeps its collapse,
 * border, protection and size state in its view model. Construction creates the view model, the
 * region (de)serialization strategies and the dialog callbacks, then merges the view model's
 * command bindings. View model property changes are turned into CollapsedStateChanged,
 * ProtectedStateChanged and BorderStateChanged events. A protection change also switches
 * CanActivate, which the focus and navigation overrides honour. The print viewport decides which
 * contained items are printed. Persistence uses AreaType for files and AreaTypeXamlCopyDataObject
 * for XAML copies.
 */
namespace Valbeza.Controls.CollapsibleArea
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Threading;

    using JetBrains.Annotations;

    using Valbeza.Calculation.Core;
    using Valbeza.Controls.Core;
    using Valbeza.Controls.Core.Protection;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.Controls.Mathboard;
    using Valbeza.Controls.Whiteboard;
    using Valbeza.Core;
    using Valbeza.FunctionalitiesLimitation;
    using Valbeza.PersistentData;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Serialization;
    using Valbeza.Services;
    using Valbeza.Undo;
    using Valbeza.Wpf;

    /// <summary>
    /// A container that holds a list of IWhiteboardItems and has the ability to be collapsed.
    /// You can drag any item and drop it on top of a collapsible area to store the item inside the collapsible area.
    /// </summary>
    [TemplatePart(Name = ToggleButtonCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = DragBorderName, Type = typeof(RegionBorder))]
    public partial class CollapsibleAreaControl : MathboardControl, ICollapsibleAreaControl
    {
        public static readonly RoutedUICommand AreaControlToggleCollapseState =
            new RoutedUICommand("AreaControlToggleCollapseState", "Toggle Collapse State", typeof(CollapsibleAreaControl));

        /// <summary>
        /// This command carries the Order_Group functionality key, unlike the toggle command above.
        /// </summary>
        public static readonly RoutedUICommand BorderVisibilityCommand =
            new RoutedUICommandWithFunctionalityKey("AreaControlBorderState", "Border State", typeof(CollapsibleAreaControl), EnumFunctionalityKey.Order_Group);

        /// <summary>
        /// Template part names; the control template must use exactly these names for the parts.
        /// </summary>
        internal const string ToggleButtonCanvasName = "PART_AreaSection";
        internal const string DragBorderName = "PART_DragBorder";
        public static readonly DependencyProperty ControlWidthProperty =
            DependencyProperty.Register("ControlWidth", typeof(double), typeof(WhiteboardControl),
                                        new PropertyMetadata(ControlWidthChangedHandler));

        /// <summary>
        /// The callback is static and shared, so objects that are not areas are ignored. A width of
        /// 1 or less, such as 0, is not forwarded and the view model keeps its last width. A larger
        /// width, such as 320, becomes AreaWidth, MinimumWidth and ContentWidth alike.
        /// </summary>
        private static void ControlWidthChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is CollapsibleAreaControl control)) {
                return;
            }

            var newWidthValue = (double) e.NewValue;
            if (newWidthValue > 1) {
                (control.DataContext as ICollapsibleAreaViewModel).AreaWidth = newWidthValue;
                (control.DataContext as WhiteboardViewModel).MinimumWidth = newWidthValue;
                (control.DataContext as WhiteboardViewModel).ContentWidth = newWidthValue;
            }
        }

        public double ControlWidth
        {
            get { return (double) GetValue(ControlWidthProperty); }
            set { SetValue(ControlWidthProperty, value); }
        }

        /// <summary>
        /// Both strategies are assigned in each constructor. The persistent-data methods below read
        /// the regions through them.
        /// </summary>
        protected override ISerializationStrategy SerializationStrategy
        {
            get;
            set;
        }

        protected override IDeserializationStrategy DeserializationStrategy
        {
            get;
            set;
        }

        public static readonly DependencyProperty ControlMinHeightProperty =
            DependencyProperty.Register("ControlMinHeight", typeof(double), typeof(WhiteboardControl),
                                        new PropertyMetadata(ControlMinHeightChangedHandler));

        /// <summary>
        /// Unlike the width, the minimum height is forwarded with no lower threshold.
        /// </summary>
        private static void ControlMinHeightChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is CollapsibleAreaControl control)) {
                return;
            }

            var newMinHeightValue = (double) e.NewValue;
            (control.DataContext as WhiteboardViewModel).MinimumHeight = newMinHeightValue;
        }

        public double ControlMinHeight
        {
            get { return (double) GetValue(ControlMinHeightProperty); }
            set { SetValue(ControlMinHeightProperty, value); }
        }

        /// <summary>
        /// The public constructor passes a CollapsibleAreaViewModel to the base, so this cast finds
        /// the area-specific members.
        /// </summary>
        private ICollapsibleAreaViewModel AreaViewModel
        { get { return ViewModel as ICollapsibleAreaViewModel; } }

        /// <summary>
        /// The empty lambda as initial value lets FireHookupSizeChangedHandler invoke the event
        /// without a null check.
        /// </summary>
        public event Action HookupSizeChangedHandler = () => { };

        public CollapsibleAreaControl()
            : this((Size?)null) { }

        /// <summary>
        /// The grid cell size, which may be null, goes to the new view model together with a fresh
        /// model.
        /// </summary>
        public CollapsibleAreaControl(Size? gridCellSize)
            : base(new CollapsibleAreaViewModel(new CollapsibleAreaModel(), gridCellSize))
        {
            InitializeComponent();

            // The serialization strategy receives a factory for worksheetRegionType objects.
            SerializationStrategy = new CollapsibleAreaSerializationStrategy(this,
                                                                             () => new worksheetRegionType());
            DeserializationStrategy = new CollapsibleAreaDeserializationStrategy(this);
            // The view model asks for dialogs through these delegates. Each call builds a new
            // AreaProtectionDictionary for its texts and uses the main window as owner.
            AreaViewModel.ShowProtectionDialogRequest
                = state => ProtectDialog.ShowProtectionDialog(state, new AreaProtectionDictionary(), Application.Current.MainWindow);

            AreaViewModel.ShowUnProtectDialogRequest
                = pwdCheck => UnprotectDialog.ShowUnProtectDialog(pwdCheck, new AreaProtectionDictionary(), Application.Current.MainWindow);

            AreaViewModel.ShowWarningDialogRequest = messageKey=> ShowWarningDialog(messageKey);

            // Runs after the view model is in place, because the bindings come from it.
            BindCommands();
        }

        /// <summary>
        /// Binds on the control the area's commands (fold, lock, border) that its view model binds,
        /// those the base constructor has not taken over yet.
        /// </summary>
        private void BindCommands()
        {
            foreach (CommandBinding binding in AreaViewModel.CommandBindings)
            {
                // The check skips a binding instance that is already in the collection, so it is
                // never added twice.
                if (!CommandBindings.Contains(binding))
                    CommandBindings.Add(binding);
            }
        }

        private static IMessageBoxManager _messageBoxMngr;

        private static IMessageBoxManager MessageBoxManager
        {
            get
            {
                // The cached service is fetched again from the registry when none is cached or the
                // cached one is no longer connected.
                if (_messageBoxMngr == null || !((IService)_messageBoxMngr).IsConnected) {
                    return _messageBoxMngr = AppServiceRegistry.GetService<IMessageBoxManager>();
                }

                return _messageBoxMngr;
            }
        }

        public ITextStyleChangedHandler TextStyleChangedHandler { get; set; }

        private static void ShowWarningDialog(string messageKey)
        {
            // The message text is looked up by key in a new AreaProtectionDictionary. A key that
            // is not found gives null text.
            MessageBoxManager.ShowOkDialog(Application.Current.MainWindow, (string) new AreaProtectionDictionary()[messageKey], WpfUtils.ApplicationFullName, MessageBoxImage.Warning);
        }

        /// <summary>For the XamlCopy which needs new AreaViewModel Clone.</summary>
        private CollapsibleAreaControl(CollapsibleAreaControl original) : base(original.AreaViewModel.Clone())
        {
            InitializeComponent();

            // Clone the merged ResourceDictionaries (e.g. which hold DataTemplates needed for deserialization).
            if (Resources.MergedDictionaries.Count != original.Resources.MergedDictionaries.Count) {
                foreach (var mergedDict in original.Resources.MergedDictionaries) {
                    if (!Resources.MergedDictionaries.Contains(mergedDict)) {
                        Resources.MergedDictionaries.Add(mergedDict);
                    }
                }
            }

            // The clone takes the original's region factory so it creates regions the same way.
            RegionFactory = original.RegionFactory;

            SerializationStrategy = new CollapsibleAreaSerializationStrategy(this, () => new worksheetRegionType());
            DeserializationStrategy = new CollapsibleAreaDeserializationStrategy(this);
            BindCommands();
        }

        public override void CanInsertVerticalSpace(object sender, CanExecuteRoutedEventArgs e)
        {
            // A collapsed area refuses vertical space insertion; otherwise the base class decides.
            if (IsCollapsed) {
                e.CanExecute = false;
                return;
            }
            base.CanInsertVerticalSpace(sender, e);
        }

        protected override string GetInternalHelpContext()
        {
            return "CollapsibleAreaControl";
        }

        /// <summary>
        /// An area gives its items no block roles (solve-block or component sections).
        /// </summary>
        public override string GetBlockEquationTypeAttributeName(IWhiteboardItem item)
        {
            return string.Empty;
        }

        /// <summary>
        /// The explicit ICloneable member delegates to the typed Clone, which uses the private copy
        /// constructor.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public CollapsibleAreaControl Clone()
        {
            return new CollapsibleAreaControl(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rect? PrintViewport
        {
            get
            {
                return AreaViewModel.PrintViewport;
            }
            set
            {
                // An unchanged viewport returns early, so the printing flags of the items are not
                // recomputed.
                if (AreaViewModel.PrintViewport == value) {
                    return;
                }
                AreaViewModel.PrintViewport = value;
                HandlePrintViewportChanged(this, RenderSize);
            }
        }

        /// <summary>
        /// The result has four cases. With no viewport, every item's printing flag is cleared. With
        /// a viewport on a collapsed area, or an empty viewport, every item is marked as not
        /// printed. A viewport equal to the full rendered rectangle marks every item as printed.
        /// Any other viewport is tested item by item. Example: with a render size of 400x300, a
        /// viewport of (0,0,400,300) prints all items, while (0,100,400,100) tests each item.
        /// </summary>
        internal static void HandlePrintViewportChanged(ICollapsibleAreaControl area, Size renderSize)
        {
            // Collapsing overrides any viewport that is set, so a collapsed area prints none of
            // its items.
            var effectivePortPrint = area.PrintViewport.HasValue && area.IsCollapsed ? Rect.Empty : area.PrintViewport;
            if (effectivePortPrint.HasValue) {
                bool? isInPrintCommon = null;

                var viewportPrintCommon = effectivePortPrint.Value;
                if (viewportPrintCommon.IsEmpty) {
                    isInPrintCommon = false;
                }
                else if (viewportPrintCommon.IsEqualTo(new Rect(new Point(0, 0), renderSize))) {
                    isInPrintCommon = true;
                }
                if (isInPrintCommon.HasValue) {
                    area.WhiteboardItems.Each(item => area.WhiteboardItemManager.SetItemIsInPrinting(item, isInPrintCommon.Value));
                }
                else {
                    var areaItemMgr = area.WhiteboardItemManager;
                    foreach (var item in area.WhiteboardItems) {
                        Rect relativeViewportPrint;
                        var isItemInViewPortPrint = IsItemInViewPort(areaItemMgr, item, viewportPrintCommon, out relativeViewportPrint);

                        if (!isItemInViewPortPrint) {
                            // An item outside the viewport is still printed when it is a nested
                            // board control that has an item inside the viewport, translated into
                            // its own coordinates.
                            if (item is IMathboardControl control) {
                                isItemInViewPortPrint = control.HasItemInViewPort(relativeViewportPrint);
                            }
                        }

                        areaItemMgr.SetItemIsInPrinting(item, isItemInViewPortPrint);
                    }
                }
            }
            else {
                // Without a viewport the flags are cleared rather than set to false.
                area.WhiteboardItems.Each(item => area.WhiteboardItemManager.ClearItemIsInPrinting(item));
            }
        }

        protected override void ViewModelPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModelPropertyChangedHandler(sender, e);
            // These property names must match the strings the view model raises, or the events
            // never fire.
            if (e.PropertyName == "IsCollapsed") {
                FireCollapsedStateChanged();
            }
            if (e.PropertyName == "ProtectionData") {
                HandleProtectedStateChanged();
            }
            if (e.PropertyName == "IsBorderVisible") {
                FireBorderVisibilityStateChanged();
            }
        }

        private void FireBorderVisibilityStateChanged()
        {
            // These events have no default handler, unlike HookupSizeChangedHandler, so null is
            // checked first.
            if (BorderStateChanged != null) {
                BorderStateChanged(this);
            }
        }

        private void HandleProtectedStateChanged()
        {
            //Disable this AreaControl if it is fully protected.
            var canActivate = !ProtectionLevel.IsActivationProtected();
            // CanActivate is set before the event fires. A fully protected area then refuses
            // keyboard focus and navigation into its items.
            AttachedProperties.SetCanActivate(this, canActivate);

            FireProtectedStateChanged();
        }

        private void FireProtectedStateChanged()
        {
            if (ProtectedStateChanged != null) {
                ProtectedStateChanged(this);
            }
        }

        private void FireCollapsedStateChanged()
        {
            if (CollapsedStateChanged != null) {
                CollapsedStateChanged(this);
            }
        }

        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Marking the event as handled stops keyboard focus from entering an area that cannot
            // be activated.
            if (!AttachedProperties.GetCanActivate(this)) {
                e.Handled = true;
                return;
            }

            base.OnPreviewGotKeyboardFocus(e);
        }

        public override Vector? NavigateIntoItem(Direction direction)
        {
            DebugTools.DevAssert(direction == Direction.down || direction == Direction.up);
            if (!AttachedProperties.GetCanActivate(this))
            {
                // if it has no access, do not enter into it
                DebugTools.FailAssertion();
                // Instead of entering the items, navigation is placed at the top edge (y 0) when
                // moving down, or at the content height when moving up.
                return NavigateInto(direction, new Point(0,
                    direction == Direction.down ? 0 : ViewModel.ContentHeight ));

            }
            return base.NavigateIntoItem(direction);

        }

        public bool NotHookupSizeChangedHandlerUntilLoaded
        { get; set; }

        public void FireHookupSizeChangedHandler()
        {
            HookupSizeChangedHandler();
        }

        public event Action<ICollapsibleAreaControl> CollapsedStateChanged;

        public event Action<IProtectableControl> ProtectedStateChanged;

        public event Action<ICollapsibleAreaControl> BorderStateChanged;

        public void OnBorderVisibilityCommand()
        {
            AreaViewModel.OnBorderVisibilityCommand();
        }

        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider deS11NProvider, object data)
        {
            // Returns null for data that is not an AreaType. Otherwise the regions are restored
            // first, then the height, then the view model state using the file's format version.
            var persistedArea = data as AreaType;
            if (persistedArea == null) {
                return null;
            }

            var regionsPersistentData = DeserializationStrategy.SetRegions(persistedArea.Regions, deS11NProvider);

            AreaHeight = persistedArea.AreaHeight;

            AreaViewModel.SetPersistentData(persistedArea, deS11NProvider.Helper.FormatVersion);

            return regionsPersistentData;
        }

        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // The regions and height are filled here. The view model adds its own state to the
            // same object.
            var areaRegionPersist = new AreaType { Regions = SerializationStrategy.GetRegions(s11NProvider), AreaHeight = AreaHeight };
            AreaViewModel.GetPersistentData(areaRegionPersist);
            return areaRegionPersist;
        }

        #region ICalculationHideableChild

        public override bool CanHideFromCalculationContext
        {
            // The area can be hidden when at least one hideable child can be hidden.
            get { return WhiteboardItems.OfType<ICalculationHideableChild>().Any(hideable => hideable.CanHideFromCalculationContext); }
        }

        public override bool HideFromCalculationContext
        {
            get
            {
                // The area counts as hidden when no hideable child is visible. With no hideable
                // children at all this is true. Example: one hidden child and one visible child
                // give false.
                return !WhiteboardItems.OfType<ICalculationHideableChild>()
                                      .Any(hideable =>
                                           !hideable.HideFromCalculationContext);
            }
            set
            {
                // An unchanged value returns before any command is built, so no undo entry is
                // recorded.
                if (HideFromCalculationContext == value) {
                    return;
                }

                // The nested toggle commands are collected in one compound command, so a single
                // undo reverts them all. The view model toggles rather than assigns, and the check
                // above ensures this only runs when the value differs. PropertyChanged is raised
                // after both the action and the undo.
                var nestedCommand = new CompoundCommand();
                DelegateFunction0<bool> action = delegate
                                    {
                                      using (new CommandScope(nestedCommand)) {
                                          MathboardViewModel.ToggleHideFromCalculationContext();
                                      }
                                      FirePropertyChanged(new PropertyChangedEventArgs("HideFromCalculationContext"));
                                      return true;
                                    };
                Delegate0 undo = delegate
                              {
                                nestedCommand.Undo();
                                FirePropertyChanged(new PropertyChangedEventArgs("HideFromCalculationContext"));
                              };
                CommandBuffer.Execute(new UndoableCommand("Change HideFromCalculationContext on CollapsibleArea", action, undo));
            }
        }

        #endregion

        #region GridCellSize

        /// <summary>
        /// The action runs once, after the next grid cell size change, and is then cleared. Only
        /// this class can read it.
        /// </summary>
        public Action GridCellSizeChangedAction
        {
            private get;
            set;
        }

        public override void GridCellSizeChangedHandler(Size oldSize, Size newSize)
        {
            base.GridCellSizeChangedHandler(oldSize, newSize);
            if (GridCellSizeChangedAction != null) {
                GridCellSizeChangedAction();
            }
            GridCellSizeChangedAction = null;
        }

        #endregion

        /// <summary>Persistent data for XAML serialization.</summary>
        [UsedImplicitly]
        public IAreaType AreaDataForXamlSerialization
        {
            get
            {
                // Each read builds a new settable copy object, because the XAML serializer needs
                // settable properties.
                var areaCopyDataObject = new AreaTypeXamlCopyDataObject();
                AreaViewModel.GetPersistentData(areaCopyDataObject);
                return areaCopyDataObject;
            }
            set
            {
                AreaViewModel.SetPersistentData(value);
            }
        }

        #region ICollapsibleAreaControl Members

        public bool IsCollapsed
        { get { return AreaViewModel.IsCollapsed; } }

        public bool IsBorderVisible
        { get { return AreaViewModel.IsBorderVisible; } }

        public double AreaHeight
        {
            get { return AreaViewModel.AreaHeight; }
            set { AreaViewModel.AreaHeight = value; }
        }

        public bool AreaHasErrors
        {
            get { return AreaViewModel.AreaHasErrors; }
            set { AreaViewModel.AreaHasErrors = value; }
        }

        public Rect CollapsedAreaBounds
        {
            get
            {
                // The X position and width come from the descendant bounds. Y is reset to 0 and
                // the height is fixed to the collapsed height. For example, bounds of
                // (10,40,300,200) become (10,0,300,CollapsedAreaHeight).
                var bounds = WhiteboardViewModel.WhiteboardItemMgr.GetDescendantBounds(this);
                bounds.Y = 0;
                bounds.Height = CollapsibleAreaViewModel.CollapsedAreaHeight;

                return bounds;
            }
        }

        #endregion ICollapsibleAreaControl Members

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);
            WpfUtils.SetMostRecentInputDeviceToKeyboardDevice();
        }

        #region Implementation of IProtectableControl

        public ProtectionLevel ProtectionLevel
        {
            // The level is derived again from the view model's ProtectionData on each read.
            get { return AreaViewModel.ProtectionData.ProtectionLevel(); }
        }

        public ProtectionData ProtectionData
        {
            get { return AreaViewModel.ProtectionData; }
        }

        #endregion ProtectionData

        #region Implementation of IAcceptSpecialCopy

        /// <summary>
        /// Implements the visitor pattern for special copy operations
        /// </summary>
        /// <param name="visitor">Visits the item</param>
        public void Accept(ISpecialCopyVisitor visitor)
        {
            // Double dispatch: the visitor chooses its overload for the area type.
            visitor.Visit(this);
        }

        #endregion
    }
}
