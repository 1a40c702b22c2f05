// Stands in for the native singing engine's entry points that 004 tssinger's wrappers call
// through Module1: operator new/delete and the constructors and destructors of the engine
// objects, constructed in the memory block the wrapper allocates (of the size it passes).
namespace tssinger
{
    using System;
    using System.Runtime.InteropServices;

    internal static unsafe class Module1
    {
        internal static void* @new(ulong size)
        {
            return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        internal static void delete(void* block, ulong size)
        {
            if (block != null) Marshal.FreeHGlobal((IntPtr)block);
        }

        static IntPtr Hold(object target)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        static T Target<T>(IntPtr handle)
        {
            return (T)GCHandle.FromIntPtr(handle).Target;
        }

        static void Release(ref IntPtr handle)
        {
            if (handle != IntPtr.Zero) GCHandle.FromIntPtr(handle).Free();
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Each constructor here only stores, in the block the wrapper allocated, a GCHandle that
        /// keeps a new managed object alive until the matching destructor frees it, whereas the
        /// native constructors build the engine objects themselves in that memory.
        /// </summary>
        internal static TSSinger* TSSingerCtor(TSSinger* self) { self->handle = Hold(new SingEngine()); return self; }
        internal static TSNotifier* TSNotifierCtor(TSNotifier* self) { self->handle = Hold(new Notifier()); return self; }
        internal static TSGeneratedParam* TSGeneratedParamCtor(TSGeneratedParam* self) { self->handle = Hold(new GeneratedParam()); return self; }
        internal static TSForcedParam* TSForcedParamCtor(TSForcedParam* self) { self->handle = Hold(new ForcedParam()); return self; }
        internal static TSVoices* TSVoicesCtor(TSVoices* self) { self->handle = Hold(new VoiceBank()); return self; }
        internal static TSSyllableSeparator* TSSyllableSeparatorCtor(TSSyllableSeparator* self) { self->handle = Hold(new SyllableDictionary()); return self; }

        internal static void TSSingerDtor(TSSinger* self) { Singer(self).Stop(); Release(ref self->handle); }
        internal static void TSNotifierDtor(TSNotifier* self) { Release(ref self->handle); }
        internal static void TSGeneratedParamDtor(TSGeneratedParam* self) { Generated(self).Free(); Release(ref self->handle); }
        internal static void TSForcedParamDtor(TSForcedParam* self) { Release(ref self->handle); }
        internal static void TSVoicesDtor(TSVoices* self) { Release(ref self->handle); }
        internal static void TSSyllableSeparatorDtor(TSSyllableSeparator* self) { Release(ref self->handle); }

        internal static SingEngine Singer(TSSinger* self) { return Target<SingEngine>(self->handle); }
        internal static Notifier Notifier(TSNotifier* self) { return Target<Notifier>(self->handle); }
        internal static GeneratedParam Generated(TSGeneratedParam* self) { return Target<GeneratedParam>(self->handle); }
        internal static ForcedParam Forced(TSForcedParam* self) { return Target<ForcedParam>(self->handle); }
        internal static VoiceBank Voices(TSVoices* self) { return Target<VoiceBank>(self->handle); }
        internal static SyllableDictionary Separator(TSSyllableSeparator* self) { return Target<SyllableDictionary>(self->handle); }
    }
}
