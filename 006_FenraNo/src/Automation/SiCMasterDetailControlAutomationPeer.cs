using System.Windows.Automation.Peers;
using FenraNo.CustomControls;

namespace FenraNo.Automation
{
    /// <summary>
    /// Automation peer of SiCMasterDetailControl: a list whose class name is the control's.
    /// </summary>
    public class SiCMasterDetailControlAutomationPeer : ListBoxAutomationPeer
    {
        public SiCMasterDetailControlAutomationPeer(SiCMasterDetailControl owner)
            : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return "SiCMasterDetailControl";
        }
    }
}
