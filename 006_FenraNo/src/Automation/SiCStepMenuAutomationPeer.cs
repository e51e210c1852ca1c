/*
 * Exposes SiCStepMenu to UI Automation as a menu: its peer reports the Menu control type and the
 * class name SiCStepMenu, and WPF asks CreateItemAutomationPeer for a nested peer for each item,
 * which reports MenuItem and SiCStepMenuItem.
 */
using System.Windows.Automation.Peers;
using FenraNo.StepMenu;

namespace FenraNo.Automation
{
    /// <summary>
    /// Automation peer of SiCStepMenu: a menu whose class name is the control's.
    /// </summary>
    public class SiCStepMenuAutomationPeer : ItemsControlAutomationPeer
    {
        public SiCStepMenuAutomationPeer(SiCStepMenu owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Receives the data item itself, not its container, and wraps it so that automation
        /// clients see each entry of the step menu as a menu item.
        /// </summary>
        protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
        {
            return new SiCStepMenuItemAutomationPeer(item, this);
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Menu;
        }

        protected override string GetClassNameCore()
        {
            return "SiCStepMenu";
        }

        /// <summary>
        /// One entry of the step menu, reported as a menu item.
        /// </summary>
        private class SiCStepMenuItemAutomationPeer : ItemAutomationPeer
        {
            public SiCStepMenuItemAutomationPeer(object item, ItemsControlAutomationPeer itemsControlAutomationPeer)
                : base(item, itemsControlAutomationPeer)
            {
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.MenuItem;
            }

            protected override string GetClassNameCore()
            {
                return "SiCStepMenuItem";
            }
        }
    }
}
