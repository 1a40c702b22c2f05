/*
 * Receives results from the singer object through native callbacks and merges them into the score.
 * The parameter and timing callbacks copy the unmanaged arrays into Base* fields and keep the
 * user's edits in the matching New* arrays, where Definition.FORCEDPARAM_DONTOVERWRITE marks an
 * unedited slot; some also clear derived arrays such as NewTiming2 or NewVibAmp2. The callbacks
 * that receive phonemes also walk ElementList and rebuild each note's BasePhonetic from the
 * phoneme and note-boundary sequences. GetDefaultParameter drives one full generation run, pinning
 * its callback delegate while native code may call it. TimingNormalize drops timing edits that
 * would break the order of timing points.
 */
#region Using

using CytaVan.SongEditorControl.Utilities;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

#endregion

namespace CytaVan.SongEditorControl.Models
{
	#region Using Namespace

	using SR = CytaVan.SongEditorControl.Properties.Resources;

	#endregion

	/// <summary>
	/// 譜面の情報を表します。
	/// </summary>
	public partial class Score : IDisposable
	{
		#region GetParameterCallbackの処理

		//******************************************************************************
		//	GetParameterCallbackの処理
		//******************************************************************************

		private void GetParameterCallback(IntPtr c0Value, int c0Length, IntPtr logF0Value, int logF0Length, IntPtr vibAmpValue, int vibAmpLength, IntPtr vibFrqValue, int vibFrqLength)
		{
			// Each pair is merged by GetParameterSub independently, so the four arrays may end up
			// with different lengths.
			this.GetParameterSub(c0Value, c0Length, ref this.BaseC0, ref this.NewC0, Definition.C0Min, Definition.C0Max);
			this.GetParameterSub(logF0Value, logF0Length, ref this.BaseLogF0, ref this.NewLogF0, Definition.LogF0Min, Definition.LogF0Max);
			this.GetParameterSub(vibAmpValue, vibAmpLength, ref this.BaseVibAmp, ref this.NewVibAmp, 0.0, 200.0);
			this.GetParameterSub(vibFrqValue, vibFrqLength, ref this.BaseVibFrq, ref this.NewVibFrq, 2.0, 10.0);
			// NewAlpha has no base array and follows the vibrato-frequency length. Kept entries
			// stay by index, and new slots start at 0.0 rather than the unedited marker the other
			// edit arrays use. Example: 3 old entries and vibFrqLength 5 give the old 3 plus two
			// zeros; vibFrqLength 2 keeps only the first two.
			if (this.NewAlpha == null)
			{
				this.NewAlpha = new double[vibFrqLength];
				this.NewAlpha.ArrayFill(0.0);
			}
			else
			{
				var newAlpha = new double[vibFrqLength];
				var i = 0;
				for (; i < newAlpha.Length && i < this.NewAlpha.Length; ++i)
				{
					newAlpha[i] = this.NewAlpha[i];
				}
				for (; i < newAlpha.Length; ++i)
				{
					newAlpha[i] = 0.0;
				}
				this.NewAlpha = newAlpha;
			}
			this.NewVibAmp2 = null;
		}

		/// <summary>
		/// Builds NewAlpha2 as NewAlpha shifted by CS7EngineAlpha, element by element; an entry of
		/// 0.0 with CS7EngineAlpha 0.3 gives 0.3. A null NewAlpha gives a null NewAlpha2. Because
		/// NewAlpha2 is a separate computed array, it reflects NewAlpha only as of this call.
		/// </summary>
		internal void GetAbsoluteAlpha()
		{
			if (NewAlpha != null)
			{
				NewAlpha2 = new double[NewAlpha.Length];
				for (var i = 0; i < NewAlpha2.Length; i++)
				{
					NewAlpha2[i] = NewAlpha[i] + CS7EngineAlpha;
				}
			}
			else
			{
				NewAlpha2 = null;
			}
		}

