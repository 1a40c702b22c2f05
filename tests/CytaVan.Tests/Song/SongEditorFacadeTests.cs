/*
 * Checks the members the editor looks up by name against the built CytaVan.SongEditorControl.dll,
 * which is read through PEReader metadata and never loaded. The first test pulls the string
 * literals passed to type.GetField, GetEvent and GetMethod out of the facade's source with a
 * regex. It requires each of those names to exist as a public static member, with set counts and
 * no overloaded methods. The second test collects names from late-bound calls across the editor's
 * sources and checks them against the public instance methods and property getters of the control.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text.RegularExpressions;
using CytaVan.Tests.Controls;
using Xunit;

namespace CytaVan.Tests.Song
{
    /// <summary>
    /// The editor reaches the song editor control only through its facade (005
    /// CytaVan/SongEditorControl/SongEditorControl.cs), which looks every member up by name and
    /// fails to load when one is missing. PresentationFramework can't load here, so the built
    /// control is read as metadata.
    /// </summary>
    public class SongEditorFacadeTests
    {
        [Fact]
        public void EveryMemberTheFacadeLooksUpIsPublicAndStaticOnTheControl()
        {
            var facade = File.ReadAllText(Path.Combine(ControlResourceTests.RepoRoot, "005_CytaVanEditor", "src", "CytaVan", "SongEditorControl", "SongEditorControl.cs"));
            // The regex matches only a literal name right after the opening parenthesis, such as
            // type.GetField("Name". Distinct counts a name looked up several times only once.
            string[] Names(string lookup) => Regex.Matches(facade, "type\\." + lookup + "\\(\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();

            using (var pe = new PEReader(File.OpenRead(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CytaVan.SongEditorControl.dll"))))
            {
                var md = pe.GetMetadataReader();
                var type = md.TypeDefinitions.Select(md.GetTypeDefinition)
                    .Single(t => md.GetString(t.Namespace) == "CytaVan.SongEditorControl" && md.GetString(t.Name) == "SongEditorControl");
                // Public is a value inside the access bits, not a single flag. Masking with Public
                // | Static and comparing gives a match only when both Public and Static are set,
                // so Family or Assembly members do not match.
                bool PublicStatic(MethodDefinitionHandle h) => (md.GetMethodDefinition(h).Attributes & (MethodAttributes.Public | MethodAttributes.Static)) == (MethodAttributes.Public | MethodAttributes.Static);

                var fields = type.GetFields().Select(md.GetFieldDefinition)
                    .Where(f => (f.Attributes & (FieldAttributes.Public | FieldAttributes.Static)) == (FieldAttributes.Public | FieldAttributes.Static))
                    .Select(f => md.GetString(f.Name)).ToArray();
                // An event counts as public static when its add accessor is public static.
                var events = type.GetEvents().Select(md.GetEventDefinition)
                    .Where(e => PublicStatic(e.GetAccessors().Adder)).Select(e => md.GetString(e.Name)).ToArray();
                var methods = type.GetMethods().Where(PublicStatic).Select(h => md.GetString(md.GetMethodDefinition(h).Name)).ToArray();

                // The fixed counts, 73 fields and 9 events, make a lookup that is added to or
                // removed from the facade fail here until the expected numbers change with it.
                Assert.Equal(50 + 22 + 1, Names("GetField").Length);
                Assert.Empty(Names("GetField").Except(fields));
                Assert.Equal(9, Names("GetEvent").Length);
                Assert.Empty(Names("GetEvent").Except(events));
                Assert.Empty(Names("GetMethod").Except(methods));
                // GetMethod throws on overloads, so each looked-up method stands once.
                Assert.All(Names("GetMethod"), name => Assert.Single(methods, name));
            }
        }

        /// <summary>
        /// The editor also calls the shared control instance late-bound (ObjectHolder.SongEditor and
        /// the dynamic cores); a missing name fails only when that call runs.
        /// </summary>
        [Fact]
        public void EveryMemberTheEditorCallsLateBoundIsPublicOnTheControl()
        {
            var src = Path.Combine(ControlResourceTests.RepoRoot, "005_CytaVanEditor", "src");
            string[] Calls(string file, string pattern) => Regex.Matches(File.ReadAllText(Path.Combine(src, file)), pattern).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            // Each regex captures only the first identifier after the dot, so a chained call such
            // as core.A.B adds A and not B.
            var names = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"ObjectHolder\.SongEditor\.(\w+)").Cast<Match>().Select(m => m.Groups[1].Value))
                .Concat(Calls(Path.Combine("UIs", "SongEditorControlAdapter.cs"), @"core\.Value\.(\w+)"))
                .Concat(Calls(Path.Combine("MissionAssistant", "Helper.cs"), @"\bcore\.(\w+)"))
                .Concat(Calls(Path.Combine("Adapters", "SongEditorCircuit.cs"), @"\beditor\.(\w+)"))
                .Distinct().ToArray();

            using (var pe = new PEReader(File.OpenRead(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CytaVan.SongEditorControl.dll"))))
            {
                var md = pe.GetMetadataReader();
                TypeDefinition Type(string ns, string name) => md.TypeDefinitions.Select(md.GetTypeDefinition).Single(t => md.GetString(t.Namespace) == ns && md.GetString(t.Name) == name);
                // Static must be clear and the whole three-bit access value must equal Public,
                // which leaves only public instance methods.
                bool PublicInstance(MethodDefinitionHandle h) => (md.GetMethodDefinition(h).Attributes & (MethodAttributes.MemberAccessMask | MethodAttributes.Static)) == MethodAttributes.Public;
                // A property counts when its getter is public and not static, because the
                // late-bound calls read these properties.
                string[] Members(TypeDefinition t) => t.GetMethods().Where(PublicInstance).Select(h => md.GetString(md.GetMethodDefinition(h).Name))
                    .Concat(t.GetProperties().Select(md.GetPropertyDefinition).Where(p => PublicInstance(p.GetAccessors().Getter)).Select(p => md.GetString(p.Name))).ToArray();

                // This shows the scan found at least one known call; if the patterns matched
                // nothing, the Except check below would pass with an empty list.
                Assert.Contains("ExportTrack", names);
                Assert.Empty(names.Except(Members(Type("CytaVan.SongEditorControl", "SongEditorControl"))));
                // The export reads the start of the track GetTrack hands back.
                Assert.Contains("StartingPoint", Members(Type("CytaVan.SongEditorControl.Models", "Score")));
            }
        }
    }
}
