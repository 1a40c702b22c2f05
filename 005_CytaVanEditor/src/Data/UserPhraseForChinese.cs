/*
 * Models one Chinese glossary entry as word, reading and priority, parsed from and written to a
 * line of the form word [reading] PRIORITY="n". Equality compares only Word, and the setters store
 * values as given, raising a notification only on a change.
 */
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Utilities;
using System;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.Data
{
  public sealed class UserPhraseForChinese : ModelBase, IEquatable<UserPhraseForChinese>
  {
    private string word;
    private string reading;
    private int priority = 3;

    public string Word
    {
      get
      {
        return this.word;
      }
      set
      {
        if (!(this.word != value))
          return;
        this.word = value;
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
        if (!(this.reading != value))
          return;
        this.reading = value;
        this.NotifyPropertyChanged(nameof (Reading));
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

    public UserPhraseForChinese(string source = null)
    {
      if (string.IsNullOrWhiteSpace(source))
        return;
      // Fields must be separated by single whitespace characters; a line that does not match
      // leaves Word and Reading null and Priority at 3.
      Match match = Regex.Match(source, "^(?<word>.+)\\s\\[(?<reading>.+)\\]\\sPRIORITY=\"(?<priority>\\d+)\"");
      if (!match.Success)
        return;
      this.word = match.Groups["word"].Value;
      this.reading = match.Groups["reading"].Value;
      this.priority = Convert.ToInt32(match.Groups["priority"].Value);
    }

    public override string ToString()
    {
      // Writes the same shape the constructor parses, so a line with non-empty Word and Reading
      // reads back to the same values.
      return string.Format("{0} [{1}] PRIORITY=\"{2}\"", this.Word, this.Reading, this.Priority);
    }

    bool IEquatable<UserPhraseForChinese>.Equals(UserPhraseForChinese other)
    {
      // Only Word counts, so the same word with another reading or priority compares equal.
      return this.Word == other.Word;
    }
  }
}