		/// <summary>
		/// Base data is always replaced by the engine values. Existing forced values are kept by
		/// index up to the new length, and any extra slots start as Definition.FORCEDPARAM_DONTOVERWRITE.
		/// </summary>
		private void GetParameterSub(IntPtr value, int length, ref double[] baseData, ref double[] forceData, double min, double max)
		{
			// A fresh array sized to the given length is allocated, so the caller's previous base
			// array is left untouched; Marshal.Copy then reads exactly length doubles from the
			// unmanaged pointer.
			baseData = new double[length];
			Marshal.Copy(value, baseData, 0, length);
			if (forceData == null)
			{
				forceData = new double[length];
				forceData.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else
			{
				if (baseData == null)
				{
					var oldLength = forceData.Length;
					Array.Resize(ref forceData, length);
					forceData.ArrayFill(oldLength, length - oldLength, Definition.FORCEDPARAM_DONTOVERWRITE);
				}
				else
				{
					// Since baseData.Length equals length here, the copy covers the shorter of the
					// new and old lengths. Example: old edits of length 4 and a new length of 6
					// keep indexes 0 to 3 and mark 4 and 5 unedited; a new length of 2 keeps only
					// indexes 0 and 1.
					var newForceData = new double[length];
					var i = 0;
					for (; i < baseData.Length && i < forceData.Length; ++i)
					{
						newForceData[i] = forceData[i];
					}
					for (; i < newForceData.Length; ++i)
					{
						newForceData[i] = Definition.FORCEDPARAM_DONTOVERWRITE;
					}
					forceData = newForceData;
				}
			}
		}

		#endregion

		#region GetBaseTimingParameterCallbackの処理

		//******************************************************************************
		//	GetBaseTimingParameterCallbackの処理
		//******************************************************************************

		private void GetBaseTimingParameterCallback(IntPtr phonemeSequenceValue, int phonemeSequenceLength, IntPtr noteBoundarySequenceValue, int noteBoundarySequenceLength, IntPtr timingValue, int timingLength)
		{
			// Base timing is replaced outright; the user's timing edits live in NewTiming and are
			// reconciled at the end.
			this.BaseTiming = new double[timingLength];
			Marshal.Copy(timingValue, this.BaseTiming, 0, timingLength);

			// Phoneme names arrive as an array of pointers to ANSI strings. pau, sil and br are
			// stored as empty strings, so the note loop below adds no text for them.
			var phonemeSequenceOfI = new IntPtr[phonemeSequenceLength];
			var phonemeSequence = new string[phonemeSequenceLength];
			Marshal.Copy(phonemeSequenceValue, phonemeSequenceOfI, 0, phonemeSequenceLength);
			for (var i = 0; i < phonemeSequenceLength; ++i)
			{
				var temp = Marshal.PtrToStringAnsi(phonemeSequenceOfI[i]);
				phonemeSequence[i] = (temp.Equals("pau") || temp.Equals("sil") || temp.Equals("br")) ? "" : temp;
			}
			// Stored at once here, whereas GetTimingParameterCallback first compares the old
			// sequence with the new one.
			this.PhonemeSequence = phonemeSequence;

			var noteBoundarySequenceOfI = new IntPtr[noteBoundarySequenceLength];
			Marshal.Copy(noteBoundarySequenceValue, noteBoundarySequenceOfI, 0, noteBoundarySequenceLength);
			// index is shared across all notes: each note consumes phonemes from where the
			// previous note stopped. Boundary values are read at the same index, so the boundary
			// array must be at least as long as the phoneme array.
			int index = 0;
			foreach (var item in this.ElementList)
			{
				if (item.Type != ScoreElementType.Note)
				{
					continue;
				}

				var note = ((ScoreNote)item);
				// Notes with a lyric error and no usable phonetic take no phonemes, so the next
				// note starts at the same index.
				if (note.LyricError && (string.IsNullOrEmpty(note.Phonetic) || note.PhoneticError))
				{
					continue;
				}

				// A non-empty phoneme with boundary 1 or 3 replaces BasePhonetic, and any other
				// boundary appends it after a comma. Boundary 2 or higher ends the note; an empty
				// phoneme ends it only on boundary 2. Example: k with 1 then a with 2 gives "k,a";
				// a lone o with 3 gives "o" at once.
				while (index < phonemeSequence.Length)
				{
					var info = phonemeSequence[index];
					var boundary = (int)noteBoundarySequenceOfI[index];
					++index;
					if (!string.IsNullOrEmpty(info))
					{
						switch (boundary)
						{
							case 1:
							case 3:
								note.BasePhonetic = info;
								break;
							default:
								note.BasePhonetic = note.BasePhonetic + "," + info;
								break;
						}
						if (boundary >= 2)
						{
							break;
						}
					}
					else if (boundary == 2)
					{
						break;
					}
				}
			}

			// NewTiming holds user edits, with Definition.FORCEDPARAM_DONTOVERWRITE meaning no edit. Entries are
			// kept by index, and any added entries start out unedited.
			if (this.NewTiming == null)
			{
				this.NewTiming = new double[timingLength];
				this.NewTiming.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else if (this.NewTiming.Length != timingLength)
			{
				var length = this.NewTiming.Length;
				Array.Resize<double>(ref this.NewTiming, timingLength);
				this.NewTiming.ArrayFill(length, timingLength - length, Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			this.NewTiming2 = null;
		}

		#endregion

		#region GetTimingParameterCallbackの処理

		//******************************************************************************
		//	GetTimingParameterCallbackの処理
		//******************************************************************************

		private void GetTimingParameterCallback(IntPtr phonemeSequenceValue, int phonemeSequenceLength, IntPtr noteBoundarySequenceValue, int noteBoundarySequenceLength, IntPtr timingValue, int timingLength)
		{
			// The previous base timing is kept so that each surviving edit can be moved by the
			// same amount its base moved.
			var baseTimingOld = this.BaseTiming;
			this.BaseTiming = new double[timingLength];
			Marshal.Copy(timingValue, BaseTiming, 0, timingLength);

			// The new sequence stays in a local until the end, because this.PhonemeSequence must
			// still hold the previous sequence for the prefix and suffix matching below.
			var phonemeSequenceOfI = new IntPtr[phonemeSequenceLength];
			var phonemeSequence = new string[phonemeSequenceLength];
			Marshal.Copy(phonemeSequenceValue, phonemeSequenceOfI, 0, phonemeSequenceLength);
			for (var i = 0; i < phonemeSequenceLength; ++i)
			{
				var temp = Marshal.PtrToStringAnsi(phonemeSequenceOfI[i]);
				phonemeSequence[i] = (temp.Equals("pau") || temp.Equals("sil") || temp.Equals("br")) ? "" : temp;
			}

			var noteBoundarySequenceOfI = new IntPtr[noteBoundarySequenceLength];
			Marshal.Copy(noteBoundarySequenceValue, noteBoundarySequenceOfI, 0, noteBoundarySequenceLength);
			int index = 0;
			foreach (var item in this.ElementList)
			{
				if (item.Type != ScoreElementType.Note)
				{
					continue;
				}

				var note = ((ScoreNote)item);
				if (note.LyricError && (string.IsNullOrEmpty(note.Phonetic) || note.PhoneticError))
				{
					continue;
				}

				while (index < phonemeSequence.Length)
				{
					var info = phonemeSequence[index];
					var boundary = (int)noteBoundarySequenceOfI[index];
					++index;
					if (!string.IsNullOrEmpty(info))
					{
						switch (boundary)
						{
							case 1:
							case 3:
								note.BasePhonetic = info;
								break;
							default:
								note.BasePhonetic = note.BasePhonetic + "," + info;
								break;
						}
						if (boundary >= 2)
						{
							break;
						}
					}
					else if (boundary == 2)
					{
						break;
					}
				}
			}

			if (this.NewTiming == null)
			{
				this.NewTiming = new double[timingLength];
				this.NewTiming.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else if (baseTimingOld == null || this.PhonemeSequence == null)
			{
				// Without an old base or an old sequence there is nothing to align against, so
				// edits are kept by index and then checked for order.
				var length = this.NewTiming.Length;
				Array.Resize<double>(ref this.NewTiming, timingLength);
				this.NewTiming.ArrayFill(length, timingLength - length, Definition.FORCEDPARAM_DONTOVERWRITE);
				var beginIndex = 0;
				var endIndex = 0;
				this.TimingNormalize(ref beginIndex, ref endIndex);
			}
			else
			{
				// Edits are carried over only for phonemes in the unchanged prefix and suffix of
				// the sequence; every other slot starts unedited. Each phoneme owns five timing
				// entries, at indexes phoneme*5 to phoneme*5+4.
				var tempNewTiming = new double[timingLength];
				tempNewTiming.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);

				var min = 0;
				// min ends at the length of the common prefix, compared by phoneme text; pauses
				// compare as empty strings.
				for (; min < this.PhonemeSequence.Length && min < phonemeSequence.Length && this.PhonemeSequence[min] == phonemeSequence[min]; ++min)
				{
					for (var i = min * 5; i < min * 5 + 5; ++i)
					{
						if (this.BaseTiming[i] != Definition.FORCEDPARAM_DONTOVERWRITE && this.NewTiming[i] != Definition.FORCEDPARAM_DONTOVERWRITE && baseTimingOld[i] != Definition.FORCEDPARAM_DONTOVERWRITE)
						{
							// The edit keeps its offset from the base: an old base of 1.00, an old
							// edit of 1.10 and a new base of 1.20 give a new edit of 1.30. Slots
							// where any of the three values is the unedited marker stay unedited.
							tempNewTiming[i] = this.BaseTiming[i] + this.NewTiming[i] - baseTimingOld[i];
						}
					}
				}

				// The suffix is matched backwards with separate indexes into the old and new
				// sequences, since an insertion or deletion shifts positions. Stopping at min
				// keeps it from reusing prefix phonemes. Example: old k,a,s,a and new k,a,t,a give
				// a prefix of two and a suffix of one, so the five slots of t start unedited.
				var max = this.PhonemeSequence.Length - 1;
				var max2 = phonemeSequence.Length - 1;
				while (max >= min && max2 >= min && this.PhonemeSequence[max] == phonemeSequence[max2])
				{
					var maxKey = max * 5;
					var max2Key = max2 * 5;
					while (maxKey < max * 5 + 5)
					{
						// maxKey reads the old edit and old base, while max2Key selects the new
						// slot and the new base at its shifted position.
						if (this.BaseTiming[max2Key] != Definition.FORCEDPARAM_DONTOVERWRITE && this.NewTiming[maxKey] != Definition.FORCEDPARAM_DONTOVERWRITE && baseTimingOld[maxKey] != Definition.FORCEDPARAM_DONTOVERWRITE)
						{
							tempNewTiming[max2Key] = this.BaseTiming[max2Key] + this.NewTiming[maxKey] - baseTimingOld[maxKey];
						}
						++maxKey;
						++max2Key;
					}
					--max;
					--max2;
				}
				// TimingNormalize then clears carried-over edits that no longer fit between their
				// neighbours; the index range it reports is not used here.
				this.NewTiming = tempNewTiming;
				var beginIndex = 0;
				var endIndex = 0;
				this.TimingNormalize(ref beginIndex, ref endIndex);
			}
			this.PhonemeSequence = phonemeSequence;
			this.NewTiming2 = null;
		}

		#endregion

		#region GetPhonemeSequenceCallbackの処理

		//******************************************************************************
		//	GetPhonemeSequenceCallbackの処理
		//******************************************************************************

		private void GetPhonemeSequenceCallback(IntPtr phonemeSequenceValue, int phonemeSequenceLength, IntPtr noteBoundarySequenceValue, int noteBoundarySequenceLength)
		{
			// Only each note's BasePhonetic is updated here. Unlike the timing callbacks, this
			// does not store PhonemeSequence or touch any timing array.
			var phonemeSequenceOfI = new IntPtr[phonemeSequenceLength];
			var phonemeSequence = new string[phonemeSequenceLength];
			Marshal.Copy(phonemeSequenceValue, phonemeSequenceOfI, 0, phonemeSequenceLength);
			for (var i = 0; i < phonemeSequenceLength; ++i)
			{
				var temp = Marshal.PtrToStringAnsi(phonemeSequenceOfI[i]);
				phonemeSequence[i] = (temp.Equals("pau") || temp.Equals("sil") || temp.Equals("br")) ? "" : temp;
			}

			var noteBoundarySequenceOfI = new IntPtr[noteBoundarySequenceLength];
			Marshal.Copy(noteBoundarySequenceValue, noteBoundarySequenceOfI, 0, noteBoundarySequenceLength);
			int index = 0;
			foreach (var item in this.ElementList)
			{
				if (item.Type != ScoreElementType.Note)
				{
					continue;
				}

				var note = ((ScoreNote)item);
				if (note.LyricError && (string.IsNullOrEmpty(note.Phonetic) || note.PhoneticError))
				{
					continue;
				}

				while (index < phonemeSequence.Length)
				{
					var info = phonemeSequence[index];
					var boundary = (int)noteBoundarySequenceOfI[index];
					++index;
					if (!string.IsNullOrEmpty(info))
					{
						switch (boundary)
						{
							case 1:
							case 3:
								note.BasePhonetic = info;
								break;
							default:
								note.BasePhonetic = note.BasePhonetic + "," + info;
								break;
						}
						if (boundary >= 2)
						{
							break;
						}
					}
					else if (boundary == 2)
					{
						break;
					}
				}
			}
		}
		#endregion

		#region TimingNormalizeの処理

		//******************************************************************************
		//	TimingNormalizeの処理
		//******************************************************************************

		internal void TimingNormalize(ref int beginIndex, ref int endIndex)
		{
			// An edited final entry is reset to the final base value, so the last timing point
			// cannot be moved, although it still counts as edited.
			if (this.NewTiming[this.NewTiming.Length - 1] != Definition.FORCEDPARAM_DONTOVERWRITE)
			{
				this.NewTiming[this.NewTiming.Length - 1] = this.BaseTiming[this.BaseTiming.Length - 1];
			}

			// Forward pass: each edit must be strictly greater than the value before it, using
			// that value's edit if it has one and its base otherwise. Clearing happens in place,
			// so a later entry may compare against a base value that was just restored.
			for (int i = 1; i < this.NewTiming.Length; ++i)
			{
				if (this.NewTiming[i] == Definition.FORCEDPARAM_DONTOVERWRITE)
				{
					continue;
				}

				if (((this.NewTiming[i - 1] == Definition.FORCEDPARAM_DONTOVERWRITE) ? this.BaseTiming[i - 1] : this.NewTiming[i - 1]) < this.NewTiming[i])
				{
					continue;
				}

				this.NewTiming[i] = Definition.FORCEDPARAM_DONTOVERWRITE;
				// beginIndex only moves down and endIndex only up, so the returned range covers
				// the range passed in plus every cleared index.
				if (beginIndex > i)
				{
					beginIndex = i;
				}
				if (endIndex < i)
				{
					endIndex = i;
				}
			}

			// Backward pass: each remaining edit must be strictly smaller than the value after it.
			// Example: base 0.0, 0.5, 1.0 with only the middle entry edited to 1.2 passes the
			// forward check against 0.0, but fails here against 1.0 and is cleared. Equal
			// neighbours also count as out of order.
			for (int i = this.NewTiming.Length - 2; i >= 0; --i)
			{
				if (this.NewTiming[i] == Definition.FORCEDPARAM_DONTOVERWRITE)
				{
					continue;
				}

				if (((this.NewTiming[i + 1] == Definition.FORCEDPARAM_DONTOVERWRITE) ? this.BaseTiming[i + 1] : this.NewTiming[i + 1]) > this.NewTiming[i])
				{
					continue;
				}

				this.NewTiming[i] = Definition.FORCEDPARAM_DONTOVERWRITE;

				if (beginIndex > i)
				{
					beginIndex = i;
				}
				if (endIndex < i)
				{
					endIndex = i;
				}
			}
		}

		#endregion

		#region GetDefaultParameterの処理

		internal bool GetDefaultParameter()
		{
			if (singer != null)
			{
				// Waits for any running work, then marks the score busy with mode 1 until the
				// finally block clears isBusy.
				this.BusyWait();

				isBusy = true;
				BusyMode = 1;

				singer.ClearScore();
				this.ToScore(false);

				// The callback delegate is held by a GCHandle while native code may call it, so
				// the garbage collector cannot reclaim it mid-run. The finally block frees the
				// handle on every path, including the early return.
				GCHandle handle = GCHandle.Alloc(this.getDefaultParameterCallback);
				try
				{
					if (singer.GenerateParameter(this.getDefaultParameterCallback))
					{
						// A successful run marks timing and all parameter kinds as analyzed at
						// once, because the single callback fills them all.
						this.AnalyzedFlag = ToolBarControl.AnalyzeFlags.Timing | ToolBarControl.AnalyzeFlags.C0 | ToolBarControl.AnalyzeFlags.LogF0 | ToolBarControl.AnalyzeFlags.VibAmp | ToolBarControl.AnalyzeFlags.VibFrq | ToolBarControl.AnalyzeFlags.LogF0WithVib | ToolBarControl.AnalyzeFlags.Alpha;
						return true;
					}
				}
				catch(Exception ex)
				{
					Trace.WriteLine(ex);
				}
				finally
				{
					handle.Free();
					isBusy = false;
				}
			}

			// Reached when there is no singer, when generation returns false, or after a logged
			// exception; all analyzed flags are cleared.
			this.AnalyzedFlag = ToolBarControl.AnalyzeFlags.None;
			return false;
		}

		private void GetDefaultParameterCallback(IntPtr phonemeSequenceValue, int phonemeSequenceLength, IntPtr noteBoundarySequenceValue, int noteBoundarySequenceLength, IntPtr timingValue, int timingLength, IntPtr c0Value, int c0Length, IntPtr logF0Value, int logF0Length, IntPtr vibAmpValue, int vibAmpLength, IntPtr vibFrqValue, int vibFrqLength, IntPtr LogF0WithVibValue, int LogF0WithVibLength)
		{
			// A full generation arrives in one call. Phonemes and note boundaries are handled as
			// in the other callbacks and stored at once; then each base array is replaced and its
			// edit array is resized by index, with new slots marked unedited.
			var phonemeSequenceOfI = new IntPtr[phonemeSequenceLength];
			var phonemeSequence = new string[phonemeSequenceLength];
			Marshal.Copy(phonemeSequenceValue, phonemeSequenceOfI, 0, phonemeSequenceLength);
			for (var i = 0; i < phonemeSequenceLength; ++i)
			{
				var temp = Marshal.PtrToStringAnsi(phonemeSequenceOfI[i]);
				phonemeSequence[i] = (temp.Equals("pau") || temp.Equals("sil") || temp.Equals("br")) ? "" : temp;
			}
			this.PhonemeSequence = phonemeSequence;

			var noteBoundarySequenceOfI = new IntPtr[noteBoundarySequenceLength];
			Marshal.Copy(noteBoundarySequenceValue, noteBoundarySequenceOfI, 0, noteBoundarySequenceLength);
			int index = 0;
			foreach (var item in this.ElementList)
			{
				if (item.Type != ScoreElementType.Note)
				{
					continue;
				}

				var note = ((ScoreNote)item);
				if (note.LyricError && (string.IsNullOrEmpty(note.Phonetic) || note.PhoneticError))
				{
					continue;
				}

				while (index < phonemeSequence.Length)
				{
					var info = phonemeSequence[index];
					var boundary = (int)noteBoundarySequenceOfI[index];
					++index;
					if (!string.IsNullOrEmpty(info))
					{
						switch (boundary)
						{
							case 1:
							case 3:
								note.BasePhonetic = info;
								break;
							default:
								note.BasePhonetic = note.BasePhonetic + "," + info;
								break;
						}
						if (boundary >= 2)
						{
							break;
						}
					}
					else if (boundary == 2)
					{
						break;
					}
				}
			}

			this.BaseTiming = new double[timingLength];
			Marshal.Copy(timingValue, this.BaseTiming, 0, timingLength);
			// No alignment by phoneme is done here: existing timing edits stay at their indexes
			// even if the sequence changed, and TimingNormalize is not called.
			if (this.NewTiming != null)
			{
				var length = this.NewTiming.Length;
				Array.Resize<double>(ref this.NewTiming, timingLength);
				this.NewTiming.ArrayFill(length, timingLength - length, Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else
			{
				this.NewTiming = new double[timingLength];
				this.NewTiming.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}

			this.BaseC0 = new double[c0Length];
			Marshal.Copy(c0Value, this.BaseC0, 0, c0Length);
			if (this.NewC0 != null)
			{
				var length = this.NewC0.Length;
				Array.Resize<double>(ref this.NewC0, c0Length);
				this.NewC0.ArrayFill(length, c0Length - length, Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else
			{
				this.NewC0 = new double[c0Length];
				this.NewC0.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}

			this.BaseLogF0 = new double[logF0Length];
			Marshal.Copy(logF0Value, this.BaseLogF0, 0, logF0Length);
			if (this.NewLogF0 != null)
			{
				var length = this.NewLogF0.Length;
				Array.Resize<double>(ref this.NewLogF0, logF0Length);
				this.NewLogF0.ArrayFill(length, logF0Length - length, Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else
			{
				this.NewLogF0 = new double[logF0Length];
				this.NewLogF0.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}

			this.BaseVibAmp = new double[vibAmpLength];
			Marshal.Copy(vibAmpValue, this.BaseVibAmp, 0, vibAmpLength);
			if (this.NewVibAmp != null)
			{
				var length = this.NewVibAmp.Length;
				Array.Resize<double>(ref this.NewVibAmp, vibAmpLength);
				this.NewVibAmp.ArrayFill(length, vibAmpLength - length, Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else
			{
				this.NewVibAmp = new double[vibAmpLength];
				this.NewVibAmp.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}

			this.BaseVibFrq = new double[vibFrqLength];
			Marshal.Copy(vibFrqValue, this.BaseVibFrq, 0, vibFrqLength);
			if (this.NewVibFrq != null)
			{
				var length = this.NewVibFrq.Length;
				Array.Resize<double>(ref this.NewVibFrq, vibFrqLength);
				this.NewVibFrq.ArrayFill(length, vibFrqLength - length, Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else
			{
				this.NewVibFrq = new double[vibFrqLength];
				this.NewVibFrq.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}

			// NewAlpha again follows the vibrato-frequency length, but here new slots get the
			// unedited marker rather than the 0.0 that GetParameterCallback uses.
			if (this.NewAlpha != null)
			{
				var length = this.NewAlpha.Length;
				Array.Resize<double>(ref this.NewAlpha, vibFrqLength);
				this.NewAlpha.ArrayFill(length, vibFrqLength - length, Definition.FORCEDPARAM_DONTOVERWRITE);
			}
			else
			{
				this.NewAlpha = new double[vibFrqLength];
				this.NewAlpha.ArrayFill(Definition.FORCEDPARAM_DONTOVERWRITE);
			}

			// LogF0WithVib has no edit array and is simply replaced.
			this.LogF0WithVib = new double[LogF0WithVibLength];
			Marshal.Copy(LogF0WithVibValue, this.LogF0WithVib, 0, LogF0WithVibLength);
		}
		#endregion
	}
}
