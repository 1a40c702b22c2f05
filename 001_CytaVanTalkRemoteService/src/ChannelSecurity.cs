using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace CytaVan.Talk.RemoteService
{
    /// <summary>
    /// Registers the talk service's IPC channel, on the client (ServiceProvider) and on the host.
    /// The channel is registered secured. Mono's IPC channel, a unix socket, cannot be secured
    /// (RegisterChannel throws "Channel unix is not securable"): there it is registered without,
    /// and the host's socket file is made owner-only, so only the same user can connect.
    /// </summary>
    internal static class ChannelSecurity
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int chmod(string path, uint mode);

        public static void Register(IChannel channel)
        {
            try
            {
                ChannelServices.RegisterChannel(channel, ensureSecurity: true);
                return;
            }
            catch (RemotingException) when (channel.ChannelName == "unix")
            {
            }
            ChannelServices.RegisterChannel(channel, ensureSecurity: false);
            var receiver = channel as IChannelReceiver;
            if (receiver == null)
                return;
            // The url names the socket file, e.g. "unix:///tmp/ipc.talkservice.example?/TalkingService".
            var url = Array.Find(receiver.GetUrlsForUri(Definitions.ServiceName), item => item.StartsWith("unix://"));
            if (url == null || chmod(url.Substring(7, url.IndexOf('?') - 7), Convert.ToUInt32("600", 8)) != 0)
            {
                int error = Marshal.GetLastWin32Error();
                ChannelServices.UnregisterChannel(channel);
                throw new Win32Exception(error, "The talk service's socket file cannot be made owner-only.");
            }
        }
    }
}
