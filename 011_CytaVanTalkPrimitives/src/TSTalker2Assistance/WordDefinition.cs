/*
 * Holds one word's text, phoneme string, pronunciation, high/low accent string and chain flag, and
 * converts it to and from an XML "word" element. The states before dividing and before combining
 * are nested WordDefinitions, stored in the sbd and sbc attributes as flat strings: a word's
 * fields are joined with "\n", and the words of the combining array are joined with "\r". The copy
 * constructor and Duplicate build copies that share no nested WordDefinition objects. ValueEquals
 * and ArrayEquals compare words by content instead of identity.
 */
using System;
using System.Text;
using System.Xml;

namespace CytaVan.Talk.Primitives.TSTalker2Assistance
{
    [System.Diagnostics.DebuggerDisplay("{Text}")]
    sealed class WordDefinition
    {
        /// <summary>
        /// Separates the five fields of one word in the sbd/sbc text, in the order Text,
        /// Pronunciation, Phonemes, HighOrLow, chain flag.
        /// </summary>
        private const string FixedShortenDelimiter = "\n";
        /// <summary>
        /// Separates whole words inside sbc. It differs from the field delimiter, so both levels
        /// can be split apart without ambiguity.
        /// </summary>
        private const string FixedShortenDelimiterLv2 = "\r";
        public string Text { get; set; }
        public string Phonemes { get; set; }
        public string Pronunciation { get; set; }
        public string HighOrLow { get; set; }
        public bool IsChained { get; set; }
        public WordDefinition StateBeforeDividing { get; set; }
        public WordDefinition[] StateBeforeCombining { get; set; }

        /// <summary>
        /// With no argument this creates an empty word. Otherwise it copies the fields and builds
        /// new copies of both nested states, so editing the copy's snapshots leaves the source
        /// unchanged.
        /// </summary>
        public WordDefinition(WordDefinition other = null)
        {
            if (other != null)
            {
                Text = other.Text;
                Phonemes = other.Phonemes;
                Pronunciation = other.Pronunciation;
                HighOrLow = other.HighOrLow;
                IsChained = other.IsChained;
                if (other.StateBeforeDividing != null)
                {
                    StateBeforeDividing = new WordDefinition(other.StateBeforeDividing);
                }
                if (other.StateBeforeCombining != null)
                {
                    StateBeforeCombining = Duplicate(other.StateBeforeCombining);
                }
            }
        }
        public WordDefinition(XmlElement source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            Text = source.InnerXml;
            Phonemes = source.GetAttribute("phoneme");
            // A "pau" word always gets an empty pronunciation, whatever the attribute holds.
            Pronunciation = Phonemes != "pau" ? source.GetAttribute("pronunciation") : string.Empty;
            HighOrLow = source.GetAttribute("hl");
            // Only the exact value "1" counts as chained, and a missing attribute reads as an
            // empty string, giving false; FromFixedShorten instead treats any value other than "0"
            // as chained.
            IsChained = source.GetAttribute("chain") == "1";
            {
                string fixedShortenString = source.GetAttribute("sbd");
                // A missing or empty sbd attribute leaves StateBeforeDividing null.
                if (!string.IsNullOrEmpty(fixedShortenString))
                {
                    StateBeforeDividing = FromFixedShorten(fixedShortenString);
                }
            }
            {
                string fixedShortenString = source.GetAttribute("sbc");
                if (!string.IsNullOrEmpty(fixedShortenString))
                {
                    StateBeforeCombining = FromFixedShortenArray(fixedShortenString);
                }
            }
        }

        /// <summary>
        /// Keeps the accent string's length but sets every mora to low: "hlh" becomes "lll".
        /// HighOrLow must be non-null.
        /// </summary>
        public void InvalidateAccent()
        {
            StringBuilder accentBuilder = new StringBuilder();
            for (int i = 0; i < HighOrLow.Length; i++)
            {
                accentBuilder.Append("l");
            }
            HighOrLow = accentBuilder.ToString();
        }

