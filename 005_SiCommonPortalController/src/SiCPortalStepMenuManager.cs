using System;
using System.Threading.Tasks;
using SiCommonPortalInterface;

namespace SiCommonPortalController
{
    /// <summary>
    /// The controller's own step menu: its items' functions go to DoOwnStepMenuItemFunction.
    /// </summary>
    public static class SiCPortalStepMenuManager
    {
        public static Func<SiEPortalStepMenuItemFunction, Task> DoOwnStepMenuItemFunction;
    }
}
