using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// The editor's data layer on Mono (no WPF).
    /// </summary>
    public class DataTests
    {
        private static readonly Assembly Editor = typeof(global::CytaVan.Editor.MissionAssistant.SystemConfiguration).Assembly;

        /// <summary>
        /// CommandLineHelper (internal): /load:path names the file; unknown switches and a second /load are left out.
        /// (A bare /load is logged through Logger, whose Utility holds WPF colours: PresentationCore, not on Mono.)
        /// </summary>
        [Fact]
        public void LoadSwitchNamesTheFile()
        {
            var helperType = Editor.GetType("CytaVan.Editor.MissionAssistant.CommandLineHelper", true);
            var loadingType = Editor.GetType("CytaVan.Editor.MissionAssistant.LoadingSwitch", true);
            Func<string, object> parse = line => Activator.CreateInstance(helperType, BindingFlags.Public | BindingFlags.Instance, null, new object[] { line }, null);
            Func<object, IEnumerable> switches = helper => (IEnumerable)helperType.GetProperty("Switches").GetValue(helper);
            Func<object, string> path = sw => (string)loadingType.GetProperty("FilePath").GetValue(sw);

            var parsed = parse(@"/unknown /load:C:\work\song.ccs /load:C:\other.ccs");
            var found = helperType.GetMethod("Find").MakeGenericMethod(loadingType).Invoke(parsed, null);
            Assert.Equal(@"C:\work\song.ccs", path(found));
            Assert.Single(switches(parsed).Cast<object>());
        }
    }
}
