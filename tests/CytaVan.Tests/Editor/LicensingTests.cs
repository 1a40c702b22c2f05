using System;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.UIs.Boosters;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// Behind the licence gate, on Mono. The licence server is not rebuilt and its address never resolves here, so
    /// every call of the licence client fails and Authorizer's checks refuse. (Authorizer's own calls can't run on Mono:
    /// its machine key comes from WMI, which Mono doesn't implement, and it logs through Logger, whose Utility holds
    /// WPF colours.)
    /// </summary>
    public class LicensingTests
    {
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
