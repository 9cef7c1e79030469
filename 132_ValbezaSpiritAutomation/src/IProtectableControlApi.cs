/*
 * Protection settings for a control. ToggleProtection switches protection on or off, with an
 * optional password, a time stamp and display-state locking. The properties report the password
 * state, the time stamp, and which of display state, activation and selection are protected.
 */
using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
    public interface IProtectableControlApi
    {
        void ToggleProtection(string password = null, bool showTimeStamp = false, bool lockDisplayState = false, bool stateIsCollapsed = false);

        bool IsPasswordProtected { get; }

        byte[] EncryptedPassword { get; }

        bool IsProtectionTimeStampVisible { get; }

        string ProtectionTimeStamp { get; }

        bool IsProtected { get; }

        bool IsDisplayStateProtected { get; }

        bool IsActivationProtected { get; }

        bool IsSelectionProtected { get; }
    }
}
