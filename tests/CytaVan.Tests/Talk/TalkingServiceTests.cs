using System;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Talk.RemoteService;
using Xunit;

namespace CytaVan.Tests.Talk
{
    /// <summary>
    /// The editor's TalkingServiceHost and a 001 client in one process over the real IPC channel.
    /// Mono gives both IPC channels the name "unix" and registers one channel of a name per
    /// AppDomain, so host and client each run in an AppDomain of their own; the named mutex the
    /// client opens first is process-wide, so it sees the host across them. The casts, QueryTalker
    /// and Talker need ObjectHolder (a ToolBarControl field) or Logger's Utility (WPF colours):
    /// they cannot load on Mono.
    /// </summary>
    [Collection("TalkService")]
    public class TalkingServiceTests
    {
        public sealed class Side : MarshalByRefObject
        {
            public void StartHost() { TalkingServiceHost.Instance.Start(); }
            public void StopHost() { TalkingServiceHost.Instance.Stop(); }
            public void DisposeHost() { TalkingServiceHost.Instance.Dispose(); }
            public Version EditorVersion() { return typeof(TalkingServiceHost).Assembly.GetName().Version; }
            public bool IsHostStarted() { return ServiceControl.IsHostStarted; }
            public Version HostVersion() { return ServiceControl.HostVersion; }
        }

        private static Side SideIn(AppDomain domain)
        {
            return (Side)domain.CreateInstanceFromAndUnwrap(typeof(Side).Assembly.Location, typeof(Side).FullName);
        }

        [Fact]
        public void ATalkerCreatedWithoutACastListsNoComponents()
        {
            Assert.Empty(new CytaVan.Talk.RemoteService.Talker().Components);
        }

        [Fact]
        public void AClientSeesTheStartedHostAndItsVersionUntilItIsDisposed()
        {
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            var hostDomain = AppDomain.CreateDomain("talk host", null, setup);
            var clientDomain = AppDomain.CreateDomain("talk client", null, setup);
            try
            {
                var host = SideIn(hostDomain);
                var client = SideIn(clientDomain);
                host.StartHost();
                Assert.True(client.IsHostStarted());
                Assert.Equal(host.EditorVersion(), client.HostVersion());

                // Stopped, then started again.
                host.StopHost();
                Assert.False(client.IsHostStarted());
                host.StartHost();
                Assert.True(client.IsHostStarted());

                host.DisposeHost();
                Assert.False(client.IsHostStarted());
                Assert.Null(client.HostVersion());
            }
            finally
            {
                AppDomain.Unload(clientDomain);
                AppDomain.Unload(hostDomain);
            }
        }
    }
}
