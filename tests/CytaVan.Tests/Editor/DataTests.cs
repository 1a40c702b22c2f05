using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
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

        /// <summary>Cipher (credentials, licence dates): what it encrypts with a key it decrypts with that key only.</summary>
        [Fact]
        public void CipherDecryptsWithTheSameKeyOnly()
        {
            var plain = Encoding.Unicode.GetBytes("user@example.invalid");
            var key = new byte[] { 1, 2, 3, 4 };
            var sealedBytes = Cipher.Encrypt(plain, key);
            Assert.NotEqual(plain, sealedBytes.Skip(16).Take(plain.Length));
            Assert.Equal(plain, Cipher.Decrypt(sealedBytes, key));
            Assert.Equal(plain, Cipher.Decrypt(Cipher.Encrypt(plain, "VOL-1234"), "VOL-1234"));
            var other = Record.Exception(() => Cipher.Decrypt(sealedBytes, new byte[] { 4, 3, 2, 1 }));
            Assert.True(other is CryptographicException || !plain.SequenceEqual(Cipher.Decrypt(sealedBytes, new byte[] { 4, 3, 2, 1 })));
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
    }
}
