// Stands in for the native singing engine's objects behind 004 tssinger (CytaVan.Song): the
// opaque structs TSSinger, TSNotifier, TSGeneratedParam, TSForcedParam, TSVoices and
// TSSyllableSeparator, which the wrappers hold by pointer, and TSSynthCondition. Each opaque
// struct keeps a GCHandle to the managed object doing the work (SingEngine.cs).
namespace tssinger
{
    using System;

    public struct TSSinger { internal IntPtr handle; }
    public struct TSNotifier { internal IntPtr handle; }
    public struct TSGeneratedParam { internal IntPtr handle; }
    public struct TSForcedParam { internal IntPtr handle; }
    public struct TSVoices { internal IntPtr handle; }
    public struct TSSyllableSeparator { internal IntPtr handle; }

    /// <summary>The range and mode of one synthesis: seconds from the score start (end 0 = to the end).</summary>
    public struct TSSynthCondition
    {
        internal double begin;
        internal double end;
        internal int wait;
    }
}
