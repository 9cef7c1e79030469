using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using JetBrains.Annotations;
using Valbeza.DebugUi;
using CommonRoutedEvents = Valbeza.Wpf.CommonRoutedEvents;
using DocumentAttachedProperties = Valbeza.Wpf.DocumentAttachedProperties;

namespace Valbeza.Controls.Core.Ole {
  public abstract partial class OleContainer<TViewModel, TModel, TIPublicModel> {
    /// <summary>
    /// Background priority runs the forced close only after the dispatcher has handled queued work
    /// of higher priority, such as input and rendering.
    /// </summary>
    private const DispatcherPriority OleForceClosePriority = DispatcherPriority.Background;

    /// <summary>
    /// This property is used to ensure we only start one OLE close operation.
    /// </summary>
    [CanBeNull]
    private DispatcherOperation OleForceCloseOperation { get; set; }
  }

  public abstract partial class OleContainer<TViewModel, TModel, TIPublicModel> {
    /// <summary>
    /// Creates the OLE object.
    /// </summary>
    public void CreateWindowlessOle() {
      ViewModel.CreateOle(OnCreationError);
    }

    /// <summary>
    /// Starts the forced OLE close operation unless one is already pending.
    /// </summary>
    public void StartOleCloseOperation() {
      // Only one forced close may be queued at a time, so a repeated call does nothing. The
      // Completed and Aborted handlers clear the field, so a non-null value is expected to still
      // be pending.
      if (OleForceCloseOperation is not null) {
        DebugTools.DevAssert(OleForceCloseOperation.Status == DispatcherOperationStatus.Pending);
        return;
      }

      OleForceCloseOperation = Dispatcher.BeginInvoke(new Action(OleForceClose), OleForceClosePriority);
      // Both handlers reset the field so that a later call can queue a new close. Without them, no
      // second close could ever start.
      OleForceCloseOperation.Aborted += (_, _) => OleForceCloseOperation = null;
      OleForceCloseOperation.Completed += (_, _) => OleForceCloseOperation = null;
    }

    /// <summary>
    /// Aborts the ole close operation.
    /// </summary>
    public void AbortOleCloseOperation() {
      if (OleForceCloseOperation is not null) {
        // Abort succeeds only while the operation is pending; its Aborted handler then clears the
        // field.
        DebugTools.DevAssert(OleForceCloseOperation.Abort());
      }

      // The deactivation request is aborted even when no forced close was queued.
      ViewModel.AbortDeactivate();
    }

    private void OleForceClose() {
      ViewModel.OleForceClose();
    }

    private static readonly Type _typeOfThis = typeof(OleContainer<TViewModel, TModel, TIPublicModel>);

    /// <summary>
    /// Identifies the ContentChanged RoutedEvent.
    /// </summary>
    public static readonly RoutedEvent ContentChangedEvent;
  }

  public abstract partial class OleContainer<TViewModel, TModel, TIPublicModel> {

    /// <summary>
    /// True when the document is in printing state. False when document is in displaying state
    /// </summary>
    public static DependencyProperty IsInPrintingProperty;

    /// <summary>
    /// True when the document is in copy state. False when document is in displaying state
    /// </summary>
    public static DependencyProperty IsInCopyProperty;

    static OleContainer() {

      // Shares the common ContentChanged event, so handlers listening for the common event also
      // receive it from this control.
      ContentChangedEvent = CommonRoutedEvents.ContentChangedEvent.AddOwner(_typeOfThis);

      // These use the same property identifiers as the document's attached properties, with change
      // callbacks added for this owner.
      IsInPrintingProperty = DocumentAttachedProperties.IsInPrintingProperty.AddOwner(_typeOfThis, new FrameworkPropertyMetadata(OnIsInPrintingPropertyChanged));
      IsInCopyProperty = DocumentAttachedProperties.IsInCopyProperty.AddOwner(_typeOfThis, new FrameworkPropertyMetadata(OnIsInCopyPropertyChanged));

      // This control looks up its default style by its own closed generic type.
      DefaultStyleKeyProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(_typeOfThis));
    }

    /// <summary>
    /// Callback for the print change property.
    /// </summary>
    /// <param name="d">The dependency object.</param>
    /// <param name="e">Args about what changed.</param>
    private static void OnIsInPrintingPropertyChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e) {
      // When printing ends, the storage file is deleted.
      ClearStorageOnPropertyChanged(d, e, true);
    }

    /// <summary>
    /// Callback for the copy change property.
    /// </summary>
    /// <param name="d">The dependency object.</param>
    /// <param name="e">Args about what changed.</param>
    private static void OnIsInCopyPropertyChanged(DependencyObject d,
     DependencyPropertyChangedEventArgs e) {
      // When copying ends, the storage is cleaned but the file is kept.
      ClearStorageOnPropertyChanged(d, e, false);
    }

    /// <summary>
    /// Cleans the storage when the printing or copy state ends.
    /// </summary>
    /// <param name="d">The dependency object.</param>
    /// <param name="e">Args about what changed.</param>
    /// <param name="deleteFile">Delete the storage file or not.</param>
    private static void ClearStorageOnPropertyChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e,
      bool deleteFile) {
      // The callbacks are registered only for this owner, so d is this type or a subclass of it.
      var ole = (OleContainer<TViewModel, TModel, TIPublicModel>)d;
      var isInPrintingOrCopy = (bool)e.NewValue;
      // Storage is cleaned only on the change to false. Entering printing or copy leaves it in
      // place for the serialization getters.
      if (!isInPrintingOrCopy) {
        ole.CleanStorage(deleteFile);
      }
    }
  }
}
