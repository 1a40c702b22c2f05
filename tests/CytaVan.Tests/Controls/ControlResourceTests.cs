/*
 * Checks that each control assembly's embedded art and strings match what its sources name.
 * RepoRoot finds the source tree, and LoadBeside loads the built assembly from the test output
 * folder. PackEntries lists the assembly's WPF resource entries, and AssertResourcesResolve scans
 * the part's .cs files with regular expressions and asserts that each URI and key found resolves.
 * The theory runs this once per control, and the editor's resource tests reuse RepoRoot and
 * PackEntries.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace CytaVan.Tests.Controls
{
    /// <summary>
    /// PresentationCore can't load on Mono, so the WPF controls' art and strings are checked in
    /// the built assemblies' embedded resources: each pack URI the code names is an entry of the
    /// .g.resources, and each Designer key is in Properties.Resources.
    /// </summary>
    public class ControlResourceTests
    {
        /// <summary>
        /// Walks up from the test output folder to the first folder holding Directory.Build.props;
        /// if no ancestor holds it, GetDirectoryName returns null at the root and the next
        /// Path.Combine throws.
        /// </summary>
        internal static string RepoRoot
        {
            get
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Directory.Build.props")))
                {
                    // BaseDirectory ends with a separator, and without the trim GetDirectoryName
                    // would return the same folder on the first pass.
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                }
                return dir;
            }
        }

        internal static Assembly LoadBeside(string assemblyName)
        {
            return Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName + ".dll"));
        }

        /// <summary>Entry names of the assembly's WPF resource (.g.resources), lower-cased as WPF stores them.</summary>
        internal static string[] PackEntries(Assembly assembly)
        {
            // Single throws unless exactly one manifest resource name ends with .g.resources.
            var name = assembly.GetManifestResourceNames().Single(n => n.EndsWith(".g.resources"));
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(name)))
            {
                return reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
            }
        }

        /// <summary>Checks each component/ path and Designer key the part's sources name.</summary>
        internal static void AssertResourcesResolve(string part, string assemblyName, int minimumUris)
        {
            var assembly = LoadBeside(assemblyName);
            var entries = PackEntries(assembly);
            // Folders named obj hold build output, so their files are skipped.
            var sources = Directory.GetFiles(Path.Combine(RepoRoot, part, "src"), "*.cs", SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
                .Select(File.ReadAllText).ToArray();

            var uris = 0;
            foreach (var source in sources)
            {
                // A literal folder URI followed by file names in an array: "…/Resources/" + name[i].
                foreach (Match folder in Regex.Matches(source, "component/([\\w/]+/)\" \\+"))
                {
                    // Each folder URI is paired with every knob file name in the same source, so a
                    // source with 2 folders and 3 names counts 6 URIs.
                    foreach (Match file in Regex.Matches(source, "\"(knob_[a-z]+\\d+\\.png)\""))
                    {
                        Assert.Contains((folder.Groups[1].Value + file.Groups[1].Value).ToLowerInvariant(), entries);
                        uris++;
                    }
                }
                foreach (Match uri in Regex.Matches(source, assemblyName + ";component/([^\"]+\\.png)\""))
                {
                    Assert.Contains(uri.Groups[1].Value.ToLowerInvariant(), entries);
                    uris++;
                }
            }
            // The minimum makes the test fail if the patterns stop matching, instead of passing
            // with nothing checked.
            Assert.True(uris >= minimumUris, part + ": " + uris + " URIs");

            var manager = new ResourceManager(assemblyName + ".Properties.Resources", assembly);
            // Keys come both from direct GetString calls and from Properties.Resources property
            // uses, and are deduplicated so each one is checked once.
            var keys = sources.SelectMany(s => Regex.Matches(s, "ResourceManager\\.GetString\\(\"(\\w+)\"").Cast<Match>()).Select(m => m.Groups[1].Value)
                .Concat(sources.SelectMany(s => Regex.Matches(s, "Properties\\.Resources\\.(\\w+)").Cast<Match>()).Select(m => m.Groups[1].Value))
                .Distinct().ToArray();
            Assert.NotEmpty(keys);
            foreach (var key in keys)
            {
                // GetString returns null for a missing key, and an empty value fails as well.
                Assert.False(string.IsNullOrEmpty(manager.GetString(key)), part + ": " + key);
            }
        }

        /// <summary>
        /// Each row gives the part's folder under the repository root, its assembly name and the
        /// smallest URI count the sources must yield.
        /// </summary>
        [Theory]
        [InlineData("002_CytaVanKnobControl", "CytaVan.KnobControl", 168)]
        [InlineData("008_CytaVanToolBarControl", "CytaVan.ToolBarControl", 97)]
        [InlineData("012_CytaVanSevenSegmentControl", "CytaVan.SevenSegmentControl", 12)]
        [InlineData("007_CytaVanSongEditorControl", "CytaVan.SongEditorControl", 24)]
        public void EveryPackUriAndDesignerKeyResolves(string part, string assemblyName, int minimumUris)
        {
            AssertResourcesResolve(part, assemblyName, minimumUris);
        }
    }
}
