/*
 * Reads a Standard MIDI File into per-track lists of score elements and writes scores back out as
 * a MIDI file. CheckHeader validates only the 14-byte header. GetTrack repeats that check, walks
 * every track chunk and pairs note-on and note-off events into notes on a 960-tick-per-quarter
 * clock. It also collects tempo, time-signature and key events, then fills Tracks, TempoList and
 * BeatList. Export builds a conductor track plus one track per score through AddTrackBody, which
 * writes delta times with AddDeltaTime and patches shared static byte templates just before
 * copying them into the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CytaVan.SongEditorControl.Models
{
    /// <summary>
    /// MIDIを表現するクラスです。
    /// </summary>
    public class Midi
    {
        /// <summary>
        /// MIDIのファイルパスを表現するプロパティです。
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// 最終的なMIDIファイルのフォーマットを表現するプロパティです。
        /// </summary>
        public uint FormatType
        {
            get;
            set;
        }

        /// <summary>
        /// 最終的なMIDIファイルのトラック数を表現するプロパティです。
        /// </summary>
        public uint TrackNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 最終的なMIDIファイルの Pulses Per Quater Note を表現するプロパティです。
        /// </summary>
        public uint PPQ
        {
            get;
            set;
        }

        /// <summary>
        /// 最終的なMIDIファイルの各トラックを表現するプロパティです。
        /// </summary>
        public MidiTrack[] Tracks
        {
            get;
            set;
        }

        /// <summary>
        /// 現在選択されているトラックを表現するプロパティです。
        /// </summary>
        public int SelectedTrackNumber
        {
            get;
            set;
        }

        /// <summary>
        /// MIDIチャンネル1-16をトラックとして扱うかどうかのプロパティです。
        /// </summary>
        public bool IsChannelToTrack
        {
            get;
            set;
        }

        /// <summary>
        /// MIDIファイルから テンポと拍子 の情報を取り込むかどうかのプロパティです。
        /// </summary>
        public bool IsConductorImport
        {
            get;
            set;
        }

        /// <summary>
        /// Filled by GetTrack with tempo and time-signature events from every track chunk, plus a
        /// default entry at clock 0 when none was read. Entries above clock 0 may later be shifted
        /// by one measure. GetTrack appends to these lists and does not clear them first.
        /// </summary>
        internal List<ScoreTempo> TempoList = new List<ScoreTempo>();
        internal List<ScoreBeat> BeatList = new List<ScoreBeat>();

        /// <summary>
        /// Only stores the path; the file is opened afresh by each call of CheckHeader or GetTrack.
        /// </summary>
        internal Midi(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// Returns 0 when the first 14 bytes form a usable header. It returns -1 when the chunk id
        /// does not match or reading throws, -2 for format 2 or higher, -3 for a track count of
        /// zero, and -4 when the division has its top bit set, which the MIDI standard uses for
        /// SMPTE timing instead of ticks per quarter note. FormatType, TrackNumber and PPQ are set
        /// as far as the checks get, so they can hold values even when the result is negative.
        /// </summary>
        internal int CheckHeader()
        {
            try
            {
                using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] data = new byte[14];
                    // Bytes 0-3 are the chunk id and bytes 4-7 the header length, which is not
                    // read. Bytes 8-9 hold the format, 10-11 the track count and 12-13 the
                    // division, each a big-endian 16-bit value.
                    fs.Read(data, 0, 14);
                    if (data[0] == 'M' && data[1] == 'T' && data[2] == 'h' && data[3] == 'd')
                    {
                        // Example: bytes 0x00 0x01 give 1, and bytes 0x01 0xE0 give (1 << 8) +
                        // 0xE0 = 480.
                        FormatType = ((uint)data[8] << 8) + ((uint)data[9]);
                        if (FormatType >= 2)
                        {
                            return -2;
                        }
                        TrackNumber = ((uint)data[10] << 8) + ((uint)data[11]);
                        if (TrackNumber  == 0)
                        {
                            return -3;
                        }
                        PPQ = ((uint)data[12] << 8) + ((uint)data[13]);
                        if (PPQ >= 0x8000)
                        {
                            return -4;
                        }
                        return 0;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
            return -1;
        }

        /// <summary>
        /// Returns 0 on success and assigns Tracks only then. It uses the same negative codes as
        /// CheckHeader. It also returns -1 when an event starts with a data byte before any status
        /// byte was seen, and when anything throws, including an index past the end of a short
        /// track buffer. The header is checked again here because the stream must be read past
        /// those 14 bytes before the track chunks can follow.
        /// </summary>
        internal int GetTrack()
        {
            uint trackLength = 0;

            int track = 0;

            List<MidiTrack> midiTracks = new List<MidiTrack>();
            // One list per MIDI channel of notes whose note-on has been read but whose note-off
            // has not. The lists live outside the track loop, so a note left open at the end of
            // one chunk can be closed by a matching note-off in a later chunk.
            List<ScoreNote>[] noteList = new List<ScoreNote>[16];

            List<ScoreKey> keyList = new List<ScoreKey>();

            try
            {
                using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] data = new byte[14];
                    fs.Read(data, 0, 14);
                    if (data[0] == 'M' && data[1] == 'T' && data[2] == 'h' && data[3] == 'd')
                    {
                        FormatType = ((uint)data[8] << 8) + ((uint)data[9]);
                        if (FormatType >= 2)
                        {
                            return -2;
                        }
                        TrackNumber = ((uint)data[10] << 8) + ((uint)data[11]);
                        if (TrackNumber == 0)
                        {
                            return -3;
                        }
                        PPQ = ((uint)data[12] << 8) + ((uint)data[13]);
                        if (PPQ >= 0x8000)
                        {
                            return -4;
                        }

                        // In channel mode all 16 channel tracks are created before any chunk is
                        // read, so midiTracks[channel] exists for every channel 0-15 when notes
                        // close.
                        for (int i = 0; i < 16; i++)
                        {
                            noteList[i] = new List<ScoreNote>();

                            if (IsChannelToTrack)
                            {
                                var miditrack = new MidiTrack {
                                    Title = Properties.Resources.ChannelNumber + (i + 1).ToString()
                                };
                                midiTracks.Add(miditrack);
                            }
                        }

                        // Earliest note-on clock across all chunks. When the file has no notes it
                        // stays int.MaxValue, which keeps the one-measure shift at the end from
                        // running.
                        int minClock = int.MaxValue;

                        for (track = 0; track < TrackNumber; track++)
                        {
                            // Reset per chunk. currentNote is the latest note-on, which lyric
                            // events attach to. keepLyric buffers lyric text that arrives before
                            // the note it belongs to.
                            ScoreNote currentNote = null;
                            string keepLyric = null;

                            byte[] data2 = new byte[8];
                            // Each track chunk starts with a 4-byte id and a big-endian 32-bit
                            // body length. A chunk whose id does not match adds no track, and only
                            // its 8 header bytes are consumed.
                            fs.Read(data2, 0, 8);
                            if (data2[0] == 'M' && data2[1] == 'T' && data2[2] == 'r' && data2[3] == 'k')
                            {
                                trackLength = ((uint)data2[4] << 24) + ((uint)data2[5] << 16) + ((uint)data2[6] << 8) + data2[7];
                                // The declared length is clamped to the bytes left in the file, so
                                // a truncated file gives a shorter body buffer instead of an
                                // allocation larger than the data.
                                long remaining = Math.Max(0L, fs.Length - fs.Position);
                                if (trackLength > remaining)
                                {
                                    trackLength = (uint)remaining;
                                }
                                // The whole chunk body is read into data3 and parsed by index;
                                // data3Read is the cursor into it.
                                byte[] data3 = new byte[trackLength];
                                fs.Read(data3, 0, (int)trackLength);

                                if (!IsChannelToTrack)
                                {
                                    midiTracks.Add(new MidiTrack());
                                }

                                // In channel mode this indexes the channel tracks by file-track
                                // number; later file tracks get a spare track that only takes a name.
                                var track2 = (track < midiTracks.Count) ? midiTracks[track] : new MidiTrack();

                                // deltaTime accumulates absolute ticks at the file's own
                                // resolution. clock is that absolute time rescaled to 960 ticks
                                // per quarter note.
                                int clock = 0;
                                ulong deltaTime = 0;
                                int data3Read = 0;

                                // Holds the last status byte for running status. When an event
                                // begins with a byte below 0x80, the previous status is reused and
                                // that byte is taken as data.
                                int preEventType = -1;
                                while (data3Read < trackLength)
                                {
                                    ulong deltaTimeTemp = 0;
                                    // Decodes the delta as a variable-length quantity: 7 bits per
                                    // byte, most significant first, ending at a byte below 0x80 or
                                    // after 4 bytes. Example: bytes 0x81 0x48 give (1 << 7) | 0x48
                                    // = 200.
                                    for (int i = 0; i < 4; i++)
                                    {
                                        ulong deltaTimeShort = data3[data3Read + i];
                                        deltaTimeTemp = (deltaTimeTemp << 7) | (deltaTimeShort & 0x7f);
                                        if (deltaTimeShort < 0x80 || i == 3)
                                        {
                                            data3Read += i + 1;
                                            break;
                                        }
                                    }
                                    deltaTime += deltaTimeTemp;
                                    // Example: with PPQ 480, an absolute tick of 240 gives clock
                                    // 240 * 960 / 480 = 480, an eighth note on the 960 grid.
                                    clock = (int)(deltaTime * 960 / PPQ);

                                    //Status
                                    if (data3[data3Read] >= 0x80)
                                    {
                                        // The status byte is consumed only when present; under
                                        // running status the cursor stays on the first data byte.
                                        preEventType = data3[data3Read++];
                                    }
                                    else if (preEventType < 0)
                                    {
                                        return -1;
                                    }

                                    //NoteOn,NoteOff
                                    if (((preEventType >= 0x80) && (preEventType <= 0x8f)) ||
                                    ((preEventType >= 0x90) && (preEventType <= 0x9f)))
                                    {
                                        // The low nibble of the status is the channel, which
                                        // selects the pending-note list and, in channel mode, the
                                        // output track.
                                        int noteIndex = preEventType & 0xf;
                                        int noteNum = data3[data3Read++];
                                        int noteVel = data3[data3Read++];

                                        // A note-on with velocity 0 falls into the else branch and
                                        // is handled as a note-off, as the MIDI standard allows.
                                        if ((preEventType >= 0x90) && (preEventType <= 0x9f) && (noteVel > 0))
                                        {
                                            // PitchStep is the note number mod 12 and PitchOctave
                                            // the note number / 12, so note 60 becomes step 0,
                                            // octave 5.
                                            currentNote = new ScoreNote {
                                                Clock = clock,
                                                PitchStep = noteNum % 12,
                                                PitchOctave = (uint)noteNum / 12
                                            };

                                            // A lyric read before this note-on is attached to it
                                            // and then cleared, so it is used only once.
                                            if (keepLyric != null)
                                            {
                                                currentNote.Lyric = keepLyric;
                                                keepLyric = null;
                                            }

                                            noteList[noteIndex].Add(currentNote);

                                            if (minClock > clock)
                                            {
                                                minClock = clock;
                                            }
                                        }
                                        else
                                        {
                                            // Closes the first pending note on this channel with
                                            // the same pitch. The break right after Remove stops
                                            // the foreach before it can step over the changed
                                            // list.
                                            foreach (var n in noteList[noteIndex])
                                            {
                                                if (n.PitchStep + (n.PitchOctave * 12) == noteNum)
                                                {
                                                    // A note whose off comes at its start clock has
                                                    // duration 0. It is left out of the track but still
                                                    // removed from the pending list.
                                                    int duration = clock - (int)n.Clock;

                                                    if (duration > 0)
                                                    {
                                                        // Durations longer than 230400 ticks are clamped to
                                                        // 230400.
                                                        n.Duration = (uint)(duration > 230400 ? 230400 : duration);

                                                        // In channel mode the note goes to its channel's
                                                        // track. Otherwise it goes to the chunk being read
                                                        // when the note-off arrives, which is not always the
                                                        // chunk holding its note-on.
                                                        if (IsChannelToTrack)
                                                        {
                                                            midiTracks[noteIndex].ScoreElements.Add(n);
                                                            midiTracks[noteIndex].NoteNumber++;
                                                        }
                                                        else
                                                        {
                                                            track2.ScoreElements.Add(n);
                                                            track2.NoteNumber++;
                                                        }
                                                    }

                                                    noteList[noteIndex].Remove(n);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    //PolyphonicKeyPressure
                                    else if (preEventType >= 0xa0 && preEventType <= 0xaf)
                                    {
                                        // Unused channel messages are skipped by their fixed data
                                        // length: two bytes here and for pitch wheel, one for
                                        // program change and channel aftertouch.
                                        data3Read += 2;
                                    }
                                    //ControlChange
                                    else if (preEventType >= 0xb0 && preEventType <= 0xbf)
                                    {
                                        // Every control change carries two data bytes.
                                        data3Read += 2;
                                    }
                                    //ProgramChange
                                    else if (preEventType >= 0xc0 && preEventType <= 0xcf)
                                    {
                                        data3Read++;
                                    }
                                    //ChannelAfterTouch
                                    else if (preEventType >= 0xd0 && preEventType <= 0xdf)
                                    {
                                        data3Read++;
                                    }
                                    //PitchWheel
                                    else if (preEventType >= 0xe0 && preEventType <= 0xef)
                                    {
                                        data3Read+=2;
                                    }
                                    //SysEX
                                    else if (preEventType == 0xf0 || preEventType == 0xf7)
                                    {
                                        // A variable-length byte count of up to 4 bytes follows
                                        // the status. The count bytes and then that many data
                                        // bytes are skipped.
                                        int tempValue = 0;

                                        int sysloopCount = 0;
                                        while (sysloopCount < 4)
                                        {
                                            int bit = data3[data3Read + sysloopCount];
                                            tempValue = (tempValue << 7) | (bit & 0x7f);
                                            if (bit < 0x80)
                                            {
                                                sysloopCount++;
                                                break;
                                            }
                                            sysloopCount++;
                                        }

                                        data3Read += sysloopCount + tempValue;
                                    }
                                    //Meta Events
                                    else if (preEventType == 0xff)
                                    {
                                        // A meta event is a type byte, a variable-length content
                                        // length and the content. data3Read stays on the length
                                        // field until the final advance, so content starts at
                                        // data3Read + lengthLoop.
                                        int type = data3[data3Read++];

                                        //Length
                                        int length = 0;
                                        int lengthLoop = 0;
                                        while (lengthLoop < 4)
                                        {
                                            int bit = data3[data3Read + lengthLoop];
                                            length = (length << 7) + (bit & 0x7f);
                                            lengthLoop++;
                                            if (bit < 0x80)
                                            {
                                                break;
                                            }
                                        }

                                        // End of track stops parsing this chunk even if bytes
                                        // remain after it.
                                        if (type == 0x2f)
                                        {
                                            break;
                                        }
                                        else if (type == 0x03)
                                        {
                                            // Only the first track-name event per chunk is kept,
                                            // with a trailing zero byte dropped before Shift_JIS
                                            // decoding. In channel mode the first 16 chunks map to
                                            // channel tracks that already carry a title, so they
                                            // keep their channel names.
                                            if (track2.Title == null)
                                            {
                                                var tempLen = (length > 0) ? ((data3[data3Read + lengthLoop + length - 1] == 0) ? length - 1 : length) : length;
                                                track2.Title = SjisEncoding.GetString(data3, data3Read + lengthLoop, tempLen).Trim();
                                            }
                                        }
                                        //Lyric
                                        else if (type == 0x05)
                                        {
                                            var lyric = SjisEncoding.GetString(data3, data3Read + lengthLoop, length).Trim();

                                            // A lyric is appended to the current note when it
                                            // falls at that note's start clock, or before its end
                                            // once its note-off has set Duration. Otherwise it is
                                            // buffered in keepLyric for the next note-on. The
                                            // continue skips the shared advance at the bottom, so
                                            // the cursor is advanced here first.
                                            if (currentNote != null)
                                            {
                                                if ((currentNote.Clock == clock) || ((currentNote.Clock + currentNote.Duration) > clock))
                                                {
                                                    currentNote.Lyric += lyric;
                                                    data3Read += lengthLoop + length;
                                                    continue;
                                                }
                                            }
                                            keepLyric += lyric;
                                        }
                                        //Tempo
                                        else if (type == 0x51)
                                        {
                                            // Reads a 3-byte microseconds-per-quarter value at
                                            // offsets 1-3, which assumes a one-byte length field.
                                            // 60,000,000 divided by it gives beats per minute
                                            // rounded to 3 decimals: 500000 gives 120.
                                            ScoreTempo tempo = new ScoreTempo(Math.Round(6.0E+07 / ((data3[data3Read + 1] << 16) | (data3[data3Read + 2] << 8) | data3[data3Read + 3]), 3, MidpointRounding.AwayFromZero))
                                            {
                                                Clock = clock
                                            };

                                            TempoList.Add(tempo);
                                        }
                                        //Beat
                                        else if (type == 0x58)
                                        {
                                            // The numerator is stored as is and the denominator as
                                            // a power of two, so bytes 3 and 2 give 3/4. The
                                            // remaining content bytes are not read.
                                            int beats = data3[data3Read + 1];
                                            int beatType = (int)Math.Pow(2, data3[data3Read + 2]);

                                            ScoreBeat tempo = new ScoreBeat(beats, beatType)
                                            {
                                                Clock = clock
                                            };
                                            BeatList.Add(tempo);
                                        }
                                        //Key
                                        else if (type == 0x59)
                                        {
                                            // The sharps/flats count is a signed byte, so 0xFE
                                            // reads as -2. Values outside -7..7 drop the event.
                                            // The mode byte is taken as stored.
                                            int fifths = (sbyte)data3[data3Read + 1];
                                            if (fifths >= -7 && fifths <= 7)
                                            {
                                                int mode = data3[data3Read + 2];
                                                var key = new ScoreKey(fifths, mode)
                                                {
                                                    Clock = clock
                                                };
                                                keyList.Add(key);
                                            }
                                        }

                                        data3Read += lengthLoop + length;
                                    }
                                }
                            }
                        }

                        // When no tempo sits at clock 0, one is added from application settings.
                        // The time signature gets the same treatment, and the key falls back to
                        // fifths 0, mode 0. The score therefore always has a starting value for
                        // each.
                        int tempoCount = 0;
                        foreach (var empty in TempoList)
                        {
                            if (empty.Clock == 0)
                            {
                                tempoCount++;
                            }
                        }
                        if (tempoCount == 0)
                        {
                            TempoList.Add(new ScoreTempo(Properties.Settings.Default.既定のテンポ));
                        }

                        int beatCount = 0;
                        foreach (var empty in BeatList)
                        {
                            if (empty.Clock == 0)
                            {
                                beatCount++;
                            }
                        }
                        if (beatCount == 0)
                        {
                            BeatList.Add(new ScoreBeat(Properties.Settings.Default.既定の拍子分子, Properties.Settings.Default.既定の拍子分母));
                        }

                        int keyCount = 0;
                        foreach (var empty in keyList)
                        {
                            if (empty.Clock == 0)
                            {
                                keyCount++;
                            }
                        }
                        if (keyCount == 0)
                        {
                            keyList.Add(new ScoreKey(0, 0)); //Cメジャー
                        }

                        // Every output track receives each key through Clone() and a
                        // ScoreDynamics(5) element, after its notes.
                        foreach (var track2 in midiTracks)
                        {
                            foreach (var key in keyList)
                            {
                                track2.ScoreElements.Add((ScoreKey)key.Clone());
                            }

                            track2.ScoreElements.Add(new ScoreDynamics(5));
                        }

                        // One measure of the first BeatList entry on the 960 grid: 4/4 gives 960 *
                        // 4 / 4 * 4 = 3840, and 6/8 gives 960 * 4 / 8 * 6 = 2880. The division
                        // runs before the multiply.
                        int adjustClock = 960 * 4 / BeatList[0].BeatType * BeatList[0].Beats;
                        // When any note starts inside the first measure, everything is pushed back
                        // by one measure. Tempos and time signatures above clock 0 move, while the
                        // clock-0 ones stay. In each track every note moves, along with every
                        // other element above clock 0.
                        if (minClock < adjustClock)
                        {
                            foreach (var tempo in TempoList)
                            {
                                if (tempo.Clock > 0)
                                {
                                    tempo.Clock += adjustClock;
                                }
                            }

                            foreach (var beat in BeatList)
                            {
                                if (beat.Clock > 0)
                                {
                                    beat.Clock += adjustClock;
                                }
                            }

                            foreach (var track2 in midiTracks)
                            {
                                foreach (var element in track2.ScoreElements)
                                {
                                    if (element.Type == ScoreElementType.Note || element.Clock > 0)
                                    {
                                        element.Clock += adjustClock;
                                    }
                                }
                            }
                        }
                                               
                        Tracks = midiTracks.ToArray();
                        return 0;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
            return -1;
        }

        /// <summary>
        /// Writes the header template, then a conductor track, then one track per score named by
        /// its TrackName. The conductor track holds the shared Score.TempoList and Score.BeatList
        /// plus the key elements of scores[0]. Returns true when done, and exceptions from creating
        /// or writing the file pass to the caller. scores must hold at least one entry, since
        /// scores[0] is read.
        /// </summary>
        internal static bool Export(string filePath, Score[] scores)
        {
            using (var stream = System.IO.File.Create(filePath))
            {
                using (BinaryWriter bw = new System.IO.BinaryWriter(stream))
                {
                    List<ScoreElement> conductorList = new List<ScoreElement>(Score.TempoList);
                    conductorList.AddRange(Score.BeatList);

                    if (scores[0] != null)
                    {
                        foreach (var element in scores[0].ElementList)
                        {
                            if (element.Type == ScoreElementType.Key)
                            {
                                conductorList.Add(element);
                            }
                        }
                    }
                    // Sorting merges tempos, time signatures and keys into one list by
                    // ScoreElement's own comparison before AddTrackBody turns the gaps between
                    // them into deltas.
                    conductorList.Sort();

                    int trackCount = scores.Length + 1;
                    byte[][] trackBodyChunks = new byte[trackCount][];

                    // Only the conductor track is built with keys enabled; score tracks skip their
                    // key elements.
                    trackBodyChunks[0] = AddTrackBody(conductorList, "Conductor Track", true);
                    for (int i = 0; i < scores.Length; i++)
                    {
                        trackBodyChunks[i + 1] = AddTrackBody(scores[i].ElementList, scores[i].TrackName, false);
                    }

                    // Byte 11 of the shared header template is overwritten with the track count
                    // just before the header is written.
                    headerChunk[11] = (byte)trackCount;
                    bw.Write(headerChunk);

                    for (var i = 0; i < trackCount; i++)
                    {
                        // The length covers the body plus the 4 end-of-track bytes written after
                        // it. It is stored big-endian into bytes 4-7 of the shared chunk-header
                        // template.
                        int trackLength = trackBodyChunks[i].Length + 4; //末尾4バイトはトラックの終了

                        trackChunkHeader[7] = (byte)trackLength;
                        trackChunkHeader[6] = (byte)(trackLength >> 8);
                        trackChunkHeader[5] = (byte)(trackLength >> 16);
                        trackChunkHeader[4] = (byte)(trackLength >> 24);
                        bw.Write(trackChunkHeader);
                        bw.Write(trackBodyChunks[i]);
                        bw.Write(trackEndData);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// These arrays are shared by all calls. Export and AddTrackBody overwrite some of their
        /// bytes in place and copy them into the output right away, so every use must patch its
        /// bytes before it copies.
        /// </summary>
        private static System.Text.Encoding SjisEncoding = System.Text.Encoding.GetEncoding("shift_jis");
        private static byte[] headerChunk = { 0x4D, 0x54, 0x68, 0x64, 0x00, 0x00, 0x00, 0x06, 0x00, 0x01, 0x00, 0x01, 0x03, 0xC0 };
        private static byte[] trackChunkHeader = { 0x4D, 0x54, 0x72, 0x6B, 0x00, 0x00, 0x00, 0x00 };
        private static byte[] trackNameHeader = { 0x00, 0xff, 0x03 };
        private static byte[] trackTempoData = { 0xff, 0x51, 0x03, 0x00, 0x00, 0x00 }; 
        private static byte[] trackBeatData = { 0xff, 0x58, 0x04, 0x00, 0x00, 0x18, 0x08 };
        private static byte[] trackKeyData = { 0xff, 0x59, 0x02, 0x00, 0x00 };
        private static byte[] trackDeltaZero = { 0x00 };
        private static byte[] trackNoteOnData = { 0x90, 0x00, 0x64 };
        private static byte[] trackNoteOffData = { 0x90, 0x00, 0x00 };
        private static byte[] trackNoteLyricHeader = { 0xff, 0x05 };
        private static byte[] trackEndData = { 0x00, 0xff, 0x2f, 0x00 };

        /// <summary>
        /// Builds one track body without its chunk header or end-of-track bytes: a track-name event
        /// at delta 0, then one event per element in list order. Each delta is measured from
        /// previousClock, so the list order decides the deltas. Elements of types not handled here,
        /// and keys when isKeyEnabled is false, write nothing and leave previousClock unchanged.
        /// </summary>
        static private byte[] AddTrackBody(List<ScoreElement> elementList, string name, bool isKeyEnabled)
        {
            var bodyList = new List<byte>();
            int previousClock = 0;
            bodyList.AddRange(trackNameHeader);
            byte[] nameBytes = SjisEncoding.GetBytes(name);
            // The name's byte length is written with the same variable-length encoding as delta
            // times.
            AddDeltaTime(bodyList, nameBytes.Length);
            bodyList.AddRange(nameBytes);

            foreach (var element in elementList)
            {
                int deltaTime = (int)(element.Clock - previousClock);

                switch (element.Type)
                {
                    case ScoreElementType.Tempo:
                        previousClock = element.Clock;

                        AddDeltaTime(bodyList, deltaTime);

                        var tempoElement = (ScoreTempo)element;
                        // Example: 120 BPM gives floor(60000000 / 120) = 500000. This is written
                        // big-endian into bytes 3-5 of the template.
                        int time = (int)Math.Floor(60000000.0 / tempoElement.Tempo);
                        trackTempoData[5] = (byte)time;
                        trackTempoData[4] = (byte)(time >> 8);
                        trackTempoData[3] = (byte)(time >> 16);

                        bodyList.AddRange(trackTempoData);
                        break;
                    case ScoreElementType.Beat:
                        previousClock = element.Clock;

                        AddDeltaTime(bodyList, deltaTime);

                        var beatElement = (ScoreBeat)element;
                        trackBeatData[3] = (byte)beatElement.Beats;
                        int baseDash = 0;
                        int beatType = beatElement.BeatType;
                        // Takes log2 of the denominator by shifting, stopping after 8 steps: 4
                        // gives 2 and 8 gives 3.
                        while (baseDash < 8 && (beatType >>= 1) != 0)
                        {
                            baseDash++;
                        }
                        trackBeatData[4] = (byte)baseDash;

                        bodyList.AddRange(trackBeatData);
                        break;
                    case ScoreElementType.Key:
                        if (isKeyEnabled)
                        {
                            previousClock = element.Clock;

                            AddDeltaTime(bodyList, deltaTime);

                            var keyElement = (ScoreKey)element;
                            // The signed fifths count is written as its two's-complement byte, so
                            // -2 becomes 0xFE.
                            trackKeyData[3] = (byte)keyElement.Fifths;
                            trackKeyData[4] = (byte)keyElement.Mode;

                            bodyList.AddRange(trackKeyData);
                        }
                        break;
                    case ScoreElementType.Note:
                        previousClock = element.Clock;

                        AddDeltaTime(bodyList, deltaTime);

                        var noteElement = (ScoreNote)element;

                        // A note is written as a Shift_JIS lyric event at the note's delta, then a
                        // note-on at delta 0, then a note-off after its duration. Advancing
                        // previousClock by the duration makes the next delta count from the note's
                        // end.
                        bodyList.AddRange(trackNoteLyricHeader);
                        var lyricBytes = SjisEncoding.GetBytes(noteElement.Lyric);
                        AddDeltaTime(bodyList, lyricBytes.Length);
                        bodyList.AddRange(lyricBytes);

                        bodyList.AddRange(trackDeltaZero);

                        // Score octaves are one below MIDI octaves (Score.LoadFromMidi subtracts 1),
                        // so score octave 4, step 0 is note 60.
                        var pitchKeyNumber = (byte)((noteElement.PitchOctave + 1) * 12 + noteElement.PitchStep);
                        trackNoteOnData[1] = pitchKeyNumber;
                        bodyList.AddRange(trackNoteOnData);

                        int noteOff = (int)noteElement.Duration;
                        previousClock += noteOff;

                        AddDeltaTime(bodyList, noteOff);
                        trackNoteOffData[1] = pitchKeyNumber;
                        bodyList.AddRange(trackNoteOffData);
                        break;
                }
            }

            return bodyList.ToArray();
        }

        /// <summary>
        /// Writes time as a big-endian variable-length quantity: 7 bits per byte, with the high bit
        /// set on every byte but the last. Example: 200 gives 0x81 0x48. Because the first branch
        /// stops below 127, the value 127 takes two bytes, 0x80 0x7F, which still decodes to 127.
        /// </summary>
        private static void AddDeltaTime(List<byte> list, int time)
        {
            if (time < 127)
            {
                list.Add((byte)time);
            }
            else if (time < 16383)
            {
                list.Add((byte)((time >> 7) | 0x80));
                list.Add((byte)(time & 0x7f));
            }
            else if (time < 2097151)
            {
                list.Add((byte)((time >> 14) | 0x80));
                list.Add((byte)(((time >> 7) & 0x7f) | 0x80));
                list.Add((byte)(time & 0x7f));
            }
            else
            {
                list.Add((byte)((time >> 21) | 0x80));
                list.Add((byte)(((time >> 14) & 0x7f) | 0x80));
                list.Add((byte)(((time >> 7) & 0x7f) | 0x80));
                list.Add((byte)(time & 0x7f));
            }
        }
    }
}
