/*
 * Two COM classes with identical bodies that differ only in class id, ProgId and default
 * interface. Both forward host status, start and close to ServiceProvider.Instance, returning
 * versions as strings and the start result as a 32-bit integer.
 */
using System;
using System.Runtime.InteropServices;

namespace CytaVan.Talk.RemoteService.InteroperableComponents
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("C2DC23A5-A574-426E-9105-E6CFD0E1C69D")]
    [ProgId("CytaVan.Talk.RemoteService.ServiceControl")]
    [ComDefaultInterface(typeof(IServiceControl))]
    public sealed class ServiceControl : IServiceControl, IServiceControlV40, IServiceControlV40Part
    {
        #region IServiceControl and IServiceControlV40

        public string HostVersion
        {
            get
            {
                // The host version is read only while the provider reports ready; otherwise the
                // result is an empty string.
                if (IsHostStarted)
                {
                    return ServiceProvider.Instance.HostVersion.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string InterfaceVersion
        {
            get { return ServiceProvider.Instance.InterfaceVersion.ToString(); }
        }

        public bool IsHostStarted
        {
            get { return ServiceProvider.Instance.IsReady; }
        }

        [return: MarshalAs(UnmanagedType.I4)]
        public HostStartResult StartHost(bool noWait)
        {
            // Only NoWait is set; the provider's result is cast to HostStartResult and marshaled
            // as a 4-byte integer.
            return (HostStartResult)ServiceProvider.Instance.BootHost(new BootOption { NoWait = noWait });
        }

        public void CloseHost(int mode)
        {
            // The mode arrives from COM as a plain int; values not defined in HostCloseMode are
            // ignored without error.
            if (Enum.IsDefined(typeof(HostCloseMode), mode))
            {
                ServiceProvider.Instance.CloseHost((HostCloseMode)mode);
            }
        }

        #endregion
    }

    /// <summary>
    /// Same behavior as ServiceControl above, reached through its own ProgId, with
    /// IServiceControlV40 as its default interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("EB779A8C-4097-4A9A-884C-DC57B467AB06")]
    [ProgId("CytaVan.Talk.RemoteService.ServiceControlV40")]
    [ComDefaultInterface(typeof(IServiceControlV40))]
    public sealed class ServiceControlV40 : IServiceControl, IServiceControlV40, IServiceControlV40Part
    {
        #region IServiceControl and IServiceControlV40

        public string HostVersion
        {
            get
            {
                if (IsHostStarted)
                {
                    return ServiceProvider.Instance.HostVersion.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string InterfaceVersion
        {
            get { return ServiceProvider.Instance.InterfaceVersion.ToString(); }
        }

        public bool IsHostStarted
        {
            get { return ServiceProvider.Instance.IsReady; }
        }

        [return: MarshalAs(UnmanagedType.I4)]
        public HostStartResult StartHost(bool noWait)
        {
            return (HostStartResult)ServiceProvider.Instance.BootHost(new BootOption { NoWait = noWait });
        }

        public void CloseHost(int mode)
        {
            // Undefined mode values are dropped here as well.
            if (Enum.IsDefined(typeof(HostCloseMode), mode))
            {
                ServiceProvider.Instance.CloseHost((HostCloseMode)mode);
            }
        }

        #endregion
    }
}
