using System;

using System.Linq;
using System.Windows;
using System.ComponentModel;
using Valbeza.Controls.Whiteboard;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Mathboard;
using Valbeza.Services;

namespace Valbeza.Controls.CollapsibleArea
{
    /// <summary>
    /// Model class to contain the content of an CollapsibleArea.
    /// </summary>
    public class CollapsibleAreaModel : MathboardModel, ICollapsibleAreaModel, ICalculatableContainer, IProtectableModel
    {
        /// <summary>
        /// Changes only through ToggleCollapseState, SetPersistentData and CopyStateTo, because the
        /// setter is private.
        /// </summary>
        private bool _isCollapsed;
        /// <summary>
        /// New areas start with the border shown until it is toggled or loaded.
        /// </summary>
        private bool _isBorderVisible = true;

        public CollapsibleAreaModel()
            : base(null)
        {
        }

        public static class PropertyNames
        {
            public const string ProtectionData = "ProtectionData";
            public const string IsCollapsed = "IsCollapsed";
            public const string IsBorderVisible = "IsBorderVisible";
        }

        /// <summary>
        /// False when the protection level locks the display state; ToggleCollapseState asserts
        /// this before it flips anything.
        /// </summary>
        public bool CanToggleCollapseState
        {
            get
            {
                return !ProtectionDataExtension.IsDisplayStateProtected((ProtectionDataExtension.ProtectionLevel(ProtectionData)));
            }
        }

        /// <summary>
        /// Indicates whether the area is collapsed/hidden
        /// </summary>       
        public bool IsCollapsed
        {
            get
            {
                return _isCollapsed;
            }
            private set
            {
                // An unchanged value returns early, so contained items are not updated and no
                // change notification is raised.
                if (_isCollapsed == value)
                {
                    return;
                }

                // Collapsing while a print viewport is set would change what is being printed.
                DebugTools.DevAssert(PrintViewport == null);

                _isCollapsed = value;
                // The contained items are told before listeners are notified, so handlers already
                // see the new state on the items.
                WhiteboardItems.ContainedInCollapsedWhiteboard = value;
                FirePropertyChanged("IsCollapsed");
            }
        }

        /// <summary>
        /// Indicates if the border of the area is a visible
        /// </summary>       
        public bool IsBorderVisible
        {
            get
            {
                return _isBorderVisible;
            }
            set
            {
                if (_isBorderVisible == value)
                {
                    return;
                }

                _isBorderVisible = value;
                FirePropertyChanged("IsBorderVisible");
            }
        }

        /// <summary>
        /// Returns false and leaves the state unchanged when protection forbids toggling.
        /// </summary>
        public bool ToggleCollapseState()
        {
            if (DebugTools.DevAssert(CanToggleCollapseState).Failed)
            {
                return false;
            }

            IsCollapsed = !IsCollapsed;
            return true;
        }

        /// <summary>
        /// Unlike collapsing, the border state is not gated by protection, so this always succeeds.
        /// </summary>
        public bool ToggleBorderVisibleState()
        {
            IsBorderVisible = !IsBorderVisible;
            return true;
        }

        public void GetPersistentData(IAreaType data)
        {
            data.IsCollapsed = IsCollapsed;
            data.IsBorderVisible = IsBorderVisible;
            data.ProtectionDataWrapper = ProtectionData;
        }

        public void SetPersistentData(IAreaType data, Version formatVersion)
        {
            // Goes through the private setter, so a protected area still loads in its saved
            // collapsed state.
            IsCollapsed = data.IsCollapsed;
            IsBorderVisible = data.IsBorderVisible;
            // SetProtection asserts the model has no protection yet, so load into a fresh model.
            if (data.ProtectionDataWrapper != null)
            {
                SetProtection(data.ProtectionDataWrapper, formatVersion);
            }
        }

        public void SetProtection(ProtectionData protectionData, Version formatVersion = null)
        {
            DebugTools.DevAssert(ProtectionData == null);

            // Password protection saved under a format version that the encryptor flags is rebuilt
            // for that version. A null formatVersion, the default, keeps the given data as is.
            this.ProtectionData = protectionData.HasPassword && formatVersion != null && AppServiceRegistry.GetService<IEncryptor>().ShouldUpdateEncryption(formatVersion)
                    ? new ProtectionData(protectionData, formatVersion)
                    : protectionData;
            FirePropertyChanged(PropertyNames.ProtectionData);
        }

        public void RemoveProtection()
        {
            // Precondition: the area is currently protected.
            DebugTools.AssertNotNull(ProtectionData);

            this.ProtectionData = null;
            FirePropertyChanged(PropertyNames.ProtectionData);
        }

        public ProtectionData ProtectionData { get; private set; }

        bool IProtectableModel.HasOpenDescendantOleObjects => HasOpenDescendantOleObjects;

        /// <summary>
        /// Create a copy of this instance that shares aspects of the local data structure
        /// with a prior instance until one is changed.
        /// </summary>
        /// <returns>
        /// A new instance of type CollapsibleAreaModel describing the same model as this instance,
        /// with the same collapsed state.
        /// </returns>
        public override object Clone()
        {
            CollapsibleAreaModel copy = new CollapsibleAreaModel();
            CopyStateTo(copy);
            return copy;
        }

        protected void CopyStateTo(CollapsibleAreaModel copy)
        {
            copy.IsCollapsed = IsCollapsed;
            copy.IsBorderVisible = IsBorderVisible;
            if (ProtectionData != null)
            {
                // The copy shares the same ProtectionData instance and raises no change
                // notification for it.
                copy.ProtectionData = ProtectionData;
            }

            base.CopyStateTo(copy);
        }
        #region Printing

        /// <summary>
        /// This property indicates whether I'm printing a worksheet, and, if so,
        /// what portion I should print.  It is set by the Print command, and is used
        /// by the clipping procedure to determine what pixels to print from the
        /// whiteboardHost within my control.
        /// 
        /// This property must be set (true) before the rendering begins.  It can be
        /// reset to false or null at any time, even though the rendering has not completed.
        /// </summary>
        public Rect? PrintViewport { get; set; }

        /// <summary>
        /// This property indicates whether I'm printing a worksheet.  It is set
        /// before redering for a print begins, and must be set to false prior to the
        /// last call to BeginRender().
        /// 
        /// This property is set to true for Print Preview, Print Setup and Printing
        /// </summary>
        public override bool IsInPrinting
        {
            get { return base.IsInPrinting; }
            set
            {
                // Set PrintViewport first, then IsInPrinting to true; the reverse order trips the
                // assertion.
                if (value)
                {
                    DebugTools.DevAssert(PrintViewport != null);
                }

                base.IsInPrinting = value;
            }
        }

        #endregion Printing

        #region Child Management

        protected override Calculation.Core.Support.CalculatableChildHider InitializeChildManager()
        {
            return new Calculation.Core.Support.CalculatableChildHider(WhiteboardItems, FireCalculatableAdded, FireCalculatableRemoved, FireCalculatableMoved, true);
        }

        #endregion

        #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        protected override bool ShouldCloneItem(IWhiteboardItem item)
        {
            // With no print viewport, every item is cloned. While printing, only items the item
            // manager marks as in printing are cloned, and IsInPrinting must already be true.
            return PrintViewport == null || 
                (DebugTools.DevAssert(IsInPrinting).Passed
                && WhiteboardItemMgr.GetItemIsInPrinting(item));
        }
    }
}
