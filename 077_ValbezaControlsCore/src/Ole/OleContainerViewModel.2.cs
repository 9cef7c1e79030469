using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Calculation;
using Valbeza.Controls.Core.AttachedBehavior;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace Valbeza.Controls.Core.Ole {
  /// <summary>
  /// View model of the OLE control container.
  /// </summary>
  /// <typeparam name="TModel">The type of model.</typeparam>
  /// <typeparam name="TIPublicModel">A public interface of the model.</typeparam>
  public abstract class OleContainerViewModel<TModel, TIPublicModel> : ViewModelBase
    where TModel : OleContainerModel, TIPublicModel
    where TIPublicModel : IPublicOleContainerModel {

    /// <summary>
    /// Model.
    /// </summary>
    protected readonly TModel Model;

    /// <summary>
    /// Model events are mapped to the view events and overridable hooks below.
    /// </summary>
    protected OleContainerViewModel(TModel model) {
      Model = model;
      Model.OleViewChangedAsync += OnOleViewChangedAsync;
      Model.OleShownAsync += OnOleShownAsync;
      Model.OleClosedAsync += OnOleClosedAsync;
      Model.OleSavedAsync += OnOleSavedAsync;
      Model.OleSavedSync += OnOleSavedSync;

      // The command is bound to the toggle, which is triggered by a left double-click through its
      // input gesture.
      CreateCommandBinding(ToggleActiveState, sender => ToggleOutOfPlaceActiveState());
    }

    #region Command bindings

    private static readonly Type _typeOfThis = typeof(OleContainerViewModel<TModel, TIPublicModel>);

    /// <summary>
    /// Command that toggles the out of place active state of the OLE object.
    /// </summary>
    public static readonly RoutedCommand ToggleActiveState = new RoutedCommand(nameof(ToggleActiveState), _typeOfThis, new InputGestureCollection {
      new MouseGesture(MouseAction.LeftDoubleClick)
    });
    #endregion

    #region Public Properties

    public TIPublicModel PublicModel { get { return Model; } }

    public bool IsOleSiteRunning {
      get {
        // IsCreated is checked first, so the manager is queried only once the site exists.
        return IsCreated && Model.IsOleSiteManagerRunning;
      }
    }

    #endregion

    #region Public Methods

    public bool SetVisibleSize(Size newSize, bool shouldRun) {
      return Model.SetVisibleSize(newSize, shouldRun);
    }

    public abstract Size EstablishInitialSize();

    protected override void OnDispose() {
      Model.Dispose();
    }

    /// <summary>
    /// Toggles the input activation state. If user is editing the OLE, OLE deactivates, else OLE activates editing.
    /// </summary>
    private void ToggleOutOfPlaceActiveState() {
      // A user toggle deactivates with false. A forced close uses true.
      if (!IsOutOfPlaceActive) {
        Model.Activate();
      } else {
        Model.Deactivate(false);
      }
    }

    /// <summary>
    /// Aborts a deactivation request.
    /// </summary>
    public void AbortDeactivate() {
      Model.AbortDeactivate();
    }

    /// <summary>
    /// Gets a value indicating whether OLE is out of place active.
    /// </summary>
    public bool IsOutOfPlaceActive {
      get {
        return Model.IsOutOfPlaceActive;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the OLE Site is created.
    /// </summary>
    protected internal bool IsCreated {
      get {
        return Model.SiteCreated;
      }
    }
    #endregion

    #region HBITMAP helpers
    internal nint CreateHBitmap(Int32Rect rect, nint winHandle) {
      return Model.CreateHBitmap(rect, winHandle);
    }

    /// <summary>
    /// Creates the OLE object, establishes its initial size and hides it.
    /// </summary>
    internal void CreateOle(Action onCreationError) {
      // The creation error callback is passed to the model. The object is hidden only if the site
      // was actually created.
      Model.CreateOle(onCreationError);

      // The returned size is not used here.
      EstablishInitialSize();
      if (Model.SiteCreated) {
        Model.HideOleObject();
      }
    }

    #endregion

    #region MessageList

    /// <summary>
    /// Gets or sets the message list for documents.
    /// </summary>
    [UsedImplicitly]
    public MessageList MessageList {
      get { return Model.MessageList; }
      set { Model.MessageList = value; }
    }

    public void ClearMessage(MessageCategory category) {
      Model.ClearMessage(category);
    }

    public void SetMessage(MessageCategory category, NodeMessageAdornerType type, string messageKey) {
      Model.SetMessage(category, type, messageKey);
    }
    #endregion

    #region View Events

    public event Action<bool> ViewChanged;
    public event Action<bool> Saved;

    private void FireViewChanged(bool updateVisibleSize) {
      ViewChanged?.Invoke(updateVisibleSize);
    }

    private void OnOleViewChangedAsync() {
      // A plain view change does not request a visible size update.
      FireViewChanged(false);
    }

    protected virtual void OnOleSavedAsync() {
      // A save requests a visible size update.
      FireSaved(true);
    }

    private void FireSaved(bool updateVisibleSize) {
      Saved?.Invoke(updateVisibleSize);
    }

    protected virtual void OnOleShownAsync() {
    }

    protected virtual void OnOleClosedAsync() {
    }

    protected virtual void OnOleSavedSync() {
    }

    #endregion

    internal void OleForceClose() {
      // true marks this as the forced close, as opposed to the user toggle.
      Model.Deactivate(true);
    }
  }
}
