using System;
using System.IO;
using System.Linq;
using CytaVan.SongEditorControl.Models;
using Xunit;

namespace CytaVan.Tests.Song
{
    /// <summary>MIDI import through Models.Midi, the step behind the editor's MIDI import dialog.</summary>
    public class MidiImportTests : IDisposable
    {
        private readonly string path_ = Path.Combine(Path.GetTempPath(), "CytaVanMidi" + Guid.NewGuid().ToString("N") + ".mid");

        public void Dispose()
        {
            File.Delete(path_);
        }

        private static byte[] Chunk(string id, params byte[] data)
        {
            var length = new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length };
            return System.Text.Encoding.ASCII.GetBytes(id).Concat(length).Concat(data).ToArray();
        }

        private static byte[] Header(int format, int tracks, int division)
        {
            return Chunk("MThd", 0, (byte)format, 0, (byte)tracks, (byte)(division >> 8), (byte)division);
        }

        private Midi Write(params byte[][] chunks)
        {
            File.WriteAllBytes(path_, chunks.SelectMany(c => c).ToArray());
            return new Midi(path_);
        }

        [Fact]
        public void ImportsNotesTempoAndBeatOfAFormat1File()
        {
            // 480 ticks per quarter. Conductor: 120 BPM and 3/4 at 0, 150 BPM after one 3/4 bar
            // (1440 ticks). Melody: C4 for a quarter, then E4 for a half note, the second
            // note-off as a running-status note-on of velocity 0.
            var midi = Write(
                Header(1, 2, 480),
                Chunk("MTrk",
                    0x00, 0xFF, 0x51, 0x03, 0x07, 0xA1, 0x20,
                    0x00, 0xFF, 0x58, 0x04, 0x03, 0x02, 0x18, 0x08,
                    0x8B, 0x20, 0xFF, 0x51, 0x03, 0x06, 0x1A, 0x80,
                    0x00, 0xFF, 0x2F, 0x00),
                Chunk("MTrk",
                    0x00, 0xFF, 0x03, 0x06, (byte)'M', (byte)'e', (byte)'l', (byte)'o', (byte)'d', (byte)'y',
                    0x00, 0x90, 60, 100,
                    0x83, 0x60, 0x80, 60, 0,
                    0x00, 0x90, 64, 100,
                    0x87, 0x40, 64, 0,
                    0x00, 0xFF, 0x2F, 0x00));

            Assert.Equal(0, midi.CheckHeader());
            Assert.Equal(0, midi.GetTrack());

            Assert.Equal(2, midi.Tracks.Length);
            var melody = midi.Tracks[1];
            Assert.Equal("Melody", melody.Title);
            Assert.Equal(2, melody.NoteNumber);
            // Ticks are rescaled to 960 per quarter, and since the song starts inside the first
            // bar everything after clock 0 moves back one 3/4 bar (2880 clocks).
            var notes = melody.ScoreElements.OfType<ScoreNote>().OrderBy(n => n.Clock).ToArray();
            Assert.Equal(new[] { 2880, 3840 }, notes.Select(n => n.Clock));
            Assert.Equal(new uint[] { 960, 1920 }, notes.Select(n => n.Duration));
            Assert.Equal(new[] { 0, 4 }, notes.Select(n => n.PitchStep));
            Assert.All(notes, n => Assert.Equal(5u, n.PitchOctave));

            Assert.Equal(new[] { 0, 5760 }, midi.TempoList.Select(t => t.Clock));
            Assert.Equal(new[] { 120.0, 150.0 }, midi.TempoList.Select(t => t.Tempo));
            var beat = Assert.Single(midi.BeatList);
            Assert.Equal(new[] { 0, 3, 4 }, new[] { beat.Clock, beat.Beats, beat.BeatType });
        }

        /// <summary>
        /// A control change of controller 126 (mono mode on) has the usual two data bytes, so the
        /// note after it is still read.
        /// </summary>
        [Fact]
        public void AControlChange126KeepsTheRestOfTheTrack()
        {
            var midi = Write(
                Header(1, 1, 480),
                Chunk("MTrk",
                    0x00, 0xB0, 0x7E, 0x00,
                    0x00, 0x90, 60, 100,
                    0x83, 0x60, 0x80, 60, 0,
                    0x00, 0xFF, 0x2F, 0x00));

            Assert.Equal(0, midi.GetTrack());
            Assert.Equal(1, midi.Tracks[0].NoteNumber);
        }

        [Theory]
        [InlineData(false, 1, 1, 480, -1)]    // no MThd
        [InlineData(true, 2, 1, 480, -2)]     // format 2
        [InlineData(true, 1, 0, 480, -3)]     // no tracks
        [InlineData(true, 1, 1, 0xE728, -4)]  // SMPTE division
        public void RejectsHeadersItCannotImport(bool isMidi, int format, int tracks, int division, int expected)
        {
            var header = Header(format, tracks, division);
            if (!isMidi)
            {
                header[0] = (byte)'R';
            }
            var midi = Write(header, Chunk("MTrk", 0x00, 0xFF, 0x2F, 0x00));

            Assert.Equal(expected, midi.CheckHeader());
            Assert.Equal(expected, midi.GetTrack());
        }
    }
}
