/*
 * Holds the user's Chinese glossary as an observable list of UserPhraseForChinese entries, kept in
 * one UTF-8 file, path_20161013版, under LocalApplicationData. Load feeds the constructors by
 * parsing each line of that file. Save writes the list back and then regenerates a temp work file,
 * exposed by Path, holding the user's lines followed by built-in KnownWords_ZH_CN entries the user
 * has not redefined. There is no legacy migration or extra copy, Load keeps every line including
 * duplicates, and errors are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using CytaVan.Editor.Utilities;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.Data
{
  public sealed class UserGlossaryForChinese : ModelBase
  {
    private static readonly string path_20161013版 = string.Format("{0}\\CytaVan\\{1} (x64)\\TalkDictionary_ZH-CN.dic", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Assembly.GetExecutingAssembly().GetName().Name);
    private ObservableCollection<UserPhraseForChinese> phrases;
    private static readonly string virtualPath = string.Empty;
    /// <summary>
    /// Work file returned by Path; being under the temp folder it may disappear, so Path recreates
    /// it when missing.
    /// </summary>
    private static readonly string substitutePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CytaVan\\Work\\__TalkDictionary_ZH-CN__.dic");
    private static readonly Encoding UTF8 = CytaVan.Editor.MissionAssistant.ObjectHolder.UTF8WithoutBOM;

    public ObservableCollection<UserPhraseForChinese> Phrases
    {
      get
      {
        return this.phrases;
      }
      set
      {
        if (this.phrases == value)
          return;
        this.phrases = value;
        this.NotifyPropertyChanged(nameof (Phrases));
      }
    }

    private static string ActualPath
    {
      get
      {
        return UserGlossaryForChinese.path_20161013版;
      }
    }

    public static string Path
    {
      get
      {
        // With virtualPath empty, the work file is generated only if missing; after that only Save
        // rebuilds it.
        if (string.IsNullOrEmpty(UserGlossaryForChinese.virtualPath))
        {
          if (!System.IO.File.Exists(UserGlossaryForChinese.substitutePath))
            UserGlossaryForChinese.GenerateConvenientSubstitute(UserGlossaryForChinese.substitutePath);
          return UserGlossaryForChinese.substitutePath;
        }
        if (System.IO.File.Exists(UserGlossaryForChinese.ActualPath) && !System.IO.File.Exists(UserGlossaryForChinese.virtualPath))
          UserGlossaryForChinese.GenerateConvenientSubstitute(UserGlossaryForChinese.virtualPath);
        return UserGlossaryForChinese.virtualPath;
      }
    }

    public UserGlossaryForChinese()
    {
      this.Phrases = new ObservableCollection<UserPhraseForChinese>(UserGlossaryForChinese.Load());
    }

    public UserGlossaryForChinese(IEnumerable<string> source)
    {
      // Given lines are parsed and placed before the saved entries ahead of Distinct, so among
      // phrases Distinct treats as equal the one from source is kept.
      if (source.IsNullOrEmpty<string>())
      {
        this.Phrases = new ObservableCollection<UserPhraseForChinese>(UserGlossaryForChinese.Load());
      }
      else
      {
        List<UserPhraseForChinese> phraseForChineseList = new List<UserPhraseForChinese>(source.Select(item => new UserPhraseForChinese(item)));
        phraseForChineseList.AddRange(UserGlossaryForChinese.Load());
        this.Phrases = new ObservableCollection<UserPhraseForChinese>(phraseForChineseList.Distinct<UserPhraseForChinese>());
      }
    }

    public override string ToString()
    {
      return string.Join(Environment.NewLine, this.Phrases.Select(item => item.ToString()));
    }

    public void Save()
    {
      try
      {
        // FileMode.Create truncates the file; a failure here is logged and also skips the
        // work-file rebuild below.
        using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(UserGlossaryForChinese.path_20161013版, FileMode.Create, FileAccess.Write, FileShare.Read), UserGlossaryForChinese.UTF8))
          this.Phrases.Select(item => item.ToString()).ForEach(item => streamWriter.WriteLine(item));
        // Rebuilds the work file so Path shows the list just saved.
        if (!string.IsNullOrEmpty(UserGlossaryForChinese.virtualPath))
          UserGlossaryForChinese.GenerateConvenientSubstitute(UserGlossaryForChinese.virtualPath);
        else
          UserGlossaryForChinese.GenerateConvenientSubstitute(UserGlossaryForChinese.substitutePath);
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
      }
    }

    private static IEnumerable<UserPhraseForChinese> Load()
    {
      try
      {
        if (System.IO.File.Exists(UserGlossaryForChinese.ActualPath))
        {
          Logger.WriteLog(System.Diagnostics.TraceEventType.Information, "ユーザ辞書（中国語）読み込み");
          using (StreamReader streamReader = new StreamReader(System.IO.File.Open(UserGlossaryForChinese.ActualPath, FileMode.Open, FileAccess.Read, FileShare.Read), UserGlossaryForChinese.UTF8))
            return streamReader.ReadLines().Select(item => new UserPhraseForChinese(item)).ToArray();
        }
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
      }
      // A missing or unreadable file yields an empty sequence, so the constructors still get a
      // list.
      return Enumerable.Empty<UserPhraseForChinese>();
    }

    private static void GenerateConvenientSubstitute(string outputPath)
    {
      try
      {
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outputPath));
        // No encoding is given, so StreamWriter writes UTF-8 without a byte-order mark.
        using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(outputPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
        {
          FileInfo fileInfo = new FileInfo(UserGlossaryForChinese.ActualPath);
          // A missing or empty user file leaves the work file as the built-in text alone.
          if (fileInfo.Exists && fileInfo.Length > 0L)
          {
            using (StreamReader streamReader = new StreamReader(System.IO.File.Open(UserGlossaryForChinese.ActualPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
              // Built-in entries are split per line with blanks dropped, so overridden ones can be
              // removed individually.
              List<string> list = new List<string>(CytaVan.Editor.Properties.Resources.KnownWords_ZH_CN.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
              while (!streamReader.EndOfStream)
              {
                try
                {
                  string str = streamReader.ReadLine();
                  // Only lines with a word followed by a bracketed part are kept; the saved word
                  // [reading] PRIORITY form fits this.
                  Match match1 = str.Match("^(?<word>.+)\\s*\\[.+\\]");
                  if (match1.Success)
                  {
                    // The built-in entry with the same word is dropped so the user's line replaces
                    // it. If several built-in entries share that word, SingleOrDefault throws and
                    // the catch skips this user line.
                    string word = list.SingleOrDefault(item => item.Match("^(?<word>.+)\\s*\\[.+\\]").Groups["word"].Value == match1.Groups["word"].Value);
                    if (word != null)
                      list.Remove(word);
                    streamWriter.WriteLine(str);
                  }
                }
                catch
                {
                }
              }
              // Remaining built-in entries go after every user line.
              list.ForEach(item => streamWriter.WriteLine(item));
            }
          }
          else if (!string.IsNullOrEmpty(CytaVan.Editor.Properties.Resources.KnownWords_ZH_CN))
            streamWriter.Write(CytaVan.Editor.Properties.Resources.KnownWords_ZH_CN);
        }
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
        // Fallback when building fails: copy the user file as is, ignoring a failure of the copy.
        try
        {
          System.IO.File.Copy(UserGlossaryForChinese.ActualPath, outputPath, true);
        }
        catch
        {
        }
      }
    }
  }
}
