/*
 * Data holders for portal messages. Only the date-time and receive-order classes carry a field;
 * the others are empty.
 */
using System;

namespace SiCommonPortalInterface
{
    public class SiCPortalDateTimeData
    {
        public DateTime dateTimeUTC;
    }

    public class SiCPortalEnvironmentData
    {
    }

    public class SiCPortalUserLoginData
    {
    }

    public class SiCPortalWorkIndicatorMsgData
    {
    }

    public class SiCPortalStepMenuItem
    {
    }

    public struct SiSPortalMessageBoxData
    {
    }
}

namespace SiCommonPortalInterface.PortalOrder
{
    public class SiCPortalOrder
    {
    }
}

namespace SiCommonPortalInterface.PortalReceiveOrder
{
    public class SiCPortalReceiveOrder
    {
        /// <summary>
        /// An unset field holds 0, which is PC_NOT_SET.
        /// </summary>
        public SiEPortal3DModelStatus m_eOrderRequest;
    }
}
