using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Valbeza.Controls.Core.AttachedBehavior;
using Valbeza.OLE;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// The object side of the OLE container model: creating the object, saving it to its storage,
    /// its sizes (the object's own viewport size and the container's), the names the server is
    /// given and its editing events.
    /// </summary>
    public abstract partial class OleContainerModel<TPersistentData> : IOleSizeData, INotifyPropertyChanged
    {
        private const double HimetricPerDip = 2540.0 / 96.0;

        private bool _showOnActivate;
        private bool _autoResize;
        private Size _oleViewportSize = Size.Empty;
        private bool _hasFakeOleViewportSize;
        private string _worksheetName;
        private string _displayFilePath;
        private string _progId;

        public event PropertyChangedEventHandler PropertyChanged;

        protected internal event Action OleEditingStartedAsync;

        protected internal event Action OleEditingEndedAsync;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Sizes

        /// <summary>
        /// The size of the container, in device-independent units.
        /// </summary>
        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// True when the container follows the object's own size.
        /// </summary>
        public bool AutoResize
        {
            get { return _autoResize; }
            set
            {
                if (_autoResize == value)
                {
                    return;
                }
                _autoResize = value;
                OnPropertyChanged(nameof(AutoResize));
            }
        }

        /// <summary>
        /// The object's own size as its server reports it; empty while unknown.
        /// </summary>
        public Size OleViewportSize
        {
            get { return _oleViewportSize; }
            set
            {
                if (_oleViewportSize.IsEqualTo(value))
                {
                    return;
                }
                _oleViewportSize = value;
                OnPropertyChanged(nameof(OleViewportSize));
                OnPropertyChanged(nameof(AutomaticSize));
            }
        }

        public bool HasFakeOleViewportSize
        {
            get { return _hasFakeOleViewportSize; }
            set { _hasFakeOleViewportSize = value; }
        }

        /// <summary>
        /// The size the object draws itself at.
        /// </summary>
        public Size AutomaticSize => OleViewportSize;

        /// <summary>
        /// True for servers that are asked for the object's size after a change of its view has
        /// been dispatched, rather than while the server reports it.
        /// </summary>
        public virtual bool AsyncUpdateVisibleSize => false;

        /// <summary>
        /// True for servers whose drawing scales with the worksheet zoom.
        /// </summary>
        public virtual bool IsOleAppSupportZoom => false;

        /// <summary>
        /// The sizing that the region's saved data takes.
        /// </summary>
        protected IOleSizeData SizeData => new OleSizeDataForXamlSerialization(this);

        public IOleSizeData SizeDataForXamlSerialization
        {
            get { return new OleSizeDataForXamlSerialization(this); }
            set { CopyFrom(value, false); }
        }

        /// <summary>
        /// Takes the sizing of saved data; with notify the changes are announced.
        /// </summary>
        public void CopyFrom(IOleSizeData data, bool notify)
        {
            if (notify)
            {
                AutoResize = data.AutoResize;
                OleViewportSize = data.OleViewportSize;
            }
            else
            {
                _autoResize = data.AutoResize;
                _oleViewportSize = data.OleViewportSize;
            }
            _hasFakeOleViewportSize = data.HasFakeOleViewportSize;
        }

        /// <summary>
        /// Asks the object for its size (without forceAction, only while its server runs); with
        /// auto resize the container takes that size. False when the size could not be had.
        /// </summary>
        public bool AttemptGetVisibleSize(bool forceAction)
        {
            if (!forceAction && !IsOleSiteManagerRunning)
            {
                return false;
            }
            int width, height;
            if (!SiteCreated || !_oleSiteManager.GetExtent(out width, out height) || width <= 0 || height <= 0)
            {
                return false;
            }
            var size = new Size(width / HimetricPerDip, height / HimetricPerDip);
            HasFakeOleViewportSize = false;
            OleViewportSize = size;
            if (AutoResize)
            {
                Width = size.Width;
                Height = size.Height;
            }
            return true;
        }

        /// <summary>
        /// Without auto resize, tells a running object the size of its container, so that it draws
        /// itself at that size.
        /// </summary>
        public void UpdateOleSizeIfNeeded()
        {
            var containerSize = new Size(Width, Height);
            if (AutoResize || !IsOleSiteManagerRunning || containerSize.IsEqualTo(OleViewportSize))
            {
                return;
            }
            SetVisibleSize(containerSize, false);
        }

        #endregion

        #region Object

        /// <summary>
        /// The object's class; a class that GuidsConversionDict names is given as the class it
        /// maps to.
        /// </summary>
        public Guid ClassId
        {
            get
            {
                var classId = SiteCreated ? _oleSiteManager.ClassId : Guid.Empty;
                return GuidsConversionDict != null && GuidsConversionDict.TryGetValue(classId, out var converted) ? converted : classId;
            }
        }

        /// <summary>
        /// Earlier class ids of the object's server and the ones they stand for now.
        /// </summary>
        public virtual Dictionary<Guid, Guid> GuidsConversionDict => null;

        /// <summary>
        /// Names of the storage's elements that are not kept when the object is saved.
        /// </summary>
        protected virtual string[] ExcludeElementsNames => null;

        /// <summary>
        /// The functionality that opening the object for editing (toggling its active state)
        /// needs; without it the object is not activated.
        /// </summary>
        protected abstract EnumFunctionalityKey ToggleActivateStateFunctionalityKey { get; }

        /// <summary>
        /// Runs when the object's server closes it (on the thread that reports it).
        /// </summary>
        protected virtual void OnOleClosedSync()
        {
        }

        protected void Run()
        {
            if (!IsOleSiteManagerRunning)
            {
                _oleSiteManager.Run();
            }
        }

        public bool CreateOleFromProgId(string progId, string oleContainerPath)
        {
            _progId = progId;
            return AfterCreation(_oleSiteManager.CreateSiteFromProgID(progId, oleContainerPath));
        }

        public bool CreateOleFromFile(string filePath, bool link, string oleContainerPath)
        {
            return AfterCreation(_oleSiteManager.CreateSiteFromFile(filePath, link, oleContainerPath));
        }

        public bool CreateOleWithDialog(IntPtr winHandler, string dialogTitle, string oleContainerPath,
            out bool isNew, out bool isLink, out bool isCanceled)
        {
            return AfterCreation(_oleSiteManager.CreateSiteWithDialog(winHandler, dialogTitle, oleContainerPath, out isNew, out isLink, out isCanceled));
        }

        private bool AfterCreation(bool created)
        {
            if (created && IsOleSiteManagerRunning)
            {
                OnStartRunning();
            }
            return created;
        }

        /// <summary>
        /// Updates a linked object from its source; a failure leaves a warning on the object.
        /// </summary>
        public void UpdateLink()
        {
            var result = _oleSiteManager.UpdateLink();
            if (result == OleResult.OK)
            {
                ClearMessage(MessageCategory.OleServerError);
            }
            else
            {
                SetMessage(MessageCategory.OleServerError, NodeMessageAdornerType.Warning, OleContainerMessageKeysDict.UpdateMessageKeys[result]);
            }
        }

        /// <summary>
        /// Saves the object to its storage file (a new temporary file when it has none) and returns
        /// the file's name. A busy server calls onServerBusy instead, and nothing is saved.
        /// </summary>
        public string Save(Action onServerBusy)
        {
            if (!CheckServerAvailable(ServerBusySaveErrorKey, false))
            {
                onServerBusy?.Invoke();
                return null;
            }
            _temporaryStorageHelper.SaveIfFileNameNullOrEmpty(fileName => _oleSiteManager.Save(fileName));
            return StorageFileName;
        }

        public bool IsStorageEmpty => string.IsNullOrEmpty(StorageFileName);

        /// <summary>
        /// Saves the object and packs its storage into the document; null when the server is busy.
        /// The storage of a loaded object is cleared once packed, so the next save asks the server again.
        /// </summary>
        protected string Pack(IS11NProvider s11NProvider, string uniqueId, ExternalObjectType objectType, Action onServerBusy)
        {
            var storageFileName = Save(onServerBusy);
            if (string.IsNullOrEmpty(storageFileName))
            {
                return null;
            }
            var itemIdRef = s11NProvider.PackExternalObject(storageFileName, uniqueId, objectType);
            if (SiteCreated)
            {
                CleanStorage(false);
            }
            return itemIdRef;
        }

        /// <summary>
        /// Unpacks the object's storage from the document and loads the object from it; once loaded,
        /// the storage is cleared (the file is kept), as after loading from XAML. An object that
        /// fails to load keeps its file, which the next save packs again.
        /// </summary>
        protected void Unpack(IDeS11NProvider d11NProvider, string itemIdRef)
        {
            if (string.IsNullOrEmpty(itemIdRef))
            {
                return;
            }
            if (Load(d11NProvider.UnpackExternalObject(itemIdRef)))
            {
                CleanStorage(false);
            }
        }

        #endregion

        #region Host names

        public string WorksheetName
        {
            get { return _worksheetName; }
            set
            {
                _worksheetName = value;
                UpdateHostNames();
            }
        }

        public string DisplayFilePath
        {
            get { return _displayFilePath; }
            set
            {
                _displayFilePath = value;
                UpdateHostNames();
            }
        }

        /// <summary>
        /// The server shows the application's name and the worksheet's (its path when it has
        /// one) in its window.
        /// </summary>
        private void UpdateHostNames()
        {
            if (SiteCreated)
            {
                SetHostNames(WpfUtils.ApplicationFullName, DisplayFilePath ?? WorksheetName);
            }
        }

        #endregion
    }
}
