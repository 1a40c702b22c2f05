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
        [Fact]
        public void EveryDesignerKeyResolves()
        {
            var assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CytaVan Creative Studio.exe"));
            var manager = new ResourceManager("CytaVan.Editor.Properties.Resources", assembly);
            var src = Path.Combine(ControlResourceTests.RepoRoot, "005_CytaVanEditor", "src");
            var designers = Directory.GetFiles(Path.Combine(src, "Properties"), "Resources*.cs").Select(File.ReadAllText).ToArray();
            var declared = designers.SelectMany(s => Regex.Matches(s, "ResourceManager\\.Get(?:String|Object)\\(\"(\\w+)\"").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToArray();
            var properties = designers.SelectMany(s => Regex.Matches(s, "public static \\S+ (\\w+) \\{").Cast<Match>()).Select(m => m.Groups[1].Value).ToArray();
            var read = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar) && !f.Contains(Path.DirectorySeparatorChar + "Properties" + Path.DirectorySeparatorChar))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "Resources\\.(\\w+)").Cast<Match>()).Select(m => m.Groups[1].Value)
                .Where(k => k != "ResourceManager" && k != "Culture" && !properties.Contains(k) && !k.StartsWith("Tools")).Distinct().ToArray();

            Assert.Equal(1223, declared.Length);
            foreach (var key in declared.Concat(read))
            {
                Assert.True(manager.GetObject(key) != null, key);
            }
            // AppSettingArchiveHelper writes this out as __launch_CCS__.exe and starts it.
            var rebooter = (byte[])manager.GetObject("CytaVanRebooter");
            Assert.Equal("MZ", System.Text.Encoding.ASCII.GetString(rebooter, 0, 2));
            Assert.NotEmpty((byte[])manager.GetObject("_header"));
        }
    }
}
