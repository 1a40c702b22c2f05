// Stands in for the native types of the Japanese talk engine that 010 CytaVan.Talk points at
// (tsjapanesetalker.*, VocalizerCallbackSourceFactory, TSForcedParamWrapper). Each is a block of
// unmanaged memory of the native size; the engine stand-in (csbase.Native) keeps the state of a
// block in a table keyed by its address.
using System;
using System.Runtime.InteropServices;

namespace tsjapanesetalker
{
	/// <summary>The engine: dictionaries, voices, voice parameters and the stop request.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 88)]
	internal struct TSJapaneseTalker
	{
	}

	/// <summary>The result of analysing a text: phonemes with accents and the wordwise description.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 0x70)]
	internal struct TSAnalyzedText
	{
	}

	/// <summary>Per-phoneme forced volume (0-7), length in seconds (0.025-10) and tone (ln F0, 3.9-7.0).</summary>
	[StructLayout(LayoutKind.Sequential, Size = 0x90)]
	internal struct TSForcedParam
	{
	}

	/// <summary>What to synthesise: the window in seconds (0, 0 = all), where the samples go and
	/// whether they are played out at real-time pace.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct TSSynthCondition
	{
		public double BeginSeconds;
		public double EndSeconds;
		/// <summary>GCHandle of a <see cref="TSSynthSink"/>.</summary>
		public IntPtr Sink;
		public int PlaysOnDevice;
	}

	internal enum TSErrorCode
	{
		None = 0,
		Unknown = 1,
		IOError = 2,
		MemoryAllocationError = 3,
		OutOfRange = 4,
		InvalidInput = 5,
		LogicError = 6,
		Canceled = 7,
	}

	/// <summary>The voice parameters held by the engine.</summary>
	internal enum TSVoiceParameter
	{
		/// <summary>Gain in dB.</summary>
		Volume,
		/// <summary>Rate: lengths are divided by it.</summary>
		Speed,
		/// <summary>Pitch shift in semitones.</summary>
		Tone,
		/// <summary>Spectral tilt: harmonic k has amplitude Alpha^(k-1).</summary>
		Alpha,
		/// <summary>Scale of the accent movement of ln F0.</summary>
		LogF0Scale,
	}

	/// <summary>One analysed phoneme.</summary>
	internal sealed class TSPhonemeInfo
	{
		public string Symbol;
		public CytaVan.Talk.Primitives.AccentGroupMark Mark;
		public CytaVan.Talk.Primitives.AccentState State;
		public bool MeansQuestionableSilence;
		public double Volume, Speed, Tone;
		/// <summary>Accent phrase (or pause) the phoneme belongs to, counted from 0.</summary>
		public int Phrase;

		public TSPhonemeInfo Copy()
		{
			return (TSPhonemeInfo)MemberwiseClone();
		}
	}

	/// <summary>Receives the samples of a synthesis (samples != null, seconds already delivered before
	/// them) and the end of each accent phrase (samples == null).</summary>
	internal delegate void TSSynthSink(double[] samples, double secondsDelivered);
}

namespace CytaVan.Talk
{
	[StructLayout(LayoutKind.Sequential, Size = 0x18)]
	internal struct VocalizerCallbackSourceFactory
	{
	}

	/// <summary>Owns a <see cref="tsjapanesetalker.TSForcedParam"/> at its start.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 0x90)]
	internal struct TSForcedParamWrapper
	{
	}
}
