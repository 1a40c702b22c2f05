/*
 * Checks the names and shapes that are reached only through reflection and dynamic against the
 * built CytaVan.Song.dll. The first test loads the assembly by path and checks its types and enum
 * members. It then binds six local methods to the singer's nested callback delegates and finds
 * each called singer method by name and parameter count. The second test emits a small executable
 * and runs it in a new AppDomain, where it becomes that domain's entry program. It then creates
 * the singer there and reads the result back through the domain's data slot.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using tssinger;
using Xunit;

namespace CytaVan.Tests.Song
{
    /// <summary>
    /// 007 reaches CytaVan.Song.dll only by reflection and dynamic (Score's constructor and
    /// the singer calls): the names and shapes it uses are checked against the built assembly.
    /// </summary>
    public class SongEngineTests
    {
        static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "CytaVanSong_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // Shapes of 007's callbacks (Score's playback, sequence and parameter pieces), bound the way Score's constructor binds them.
        void End() { }
        /// <summary>
        /// Each shape is a list of pointer and length pairs: Block has one, Phonemes two, Timing
        /// three, Curves four and All eight. These counts match the numbers ending the delegate
        /// names they are paired with below.
        /// </summary>
        void Block(IntPtr value, int length) { }
        void Phonemes(IntPtr p, int pn, IntPtr b, int bn) { }
        void Timing(IntPtr p, int pn, IntPtr b, int bn, IntPtr t, int tn) { }
        void Curves(IntPtr c0, int c0n, IntPtr f0, int f0n, IntPtr va, int van, IntPtr vf, int vfn) { }
        void All(IntPtr p, int pn, IntPtr b, int bn, IntPtr t, int tn, IntPtr c0, int c0n, IntPtr f0, int f0n, IntPtr va, int van, IntPtr vf, int vfn, IntPtr fv, int fvn) { }

        [Fact]
        public void EveryNameTheSongEditorLooksUpResolves()
        {
            // LoadFile takes the assembly from the test's own output directory, the same file the
            // editor ships beside itself.
            var song = Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CytaVan.Song.dll"));
            foreach (var name in new[] { "Note", "Rest", "Beat", "Pitch", "TSVoicesCLI", "TSSyllableSeparatorCLI" })
            {
                Assert.NotNull(song.GetType("tssinger." + name));
            }
            Assert.NotNull(song.GetType("tssinger.Pitch").GetNestedType("Steps"));
            var enums = new[]
            {
                Tuple.Create(song.GetType("tssinger.Mode"), "MAJOR MINOR"),
                Tuple.Create(song.GetType("tssinger.GradualDynamics"), "CRESCENDO_BEGIN CRESCENDO_END DIMINUENDO_BEGIN DIMINUENDO_END"),
                Tuple.Create(song.GetType("tssinger.SuddenDynamics"), "PPPP PPP PP P MP N MF F FF FFF FFFF"),
                Tuple.Create(song.GetType("tssinger.Note").GetNestedType("Syllabics"), "SINGLE BEGIN MIDDLE END"),
            };
            foreach (var e in enums)
            {
                foreach (var field in e.Item2.Split(' '))
                {
                    // A missing member makes GetField return null, so the GetValue call throws and
                    // the test fails. For a static enum field, the object passed to GetValue is
                    // ignored.
                    Assert.NotNull(e.Item1.GetField(field).GetValue(e.Item1));
                }
            }

            var singer = song.GetType("tssinger.TSSingerCLI");
            var shapes = new[] { "End", "Block", "Phonemes", "Timing", "Curves", "All" };
            var delegates = new[] { "CallbackDelegate", "CallbackDelegateIpInt", "CallbackDelegateIpInt2", "CallbackDelegateIpInt3", "CallbackDelegateIpInt4", "CallbackDelegateIpInt8" };
            for (int i = 0; i < shapes.Length; i++)
            {
                var type = singer.GetNestedType("tssinger." + delegates[i]);
                // CreateDelegate throws when the method's parameters or return type differ from
                // the delegate's, so each pair checks one callback's exact shape.
                Assert.NotNull(Delegate.CreateDelegate(type, this, GetType().GetMethod(shapes[i], BindingFlags.NonPublic | BindingFlags.Instance)));
            }

            // The singer's methods 007 calls through dynamic, with their argument counts.
            foreach (var call in ("SetLanguages 2, SetVoices 1, UnsetVoices 0, ClearScore 0, SetAlpha 1, AddTempoMark 1, AddBeatMark 1, " +
                "AddKeyMark 2, AddSuddenDynamicsMark 1, AddNote 1, AddRest 1, Synthesize 5, Synthesize 11, Stop 0, GeneratePhonemeSequence 1, " +
                "GenerateTimingParameter 1, GenerateParameter 2, GenerateParameter 1, GenerateLogF0WithVibParameter 6, SaveScoreToMusicXML 1, Dispose 0").Split(','))
            {
                var parts = call.Trim().Split(' ');
                // Only the name and parameter count are compared, not the types, so each overload,
                // such as Synthesize with 5 and with 11 parameters, needs its own entry. The entry
                // text is the failure message.
                Assert.True(singer.GetMethods().Any(m => m.Name == parts[0] && m.GetParameters().Length == int.Parse(parts[1])), call);
            }
        }

        /// <summary>
        /// This runs inside the other domain through DoCallBack. It reports back through SetData as
        /// a string, with "none" when creation and disposal succeed.
        /// </summary>
        static void CreateSinger()
        {
            try
            {
                new TSSingerCLI().Dispose();
                AppDomain.CurrentDomain.SetData("error", "none");
            }
            catch (TypeInitializationException e)
            {
                // A failure in the singer's type initializer comes wrapped in
                // TypeInitializationException, and the reason is in the inner exception's message.
                AppDomain.CurrentDomain.SetData("error", e.InnerException.Message);
            }
        }

        /// <summary>
        /// The check hashes the entry program, so the singer is created in a domain whose entry
        /// program is one the test writes (the test host has none).
        /// </summary>
        [Fact]
        public void SingerRefusesAProgramWhoseHashDoesNotMatch()
        {
            var folder = TempFolder();
            // The new domain shares the test's base directory, so the test assembly and
            // CytaVan.Song.dll resolve there.
            var domain = AppDomain.CreateDomain("EntryProgram", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // An executable with an empty Main is emitted and saved to the temp folder.
                var program = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("EntryProgram"), AssemblyBuilderAccess.Save, folder);
                var type = program.DefineDynamicModule("EntryProgram.exe", "EntryProgram.exe").DefineType("Program", TypeAttributes.Public);
                var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
                main.GetILGenerator().Emit(OpCodes.Ret);
                type.CreateType();
                program.SetEntryPoint(main);
                program.Save("EntryProgram.exe");

                // ExecuteAssembly makes the emitted program the domain's entry assembly, and its
                // Main returns at once. The singer is created only after this, so it has that
                // entry program to check.
                domain.ExecuteAssembly(Path.Combine(folder, "EntryProgram.exe"));
                // CreateSinger is static, so DoCallBack can run it in the other domain without
                // marshalling an instance of the test.
                domain.DoCallBack(CreateSinger);
                Assert.Equal("Authentication error.", domain.GetData("error"));
            }
            finally
            {
                // The domain is unloaded before the folder is deleted, which releases its hold on
                // the program it ran.
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }
    }
}
