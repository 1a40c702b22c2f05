/*
 * Models one Japanese glossary entry and converts it between two line formats. One is a
 * comma-separated legacy line built from categoryValues; the other is the current word [reading]
 * category,PRIORITY,ORIGINAL,READ,ACCENT line built from categoryValues_20160511版. The constructor
 * parses a current-format line, ToString and ToString_20160511版 write the two formats, and the
 * static Convert methods translate raw lines without building an object. The two category tables
 * are parallel, so an index found in one selects the matching row of the other.
 */
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Utilities;
using System;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.Data
{
  public sealed class UserPhrase : ModelBase, IEquatable<UserPhrase>
  {
    /// <summary>
    /// The Reading setter uses this same character as a literal.
    /// </summary>
    public const string UnvoicedMark = "’";
    private string word;
    private string reading;
    private int categoryIndex;
    /// <summary>
    /// Stays -1 for a phrase built from null, blank or unparsable text.
    /// </summary>
    private int accentIndex = -1;
    private int moraCount;
    private bool unaccented;
    /// <summary>
    /// Default priority, also the value ConvertLineTo20160511版 writes.
    /// </summary>
    private int priority = 3;
    /// <summary>
    /// A row's position is the CategoryIndex; keep the order in step with categoryValues_20160511版.
    /// </summary>
    private static readonly string[] categoryValues = new string[7]{ "1348,1348,-1087,名詞,固有名詞,一般,*,*,*", "1349,1349,416,名詞,固有名詞,人名,一般,*,*", "1350,1350,1892,名詞,固有名詞,人名,姓,*,*", "1351,1351,2110,名詞,固有名詞,人名,名,*,*", "1352,1352,1592,名詞,固有名詞,組織,*,*,*", "1353,1353,48,名詞,固有名詞,地域,一般,*,*", "1354,1354,47,名詞,固有名詞,地域,国,*,*" };
    private static readonly string[] categoryValues_20160511版 = new string[7]{ "POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"一般\",POS_GROUP3=\"*\",CTYPE=\"*\",CFORM=\"*\"", "POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"人名\",POS_GROUP3=\"一般\",CTYPE=\"*\",CFORM=\"*\"", "POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"人名\",POS_GROUP3=\"姓\",CTYPE=\"*\",CFORM=\"*\"", "POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"人名\",POS_GROUP3=\"名\",CTYPE=\"*\",CFORM=\"*\"", "POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"組織\",POS_GROUP3=\"*\",CTYPE=\"*\",CFORM=\"*\"", "POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"地域\",POS_GROUP3=\"一般\",CTYPE=\"*\",CFORM=\"*\"", "POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"地域\",POS_GROUP3=\"国\",CTYPE=\"*\",CFORM=\"*\"" };

    public string Word
    {
      get
      {
        return this.word;
      }
      set
      {
        // The comparison uses the result of Utility.WidenString, which is also what gets stored.
        string str = Utility.WidenString(value);
        if (!(this.word != str))
          return;
        this.word = str;
        this.NotifyPropertyChanged(nameof (Word));
      }
    }

    public string Reading
    {
      get
      {
        return this.reading;
      }
      set
      {
        if (!string.IsNullOrEmpty(value))
        {
          // ・ and ー lie in the Katakana block, so they need explicit alternatives; leading ー runs,
          // every ・, and anything other than hiragana, katakana or ’ are removed, e.g. "ーアイ・ウ"
          // becomes "アイウ".
          value = Regex.Replace(Utility.WidenString(value), string.Format("(^ー+)|[^\\p{{IsHiragana}}\\p{{IsKatakana}}{0}]|・", "’"), string.Empty);
          // If nothing is left, the stored reading is kept and a change notification is still
          // raised.
          if (string.IsNullOrEmpty(value))
          {
            this.NotifyPropertyChanged(nameof (Reading));
            return;
          }
          string source = Utility.ToKatakana(value);
          // A ’ is removed at the start, or right after a vowel, small vowel, ー, ヰ, ヱ, ヲ or
          // another ’, and kept elsewhere. For example, "キ’タ" keeps it, "ア’" becomes "ア", and "’’"
          // becomes empty, because the check reads the unreplaced source.
          value = Regex.Replace(source, "’", (MatchEvaluator) (_match =>
          {
            if (_match.Index != 0 && !Regex.IsMatch(source[_match.Index - 1].ToString(), "[アイウエオァィゥェォヰヱヲー’]"))
              return _match.Value;
            return string.Empty;
          }));
        }
        // Null or empty input skips the cleaning and is stored as given.
        if (!(this.reading != value))
          return;
        this.reading = value;
        this.NotifyPropertyChanged(nameof (Reading));
      }
    }

    public int CategoryIndex
    {
      get
      {
        return this.categoryIndex;
      }
      set
      {
        if (this.categoryIndex == value)
          return;
        this.categoryIndex = value;
        this.NotifyPropertyChanged(nameof (CategoryIndex));
      }
    }

    public int AccentIndex
    {
      get
      {
        return this.accentIndex;
      }
      set
      {
        if (this.accentIndex == value)
          return;
        this.accentIndex = value;
        this.NotifyPropertyChanged(nameof (AccentIndex));
      }
    }

    public int MoraCount
    {
      get
      {
        return this.moraCount;
      }
      set
      {
        if (this.moraCount == value)
          return;
        this.moraCount = value;
        this.NotifyPropertyChanged(nameof (MoraCount));
      }
    }

    public bool Unaccented
    {
      get
      {
        return this.unaccented;
      }
      set
      {
        if (this.unaccented == value)
          return;
        this.unaccented = value;
        this.NotifyPropertyChanged(nameof (Unaccented));
      }
    }

    public int Priority
    {
      get
      {
        return this.priority;
      }
      set
      {
        if (this.priority == value)
          return;
        this.priority = value;
        this.NotifyPropertyChanged(nameof (Priority));
      }
    }

    public UserPhrase(string source = null)
    {
      if (string.IsNullOrWhiteSpace(source))
        return;
      // Either COST or PRIORITY may follow the category, and ORIGINAL must repeat the word exactly
      // via \k; with COST the priority group fails and priority stays 3.
      Match match = Regex.Match(source, "^(?<word>.+)\\s\\[(?<reading>.+)\\]\\s(?<category>.+),((COST=\"\\d+\")|(PRIORITY=\"(?<priority>\\d+)\")),ORIGINAL=\"\\k'word'\",READ=\".+\",ACCENT=\"(?<accentIndex>\\d+)\"");
      // An unparsable line leaves every field at its default.
      if (!match.Success)
        return;
      this.word = match.Groups["word"].Value;
      this.reading = match.Groups["reading"].Value;
      this.categoryIndex = UserPhrase.categoryValues_20160511版.IndexOf<string>(match.Groups["category"].Value);
      this.accentIndex = Convert.ToInt32(match.Groups["accentIndex"].Value);
      // ACCENT is one-based with 0 meaning unaccented: ACCENT="3" gives AccentIndex 2, while
      // ACCENT="0" sets Unaccented and leaves AccentIndex 0.
      if (this.accentIndex == 0)
        this.unaccented = true;
      else
        --this.accentIndex;
      if (!match.Groups["priority"].Success)
        return;
      this.priority = Convert.ToInt32(match.Groups["priority"].Value);
    }

    public override string ToString()
    {
      // Legacy fields in order are: word, category row, word again, reading without ’, reading,
      // accent/MoraCount, and "*". The accent is written as AccentIndex+1, or 0 when unaccented.
      return string.Format("{0},{1},{0},{5},{2},{3}/{4},*", this.Word, UserPhrase.categoryValues[this.CategoryIndex], this.Reading, this.Unaccented ? 0 : this.AccentIndex + 1, this.MoraCount, this.Reading.Replace("’", string.Empty));
    }

    public string ToString_20160511版()
    {
      // Inverse of the constructor: READ is the reading with every ’ removed, and ACCENT is
      // AccentIndex+1, or 0 when unaccented.
      return string.Format("{0} [{1}] {2},PRIORITY=\"{3}\",ORIGINAL=\"{0}\",READ=\"{4}\",ACCENT=\"{5}\"", this.Word, this.Reading, UserPhrase.categoryValues_20160511版[this.CategoryIndex], this.Priority, this.Reading.Replace("’", string.Empty), this.Unaccented ? 0 : this.AccentIndex + 1);
    }

    public string ToString_20160511版_試聴用()
    {
      // Same line as ToString_20160511版, except that PRIORITY is always 5 whatever Priority holds.
      return string.Format("{0} [{1}] {2},PRIORITY=\"{3}\",ORIGINAL=\"{0}\",READ=\"{4}\",ACCENT=\"{5}\"", this.Word, this.Reading, UserPhrase.categoryValues_20160511版[this.CategoryIndex], 5, this.Reading.Replace("’", string.Empty), this.Unaccented ? 0 : this.AccentIndex + 1);
    }

    public static string ConvertLineTo20160511版(string source)
    {
      // Returns null when the line does not match. The accent number is copied unchanged, since
      // both formats write AccentIndex+1. Priority is fixed at 3, and the mora count is dropped.
      Match match = Regex.Match(source, "^(?<word>.+),(?<category>.+),\\k'word',.+,(?<reading>.+),(?<accentIndex>\\d+)/(?<moraCount>\\d+)");
      if (!match.Success)
        return (string) null;
      int index = UserPhrase.categoryValues.IndexOf<string>(match.Groups["category"].Value);
      return string.Format("{0} [{1}] {2},PRIORITY=\"{3}\",ORIGINAL=\"{0}\",READ=\"{4}\",ACCENT=\"{5}\"", match.Groups["word"].Value, match.Groups["reading"].Value, UserPhrase.categoryValues_20160511版[index], 3, match.Groups["reading"].Value.Replace("’", string.Empty), match.Groups["accentIndex"].Value);
    }

    public static string ConvertLine20160511版To初期版(string source)
    {
      Match match = Regex.Match(source, "^(?<word>.+) \\[(?<reading>.+)\\] (?<category>.+),PRIORITY=\".+\",ORIGINAL=\"(?<original>.+)\",READ=\"(?<pureReading>.+)\",ACCENT=\"(?<accentIndex>\\d+)\"");
      if (!match.Success)
        return (string) null;
      int index = UserPhrase.categoryValues_20160511版.IndexOf<string>(match.Groups["category"].Value);
      // The current format carries no mora count, so it is recomputed from the ’-free READ value.
      int count = UserPhraseCircuit.CountMorasForReading(match.Groups["pureReading"].Value);
      // ORIGINAL fills the repeated-word field and READ the plain-reading field, matching the
      // order ToString uses.
      return string.Format("{0},{1},{2},{3},{4},{5}/{6},*", match.Groups["word"].Value, UserPhrase.categoryValues[index], match.Groups["original"].Value, match.Groups["pureReading"].Value, match.Groups["reading"].Value, match.Groups["accentIndex"].Value, count);
    }

    bool IEquatable<UserPhrase>.Equals(UserPhrase other)
    {
      // Only Word is compared, so entries for the same word with different readings or accents
      // count as equal.
      return this.Word == other.Word;
    }
  }
}
