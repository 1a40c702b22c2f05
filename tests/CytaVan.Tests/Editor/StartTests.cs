using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// The editor's start on Mono. MainWindowCircuit itself (crash marker, emergency and anonymous
    /// slots) cannot load here: its type initializer builds menu items over PresentationFramework
    /// types, so only the command-line receiver it joins is run.
    /// </summary>
    public class StartTests
    {
        private static readonly Assembly Editor = typeof(global::CytaVan.Editor.MissionAssistant.SystemConfiguration).Assembly;

        /// <summary>
        /// A second start forwards its whole command line; the main window reads /load:path from
        /// the received switches' source line, exe path and all. An unknown switch and a second
        /// /load are left out. (A bare /load is logged through Logger, whose Utility holds WPF
        /// colours: PresentationCore, not on Mono.)
        /// </summary>
        [Fact]
        public void ForwardedCommandLineNamesTheFileToLoad()
        {
            var switchesType = Editor.GetType("CytaVan.Editor.MissionAssistant.CommandLineSwitches", true);
            var helperType = Editor.GetType("CytaVan.Editor.MissionAssistant.CommandLineHelper", true);
            var loadingType = Editor.GetType("CytaVan.Editor.MissionAssistant.LoadingSwitch", true);
            Func<Type, object, object> create = (type, argument) => Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance, null, new[] { argument }, null);

            var received = create(switchesType, "\"C:\\Program Files\\CytaVan\\CytaVan Creative Studio.exe\" /quiet /load:C:\\work\\song.ccs /load:C:\\other.ccs");
            var helper = create(helperType, switchesType.GetProperty("Source").GetValue(received));
            var loading = helperType.GetMethod("Find").MakeGenericMethod(loadingType).Invoke(helper, null);

            Assert.Equal(@"C:\work\song.ccs", loadingType.GetProperty("FilePath").GetValue(loading));
            Assert.Single(((IEnumerable)helperType.GetProperty("Switches").GetValue(helper)).Cast<object>());

            var quoted = create(helperType, "\"C:\\Program Files\\CytaVan\\CytaVan Creative Studio.exe\" /load:\"C:\\My Songs\\song.ccs\"");
            loading = helperType.GetMethod("Find").MakeGenericMethod(loadingType).Invoke(quoted, null);
            Assert.Equal(@"C:\My Songs\song.ccs", loadingType.GetProperty("FilePath").GetValue(loading));
        }
    }
}
