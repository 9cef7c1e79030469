/*
 * Defines five attached boolean properties for whiteboard elements: selection, activation, user
 * resizing, resize-indicator display and region border visibility, all defaulting to false.
 * Selection and activation have change callbacks that run development assertions, but only when
 * the value turns true, checking that the element may be selected or activated. Their UIElement
 * accessors tolerate null, while the other accessors take any DependencyObject without a null
 * check.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Core.Whiteboard;

public static class WhiteboardDependencyProperties
{
    private static readonly Type _typeOfThis = typeof (WhiteboardDependencyProperties);

    /// <summary>
    /// Registered with Inherits, so setting IsSelected on a container also gives its element-tree
    /// descendants the value unless they set their own.
    /// </summary>
    public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached(@"IsSelected"
                                                , typeof (bool)
                                                , _typeOfThis
                                                , new FrameworkPropertyMetadata(false
                                                                                , FrameworkPropertyMetadataOptions
                                                                                  .Inherits
                                                                                , HandleIsSelectedPropertyChanged));

    private static void HandleIsSelectedPropertyChanged(DependencyObject sender,
                                                        DependencyPropertyChangedEventArgs eventArgs)
    {
        // Clearing the selection is never checked; only a change to true reaches the assertion.
        if (eventArgs.NewValue is false)
            return;

        var whiteboardItem = sender as IWhiteboardItem;
        // Elements that are not an IWhiteboardItem, such as descendants receiving the inherited
        // value, pass the check. An item passes only if GetCanSelect returns true. The callback
        // runs after the value has already changed, so the assertion cannot veto it.
        DebugTools.DevAssert(whiteboardItem is null || whiteboardItem.GetCanSelect());
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static bool GetIsSelected(UIElement item)
    {
        // A null element reads as not selected instead of throwing.
        return item is not null && (bool) item.GetValue(IsSelectedProperty);
    }

    public static void SetIsSelected(UIElement item, bool value)
    {
        // Setting on null is silently ignored.
        if (item is not null)
            item.SetValue(IsSelectedProperty, value);
    }

    /// <summary>
    /// Unlike IsSelected, IsActive is not inherited, so it applies only to the element it is set
    /// on.
    /// </summary>
    public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.RegisterAttached(@"IsActive", typeof (bool), _typeOfThis
                                                , new FrameworkPropertyMetadata(false
                                                                                , HandleIsActivePropertyChanged));

    private static void HandleIsActivePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs eventArgs)
    {
        if (eventArgs.NewValue is false)
            return;

        // As with selection, only activation is checked, through AttachedProperties.GetCanActivate
        // on the sender.
        DebugTools.DevAssert(AttachedProperties.GetCanActivate(sender));
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static bool GetIsActive(UIElement item)
    {
        return item is not null && (bool) item.GetValue(IsActiveProperty);
    }

    public static void SetIsActive(UIElement item, bool value)
    {
        if (item is not null)
            item.SetValue(IsActiveProperty, value);
    }

    /// <summary>
    /// Plain PropertyMetadata means no inheritance and no change callback, so any value is
    /// accepted.
    /// </summary>
    public static DependencyProperty UserResizableProperty =
            DependencyProperty.RegisterAttached(@"UserResizable", typeof (bool), _typeOfThis,
                                                new PropertyMetadata(false));

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static bool GetUserResizable(DependencyObject whiteboardItem)
    {
        return (bool) whiteboardItem.GetValue(UserResizableProperty);
    }

    public static void SetUserResizable(DependencyObject whiteboardItem, bool resizable)
    {
        whiteboardItem.SetValue(UserResizableProperty, resizable);
    }

    public static DependencyProperty ShowResizeIndicatorProperty =
            DependencyProperty.RegisterAttached(@"ShowResizeIndicator", typeof (bool), _typeOfThis,
                                                new PropertyMetadata(false));

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static bool GetShowResizeIndicator(DependencyObject whiteboardItem)
    {
        return (bool) whiteboardItem.GetValue(ShowResizeIndicatorProperty);
    }

    public static void SetShowResizeIndicator(DependencyObject whiteboardItem, bool showResizeIndicator)
    {
        whiteboardItem.SetValue(ShowResizeIndicatorProperty, showResizeIndicator);
    }

    /// <summary>
    /// Determines whether border is drawn for the region (e.g. ExecutionRegion).
    /// </summary>
    public static readonly DependencyProperty IsRegionBorderVisibleProperty =
            DependencyProperty.RegisterAttached(@"IsRegionBorderVisible", typeof (bool), _typeOfThis,
                                                new FrameworkPropertyMetadata(false));

    public static bool GetIsRegionBorderVisible(DependencyObject region)
    {
        return (bool) region.GetValue(IsRegionBorderVisibleProperty);
    }

    /// <summary>
    /// Declared with this, so it can also be called as region.SetIsRegionBorderVisible(value).
    /// </summary>
    public static void SetIsRegionBorderVisible(this DependencyObject region, bool value)
    {
        region.SetValue(IsRegionBorderVisibleProperty, value);
    }

    public static void ToggleRegionBorderVisibility(DependencyObject region)
    {
        // Reads the effective value and writes its negation as a local value, so false becomes
        // true. A value coming from a style is replaced by the local one.
        var visible = GetIsRegionBorderVisible(region);
        SetIsRegionBorderVisible(region, !visible);
    }
}
