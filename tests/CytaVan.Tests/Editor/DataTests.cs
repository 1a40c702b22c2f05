using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using CytaVan.Editor;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// The editor's data layer on Mono (no WPF).
    /// Not runnable on Mono: UserGlossary and UserGlossaryForChinese (their encoding field reads ObjectHolder, whose ToolBar
    /// field is a ToolBarControl: PresentationFramework; UserPhrase.Word calls Utility, whose regulatedColors field holds
    /// System.Windows.Media.Color: PresentationCore); Sequence to and from XML (Scene.SongEditorHorizontalPartitioningWidths
    /// is a GridLength[]: PresentationFramework; Sequence builds a UserGlossary).
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// A Chinese glossary line as UserGlossaryForChinese writes it (ToString) and reads it back keeps the word, its
        /// pinyin and priority; a line of another form gives no word.
        /// </summary>
        [Fact]
        public void ChineseGlossaryLineKeepsItsWord()
        {
            var phrase = new UserPhraseForChinese { Word = "语音合成", Reading = "yu3 yin1 he2 cheng2", Priority = 7 };
            var read = new UserPhraseForChinese(phrase.ToString());
            Assert.Equal(new object[] { "语音合成", "yu3 yin1 he2 cheng2", 7 }, new object[] { read.Word, read.Reading, read.Priority });
            Assert.Null(new UserPhraseForChinese("语音合成,yu3").Word);
        }

        /// <summary>
        /// The proxy login Authorizer keeps in the licence summary (LicenseDataHelper, encrypted by Cipher): the user
        /// name and password written with a key are not readable in the data and read back with that key. (Authorizer
        /// makes the key from the volume serial through WMI, and a failed read is logged through Logger: neither runs
        /// on Mono, so the test gives the key.)
        /// </summary>
        [Fact]
        public void ProxyLoginReadsBackWithItsKey()
        {
            var helper = typeof(Cipher).Assembly.GetType("CytaVan.Editor.MissionAssistant.LicenseDataHelper", true);
            var key = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
            var data = (byte[])helper.GetMethod("Serialize").Invoke(null, new object[] { "user@example.invalid", SecureStringHelper.Create("pass word"), key });
            Assert.DoesNotContain(BitConverter.ToString(Encoding.Unicode.GetBytes("user@example.invalid")), BitConverter.ToString(data));

            Func<string, SecureString, Tuple<string, string>> read = (userName, password) => Tuple.Create(userName, password.GetString());
            var login = helper.GetMethod("Deserialize").MakeGenericMethod(typeof(Tuple<string, string>)).Invoke(null, new object[] { data, key, read });
            Assert.Equal(Tuple.Create("user@example.invalid", "pass word"), login);
        }

        /// <summary>
        /// Pieces of RuntimeSettings.xml written and read back keep their values: a custom proxy, the output device and
        /// volume (the default device is written as "default"), the track timing and starting tracks; a missing
        /// MainWindowSetting element gives the defaults and is written under its own name.
        /// </summary>
        [Fact]
        public void RuntimeSettingPiecesRoundTrip()
        {
            var network = new NetworkSetting(new NetworkSetting { WebProxyMethod = WebProxyMethod.Custom, WebProxyAddress = new Uri("http://proxy.invalid:8080/"), BypassProxyOnLocal = true }.ToXElement());
            Assert.Equal(new object[] { WebProxyMethod.Custom, "http://proxy.invalid:8080/", true }, new object[] { network.WebProxyMethod, network.WebProxyAddress.ToString(), network.BypassProxyOnLocal });
            var noAddress = new NetworkSetting(new NetworkSetting { WebProxyMethod = WebProxyMethod.Custom }.ToXElement());
            Assert.Equal(new object[] { WebProxyMethod.Custom, null }, new object[] { noAddress.WebProxyMethod, noAddress.WebProxyAddress });

            var audioElement = new AudioSetting { CurrentDevice = string.Empty, MasterVolume = -6 }.ToXElement();
            Assert.Equal(AudioSetting.DefaultDeviceIndicator, audioElement.Element("CurrentDevice").Value);
            var audio = new AudioSetting(audioElement);
            Assert.Equal(new object[] { string.Empty, -6d }, new object[] { audio.CurrentDevice, audio.MasterVolume });

            var track = new TrackSetting { AutoAlignmentInterval = TimeSpan.FromSeconds(1.25), AllowsInterruptForAudio = true };
            track.InitialTracks.Add(new TrackDefinition(UnitCategory.SingerSong, "SONG-1", "Lead") { IsSelected = true });
            var read = new TrackSetting(track.ToXElement());
            Assert.Equal(new object[] { 1.25, true, false }, new object[] { read.AutoAlignmentInterval.TotalSeconds, read.AllowsInterruptForAudio, read.AppliesIntervalToOutputFile });
            var definition = Assert.Single(read.InitialTracks);
            Assert.Equal(new object[] { UnitCategory.SingerSong, "SONG-1", "Lead", true }, new object[] { definition.Category, definition.CastId, definition.Name, definition.IsSelected });

            var window = new MainWindowSetting(new XElement("RuntimeSettings").ElementOf("MainWindowSetting"));
            Assert.Equal(string.Empty, window.Owner);
            Assert.Equal("MainWindowSetting", window.ToXElement().Name.LocalName);
        }

        /// <summary>
        /// Settings are written in invariant form, so on a system whose culture writes a decimal
        /// comma they read back with their fractions.
        /// </summary>
        [Fact]
        public void FractionsReadBackUnderACommaDecimalCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(-0.5, new AudioSetting(new AudioSetting { MasterVolume = -0.5 }.ToXElement()).MasterVolume);
                Assert.Equal(0.5, new SongDirection(new SongDirection("SONG-1", 0.5).ToXElement()).Alpha);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Importing phrase clips into a clip file that is longer than the merged tree (here
        /// padded with spaces) leaves a file holding the merged tree alone.
        /// </summary>
        [Fact]
        public void MergedPhraseClipFileHoldsOnlyTheMergedTree()
        {
            var merge = typeof(AppSettingArchiveHelper).GetMethod("MergeSettings", BindingFlags.NonPublic | BindingFlags.Static);
            var host = new MemoryStream();
            var text = Encoding.UTF8.GetBytes("<PhraseClips>" + new string(' ', 1000) + "</PhraseClips>");
            host.Write(text, 0, text.Length);
            host.Position = 0;
            var guest = new MemoryStream(Encoding.UTF8.GetBytes("<PhraseClips><Clip Id=\"X\" /></PhraseClips>"));
            merge.Invoke(null, new object[] { SettingDataKind.PhraseClips, host, guest });
            host.Position = 0;
            Assert.Equal("X", XElement.Load(host).Element("Clip").AttributeOf("Id"));
        }

        /// <summary>
        /// A .ccsa archive (MD5 of the rest, version, then kind/padding/size/deflate records) is analysed into one entry
        /// per record whose offset and size find its payload. Export, import and apply can't run on Mono: ExportSettings
        /// reaches AmbientSetting (HorizontalTransportLocation: System.Windows.HorizontalAlignment, PresentationFramework),
        /// DeclareToImportSettings 完了メッセージ.Show (MessageBoxResult), ApplyImportedSettings ObjectHolder (its ToolBar
        /// field: ToolBarControl, PresentationFramework), so the test writes the archive in that layout itself.
        /// </summary>
        [Fact]
        public void ArchiveAnalysisFindsEachRecord()
        {
            var path = WriteArchive(Seal(Records(Tuple.Create((ushort)SettingDataKind.RuntimeSettings, "<RuntimeSettings />"), Tuple.Create((ushort)SettingDataKind.TalkDictionary, "語 [ゴ]"))));
            var result = AppSettingArchiveHelper.AnalyzeArchive(path);
            Assert.Equal(new[] { SettingDataKind.RuntimeSettings, SettingDataKind.TalkDictionary }, result.DataSummaries.Keys.OrderBy(kind => kind).ToArray());
            var bytes = File.ReadAllBytes(path);
            Func<DataSummary, string> payload = summary => new StreamReader(new DeflateStream(new MemoryStream(bytes, (int)summary.Offset, (int)summary.Size), CompressionMode.Decompress)).ReadToEnd();
            Assert.Equal("<RuntimeSettings />", payload(result.DataSummaries[SettingDataKind.RuntimeSettings]));
            Assert.Equal("語 [ゴ]", payload(result.DataSummaries[SettingDataKind.TalkDictionary]));
        }

        /// <summary>A damaged archive is refused (null): a changed byte, an unknown kind, a cut record header, a bare hash.</summary>
        [Fact]
        public void DamagedArchiveIsRefused()
        {
            var body = Records(Tuple.Create((ushort)SettingDataKind.PhraseClips, "<PhraseClips />"));
            var changed = Seal(body);
            changed[changed.Length - 5] ^= 0xFF;
            Assert.Null(AppSettingArchiveHelper.AnalyzeArchive(WriteArchive(changed)));
            Assert.Null(AppSettingArchiveHelper.AnalyzeArchive(WriteArchive(Seal(Records(Tuple.Create((ushort)0x0001, "x"))))));
            Assert.Null(AppSettingArchiveHelper.AnalyzeArchive(WriteArchive(Seal(body.Concat(new byte[] { 0x00, 0x02, 0x00 }).ToArray()))));
            Assert.Null(AppSettingArchiveHelper.AnalyzeArchive(WriteArchive(Seal(new byte[0]))));
        }

        private static byte[] Records(params Tuple<ushort, string>[] records)
        {
            using (var archive = new MemoryStream())
            using (var writer = new BinaryWriter(archive))
            {
                writer.Write(0x01000000u);
                foreach (var record in records)
                {
                    var packed = new MemoryStream();
                    using (var deflate = new DeflateStream(packed, CompressionMode.Compress, true))
                    {
                        var text = Encoding.UTF8.GetBytes(record.Item2);
                        deflate.Write(text, 0, text.Length);
                    }
                    var padding = (ushort)((4 - packed.Length % 4) % 4);
                    writer.Write(record.Item1);
                    writer.Write(padding);
                    writer.Write((uint)packed.Length);
                    writer.Write(packed.ToArray());
                    writer.Write(new byte[padding]);
                }
                writer.Flush();
                return archive.ToArray();
            }
        }

        private static byte[] Seal(byte[] body)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(body).Concat(body).ToArray();
            }
        }

        private static string WriteArchive(byte[] bytes)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ccsa");
            File.WriteAllBytes(path, bytes);
            return path;
        }
    }
}
