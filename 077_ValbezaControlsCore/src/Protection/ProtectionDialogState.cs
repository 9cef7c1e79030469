/*
 * Plain holder of protection dialog choices; ProtectCommand reads the lock flag, the password and
 * the time-stamp flag from it to build ProtectionData.
 */
namespace Valbeza.Controls.Core.Protection
{
    public class ProtectionDialogState
    {
        public bool IsDisplayStateLocked { get; set; }
        public string Password { get; set; }
        public bool IsCollapsed { get; set; }
        public bool ShowTimeStamp { get; set; }
        public bool IsShowAreaBorder { get; set; }
    }
}
