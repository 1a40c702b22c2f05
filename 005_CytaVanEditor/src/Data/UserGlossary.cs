/*
 * Holds the user's Japanese glossary as an observable list of UserPhrase entries. The list is read
 * from path_20160511版 and written back there, plus two legacy-format copies. The static
 * constructor sets the encodings and, when path_20160511版 is missing, builds it by converting
 * path_20150727版 or else path_初期版. Load feeds the constructors, turning each line into a
 * UserPhrase and keeping the last entry per Word. Save rewrites the files and then rebuilds a temp
 * work file, exposed by Path, that holds the user's lines followed by any built-in KnownWords
 * entries the user has not redefined.
 */
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Utilities;
using CytaVan.Editor.MissionAssistant;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.Data
{
  public sealed class UserGlossary : ModelBase
  {
    /// <summary>
    /// The three files share one folder under LocalApplicationData named after the executing
    /// assembly. path_初期版 holds legacy lines in Shift-JIS, path_20150727版 holds the same lines in
    /// UTF-8, and path_20160511版 holds the current format in UTF-8.
    /// </summary>
    private static readonly string path_初期版 = string.Format("{0}\\CytaVan\\{1} (x64)\\TalkDictionary.dic", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Assembly.GetExecutingAssembly().GetName().Name);
    private static readonly string path_20150727版 = string.Format("{0}\\CytaVan\\{1} (x64)\\TalkDictionary2.dic", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Assembly.GetExecutingAssembly().GetName().Name);
    private static readonly string path_20160511版 = string.Format("{0}\\CytaVan\\{1} (x64)\\TalkDictionary3.dic", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Assembly.GetExecutingAssembly().GetName().Name);
    private ObservableCollection<UserPhrase> phrases;
    private static readonly string virtualPath = string.Empty;
    /// <summary>
    /// Work file handed out by Path; it sits under the temp folder, so it may vanish between runs
    /// and is recreated on demand.
    /// </summary>
    private static readonly string substitutePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CytaVan\\Work\\__TalkDictionary__.dic");
    private static readonly Encoding SJIS;
    private static readonly Encoding UTF8;

    public ObservableCollection<UserPhrase> Phrases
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

    /// <summary>
    /// Load and GenerateConvenientSubstitute read through this, while Save and the migration write
    /// path_20160511版 directly.
    /// </summary>
    private static string ActualPath
    {
      get
      {
        return UserGlossary.path_20160511版;
      }
    }

    public static string Path
    {
      get
      {
        // With virtualPath empty, the work file is generated only when missing, so after the first
        // call only Save changes it.
        if (string.IsNullOrEmpty(UserGlossary.virtualPath))
        {
          if (!System.IO.File.Exists(UserGlossary.substitutePath))
            UserGlossary.GenerateConvenientSubstitute(UserGlossary.substitutePath);
          return UserGlossary.substitutePath;
        }
        if (System.IO.File.Exists(UserGlossary.ActualPath) && !System.IO.File.Exists(UserGlossary.virtualPath))
          UserGlossary.GenerateConvenientSubstitute(UserGlossary.virtualPath);
        return UserGlossary.virtualPath;
      }
    }

    public UserGlossary()
    {
      // A missing or unreadable file gives an empty list, since Load logs and returns nothing.
      this.Phrases = new ObservableCollection<UserPhrase>(UserGlossary.Load());
    }

    public UserGlossary(IEnumerable<string> source)
    {
      // Given strings are parsed as current-format lines and placed ahead of the saved entries
      // before Distinct runs, so among phrases Distinct treats as equal the one from source is
      // kept.
      if (source.IsNullOrEmpty<string>())
      {
        this.Phrases = new ObservableCollection<UserPhrase>(UserGlossary.Load());
      }
      else
      {
        List<UserPhrase> userPhraseList = new List<UserPhrase>(source.Select(item => new UserPhrase(item)));
        userPhraseList.AddRange(UserGlossary.Load());
        this.Phrases = new ObservableCollection<UserPhrase>(userPhraseList.Distinct<UserPhrase>());
      }
    }

    /// <summary>
    /// The encodings must be assigned before the migration, which reads and writes with them; the
    /// migration therefore runs once per process, when the type is first touched.
    /// </summary>
    static UserGlossary()
    {
      UserGlossary.SJIS = Encoding.GetEncoding("shift-jis");
      UserGlossary.UTF8 = ObjectHolder.UTF8WithoutBOM;
      UserGlossary.旧ファイルから新ファイル作成();
    }

    public override string ToString()
    {
      return string.Join(Environment.NewLine, this.Phrases.Select(item => item.ToString()));
    }

    public void Save()
    {
      try
      {
        // The current format is written first and outside the inner try, so a failure here skips
        // the legacy copies and the work file and is only logged.
        using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(UserGlossary.path_20160511版, FileMode.Create, FileAccess.Write, FileShare.Read), UserGlossary.UTF8))
          this.Phrases.Select(item => item.ToString_20160511版()).ForEach(item => streamWriter.WriteLine(item));
        // Legacy copies get the ToString line; a failure here is logged on its own and does not
        // stop the work file from being rebuilt below.
        try
        {
          using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(UserGlossary.path_20150727版, FileMode.Create, FileAccess.Write, FileShare.Read), UserGlossary.UTF8))
            this.Phrases.Select(item => item.ToString()).ForEach(item => streamWriter.WriteLine(item));
          using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(UserGlossary.path_初期版, FileMode.Create, FileAccess.Write, FileShare.Read), UserGlossary.SJIS))
            this.Phrases.Select(item => item.ToString()).ForEach(item => streamWriter.WriteLine(item));
        }
        catch (Exception ex)
        {
          Logger.WriteErrorLog(ex, "旧ユーザ辞書書き込み時のエラー");
        }
        // Rebuild the work file so Path reflects what was just saved.
        if (!string.IsNullOrEmpty(UserGlossary.virtualPath))
          UserGlossary.GenerateConvenientSubstitute(UserGlossary.virtualPath);
        else
          UserGlossary.GenerateConvenientSubstitute(UserGlossary.substitutePath);
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
      }
    }

    private static IEnumerable<UserPhrase> Load()
    {
      try
      {
        if (System.IO.File.Exists(UserGlossary.ActualPath))
        {
          Logger.WriteLog(System.Diagnostics.TraceEventType.Information, "ユーザ辞書読み込み");
          using (StreamReader streamReader = new StreamReader(System.IO.File.Open(UserGlossary.ActualPath, FileMode.Open, FileAccess.Read, FileShare.Read), UserGlossary.UTF8))
            return streamReader.ReadLines().Select(item => new UserPhrase(item)).GroupBy(item => item.Word).Select(item => item.Last()).ToArray();
        }
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
      }
      return Enumerable.Empty<UserPhrase>();
    }

    private static void 旧ファイルから新ファイル作成()
    {
      try
      {
        // Runs only while the current file is absent, preferring path_20150727版 over path_初期版;
        // each line is converted by UserPhrase.ConvertLineTo20160511版.
        if (!System.IO.File.Exists(UserGlossary.path_20160511版))
        {
          if (System.IO.File.Exists(UserGlossary.path_20150727版))
          {
            using (StreamReader streamReader = new StreamReader(System.IO.File.Open(UserGlossary.path_20150727版, FileMode.Open, FileAccess.Read, FileShare.Read), UserGlossary.UTF8))
            {
              using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(UserGlossary.path_20160511版, FileMode.Create, FileAccess.Write, FileShare.Read), UserGlossary.UTF8))
                streamWriter.WriteLines(streamReader.ReadLines().Select(line => UserPhrase.ConvertLineTo20160511版(line)));
            }
          }
          else if (System.IO.File.Exists(UserGlossary.path_初期版))
          {
            using (StreamReader streamReader = new StreamReader(System.IO.File.Open(UserGlossary.path_初期版, FileMode.Open, FileAccess.Read, FileShare.Read), UserGlossary.SJIS))
            {
              using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(UserGlossary.path_20160511版, FileMode.Create, FileAccess.Write, FileShare.Read), UserGlossary.UTF8))
                streamWriter.WriteLines(streamReader.ReadLines().Select(line => UserPhrase.ConvertLineTo20160511版(line)));
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
      }
    }

    private static void GenerateConvenientSubstitute(string outputPath)
    {
      try
      {
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outputPath));
        // No encoding is given, so StreamWriter writes UTF-8 without a byte-order mark.
        using (StreamWriter streamWriter = new StreamWriter(System.IO.File.Open(outputPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
        {
          FileInfo fileInfo = new FileInfo(UserGlossary.ActualPath);
          // A missing or empty user file leaves the work file as the built-in KnownWords text
          // alone.
          if (fileInfo.Exists && fileInfo.Length > 0L)
          {
            using (StreamReader streamReader = new StreamReader(System.IO.File.Open(UserGlossary.ActualPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
              // KnownWords is split into lines with blanks dropped, so entries can be removed one
              // by one as the user overrides them.
              List<string> list = new List<string>(CytaVan.Editor.Properties.Resources.KnownWords.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
              while (!streamReader.EndOfStream)
              {
                try
                {
                  string str = streamReader.ReadLine();
                  // Only lines with a word followed by a bracketed part are copied; any other line
                  // is skipped silently.
                  Match match1 = str.Match("^(?<word>.+)\\s*\\[.+\\]");
                  if (match1.Success)
                  {
                    // The built-in entry with the same word is removed so the user's line takes
                    // its place. If two built-in entries share that word, SingleOrDefault throws,
                    // and the catch skips this user line without writing it.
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
              // Built-in entries the user did not override follow all user lines.
              list.ForEach(item => streamWriter.WriteLine(item));
            }
          }
          else if (!string.IsNullOrEmpty(CytaVan.Editor.Properties.Resources.KnownWords))
            streamWriter.Write(CytaVan.Editor.Properties.Resources.KnownWords);
        }
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
        // If building fails, fall back to a plain copy of the user file, ignoring any error from
        // the copy too.
        try
        {
          System.IO.File.Copy(UserGlossary.ActualPath, outputPath, true);
        }
        catch
        {
        }
      }
    }
  }
}
