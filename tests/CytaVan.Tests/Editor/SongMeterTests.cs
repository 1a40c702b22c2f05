using System;
using System.Linq;
using CytaVan.Editor.MissionAssistant;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// The toolbar's tempo and bars and the ruler's bars count by the song's tempo and beat lists (960 clocks a quarter
    /// note), as the song editor's GetTime reads a measure back (Move to specified position).
    /// </summary>
    public class SongMeterTests
    {
        [Fact]
        public void ANewSongCountsItsBarsAtItsTempo()
        {
            var meter = new SongMeter(new[] { (0, 120D) }, new[] { (0, 4, 4) });
            Assert.Equal(120D, meter.TempoAt(TimeSpan.FromSeconds(5)));
            Assert.Equal(new[] { 2, 3, 0 }, meter.LocationAt(TimeSpan.FromSeconds(5)));
            Assert.Equal(new[] { 0D, 2D, 4D }, meter.BeatsUntil(5).Where(item => item.Beat == 0).Select(item => item.Seconds));

            var slower = new SongMeter(new[] { (0, 100D) }, new[] { (0, 4, 4) });
            Assert.Equal(new[] { 0D, 2.4D, 4.8D }, slower.BeatsUntil(5).Where(item => item.Beat == 0).Select(item => Math.Round(item.Seconds, 6)));
        }

        /// <summary>
        /// 120 for bar 0, then 60 (bar 1 lasts 4 s); a repeated 4/4 is no change, and a 3/4 set inside bar 2 takes effect
        /// from the whole bar it falls in (clock 7680, 6 s).
        /// </summary>
        [Fact]
        public void TempoAndMeterChangesTakeEffectWhereTheSongEditorPutsThem()
        {
            var meter = new SongMeter(new[] { (0, 120D), (3840, 120D), (3840, 60D) }, new[] { (0, 4, 4), (3840, 4, 4), (9000, 3, 4) });
            Assert.Equal(120D, meter.TempoAt(TimeSpan.FromSeconds(1.9)));
            Assert.Equal(60D, meter.TempoAt(TimeSpan.FromSeconds(2)));
            Assert.Equal(new[] { 1, 4, 480 }, meter.LocationAt(TimeSpan.FromSeconds(5.5)));
            Assert.Equal(new[] { 2, 2, 480 }, meter.LocationAt(TimeSpan.FromSeconds(7.5)));
            Assert.Equal(new[] { (0D, 0, 0), (2D, 1, 0), (6D, 2, 0), (9D, 3, 0) }, meter.BeatsUntil(9).Where(item => item.Beat == 0));
        }
    }
}
