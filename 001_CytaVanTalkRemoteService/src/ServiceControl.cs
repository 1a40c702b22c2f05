/*
 * Managed counterpart of the COM ServiceControl classes that also forwards to
 * ServiceProvider.Instance, but returns Version objects and takes HostCloseMode directly.
 */
using System;

namespace CytaVan.Talk.RemoteService
{
    public static class ServiceControl
    {
        public static Version HostVersion
        {
            get
            {
                // Null rather than an empty string signals a stopped host.
                if (IsHostStarted)
                {
                    return ServiceProvider.Instance.HostVersion;
                }
                else
                {
                    return null;
                }
            }
        }

        public static Version InterfaceVersion
        {
            get { return ServiceProvider.Instance.InterfaceVersion; }
        }

        public static bool IsHostStarted
        {
            get { return ServiceProvider.Instance.IsReady; }
        }

        public static HostStartResult StartHost(bool noWait)
        {
            return (HostStartResult)ServiceProvider.Instance.BootHost(new BootOption { NoWait = noWait });
        }

        /// <summary>
        /// Unlike the COM CloseHost, the mode gets no range check.
        /// </summary>
        public static void CloseHost(HostCloseMode mode = HostCloseMode.Default)
        {
            ServiceProvider.Instance.CloseHost(mode);
        }
    }
}
