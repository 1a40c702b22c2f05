using CytaVan.Talk.RemoteService;
using Xunit;

namespace CytaVan.Tests.Talk
{
    [Collection("TalkService")]
    public class RemoteServiceTests
    {
        [Fact]
        public void WithNoHostRunningTheHostIsNotStarted()
        {
            Assert.False(ServiceControl.IsHostStarted);
            Assert.Null(ServiceControl.HostVersion);
        }
    }
}