        /// <summary>
        /// Builds the element in a new XmlDocument. Text is assigned as InnerXml, so it is parsed
        /// as markup; if any step throws, the exception is swallowed and null is returned.
        /// </summary>
        public XmlElement ToXmlElement()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement wordElement = doc.CreateElement("word");
                wordElement.InnerXml = Text;
                wordElement.SetAttribute("phoneme", Phonemes);
                // Pronunciation, hl, chain, sbd and sbc are written only for words whose phoneme
                // is non-empty and not "pau" or "sil". Pause and silence words carry just their
                // text and phoneme.
                if (!string.IsNullOrEmpty(Phonemes) && Phonemes != "pau" && Phonemes != "sil")
                {
                    wordElement.SetAttribute("pronunciation", Pronunciation);
                    if (HighOrLow != null)
                    {
                        wordElement.SetAttribute("hl", HighOrLow);
                    }
                    wordElement.SetAttribute("chain", IsChained ? "1" : "0");
                    if (StateBeforeDividing != null)
                    {
                        wordElement.SetAttribute("sbd", ToFixedShorten(StateBeforeDividing));
                    }
                    if (StateBeforeCombining != null)
                    {
                        wordElement.SetAttribute("sbc", ToFixedShorten(StateBeforeCombining));
                    }
                }
                return wordElement;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Writes each word's element one after another with no root element, which is why the
        /// writer uses ConformanceLevel.Fragment. Any failure, including a null element returned by
        /// ToXmlElement, is rethrown wrapped in an Exception whose message is "WordDefinition".
        /// </summary>
        public static string GenerateXMLFormedText(WordDefinition[] sources)
        {
            try
            {
                using (System.IO.StringWriter sw = new System.IO.StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(sw, new XmlWriterSettings() { ConformanceLevel = ConformanceLevel.Fragment }))
                    {
                        foreach (XmlElement x in Array.ConvertAll(sources, delegate(WordDefinition source) { return source.ToXmlElement(); }))
                        {
                            x.WriteTo(writer);
                        }
                        // Flushing first ensures all buffered output is in the StringWriter before
                        // it is read.
                        writer.Flush();
                        return sw.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("WordDefinition", ex);
            }
        }
        private static string ToFixedShorten(WordDefinition value)
        {
            // Nested snapshots are not included. For Text "T", Pronunciation "P", Phonemes "ph",
            // HighOrLow "hl" and chained, the result is "T\nP\nph\nhl\n1".
            return string.Join(
                FixedShortenDelimiter,
                new string[]
                {
                    value.Text,
                    value.Pronunciation,
                    value.Phonemes,
                    value.HighOrLow,
                    value.IsChained ? "1" : "0"
                }
            );
        }
        private static string ToFixedShorten(WordDefinition[] values)
        {
            return string.Join(
                FixedShortenDelimiterLv2,
                Array.ConvertAll(values, delegate(WordDefinition item) { return WordDefinition.ToFixedShorten(item); })
            );
        }
        /// <summary>
        /// Reads fields in the same order ToFixedShorten writes them, with Pronunciation before
        /// Phonemes. Fewer than five tokens throws IndexOutOfRangeException.
        /// </summary>
        private static WordDefinition FromFixedShorten(string value)
        {
            string[] tokens = value.Split(new string[] { FixedShortenDelimiter }, StringSplitOptions.None);
            return new WordDefinition()
            {
                Text = tokens[0],
                Pronunciation = tokens[1],
                Phonemes = tokens[2],
                HighOrLow = tokens[3],
                IsChained = (tokens[4] != "0")
            };
        }
        /// <summary>
        /// StringSplitOptions.None keeps empty entries, so an empty segment between delimiters
        /// still becomes a WordDefinition and fails in FromFixedShorten.
        /// </summary>
        private static WordDefinition[] FromFixedShortenArray(string value)
        {
            return Array.ConvertAll(value.Split(new string[] { FixedShortenDelimiterLv2 }, StringSplitOptions.None), delegate(string item) { return FromFixedShorten(item); });
        }

        /// <summary>
        /// The class does not override Equals, so the first check is reference identity. Two "sil"
        /// words are equal whatever their text. Otherwise Text, Phonemes and Pronunciation must
        /// match, while HighOrLow, IsChained and the saved states are ignored.
        /// </summary>
        public bool ValueEquals(WordDefinition other)
        {
            if (this.Equals(other))
            {
                return true;
            }
            if (this.Phonemes == "sil")
            {
                return this.Phonemes == other.Phonemes;
            }
            return (this.Text == other.Text) && (this.Phonemes == other.Phonemes) && (this.Pronunciation == other.Pronunciation);
        }
        /// <summary>
        /// Two null arrays are equal. One null array or different lengths gives false; otherwise
        /// every pair at the same index must satisfy ValueEquals.
        /// </summary>
        public static bool ArrayEquals(WordDefinition[] a, WordDefinition[] b)
        {
            if (a == null && b == null)
            {
                return true;
            }
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (!a[i].ValueEquals(b[i]))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Applies the same null and length rules one level up, comparing each inner array with the
        /// one-dimensional ArrayEquals.
        /// </summary>
        public static bool ArrayEquals(WordDefinition[][] a, WordDefinition[][] b)
        {
            if (a == null && b == null)
            {
                return true;
            }
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (!ArrayEquals(a[i], b[i]))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// An empty array is returned as the same instance. Otherwise Clone gives an array of the
        /// right length, and each slot is replaced with a new copy; a null element becomes an empty
        /// WordDefinition, because the copy constructor accepts null.
        /// </summary>
        public static WordDefinition[] Duplicate(WordDefinition[] source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (source.Length == 0)
            {
                return source;
            }
            WordDefinition[] clone = source.Clone() as WordDefinition[];
            for (int i = 0; i < source.Length; i++)
            {
                clone[i] = new WordDefinition(source[i]);
            }
            return clone;
        }
        /// <summary>
        /// Each inner array goes through the one-dimensional Duplicate, so a null inner array
        /// throws ArgumentNullException and an empty one is shared, not copied.
        /// </summary>
        public static WordDefinition[][] Duplicate(WordDefinition[][] source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (source.Length == 0)
            {
                return source;
            }
            WordDefinition[][] clone = source.Clone() as WordDefinition[][];
            for (int i = 0; i < source.Length; i++)
            {
                clone[i] = Duplicate(source[i]);
            }
            return clone;
        }
    }
}
