using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valbeza.Core;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// This class is a collection of attached properties that are specific to
    /// the Whiteboard Presenter's functionality.
    /// </summary>
    public static class AttachedProperties
    {
        /// <summary>
        /// Owner type used when registering most of the attached properties below.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(AttachedProperties);

        /// <summary>
        /// The size of one cell of the alignment grid, inherited by the elements that draw or
        /// snap to it.
        /// </summary>
        public static readonly DependencyProperty GridCellSizeProperty = DependencyProperty.RegisterAttached(
            "GridCellSize", typeof(Size), _typeOfThis,
            new FrameworkPropertyMetadata(new Size(), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The spacing of the major grid lines, inherited like <see cref="GridCellSizeProperty"/>.
        /// </summary>
        public static readonly DependencyProperty MajorGridLinesProperty = DependencyProperty.RegisterAttached(
            "MajorGridLines", typeof(double), _typeOfThis,
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits));

        #region Register Command Bindings Attached Properties

        public static readonly DependencyProperty RegisterCommandBindingsProperty =
            DependencyProperty.RegisterAttached(
                "RegisterCommandBindings",
                typeof(CommandBindingCollection),
                _typeOfThis,
                new PropertyMetadata(
                    null,
                    OnRegisterCommandBindingChanged
                    )
                );

        /// <summary>
        /// A null element is ignored rather than throwing.
        /// </summary>
        public static void SetRegisterCommandBindings(this UIElement element, CommandBindingCollection value)
        {
            element?.SetValue(RegisterCommandBindingsProperty, value);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static CommandBindingCollection GetRegisterCommandBindings(UIElement element)
        {
            // Returns null for a null element, or when nothing has been set.
            return (CommandBindingCollection)element?.GetValue(RegisterCommandBindingsProperty);
        }

        /// <summary>
        /// Copies the bindings of the new collection into the element's own CommandBindings, so
        /// commands bound there are routed by that element. A null new value, or a sender that is
        /// not a UIElement, is ignored.
        /// </summary>
        private static void OnRegisterCommandBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is UIElement uiElement &&
                e.NewValue is CommandBindingCollection newCommandBindings)
            {
                uiElement.CommandBindings.AddRange(newCommandBindings);
            }
        }

        #endregion

        #region Page Element XAML Helper Property

        /// <summary>
        /// The default value is one shared helper instance for every UIElement that has no local
        /// value, so the helper must not hold state for a single element.
        /// </summary>
        public static DependencyProperty PageElementXamlHelperProperty =
            DependencyProperty.RegisterAttached(
                "PageElementXamlHelper",
                typeof(IPageElementXamlHelper),
                typeof(UIElement),
                new PropertyMetadata(new DefaultPageElementXamlHelper()));

        /// <summary>
        /// FrameworkElements get a FrameworkElementXamlHelper as their default while other
        /// UIElements keep the default helper. This runs once, before any member of the class is
        /// first used.
        /// </summary>
        static AttachedProperties()
        {
            PageElementXamlHelperProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new PropertyMetadata(new FrameworkElementXamlHelper()));
        }

        /// <summary>
        /// Returns null for a null element, so callers must handle a missing helper.
        /// </summary>
        private static IPageElementXamlHelper GetPageElementXamlHelper(DependencyObject element)
        {
            if (element != null)
            {
                return (IPageElementXamlHelper)element.GetValue(PageElementXamlHelperProperty);
            }

            return null;
        }

        #endregion

        #region Camera and Background for 3D plots

        /// <summary>
        /// Public key so markup and code can refer to the property by name, and the registered name
        /// is kept in step.
        /// </summary>
        public const string PlotBackgroundTypeKey = "PlotBackgroundType";

        /// <summary>
        /// Set the graph background for a plot.
        /// </summary>
        public static readonly DependencyProperty PlotBackgroundTypeProperty =
            DependencyProperty.RegisterAttached(
                PlotBackgroundTypeKey,
                typeof(BackgroundTypeE),
                _typeOfThis,
                new PropertyMetadata(BackgroundTypeE.Undefined)
            );

        /// <summary>
        /// Undefined is returned until a background type has been set on the object.
        /// </summary>
        public static BackgroundTypeE GetPlotBackgroundType(DependencyObject depObj)
        {
            return (BackgroundTypeE)depObj.GetValue(PlotBackgroundTypeProperty);
        }

        public static void SetPlotBackgroundType(DependencyObject depObj, BackgroundTypeE value)
        {
            depObj.SetValue(PlotBackgroundTypeProperty, value);
        }

        public const string PlotCameraTypeKey = "PlotCameraType";

        /// <summary>
        /// Set the camera type for a 3D plot.
        /// </summary>
        public static readonly DependencyProperty PlotCameraTypeProperty =
            DependencyProperty.RegisterAttached(
                PlotCameraTypeKey,
                typeof(CameraType3D),
                _typeOfThis,
                new PropertyMetadata(CameraType3D.Perspective)
            );

        /// <summary>
        /// Perspective is returned until a camera type has been set on the object.
        /// </summary>
        public static CameraType3D GetPlotCameraType(DependencyObject depObj)
        {
            return (CameraType3D)depObj.GetValue(PlotCameraTypeProperty);
        }

        public static void SetPlotCameraType(DependencyObject depObj, CameraType3D value)
        {
            depObj.SetValue(PlotCameraTypeProperty, value);
        }

        #endregion

        #region Is Calc Disabled Property

        /// <summary>
        /// Whether calculation is disabled for a whiteboard item.
        /// </summary>
        public static DependencyProperty CalcIsDisabledProperty =
            DependencyProperty.RegisterAttached(
                "CalcIsDisabled",
                typeof(bool),
                _typeOfThis,
                new FrameworkPropertyMetadata(false));

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetCalcIsDisabled(DependencyObject dObj)
        {
            return (bool)dObj.GetValue(CalcIsDisabledProperty);
        }

        public static void SetCalcIsDisabled(DependencyObject dObj, bool value)
        {
            dObj.SetValue(CalcIsDisabledProperty, value);
        }

        #endregion

        #region Result Matrix and Formatted Number Display
        /// <summary>
        /// This class contains attached properties needed to support the result matrices.
        /// Because these attached properties must be accessed from deep in the Number Element
        /// hierarchy (they're used in templates), we couldn't scope them to the WhiteboardNumber.
        /// We cache their values in members in CalcBase: "DisplayMatrixFormat" and
        /// "DisplayNumberFormat" and get/set them here.
        /// </summary>

        public static DependencyProperty ResultMatrixFormatProperty =
            DependencyProperty.RegisterAttached(
            "ResultMatrixFormat",
                typeof(MatrixFormat),
                _typeOfThis,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static DependencyProperty DisplayNumberFormatProperty =
            DependencyProperty.RegisterAttached(
                "DisplayNumberFormat",
                typeof(NumberFormat),
                _typeOfThis,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// An element's own format (number or matrix format): a copy of the one it inherits, set on
        /// it, so a field set there leaves the worksheet's format as it is.
        /// </summary>
        public static T GetOwnFormat<T>(DependencyObject element, DependencyProperty property, Func<T, T> clone) where T : class, new()
        {
            if (element.ReadLocalValue(property) is T own)
                return own;
            var format = element.GetValue(property) is T inherited ? clone(inherited) : new T();
            element.SetValue(property, format);
            return format;
        }

        public static DependencyProperty LabeledIdFormatProperty =
            DependencyProperty.RegisterAttached(
            "LabeledIdFormat",
            typeof(System.Collections.Generic.IDictionary<IdLabels, ExtendedFont>),
                _typeOfThis,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, HandleLabeledIdFormatChanged));

        /// <summary>
        /// Moves the FormatChanged subscriptions from the fonts of the old dictionary to the fonts
        /// of the new one, so the label owner hears about edits to individual fonts and not only
        /// about a whole new dictionary. Unsubscribing first keeps an owner that gets the same font
        /// again from being subscribed twice. Objects that are not IIdLabelOwner are skipped, even
        /// though the value is inherited down to them.
        /// </summary>
        private static void HandleLabeledIdFormatChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            if ((d as IIdLabelOwner) is not { } labelOwner)
            {
                return;
            }

            if (args.OldValue is System.Collections.Generic.IDictionary<IdLabels, ExtendedFont> oldDictionary)
            {
                foreach (var pair in oldDictionary)
                {
                    pair.Value.FormatChanged -= labelOwner.HandleLabeledIdFormatChanged;
                }
            }

            if (args.NewValue is System.Collections.Generic.IDictionary<IdLabels, ExtendedFont> newDictionary)
            {
                foreach (var pair in newDictionary)
                {
                    pair.Value.FormatChanged += labelOwner.HandleLabeledIdFormatChanged;
                }
            }

            // Called after the subscriptions are moved, so the owner already follows the new fonts
            // when it reacts.
            labelOwner.HandleLabeledIdFormatDictionaryChanged(args);
        }

        /// <summary>
        /// ProhibitMouseClick is a property we bind from the resource WhiteboardItemControl style
        /// so that we may tweak the value when whiteboard items are draggable.
        /// Specifically, if you are in the edit document pages context, you will not be able to
        /// display the context menu.
        /// </summary>
        public static DependencyProperty ProhibitMouseClickProperty =
            DependencyProperty.RegisterAttached(
        "ProhibitMouseClick",
            typeof(bool),
                _typeOfThis,
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetProhibitMouseClick(DependencyObject depObj)
        {
            // A null object fails the assert and reads as false, so the click is not prohibited.
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return false;
            }

            return (bool)depObj.GetValue(ProhibitMouseClickProperty);
        }

        /// <summary>
        /// ProhibitSizeChangedEventHandler is a property which allows us to block the size change event doing currently active actions
        /// and displaying the UI for them.
        ///
        /// There are currently 2 player components that use this that would prohibit this from showing up.
        /// 1) Conditional Messages/ConditionalMessageDialog
        /// 2) MessageDialog
        ///
        /// By setting this attached properties, we will prevent the resized event from showing up.
        /// </summary>
        public static DependencyProperty ProhibitSizeChangedEventHandlerProperty =
            DependencyProperty.RegisterAttached(
                "ProhibitSizeChangedEventHandler",
                typeof(bool),
                _typeOfThis,
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// ProhibitSizeChangedEventHandler is a property which allows us to block the size change event doing currently active actions
        /// and displaying the UI for them.
        ///
        /// There are currently 2 player components that use this that would prohibit this from showing up.
        /// 1) Conditional Messages/ConditionalMessageDialog
        /// 2) MessageDialog
        ///
        /// By setting this attached properties, we will prevent the resized event from showing up.
        ///
        /// This is the getter and will check if we should do block the resized event handler.
        /// </summary>
        /// <param name="depObj">The DependencyObject that the resized event is attached to.</param>
        /// <returns>Whether or not we should block the event handler.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetProhibitSizeChangedEventHandler(DependencyObject depObj)
        {
            // A null object reads as false, so the size-changed handler is not blocked.
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return false;
            }

            return (bool)depObj.GetValue(ProhibitSizeChangedEventHandlerProperty);
        }

        /// <summary>
        /// ProhibitSizeChangedEventHandler is a property which allows us to block the size change event doing currently active actions
        /// and displaying the UI for them.
        ///
        /// There are currently 2 player components that use this that would prohibit this from showing up.
        /// 1) Conditional Messages/ConditionalMessageDialog
        /// 2) MessageDialog
        ///
        /// By setting this attached properties, we will prevent the resized event from showing up.
        ///
        /// This is the setter that sets to allow the size change event to block or not.
        /// </summary>
        /// <param name="depObj">The DependencyObject that the resized event is attached to.</param>
        /// <param name="prohibit">Whether or not we should block the event handler.</param>
        public static void SetProhibitSizeChangedEventHandler(DependencyObject depObj, bool prohibit)
        {
            // A null object fails the assert and nothing is set.
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }

            depObj.SetValue(ProhibitSizeChangedEventHandlerProperty, prohibit);
        }

        /// <summary>
        /// ProhibitSizeChangedEventHandler is a property which allows us to block the size change event doing currently active actions
        /// and displaying the UI for them.
        ///
        /// There are currently 2 player components that use this that would prohibit this from showing up.
        /// 1) Conditional Messages/ConditionalMessageDialog
        /// 2) MessageDialog
        ///
        /// By setting this attached properties, we will prevent the resized event from showing up.
        ///
        /// This clears the added value, which defaults to false.
        /// </summary>
        /// <param name="depObj">The DependencyObject that the resized event is attached to.</param>
        public static void ClearProhibitSizeChangedEventHandler(DependencyObject depObj)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }

            depObj.ClearValue(ProhibitSizeChangedEventHandlerProperty);
        }

        /// <summary>
        /// PrintView is a read-only property accessed through the PageElementXamlHelper and we direct it
        /// to the helper for the given UIElement. This interface member for the UiElement means you may
        /// call:
        /// WhiteboardItem.PrintView, and get the print view for a given whiteboard item on any page
        /// that owns the item. To use architecturally, it has to be here with all the other
        /// attached properties because they also use PageElementXamlHelper via reflection (since FrameworkElements
        /// can't directly inherit from PageElement because they also extend UIElement). In MaybeAddPageElementAttributes,
        /// you see this attribute has to always be set/attached for any UIElement.
        /// </summary>
        /// <param name="uiElement"></param>
        /// <returns></returns>
        public static IWhiteboardItem GetPrintView(UIElement uiElement)
        {
            // The print view comes from the element's XAML helper. The result is null when the
            // element is null, or when the helper returns null.
            var pageXamlHelper = GetPageElementXamlHelper(uiElement);

            return (IWhiteboardItem)(pageXamlHelper?.GetPrintView(uiElement));
        }


        #endregion Result Matrix and Formatted Number Display

        #region Can Activate Attached Properties

        /// <summary>
        /// This property specifies whether the whiteboard item may be actived
        /// (selected, dego, highlighted).
        /// <see cref="Activation" />
        /// </summary>
        public static readonly DependencyProperty CanActivateProperty =
            DependencyProperty.RegisterAttached(
                "CanActivate",
                typeof(bool),
                _typeOfThis,
                new FrameworkPropertyMetadata(
                    true,
                    OnCanActivateChanged,
                    CanActivateCoerceValue));

        /// <summary>
        /// Protection wins over any set value. While activation is protected the effective value is
        /// always false. The coercion is only run again when the value is set or coerced again, so
        /// a change to ProtectionLevel has no effect until then.
        /// </summary>
        private static object CanActivateCoerceValue(DependencyObject d, object value)
        {
            if (d is IProtectableControl control &&
                control.ProtectionLevel.IsActivationProtected())
            {
                return false;
            }

            return value;
        }

        /// <summary>
        /// Changes in CanActivate need to be propagated to all the children of the given item, which
        /// may very well not be MultiselecatbleWhiteboardItemControls themselves, so we have to broadcast the message.
        /// </summary>
        private static void OnCanActivateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only containers forward the value. Each child is set in turn, and a child that is a
            // container forwards it again, so the value spreads through the whole nested tree.
            if (d is not IWhiteboardItemContainer container ||
                e.NewValue is not bool newValue)
            {
                return;
            }

            // The children get a local value, which replaces any value they had before, and each
            // child's coercion still applies.
            container.WhiteboardItems.OfType<DependencyObject>().Each(whiteboardItem =>
                                                                          {
                                                                              SetCanActivate(whiteboardItem, newValue);
                                                                          });
        }

        public static bool GetCanActivate(DependencyObject dObj)
        {
            return (bool)dObj.GetValue(CanActivateProperty);
        }

        public static void SetCanActivate(DependencyObject dObj, bool value)
        {
            dObj.SetValue(CanActivateProperty, value);
        }

        public static void ClearCanActivate(DependencyObject dObj)
        {
            dObj.ClearValue(CanActivateProperty);
        }

        #endregion

        #region HandlesContextMenu Attached Property

        /// <summary>
        /// This defines whether this item will handle the context menu or let its parent handle it. This
        /// is similar to setting "Handled" on the event args of the context menu event.
        /// </summary>
        public static readonly DependencyProperty HandlesContextMenuProperty =
            DependencyProperty.RegisterAttached(
                "HandlesContextMenu",
                typeof(bool),
                _typeOfThis,
                new FrameworkPropertyMetadata(false)
                );

        public static bool GetHandlesContextMenu(DependencyObject dObj)
        {
            return (bool)dObj.GetValue(HandlesContextMenuProperty);
        }

        public static void SetHandlesContextMenu(DependencyObject dObj, bool value)
        {
            dObj.SetValue(HandlesContextMenuProperty, value);
        }

        public static void ClearHandlesContextMenu(DependencyObject dObj)
        {
            dObj.ClearValue(HandlesContextMenuProperty);
        }

        #endregion

        #region Supports Inputs & Outputs Attached Property

        /// <summary>
        /// This property defines whether or not the given control should support inputs & outputs.
        /// </summary>
        public static readonly DependencyProperty SupportsInputsOutputsProperty =
            DependencyProperty.RegisterAttached(
                "SupportsInputsOutputs", typeof(bool), _typeOfThis,
                new FrameworkPropertyMetadata(
                    true, SupportsInputsOutputsPropertyChangedHandler));

        /// <summary>
        /// Containers pass the value on to their item collection. Turning support off also clears
        /// the object's IO tag. Turning it back on does not restore the tag.
        /// </summary>
        private static void SupportsInputsOutputsPropertyChangedHandler(
            DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var newValue = (bool)args.NewValue;

            if (obj is IWhiteboardItemContainer container)
            {
                container.WhiteboardItems.ParentSupportsInputsOutputs = newValue;
            }

            if (!newValue)
            {
                IOTag.ClearIOTag(obj);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetSupportsInputsOutputs(UIElement elem)
        {
            // A null element reads as false. This differs from the registered default of true.
            return DebugTools.AssertNotNull(elem).Passed && (bool)elem.GetValue(SupportsInputsOutputsProperty);
        }

        public static void SetSupportsInputsOutputs(UIElement elem, bool value)
        {
            if (DebugTools.AssertNotNull(elem).Passed)
            {
                elem.SetValue(SupportsInputsOutputsProperty, value);
            }
        }

        public static void ClearSupportsInputsOutputs(UIElement elem)
        {
            if (DebugTools.AssertNotNull(elem).Passed)
            {
                elem.ClearValue(SupportsInputsOutputsProperty);
            }
        }

        #endregion

        #region IsOnVisiblePage Attached Property

        public static readonly DependencyProperty IsOnVisiblePageProperty =
            DependencyProperty.RegisterAttached(
                "IsOnVisiblePage", typeof(bool), _typeOfThis,
                new FrameworkPropertyMetadata(false, IsOnVisiblePagePropertyChangedHandler));

        /// <summary>
        /// Containers pass visibility on to their item collection. The snapping check only asserts
        /// that the helper is already under a page; it changes nothing.
        /// </summary>
        private static void IsOnVisiblePagePropertyChangedHandler(
            DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is IWhiteboardItemContainer container)
            {
                container.WhiteboardItems.ParentIsOnVisiblePage = (bool) args.NewValue;
            }

            if (obj is IMaybeHasPointThatSnapsToPixel snappableOwner &&
                snappableOwner.SnappingHelper is ISnappableItemHelper snappingHelper)
            {
                DebugTools.DevAssert(snappingHelper.IsPageDescendant);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetIsOnVisiblePage(UIElement elem)
        {
            // A null element reads as false, the same as the default.
            return DebugTools.AssertNotNull(elem).Passed && (bool)elem.GetValue(IsOnVisiblePageProperty);
        }

        public static void SetIsOnVisiblePage(UIElement elem, bool value)
        {
            if (DebugTools.AssertNotNull(elem).Passed)
            {
                elem.SetValue(IsOnVisiblePageProperty, value);
            }
        }

        public static void ClearIsOnVisiblePage(UIElement elem)
        {
            if (DebugTools.AssertNotNull(elem).Passed)
            {
                elem.ClearValue(IsOnVisiblePageProperty);
            }
        }

        #endregion

        #region ShouldAssertOnLocation Attached Property

        public static readonly DependencyProperty ShouldAssertOnLocationProperty =
            DependencyProperty.RegisterAttached(
                "ShouldAssertOnLocation", typeof(bool), _typeOfThis,
                new FrameworkPropertyMetadata(true));

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetShouldAssertOnLocation(FrameworkElement elem)
        {
            // A null element reads as false even though the registered default is true.
            return DebugTools.AssertNotNull(elem).Passed && (bool)elem.GetValue(ShouldAssertOnLocationProperty);
        }

        public static void SetShouldAssertOnLocation(FrameworkElement elem, bool value)
        {
            if (DebugTools.AssertNotNull(elem).Passed)
            {
                elem.SetValue(ShouldAssertOnLocationProperty, value);
            }
        }

        public static void ClearShouldAssertOnLocation(FrameworkElement elem)
        {
            if (DebugTools.AssertNotNull(elem).Passed)
            {
                elem.ClearValue(ShouldAssertOnLocationProperty);
            }
        }

        #endregion

        #region PreviousLocationLeft, Top Attached Property

        /// <summary>
        /// PreviousLocationLeft and PreviousLocationTop are NOT the same as the current Canvas.LeftProperty and Canvas.TopProperty
        /// coordinates. Both default to NaN until a location has been stored.
        /// </summary>
        public static readonly DependencyProperty PreviousLocationLeftProperty =
            DependencyProperty.RegisterAttached(
                "PreviousLocationLeft",
                typeof(double),
                _typeOfThis,
                new PropertyMetadata(double.NaN));

        /// <summary>
        /// Returns NaN until a left position has been stored.
        /// </summary>
        public static double GetPreviousLocationLeft(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(PreviousLocationLeftProperty);
        }

        public static void SetPreviousLocationLeft(DependencyObject dependencyObject, double value)
        {
            dependencyObject.SetValue(PreviousLocationLeftProperty, value);
        }

        public static readonly DependencyProperty PreviousLocationTopProperty =
            DependencyProperty.RegisterAttached(
                "PreviousLocationTop",
                typeof(double),
                _typeOfThis,
                new PropertyMetadata(double.NaN));

        public static double GetPreviousLocationTop(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(PreviousLocationTopProperty);
        }

        public static void SetPreviousLocationTop(DependencyObject dependencyObject, double value)
        {
            dependencyObject.SetValue(PreviousLocationTopProperty, value);
        }

        /// <summary>
        /// Either coordinate can be NaN when only one of the pair has been set, so check
        /// PreviousLocationHasLocalValue before using the point.
        /// </summary>
        public static System.Windows.Point GetPreviousLocation(this DependencyObject dependencyObject)
        {
            return new System.Windows.Point(GetPreviousLocationLeft(dependencyObject),
                                GetPreviousLocationTop(dependencyObject));
        }


        /// <summary>
        /// Both values are cleared together so they fall back to NaN as a pair.
        /// </summary>
        public static void ClearPreviousLocation(this DependencyObject dependencyObject)
        {
            dependencyObject.ClearValue(PreviousLocationLeftProperty);
            dependencyObject.ClearValue(PreviousLocationTopProperty);
        }

        /// <summary>
        /// True only when both coordinates have local values. A single stored coordinate does not
        /// count as a stored location.
        /// </summary>
        public static bool PreviousLocationHasLocalValue(this DependencyObject dependencyObject)
        {
            return WpfUtils.HasLocalValue(dependencyObject, PreviousLocationLeftProperty) &&
                   WpfUtils.HasLocalValue(dependencyObject, PreviousLocationTopProperty);
        }

        #endregion

        #region ContainedInCollapsedWhiteboard Attached Property

        /// <summary>
        /// If this item is contained within a collapsed whiteboard
        /// </summary>
        public static readonly DependencyProperty ContainedInCollapsedWhiteboardProperty =
            DependencyProperty.RegisterAttached(
                "ContainedInCollapsedWhiteboard",
                typeof(bool),
                _typeOfThis,
                new FrameworkPropertyMetadata(
                    false,
                    ContainedInCollapsedWhiteboardPropertyChangedHandler));

        public static bool GetContainedInCollapsedWhiteboard(DependencyObject obj)
        {
            // A null object reads as false, the same as the default.
            return DebugTools.AssertNotNull(obj).Passed && (bool)obj.GetValue(ContainedInCollapsedWhiteboardProperty);
        }

        public static void SetContainedInCollapsedWhiteboard(DependencyObject obj, bool value)
        {
            if (DebugTools.AssertNotNull(obj).Passed)
            {
                obj.SetValue(ContainedInCollapsedWhiteboardProperty, value);
            }
        }

        public static void ClearContainedInCollapsedWhiteboard(DependencyObject obj)
        {
            if (DebugTools.AssertNotNull(obj).Passed)
            {
                obj.ClearValue(ContainedInCollapsedWhiteboardProperty);
            }
        }

        /// <summary>
        /// Only containers pass the flag on to their item collection. Other objects just store the
        /// value.
        /// </summary>
        private static void ContainedInCollapsedWhiteboardPropertyChangedHandler(
                DependencyObject obj,
                DependencyPropertyChangedEventArgs args)
        {
            if (obj is IWhiteboardItemContainer container)
            {
                container.WhiteboardItems.ContainedInCollapsedWhiteboard = (bool) args.NewValue;
            }
        }

        #endregion

        #region IsBringToView AttachedProperty

        public static DependencyProperty IsBringToViewProperty =
            DependencyProperty.RegisterAttached("IsBringToView",
                                                typeof(bool),
                                                _typeOfThis,
                                                new PropertyMetadata(true));

        public static void SetIsBringToView(this DependencyObject depObj, bool value)
        {
            depObj?.SetValue(IsBringToViewProperty, value);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetIsBringToView(DependencyObject depObj)
        {
            // A null object reads as false, although the registered default is true.
            return (bool)(depObj?.GetValue(IsBringToViewProperty) ?? false);
        }

        /// <summary>
        /// Runs the action with IsBringToView set to false when suppressBringToView is true, then
        /// restores the earlier value even if the action throws. The restored value becomes a local
        /// value even if none was set before. When suppressBringToView is false the action just
        /// runs.
        /// </summary>
        public static void SuppressBringIntoViewIfNeededAndExecute(DependencyObject depObj, Action action, bool suppressBringToView)
        {
            var isBringToView = GetIsBringToView(depObj);

            try
            {
                if(suppressBringToView)
                {
                    // This indicates that the bring into view operation in WhiteboardControlBase::IsVisibleChangedHandler()
                    // or RegularWhiteboardItemComponentBase::HandleCanvasArrangeResult
                    // should not occur because the whiteboard item is being restored as a placeholder - as a child -
                    // of a collapsed whiteboard item.
                    SetIsBringToView(depObj, false);
                }

                // VITAL that we pass this action here, because when un/setting this property
                // even if the whiteboard is collapsed it will raise changed events, so the
                // order of these function calls matters!
                action.Invoke();
            }
            finally
            {
                if (suppressBringToView)
                {
                    SetIsBringToView(depObj, isBringToView);
                }
            }
        }
        #endregion

        #region WarningDisplayFilter

        /// <summary>
        /// Inherited value. Returns All until it is set on this object or an ancestor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static WarningsTypesToShow GetWarningDisplayFilter(DependencyObject dObj)
        {
            return (WarningsTypesToShow)dObj.GetValue(WarningDisplayFilterProperty);
        }

        public static void SetWarningDisplayFilter(DependencyObject dObj, WarningsTypesToShow value)
        {
            dObj.SetValue(WarningDisplayFilterProperty, value);
        }

        /// <summary>
        /// The getter and setter above use this field only when they are called, so their being
        /// declared before it does not matter.
        /// </summary>
        public static DependencyProperty WarningDisplayFilterProperty =
            DependencyProperty.RegisterAttached(
                "WarningDisplayFilter",
                typeof(WarningsTypesToShow),
                _typeOfThis,
                new FrameworkPropertyMetadata(
                    WarningsTypesToShow.All,
                    FrameworkPropertyMetadataOptions.Inherits));

        #endregion
    }
}
