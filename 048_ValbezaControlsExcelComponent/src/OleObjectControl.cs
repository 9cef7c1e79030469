/*
 * Hosts an embedded OLE object, held as an OleObject in Content and exposed as View, inside a WPF
 * content control that lives on a whiteboard. Create builds the control and hands it to a
 * creation-method object, whose Visit calls back the matching private Accept overload. That
 * overload asks the view to create the OLE site from an insert dialog, a ProgId or a file, then
 * checks SiteCreated. After creation, the control forwards routed commands, resize queries,
 * snapping, focus and persistence to View and its view model, and re-raises the view model's
 * AutoResize changes and resize-to-fit requests as its own events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;
using System.Xml.Serialization;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Core;
using Valbeza.Serialization;
using Valbeza.Wpf;
using Point = System.Windows.Point;
using Vector = System.Windows.Vector;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Pairs the chosen creation method with the initial auto-resize flag; Create passes the flag
    /// to the control's constructor and the method to Visit.
    /// </summary>
    public class OleObjectControlCreationOptions
    {
        public OleObjectControlCreationOptions(OleObjectControlCreationMethod creationMethod, bool autoResize)
        {
            OleObjectControlCreationMethod = creationMethod;
            OleObjectAutoResize = autoResize;
        }

        public bool OleObjectAutoResize { get; private set; }
        public OleObjectControlCreationMethod OleObjectControlCreationMethod { get; private set; }
    }

    /// <summary>
    /// Visitor half of creation: each subclass's Visit calls control.Accept(this, path), so the
    /// static type of the subclass selects the Accept overload without any type checks. The result
    /// is true only when an OLE site was created.
    /// </summary>
    public abstract class OleObjectControlCreationMethod
    {
        public abstract bool Visit(OleObjectControl control, string oleContainerPath);
    }

    public class OleObjectControl : ContentControl, IOleObjectControl, IMaybeHasPointThatSnapsToPixel, IResizeToFitWhiteboardItem, IPersistentDataProvider
    {
        #region commands

        private static readonly Type _typeOfThis;
        public static readonly RoutedUICommand ToggleOleObjectAutoResizeCommand;
        public static readonly RoutedUICommand OleObjectResetSizeCommand;
        public static readonly RoutedUICommand UpdateOleObjectLinkCommand;

        #endregion

        static OleObjectControl()
        {
            _typeOfThis = typeof(OleObjectControl);

            // Each command is tied to a functionality key as well as its routed name; the matching
            // CommandBindings are added per instance in the private constructor.
            ToggleOleObjectAutoResizeCommand = new RoutedUICommandWithFunctionalityKey("Toggle Object AutoResize state", "ToggleOleObjectAutoResize", _typeOfThis, Valbeza.FunctionalitiesLimitation.EnumFunctionalityKey.ole_object_toggle_autoresize);
            OleObjectResetSizeCommand = new RoutedUICommandWithFunctionalityKey("Reset Object size", "OleObjectResetSize", _typeOfThis, Valbeza.FunctionalitiesLimitation.EnumFunctionalityKey.ole_object_reset_size);
            UpdateOleObjectLinkCommand = new RoutedUICommandWithFunctionalityKey("Update Object link", "UpdateOleObjectLink", _typeOfThis, Valbeza.FunctionalitiesLimitation.EnumFunctionalityKey.ole_object_update_link);

            DefaultStyleKeyProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(_typeOfThis));

            // Whenever ContainedInCollapsedWhiteboard changes on the control, the new value is
            // copied onto View, so the hosted OleObject always sees the same collapsed state as
            // its container.
            AttachedProperties.ContainedInCollapsedWhiteboardProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata((sender, args) => {
                AttachedProperties.SetContainedInCollapsedWhiteboard(((OleObjectControl)sender).View, (bool)args.NewValue);
            }));
        }

        /// <summary>
        /// Returns null rather than a control without an OLE site, so callers must check the
        /// result. Example: with CreationMethodWithProgId, if CreateSiteWithProgId leaves
        /// SiteCreated false, ValidateInstance(true) fails an assertion and returns false, and
        /// Create returns null.
        /// </summary>
        public static IOleObjectControl Create(OleObjectControlCreationOptions creationOptions, string oleContainerPath)
        {
            OleObjectControl control = new OleObjectControl(creationOptions.OleObjectAutoResize);
            if (!creationOptions.OleObjectControlCreationMethod.Visit(control, oleContainerPath))
            {
                control = null;
            }
            return control;
        }

        public class CreationMethodWithDialog : OleObjectControlCreationMethod
        {
            /// <summary>
            /// Keeps the owner window; Accept turns it into a native handle only when the dialog is
            /// shown.
            /// </summary>
            public CreationMethodWithDialog(Window winHandle)
            {
                WinHandle = winHandle;
            }

            public Window WinHandle { get; private set; }

            public override bool Visit(OleObjectControl control, string oleContainerPath)
            {
                return control.Accept(this, oleContainerPath);
            }
        }

        public class CreationMethodWithProgId : OleObjectControlCreationMethod
        {
            public CreationMethodWithProgId(string progId)
            {
                ProgId = progId;
            }

            public string ProgId { get; private set; }

            public override bool Visit(OleObjectControl control, string oleContainerPath)
            {
                return control.Accept(this, oleContainerPath);
            }
        }

        public class CreationMethodFromFile : OleObjectControlCreationMethod
        {
            public CreationMethodFromFile(string filePath, bool link)
            {
                FilePath = filePath;
                Link = link;
            }

            private string _filePath;
            /// <summary>
            /// The setter is private, so the existence check below runs once, when the constructor
            /// assigns the path.
            /// </summary>
            public string FilePath
            {
                get
                {
                    return _filePath;
                }
                private set
                {
                    // Checks through DevAssert that the path names an existing file before storing
                    // it.
                    DebugTools.DevAssert(File.Exists(value), "The entered file path {0} is incorrect or doesn't exist.", value);
                    _filePath = value;
                }
            }

            /// <summary>
            /// Passed to CreateSiteFromFile together with the path; the view decides what a linked
            /// object means.
            /// </summary>
            public bool Link { get; private set; }

            public override bool Visit(OleObjectControl control, string oleContainerPath)
            {
                return control.Accept(this, oleContainerPath);
            }
        }

        private bool Accept(CreationMethodWithDialog creationMethod, string oleContainerPath)
        {
            // WindowInteropHelper supplies the owner window's native handle, which
            // CreateSiteWithDialog needs to parent the dialog.
            View.CreateSiteWithDialog(new WindowInteropHelper(creationMethod.WinHandle).Handle, null, oleContainerPath);
            // Passes false, so a dialog that ends without a site returns false without an
            // assertion, unlike the ProgId and file paths.
            return ValidateInstance(false);
        }

        private bool Accept(CreationMethodWithProgId creationMethod, string oleContainerPath)
        {
            View.CreateSiteWithProgId(creationMethod.ProgId, oleContainerPath);
            return ValidateInstance(true);
        }

        private bool Accept(CreationMethodFromFile creationMethod, string oleContainerPath)
        {
            View.CreateSiteFromFile(creationMethod.FilePath, creationMethod.Link, oleContainerPath);
            return ValidateInstance(true);
        }

        /// <summary>
        /// Success is read from View.ViewModel.SiteCreated after the Create* call. assertOnFailure
        /// only decides whether FailAssertion runs; the method returns false on failure in both
        /// cases.
        /// </summary>
        private bool ValidateInstance(bool assertOnFailure)
        {
            if (!View.ViewModel.SiteCreated)
            {
                if (assertOnFailure)
                {
                    DebugTools.FailAssertion();
                }
                return false;
            }
            return true;
        }

        #region construction

        /// <summary>
        /// Used only by Create, so the auto-resize flag from the creation options reaches the
        /// OleObject before any site exists.
        /// </summary>
        private OleObjectControl(bool autoResize) : this(new OleObject(autoResize))
        { }

        public OleObjectControl() : this(new OleObject())
        { }

        /// <summary>
        /// Assigning Content runs OnContentChanged, which sets View. The command handlers below
        /// read View, so they depend on this first assignment.
        /// </summary>
        private OleObjectControl(OleObject content)
        {
            Content = content;

            // This control spans the entire size of the object. No need to draw a focus visual.
            FocusVisualStyle = null;
            // ToggleOleObjectAutoResize command
            CommandBindings.Add(new CommandBinding(ToggleOleObjectAutoResizeCommand, ExecutedToggleOleObjectAutoResize, CanToggleOleObjectAutoResize));
            // Each CanExecute handler reads a view-model flag through the matching Can* property,
            // so command availability follows the view model's state.
            CommandBindings.Add(new CommandBinding(OleObjectResetSizeCommand, ExecutedOleObjectResetSize, CanExecuteOleObjectResetSize));
            CommandBindings.Add(new CommandBinding(UpdateOleObjectLinkCommand, ExecutedUpdateOleObjectLink, CanExecuteUpdateOleObjectLink));

            // The handler captures this control and stays attached to the view model for as long
            // as that view model lives.
            content.ViewModel.BeforeActiveStateToggled += () =>
            {
                // there's an ambient rule for outOfPlaceActivation => the whiteboard that contains a container should bring it into view
                // so when toggling its active state we should the container to be brought into view
                AttachedProperties.SetIsBringToView(this, true);
            };
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            // Only OleObject content replaces View. Other content leaves the previous View and its
            // subscriptions in place.
            if (newContent is OleObject content)
            {
                View = content;
            }
        }

        private void CanToggleOleObjectAutoResize(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanToggleAutoResize;
        }

        private void ExecutedToggleOleObjectAutoResize(object sender, ExecutedRoutedEventArgs e)
        {
            View.ViewModel.ExecutedToggleOleAutoResize(e.Parameter);
        }

        // OleObjectResetSize command
        private void ExecutedOleObjectResetSize(object sender, ExecutedRoutedEventArgs e)
        {
            View.ViewModel.ExecutedOleResetSize();
        }
        
        void CanExecuteOleObjectResetSize(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanResetSize;
        }

        // UpdateOleObjectLink command
        private void ExecutedUpdateOleObjectLink(object sender, ExecutedRoutedEventArgs e)
        {
            View.ViewModel.UpdateLink();
        }

        void CanExecuteUpdateOleObjectLink(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanUpdateLink;
        }

        #endregion

        #region methods and properties from OleObjectControl

        /// <summary>
        /// Owns every subscription to the view: it detaches the old view's handlers and binding
        /// before attaching the new one. The equality check keeps a repeated assignment from
        /// subscribing twice.
        /// </summary>
        public OleObject View
        {
            get
            {
                return _view;
            }
            private set
            {
                if (_view == value)
                {
                    return;
                }
                if (_view != null)
                {
                    _view.VisualParentChanged -= OnViewVisualParentChanged;
                    _view.ViewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                    _view.ViewModel.RequestResizeToFit -= HandleViewModelRequestResizeToFit;
                    BindingOperations.ClearBinding(_view, AttachedProperties.IsOnVisiblePageProperty);
                }
                _view = value;
                if (_view != null)
                {
                    _view.VisualParentChanged += OnViewVisualParentChanged;
                    _view.ViewModel.PropertyChanged += HandleViewModelPropertyChanged;
                    _view.ViewModel.RequestResizeToFit += HandleViewModelRequestResizeToFit;
                    // The binding makes the view's IsOnVisiblePage follow the value held on this
                    // control.
                    BindingOperations.SetBinding(_view, AttachedProperties.IsOnVisiblePageProperty, new Binding {
                        Source = this, Path = new PropertyPath(AttachedProperties.IsOnVisiblePageProperty)
                    });
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<IWhiteboardItem, Direction> RequestRemove;

        public event Action<IWhiteboardItem> OnGotFocusEvent;

        /// <summary>
        /// Raises OnGotFocusEvent after the base handling, with this control as the item.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if (OnGotFocusEvent != null)
                OnGotFocusEvent(this);
        }

        #region Implementation of IWhiteboardItem

        public double VerticalAlignmentOffset => 0;

        public bool IsEmpty => false;

        /// <summary>
        /// Deactivation does nothing. Activation defers Focus through ExecuteOnLoad, so a control
        /// that is not yet loaded gets focus once it is.
        /// </summary>
        public void Activate(bool isActive)
        {
            if (!isActive)
                return;
            // put the logic into OnLoadedSafely : which gets invoked upon _view being the logical parent
            this.ExecuteOnLoad(() => this.Focus(), false);
        }

        /// <summary>
        /// Only focuses the control; the null result means no offset inside the item.
        /// </summary>
        public Vector? NavigateIntoItem(Direction direction)
        {
            Activate(true);
            return null;
        }

        /// <summary>
        /// One click activates. Two clicks only fail an assertion, and any other count is ignored.
        /// </summary>
        public void SimulateMouseClick(Point location, int numberOfClicks)
        {
            if (numberOfClicks == 1)
            {
                Activate(true);
            }
            else if (numberOfClicks == 2)
            {
                DebugTools.FailAssertion(
                    "Not expected, should we toggle OutOfPlace activation here ?");
            }
        }
        #endregion
        /// <summary>
        /// The close operation is started only while the object is active out of place; otherwise
        /// the call is a no-op.
        /// </summary>
        public void CloseOle()
        {
            if (IsOleOpen)
                View.StartOleCloseOperation();
        }

        public bool IsOleOpen => View.IsOutOfPlaceActive;

        /// <summary>
        /// Marks the event handled without calling the base, so activation is the control's whole
        /// response to a left click.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Activate(true);
            e.Handled = true;
        }
        #endregion

        #region serialization

        // Serialisation/Deserialisation of regionPersistentData

        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            // The data must be an oleObjectRegionType; any other type makes the cast throw
            // InvalidCastException.
            return View.SetOlePersistentData(d11NProvider, (Valbeza.PersistentData.oleObjectRegionType)data);
        }

        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // The region id that the serialization helper assigns to this control, as a string,
            // becomes the unique id of the persisted OLE data.
            return View.GetOlePersistentData(s11NProvider, s11NProvider.Helper.GetRegionId(this).ToString());
        }

        #endregion

        #region IOleObjectControl members

        /// <summary>
        /// Translates the view model's "AutoResize" notification into this control's
        /// OleObjectAutoResize change. Notifications for other properties are not forwarded.
        /// </summary>
        void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "AutoResize")
                FirePropertyChanged(nameof(OleObjectAutoResize));
        }

        private void FirePropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public bool OleObjectAutoResize => View.ViewModel.AutoResize;

        public bool CanResetSize => View.ViewModel.CanResetSize;

        public bool CanUpdateLink => View.ViewModel.CanUpdateLink;

        public bool CanToggleAutoResize => View.ViewModel.CanToggleAutoResize;

        private OleObject _view;

        #endregion

        #region IResizableElement members

        /// <summary>
        /// The aspect ratio is kept exactly when auto-resize is on.
        /// </summary>
        public bool PreserveAspectRatio => OleObjectAutoResize;

        //The element will get a number of resize-handles.
        public SubElementToResizeData SubElementToResizeData =>
            new SubElementToResizeData(View, true, true);

        /// <summary>
        /// Derived from PreserveAspectRatio, and so from AutoResize: off gives AbsoluteRestriction,
        /// on gives RelativeRestriction.
        /// </summary>
        public ResizeToFitState ResizeState
        {
            get
            {
                if (!PreserveAspectRatio) return ResizeToFitState.AbsoluteRestriction;
                return ResizeToFitState.RelativeRestriction;
            }
        }

        #endregion

        #region IResizableToFitElement members

        public event Action<IResizeToFitWhiteboardItem> RequestResizeToFitOrClearRestriction;

        /// <summary>
        /// Runs when the view model asks for a resize to fit. Such requests are expected only after
        /// a site exists, and they are forwarded only when someone is subscribed.
        /// </summary>
        private void HandleViewModelRequestResizeToFit()
        {
            Valbeza.DebugTools.DevAssert(View.ViewModel.SiteCreated);
            if (RequestResizeToFitOrClearRestriction != null)
            {
                RequestResizeToFitOrClearRestriction(this);
            }
        }
        #endregion IResizableElement members
 
        #region IIndirectMessageAdornerOwner

        public FrameworkElement GetAdornedElement()
        {
            return View;
        }
        
        public event Action<object, RoutedEventArgs> OnAdornedElementReady;

        /// <summary>
        /// The adorned element counts as ready once View exists and has a visual parent;
        /// OnViewVisualParentChanged signals the same moment.
        /// </summary>
        public bool IsAdornedElementReady
        {
            get
            {
                var target = View;
                return target != null && target.GetVisualParent() != null;
            }
        }

        /// <summary>
        /// Raises OnAdornedElementReady only when the view gains a parent, not when it is detached,
        /// and passes null event args.
        /// </summary>
        private void OnViewVisualParentChanged(
            DependencyObject oldParent,
            DependencyObject newParent)
        {
            if (newParent == null)
                return;

            if (OnAdornedElementReady != null)
                OnAdornedElementReady.Invoke(this, null);
        }

        #endregion

        #region IResizableElementInfo Members

        /// <summary>
        /// All three resize hooks delegate to the view model, which stores, restores and coerces
        /// sizes for the OLE object.
        /// </summary>
        public IResizeData StoreResizeData(Size oldSize, Size newSize)
        {
            return View.ViewModel.StoreResizeData(oldSize, newSize);
        }

        public void RestoreResizeData(IResizeData resizeData)
        {
            View.ViewModel.RestoreResizeData(resizeData);
        }

        public Size CoerceNewSize(Size newSize, IResizeData resizeData)
        {
            return View.ViewModel.CoerceNewSize(newSize, resizeData);
        }

        #endregion

        /// <summary>
        /// Disposes the hosted view; the control holds no other resources, and View must be set.
        /// </summary>
        public void Dispose()
        {
            View.Dispose();
        }

        /// <summary>
        /// Links whiteboard snapping to the OLE view: transforms start from the view's own snapping
        /// helper, while the element reported as the item is the whole control.
        /// </summary>
        private class SnapToPixelHelper : ISnapToPixelHelper
        {
            private readonly OleObjectControl _oleObject;

            public SnapToPixelHelper(OleObjectControl oleObject)
            {
                _oleObject = oleObject;
            }

            public GeneralTransform TransformFromPoint => this.CreateTransformFromChildPoint(
                _oleObject.View.SnappingHelper);

            public bool HasPointThatSnapsToPixel =>
                _oleObject.View.HasPointThatSnapsToPixel();

            public UIElement ItemElement => _oleObject;
        }

        /// <summary>
        /// Created on first access and then cached, so callers always receive the same helper
        /// instance.
        /// </summary>
        public ISnapToPixelHelper SnappingHelper
        {
            get
            {
                return _snappingHelper ?? (_snappingHelper = new SnapToPixelHelper(this));
            }
        }
        private ISnapToPixelHelper _snappingHelper;

        #region IHelpContext

        /// <summary>
        /// Virtual so that derived controls can return their own help context.
        /// </summary>
        public virtual string GetHelpContext()
        {
            return "OleObjectControl";
        }

        #endregion
    }
}
