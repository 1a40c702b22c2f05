using System;

namespace CytaVan.Audio
{
    /// <summary>
    /// A stretch of the playback timeline: where it begins and how long it lasts.
    /// </summary>
    public interface IPeriod
    {
        TimeSpan Location { get; }
        TimeSpan Duration { get; }
    }

    /// <summary>
    /// One item the SoundPlayer schedules: its period, its sound and the calls it gets while the
    /// player mixes it.
    /// </summary>
    public interface IPlaybackDescription : IPeriod
    {
        double Volume { get; set; }
        double Localization { get; set; }
        SoundBuffer SoundSource { get; set; }

        /// <summary>Called for each mixing range the item overlaps, before its source is read.</summary>
        void Standby(WorkingRange range);
        /// <summary>Called when the schedule holding the item ends.</summary>
        void Cancel();
    }

    public enum FeedbackSubject
    {
        PlaybackStarted,
        ProgressChanged,
        EndPointArrival,
        WaitForDataSupplies,
        PlaybackCompleted,
    }

    /// <summary>
    /// Reports a playback step; progress and whole are in milliseconds.
    /// </summary>
    public delegate void FeedbackHandler(FeedbackSubject subject, uint progress, uint whole);

    public class FeedbackEventArgs : EventArgs
    {
        public FeedbackEventArgs(FeedbackSubject subject, uint progress, uint whole)
        {
            Subject = subject;
            Progress = progress;
            Whole = whole;
        }

        public FeedbackSubject Subject { get; private set; }
        public uint Progress { get; private set; }
        public uint Whole { get; private set; }
    }

    public class PlaybackFailedEventArgs : EventArgs
    {
        public PlaybackFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    /// <summary>
    /// Holds the monitor of a sample list for the span of a using block. A null list (as Reset
    /// leaves the writing list) takes no lock.
    /// </summary>
    internal struct ContextLock : IDisposable
    {
        private readonly object context_;

        public ContextLock(object context)
        {
            context_ = context;
            if (context_ != null)
            {
                System.Threading.Monitor.Enter(context_);
            }
        }

        public void Dispose()
        {
            if (context_ != null)
            {
                System.Threading.Monitor.Exit(context_);
            }
        }
    }
}
