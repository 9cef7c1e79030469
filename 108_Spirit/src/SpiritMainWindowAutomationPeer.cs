using System.Windows.Automation.Peers;

namespace Spirit
{
    /// <summary>
    /// What UI automation (screen readers, test tools) sees of the main window.
    /// </summary>
    public class SpiritMainWindowAutomationPeer : WindowAutomationPeer
    {
        public SpiritMainWindowAutomationPeer(SpiritMainWindow owner)
            : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return nameof(SpiritMainWindow);
        }
    }
}
