/*
 * Wraps a collapsible area control for automation by combining three parts: the RegionApi base, a
 * WhiteboardControlApi for layout and region operations inside the area, and a
 * ProtectableControlApi for protection state. Most members just forward to one of the two helpers.
 * Both helpers are built from the same control, so they see the same live state. Grid positions of
 * child regions, collapsing, and the header text go to the control directly.
 */
using System;
using System.Collections;
using System.Windows;
using Valbeza.Controls.CollapsibleArea;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;


namespace Valbeza.SpiritAutomation
{
    public class CollapsibleAreaApi : RegionApi, IWhiteboardControlApi, IProtectableControlApi
    {
        /// <summary>
        /// Kept alongside the helpers for the operations they don't cover: item grid positions, the
        /// collapse command, and the template lookup for the header.
        /// </summary>
        private readonly CollapsibleAreaControl _control;
        private readonly WhiteboardControlApi _whiteboardControlApi;
        private readonly ProtectableControlApi _protectableControl;

        /// <summary>
        /// The base class receives null as its second argument. Both helpers wrap the same control
        /// instance, so changes made through one are visible through the other.
        /// </summary>
        public CollapsibleAreaApi(CollapsibleAreaControl control) : base(control, null)
        {
            _control = control;
            _whiteboardControlApi = new WhiteboardControlApi(_control);
            _protectableControl = new ProtectableControlApi(control);
        }

        #region IWhiteboardControlApi

        public Point InsertionPoint => _whiteboardControlApi.InsertionPoint;
        public Point LimboGridPosition => _whiteboardControlApi.LimboGridPosition;
        public object ActiveRegion => _whiteboardControlApi.ActiveRegion;
        public bool IsInLimbo => _whiteboardControlApi.IsInLimbo;
        public Size GridCellSize => _whiteboardControlApi.GridCellSize;

        [SerializableMember]
        public IList Regions => _whiteboardControlApi.Regions;

        public int RegionCount => _whiteboardControlApi.RegionCount;
        public int SelectedRegionCount => _whiteboardControlApi.SelectedRegionCount;

        public void SelectAllRegions()
        {
            _whiteboardControlApi.SelectAllRegions();
        }

        public void SetLimbo(double x, double y)
        {
            _whiteboardControlApi.SetLimbo(x, y);
        }

        public void SetInsertionPoint(string strPt)
        {
            _whiteboardControlApi.SetInsertionPoint(strPt);
        }

        public void SetLimboGridPosition(int x, int y)
        {
            _whiteboardControlApi.SetLimboGridPosition(x, y);
        }

        public void SetActiveRegion(int itemIndex)
        {
            _whiteboardControlApi.SetActiveRegion(itemIndex);
        }

        public void InsertVerticalSpace(int numberOfLines)
        {
            _whiteboardControlApi.InsertVerticalSpace(numberOfLines);
        }

        public void InsertVerticalSpacePage()
        {
            _whiteboardControlApi.InsertVerticalSpacePage();
        }

        public void DeleteVerticalSpaceBelow(int numberOfLines)
        {
            _whiteboardControlApi.DeleteVerticalSpaceBelow(numberOfLines);
        }

        public void DeleteVerticalSpaceAbove(int numberOfLines)
        {
            _whiteboardControlApi.DeleteVerticalSpaceAbove(numberOfLines);
        }

        public void DeleteVerticalSpace()
        {
            _whiteboardControlApi.DeleteVerticalSpace();
        }

        /// <summary>
        /// Positions are keyed by the region's WhiteboardItemInstance rather than the RegionApi
        /// object, so regionApi must not be null. For example, x = 2 and y = 5 become Point(2, 5)
        /// in grid units.
        /// </summary>
        public void SetRegionGridPosition(RegionApi regionApi, double x, double y)
        {
            _control.SetItemGridPosition(regionApi.WhiteboardItemInstance, new Point(x, y));
        }

        /// <summary>
        /// Reads the position through the same WhiteboardItemInstance key that
        /// SetRegionGridPosition writes, so the two round-trip.
        /// </summary>
        public Point GetRegionGridPosition(RegionApi regionApi)
        {
            return _control.GetItemGridPosition(regionApi.WhiteboardItemInstance);
        }
        #endregion

        public void ToggleCollapsedState()
        {
            // Executes the control's static routed command with the control as target, so the
            // control's own command handling flips the state, not a direct write to IsCollapsed.
            CollapsibleAreaControl.AreaControlToggleCollapseState.Execute(parameter: null, target: _control);
        }

        [SerializableMember]
        public bool IsAreaCollapsed => _control.IsCollapsed;

        /// <summary>
        /// The header is read from the template part named PART_DragBorder, so the control's
        /// template must already be applied and must contain a RegionBorder with that name.
        /// Otherwise the lookup gives null, or the cast fails, before Header is read.
        /// </summary>
        [SerializableMember]
        public string AreaHeader => ((RegionBorder)_control.Template.FindName("PART_DragBorder", _control)).Header;

        #region IProtectableControlApi

        /// <summary>
        /// Every argument defaults, so a call with none passes an empty password and false for each
        /// display flag to the protection helper.
        /// </summary>
        public void ToggleProtection(string password = "", bool showTimeStamp = false, bool lockDisplayState = false,
            bool stateIsCollapsed = false)
        {
            _protectableControl.ToggleProtection(password, showTimeStamp, lockDisplayState, stateIsCollapsed);
        }

        [SerializableMember]
        public bool IsPasswordProtected => _protectableControl.IsPasswordProtected;

        /// <summary>
        /// Raw bytes are left unserialized; the Base64 form below is the serialized copy.
        /// </summary>
        public byte[] EncryptedPassword => _protectableControl.EncryptedPassword;

        [SerializableMember]
        public string EncryptedPasswordBase64 => _protectableControl.EncryptedPassword is null ? null : Convert.ToBase64String(_protectableControl.EncryptedPassword);

        [SerializableMember]
        public bool IsProtectionTimeStampVisible => _protectableControl.IsProtectionTimeStampVisible;

        [SerializableMember]
        public string ProtectionTimeStamp => _protectableControl.ProtectionTimeStamp;

        [SerializableMember]
        public bool IsProtected => _protectableControl.IsProtected;

        [SerializableMember]
        public bool IsDisplayStateProtected => _protectableControl.IsDisplayStateProtected;

        [SerializableMember]
        public bool IsActivationProtected => _protectableControl.IsActivationProtected;

        [SerializableMember]
        public bool IsSelectionProtected => _protectableControl.IsSelectionProtected;
        #endregion
    }
}
