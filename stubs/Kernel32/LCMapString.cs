// Stands in for Kernel32.dll's LCMapString (Win32), where that entry point is absent (Linux/Mono).
// Only the flags 011 asks for (InternalUtility.ToHiragana, the one conversion its code calls):
// LCMAP_FULLWIDTH, then LCMAP_HIRAGANA. Same contract as the Win32 call: a zero-sized buffer asks
// for the length, a buffer too small gives 0.
using System;
using System.Text;

internal static class Kernel32
{
	private const uint Hiragana = 0x00100000, FullWidth = 0x00800000;

	// U+FF61..U+FF9F (half-width katakana and punctuation) in full width.
	private const string HalfKanaAsFull = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";

	internal static int LCMapString(int locale, uint flags, string source, int sourceLength, char[] destination, int destinationLength)
	{
		var text = source.Substring(0, sourceLength < 0 ? source.Length : sourceLength);
		if ((flags & FullWidth) != 0) text = Widen(text);
		if ((flags & Hiragana) != 0) text = ShiftKana(text, 0x30A1, 0x30F6, -0x60);
		if (destinationLength == 0) return text.Length;
		if (destination == null || destinationLength < text.Length) return 0;
		text.CopyTo(0, destination, 0, text.Length);
		return text.Length;
	}

	// ゝゞ/ヽヾ follow the kana block they belong to.
	private static string ShiftKana(string text, int first, int last, int offset)
	{
		var b = new StringBuilder(text.Length);
		foreach (var c in text)
			b.Append((c >= first && c <= last) || c == first + 0x5C || c == first + 0x5D ? (char)(c + offset) : c);
		return b.ToString();
	}

	private static string Widen(string text)
	{
		var b = new StringBuilder(text.Length);
		for (var i = 0; i < text.Length; ++i)
		{
			var c = text[i];
			if (c == ' ') b.Append('\u3000');
			else if (c >= '!' && c <= '~') b.Append((char)(c - '!' + '\uFF01'));
			else if (c >= '\uFF61' && c <= '\uFF9F')
			{
				var full = HalfKanaAsFull[c - '\uFF61'];
				// ｶﾞ -> ガ, ﾊﾟ -> パ: a following sound mark joins the kana where a composed form exists.
				if (i + 1 < text.Length && (text[i + 1] == '\uFF9E' || text[i + 1] == '\uFF9F'))
				{
					var composed = (full.ToString() + (text[i + 1] == '\uFF9E' ? '\u3099' : '\u309A')).Normalize(NormalizationForm.FormC);
					if (composed.Length == 1) { full = composed[0]; ++i; }
				}
				b.Append(full);
			}
			else b.Append(c);
		}
		return b.ToString();
	}
}
