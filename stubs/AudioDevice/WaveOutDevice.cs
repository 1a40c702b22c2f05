// Stand-in for the Windows waveOut audio output device (winmm.dll) that CytaVan.Audio's
// SoundPlayer plays through. It offers one default device, takes PCM buffers in the format it was
// opened with, consumes them at the real-time rate of that format on a timer, reports each buffer
// done (as waveOut's WOM_DONE does) and keeps the playback position in bytes. It makes no sound.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace CytaVan.Audio
{
    internal sealed class WaveOutDevice : IDisposable
    {
        internal const string DefaultDeviceName = "Default Output";
        private const int TickMilliseconds = 10;

        private readonly object sync_ = new object();
        private readonly Queue<byte[]> queue_ = new Queue<byte[]>();
        private readonly Stopwatch clock_ = new Stopwatch();
        private readonly Action<byte[]> done_;
        private readonly double bytesPerSecond_;
        private readonly int blockAlign_;
        private Timer timer_;
        private int headOffset_;
        private long position_;
        private double credit_;
        private bool paused_;

        private WaveOutDevice(WaveFormatEx format, Action<byte[]> done)
        {
            bytesPerSecond_ = format.AverageBytesPerSecond;
            blockAlign_ = Math.Max(1, (int)format.BlockAlign);
            done_ = done;
            clock_.Start();
            timer_ = new Timer(Tick, null, TickMilliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// Opens the device by index; -1 (the wave mapper) and 0 are the one default device.
        /// Returns null for any other index.
        /// </summary>
        public static WaveOutDevice Open(int deviceIndex, WaveFormatEx format, Action<byte[]> done)
        {
            return ((deviceIndex == -1) || (deviceIndex == 0)) ? new WaveOutDevice(format, done) : null;
        }

        /// <summary>
        /// Opens the device by name; an empty name means the default device.
        /// </summary>
        public static WaveOutDevice Open(string deviceName, WaveFormatEx format, Action<byte[]> done)
        {
            return (string.IsNullOrEmpty(deviceName) || (deviceName == DefaultDeviceName)) ?
              new WaveOutDevice(format, done) : null;
        }

        /// <summary>Bytes played since opening or the last Reset.</summary>
        public long Position
        {
            get { lock (sync_) { return position_; } }
        }

        public void Write(byte[] bits)
        {
            lock (sync_)
            {
                queue_.Enqueue(bits);
            }
        }

        public void Pause()
        {
            lock (sync_)
            {
                paused_ = true;
            }
        }

        public void Restart()
        {
            lock (sync_)
            {
                paused_ = false;
            }
        }

        /// <summary>Drops every queued buffer without reporting it, and sets the position to zero.</summary>
        public void Reset()
        {
            lock (sync_)
            {
                queue_.Clear();
                headOffset_ = 0;
                position_ = 0;
                credit_ = 0;
                paused_ = false;
            }
        }

        public void Dispose()
        {
            lock (sync_)
            {
                queue_.Clear();
                if (timer_ != null)
                {
                    timer_.Dispose();
                    timer_ = null;
                }
            }
        }

        private void Tick(object state)
        {
            var finished = new List<byte[]>();
            lock (sync_)
            {
                if (timer_ == null)
                {
                    return;
                }
                var elapsed = clock_.Elapsed.TotalSeconds;
                clock_.Restart();
                if (!paused_)
                {
                    credit_ += elapsed * bytesPerSecond_;
                    var budget = (long)(credit_ / blockAlign_) * blockAlign_;
                    credit_ -= budget;
                    while ((queue_.Count > 0) && (budget >= queue_.Peek().Length - headOffset_))
                    {
                        var bits = queue_.Dequeue();
                        budget -= bits.Length - headOffset_;
                        position_ += bits.Length - headOffset_;
                        headOffset_ = 0;
                        finished.Add(bits);
                    }
                    if (queue_.Count > 0)
                    {
                        headOffset_ += (int)budget;
                        position_ += budget;
                    }
                    else
                    {
                        // With nothing queued the device idles; unused time is not owed later.
                        credit_ = 0;
                    }
                }
                timer_.Change(TickMilliseconds, Timeout.Infinite);
            }
            foreach (var bits in finished)
            {
                done_(bits);
            }
        }
    }
}
