using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using CytaVan.Tests.Controls;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// The editor exe can't start on Mono, so its Properties.Resources are read from the built exe (copied beside
    /// the tests): every key the Designer pieces declare, and every key the code reads, is in the resources.
    /// </summary>
    public class EditorResourceTests
    {
        private static Assembly Editor
        {
            get { return Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CytaVan Creative Studio.exe")); }
        }

        private static string Source
        {
            get { return Path.Combine(ControlResourceTests.RepoRoot, "005_CytaVanEditor", "src"); }
        }

        [Fact]
        public void EveryDesignerKeyResolves()
        {
            // Read as the neutral ResourceSet: a ResourceManager first reads the exe's assembly attributes, and Mono can't
            // resolve WPF's ThemeInfo among them.
            using var manager = new ResourceSet(Editor.GetManifestResourceStream("CytaVan.Editor.Properties.Resources.resources"));
            var src = Source;
            var designers = Directory.GetFiles(Path.Combine(src, "Properties"), "Resources*.cs").Select(File.ReadAllText).ToArray();
            var declared = designers.SelectMany(s => Regex.Matches(s, "ResourceManager\\.Get(?:String|Object)\\(\"(\\w+)\"").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToArray();
            var properties = designers.SelectMany(s => Regex.Matches(s, "public static \\S+ (\\w+) \\{").Cast<Match>()).Select(m => m.Groups[1].Value).ToArray();
            var read = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar) && !f.Contains(Path.DirectorySeparatorChar + "Properties" + Path.DirectorySeparatorChar))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "Resources\\.(\\w+)").Cast<Match>()).Select(m => m.Groups[1].Value)
                .Where(k => k != "ResourceManager" && k != "Culture" && !properties.Contains(k) && !k.StartsWith("Tools")).Distinct().ToArray();

            Assert.Equal(1225, declared.Length);
            foreach (var key in declared.Concat(read))
            {
                Assert.True(manager.GetObject(key) != null, key);
            }
            // AppSettingArchiveHelper writes this out as __launch_CCS__.exe and starts it.
            var rebooter = (byte[])manager.GetObject("CytaVanRebooter");
            Assert.Equal("MZ", System.Text.Encoding.ASCII.GetString(rebooter, 0, 2));
            Assert.NotEmpty((byte[])manager.GetObject("_header"));
        }

        /// <summary>
        /// A file dialog throws on a filter that is not "text|pattern" pairs: each filter the code hands a dialog
        /// (File ▸ Import ▸ Audio's WAV filter among them) has its patterns.
        /// </summary>
        [Fact]
        public void EveryFileDialogFilterHasPatterns()
        {
            using var manager = new ResourceSet(Editor.GetManifestResourceStream("CytaVan.Editor.Properties.Resources.resources"));
            var used = Directory.GetFiles(Source, "*.cs", SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "Properties" + Path.DirectorySeparatorChar))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "Resources\\.(Dialog_FileFilter_\\w+)").Cast<Match>()).Select(m => m.Groups[1].Value).Distinct().ToArray();

            Assert.Contains("Dialog_FileFilter_WaveFile", used);
            foreach (var key in used)
            {
                var parts = manager.GetString(key).Split('|');
                Assert.True(parts.Length % 2 == 0 && parts.Where((part, index) => index % 2 == 1).All(part => part.Length > 0), key);
            }
        }

        /// <summary>Each image and portrait tag the code loads from the exe (pack URIs, ToImageSource names, the splash).</summary>
        [Fact]
        public void EveryImageTheCodeNamesIsEmbedded()
        {
            var entries = ControlResourceTests.PackEntries(Editor);
            var sources = Directory.GetFiles(Source, "*.cs", SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)).Select(File.ReadAllText).ToArray();
            var named = sources.SelectMany(s => Regex.Matches(s, "pack://application:,,,/(?:CytaVan Creative Studio;component/)?([^\"]+\\.(?:png|ico|jpg))\"").Cast<Match>()).Select(m => m.Groups[1].Value)
                .Concat(sources.SelectMany(s => Regex.Matches(s, "ToImageSource\\(\"([^\"]+)\"\\)").Cast<Match>()).Select(m => "Resources/" + m.Groups[1].Value))
                .Concat(sources.SelectMany(s => Regex.Matches(s, "new SplashScreen\\( *\"([^\"]+)\"").Cast<Match>()).Select(m => m.Groups[1].Value))
                .Distinct().ToArray();
            var tags = named.Where(n => n.StartsWith("Resources/character_visual_") || n.StartsWith("Resources/cytavan_logo_")).Select(n => n + ".tag").ToArray();

            Assert.True(named.Length >= 60, named.Length + " images");
            foreach (var name in named.Concat(tags))
            {
                // WPF keeps the entry names lower-cased and URI-escaped, as a pack URI's path reads.
                Assert.Contains(Uri.EscapeUriString(name).ToLowerInvariant(), entries);
            }
        }
    }
}
