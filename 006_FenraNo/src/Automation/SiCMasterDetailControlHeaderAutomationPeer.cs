using System.Windows.Automation.Peers;
using FenraNo.CustomControls;

namespace FenraNo.Automation
{
    /// <summary>
    /// Automation peer of SiCMasterDetailControlHeader: a list whose class name is the control's.
    /// </summary>
    public class SiCMasterDetailControlHeaderAutomationPeer : ListBoxAutomationPeer
    {
        public SiCMasterDetailControlHeaderAutomationPeer(SiCMasterDetailControlHeader owner)
            : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return "SiCMasterDetailControlHeader";
        }
    }
}
