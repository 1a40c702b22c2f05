using System;
using System.Reflection;
using System.ServiceModel;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.UIs.Boosters;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// Behind the licence gate, on Mono. The licence server is not rebuilt and its address never resolves here, so
    /// every call of the licence client fails and Authorizer's checks refuse. (Authorizer, LicenseSummary and
    /// ProductLicense are not in the build yet; on Mono their key comes from WMI, which Mono doesn't implement.)
    /// </summary>
    public class LicensingTests
    {
        private static readonly Assembly Editor = typeof(global::CytaVan.Editor.MissionAssistant.SystemConfiguration).Assembly;

        /// <summary>
        /// The client Authorizer builds (same binding kind and address) fails its first call with a
        /// CommunicationException, the error Authorizer.Authorize turns into a refusal or an offline start.
        /// </summary>
        [Fact]
        public void ServiceCallFailsWithoutServer()
        {
            var clientType = Editor.GetType("CytaVan.Editor.ServiceReference.LicensingServiceClient", true);
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport) { OpenTimeout = TimeSpan.FromSeconds(20), SendTimeout = TimeSpan.FromSeconds(20) };
            var client = Activator.CreateInstance(clientType, binding, new EndpointAddress("https://licensing.example/LicensingService.svc"));
            var error = Assert.Throws<TargetInvocationException>(() => clientType.GetMethod("ServiceIsAvailable").Invoke(client, null));
            Assert.IsAssignableFrom<CommunicationException>(error.InnerException);
        }

        /// <summary>
        /// The startup key dialog (AuthorizationCircuit) lets OK through only with the mail address it requires and
        /// either four complete key sections or trial use where the dialog offers it.
        /// </summary>
        [Fact]
        public void KeyDialogSubmitsOnlyCompleteEntries()
        {
            var circuit = new AuthorizationCircuit { CanTrial = false, Sections = new[] { "AAAAA", "BBBBB", "CCCCC", "DDDDD" } };
            Func<bool> canSubmit = () => circuit.SubmitCommand.CanExecute(new DialogResultSetterContext());

            Assert.False(canSubmit());
            circuit.MailAddress = "holder@mail.example";
            Assert.True(canSubmit());
            circuit.Sections = new[] { "AAAAA", "BBBBB", "CCCC", "DDDDD" };
            Assert.False(canSubmit());
            circuit.TrialUse = true;
            Assert.False(canSubmit());
            circuit.CanTrial = true;
            Assert.True(canSubmit());
        }
    }
}
