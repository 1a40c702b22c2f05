/*
 * Parses a Shift-JIS settings text of bracketed group headers and name=value entries into a tree
 * of groups and data items, and writes that tree back out. Load reads a file and hands its text to
 * Parse. Parse first replaces #import lines with the named files' text and strips ; comments, then
 * matches each header with its body, and AnalyzeData splits each body into data items. Dotted
 * header names set the nesting depth, tracked by a stack of open groups. CreateFile writes the
 * tree through the recursive ToFlatString, which uses each element's RecordingExpression.
 * TimelyDelta turns the time elapsed between Update calls into a value clamped to a range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.Utilities
{
  /// <summary>
  /// 簡易設定項目のリストで使用するための目印になる型です。
  /// </summary>
  public interface ISimpleSettingElement
  {
    /// <summary>
    /// 名前を取得します。
    /// </summary>
    string Name { get; }
    /// <summary>
    /// 値を文字列として取得します。
    /// </summary>
    string Value { get; }
    /// <summary>
    /// ファイルに記録するための文字列を取得します。
    /// </summary>
    string RecordingExpression { get; }
  }
  /// <summary>
  /// Shift-JIS で保存された簡易設定ファイルのデータ項目 (名前=値) を表現します。
  /// </summary>
  [DebuggerDisplay("{Name}={Value}")]
  public class SimpleSettingData : ISimpleSettingElement
  {
    /// <summary>
    /// キーを取得します。
    /// </summary>
    public string Name { get; private set; }
    /// <summary>
    /// 値を取得・設定します。
    /// </summary>
    public string Value { get; set; }
    /// <summary>
    /// ファイルに記録するための文字列を取得します。
    /// </summary>
    public string RecordingExpression
    {
      get { return $"{Name}{SimpleSetting.ApplyerOperator}{Value}"; }
    }
    /// <summary>
    /// 簡易設定のデータ項目の新規インスタンスを初期化します。シンプル設定クラスのみが生成可能にする
    /// ため、internal を付けています。
    /// </summary>
    /// <param name="name">名前。</param>
    /// <param name="value">値。</param>
    internal SimpleSettingData(string name, string value)
    {
      Name = name;
      Value = value;
    }
  }
  /// <summary>
  /// シンプルな設定項目のクラスです。
  /// </summary>
  public sealed class SimpleSetting : ISimpleSettingElement, IEnumerable<ISimpleSettingElement>
  {
    /// <summary>
    /// コメント記号。
    /// </summary>
    public const string CommentSign = ";";
    /// <summary>
    /// ディレクティブ記号。
    /// </summary>
    public const string DirectiveSign = "#";
    /// <summary>
    /// 設定内容のグループ開始角記号。
    /// </summary>
    public const string GroupHeadBracket = "[";
    /// <summary>
    /// 設定内容のグループ終了角記号。
    /// </summary>
    public const string GroupFootBracket = "]";
    /// <summary>
    /// 階層ごとに設定する区切り記号。
    /// </summary>
    public const string GenerationSeparator = ".";
    /// <summary>
    /// 代入記号。
    /// </summary>
    public const string ApplyerOperator = "=";
    /// <summary>
    /// The enclosing group, set by AddGroup and cleared by Remove; RecordingExpression walks these
    /// links to build the separator prefix.
    /// </summary>
    private SimpleSetting parent;
    /// <summary>
    /// Groups and data items in insertion order; lookups, enumeration and output all walk this
    /// list.
    /// </summary>
    private List<ISimpleSettingElement> children = new List<ISimpleSettingElement>();

    /// <summary>
    /// インスタンスの名前。
    /// </summary>
    public string Name { get; private set; }
    /// <summary>
    /// インスタンスの値。グループでは常に空文字列。
    /// </summary>
    public string Value { get { return string.Empty; } }
    /// <summary>
    /// インスタンスの記録用の文字列。
    /// </summary>
    public string RecordingExpression
    {
      get
      {
        StringBuilder builder = new StringBuilder();
        // Appends one separator for each ancestor link walked up to the top.
        for (SimpleSetting item = parent; item != null; item = item.parent)
        {
          builder.Append(GenerationSeparator);
        }
        // This removes one separator. For a root-level child (one parent) the prefix is then
        // empty; for a grandchild it is ".". A group without a parent has no prefix.
        if (builder.Length > 0)
          builder.Length--;
        return $"{GroupHeadBracket}{builder}{Name}{GroupFootBracket}";
      }
    }
    /// <summary>
    /// グループ項目に何も存在しない場合は、Falseが返されます。
    /// </summary>
    public bool IsValid
    {
      get
      {
        return children.Any();
      }
    }

    public string this[int index]
    {
      get
      {
        // Indexes at or past Count yield an empty string; a group child also yields an empty
        // string, since its Value is always empty.
        if (index >= children.Count)
          return string.Empty;
        else
          return children[index].Value;
      }
    }

    public string this[string name]
    {
      get
      {
        // The first child whose name matches exactly, case-sensitively, wins, so later duplicates
        // are hidden; a missing name gives an empty string.
        ISimpleSettingElement hit = children.FirstOrDefault(item => item.Name == name);
        return hit == null ? string.Empty : hit.Value;
      }
    }

    /// <summary>
    /// 簡易設定のグループの新しいインスタンスを初期化します。
    /// </summary>
    public SimpleSetting(string name)
    {
      if (string.IsNullOrWhiteSpace(name))
      {
        // The exception message is just the text "name" produced by nameof.
        throw new ArgumentException(nameof(name));
      }
      Name = name;
    }

    private SimpleSetting(string name, string data) : this(name)
    {
      // A parsed group gets its data items from its body text here.
      AnalyzeData(data);
    }

    /// <summary>
    /// 指定された設定を解析し、そのデータ構造を取得します。
    /// </summary>
    /// <param name="freeName">グループの名前。</param>
    /// <param name="source">内容。</param>
    /// <returns>取得した簡易設定項目のグループ。</returns>
    public static SimpleSetting Parse(string freeName, string source)
    {
      try
      {
        // Imports are expanded before headers are matched, so imported text takes part in the same
        // header scan.
        source = AdjustDataSource(source);
        SimpleSetting root = new SimpleSetting(string.IsNullOrEmpty(freeName) ? "root" : freeName);
        List<SimpleSetting> settingList = new List<SimpleSetting>();

        // A stack of open groups by depth with the root at index 0, so a header with n dotted
        // parts attaches to the group at index n-1.
        settingList.Add(root);

        // The header name runs lazily to the first "]", and the body runs lazily to the next "["
        // or the end of input; Singleline lets bodies span lines. Text before the first header
        // matches nothing, so the root gets no data items.
        string groupPattern = $@"{Regex.Escape(GroupHeadBracket)}(?<name>.+?){Regex.Escape(GroupFootBracket)}\s*(?<data>.*?)((?={Regex.Escape(GroupHeadBracket)})|$)";
        foreach (Match groupMatch in Regex.Matches(source, groupPattern, RegexOptions.Singleline))
        {
          string[] names = groupMatch.Groups["name"].Value.Split(new string[] { GenerationSeparator }, StringSplitOptions.None);
          // A header more than one level deeper than the open groups is dropped with its body:
          // with only the root open (count 1), "[a.b]" has two parts and is skipped.
          if (names.Length > settingList.Count)
            continue;

          // Pops the stack so its top becomes the new group's parent. Example: with root, a and b
          // open (count 3), "[c]" has one part, so two entries go and c is added under root.
          if (names.Length < settingList.Count)
          {
            int count = settingList.Count - names.Length;
            settingList.RemoveRange(settingList.Count - count, count);
          }

          // Only the last dotted part names the group; the earlier parts are not compared with the
          // open groups' names.
          SimpleSetting group = new SimpleSetting(names[names.Length - 1], groupMatch.Groups["data"].Value);
          settingList[settingList.Count - 1].Add(group);
          // Pushed so that a following header one level deeper nests under it.
          settingList.Add(group);
        }

        return root;
      }
      catch (Exception exception)
      {
        // Any failure, including a failed import, is logged and yields null, so callers must check
        // the result.
        Logger.WriteErrorLog(exception);
        return null;
      }
    }

    /// <summary>
    /// 設定を解析し、そのデータ構造を取得します。
    /// </summary>
    /// <param name="sourcePath">パス。</param>
    /// <returns>取得した簡易設定項目のグループ。</returns>
    public static SimpleSetting Load(string sourcePath)
    {
      try
      {
        if (!Path.IsPathRooted(sourcePath))
        {
          // A relative path is resolved against the current working directory.
          sourcePath = Path.GetFullPath(sourcePath);
        }
        using (StreamReader reader = new StreamReader(File.Open(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.GetEncoding("shift-jis")))
        {
          // The full path becomes the root group's Name.
          return Parse(sourcePath, reader.ReadToEnd());
        }
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex);
        return null;
      }
    }
    /// <summary>
    /// ファイルを作成します。
    /// </summary>
    public void CreateFile(string outputPath)
    {
      // With no children nothing is written and an existing file is left as it is; otherwise
      // FileMode.Create creates or truncates the file.
      if (0 < children.Count)
      {
        using (StreamWriter writer = new StreamWriter(File.Open(outputPath, FileMode.Create, FileAccess.Write, FileShare.Read), Encoding.GetEncoding("shift-jis")))
        {
          // The whole tree, including this group's own header, is written. This is a root, so its
          // RecordingExpression has no separator prefix.
          writer.WriteLine(ToFlatString(this));
        }
      }
    }
    /// <summary>
    /// 名前がファイルパスの場合に、そのファイルの存在を確認します。
    /// </summary>
    public void UpdateFile()
    {
      if (Path.IsPathRooted(Name) && File.Exists(Name))
      {
      }
    }

    /// <summary>
    /// そのグループの簡易設定項目オブジェクトを追加します。
    /// </summary>
    public void Add(ISimpleSettingElement element)
    {
      Add(element, false);
    }
    /// <summary>
    /// そのグループの簡易設定項目オブジェクトを追加します。
    /// </summary>
    public void Add(ISimpleSettingElement element, bool ignoreRoot)
    {
      if (element is SimpleSetting)
      {
        AddGroup((SimpleSetting)element, ignoreRoot);
      }
      else
      {
        AddData((element as SimpleSettingData));
      }
    }
    /// <summary>
    /// そのグループの簡易設定項目グループオブジェクトを追加します。
    /// </summary>
    /// <param name="group">追加したい簡易設定項目グループ。</param>
    /// <param name="ignoreRoot">グループのRootを無視して取り出す。</param>
    public void AddGroup(SimpleSetting group, bool ignoreRoot)
    {
      if (ignoreRoot)
      {
        // The group's own children are added here instead of the group, and they also stay in its
        // list; any child group gets this instance as its parent.
        foreach (ISimpleSettingElement item in group)
        {
          children.Add(item);
          if (item is SimpleSetting) (item as SimpleSetting).parent = this;
        }
      }
      else
      {
        children.Add(group);
        group.parent = this;
      }
    }
    /// <summary>
    /// そのグループの簡易設定項目データオブジェクトを追加します。
    /// </summary>
    /// <param name="data">追加したい簡易設定項目のデータ。</param>
    public void AddData(SimpleSettingData data)
    {
      children.Add(data);
    }
    /// <summary>
    /// そのグループの簡易設定項目オブジェクトを削除します。
    /// </summary>
    public void Remove(ISimpleSettingElement element)
    {
      children.Remove(element);
      // The parent link is cleared so a detached group's RecordingExpression loses its prefix.
      if (element is SimpleSetting)
        (element as SimpleSetting).parent = null;
    }
    /// <summary>
    /// 現在のインスタンスは空になります。
    /// </summary>
    public void Clear()
    {
      children.Clear();
    }

    private static string AdjustDataSource(string source)
    {
      // Multiline anchors $ at each line end. An import line takes its path with optional quotes,
      // and a ";" anywhere on a line, even inside a value, starts a comment running to the line
      // end.
      string pattern =
        $@"({Regex.Escape(DirectiveSign)}import ['""]?(?<path>.+?)['""]?\r?$)|(?<comment>{Regex.Escape(CommentSign)}.+$)";
      return Regex.Replace(source, pattern, HandleReplacing, RegexOptions.Multiline);
    }
    private static string HandleReplacing(Match match)
    {
      try
      {
        if (!match.Groups["comment"].Success)
        {
          // The trimmed path is opened relative to the working directory. The file's whole text,
          // plus a blank line, replaces the directive, and Regex.Replace does not rescan the
          // inserted text.
          using (StreamReader reader = new StreamReader(File.Open(match.Groups["path"].Value.Trim(), FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.GetEncoding("shift-jis")))
          {
            return $"{reader.ReadToEnd()}\r\n\r\n";
          }
        }
        else
          return string.Empty;
      }
      catch (Exception ex)
      {
        // Wrapping the failure lets Parse's catch log it and return null.
        throw new Exception("", ex);
      }
    }
    private void AnalyzeData(string data)
    {
      // Names are word characters, and a value ends at the next "word =" or at the end of the
      // body. For example "a=1 b = 2" gives a as "1" and b as "2" after trimming.
      string pattern =
        $@"(?<name>\w+?)\s*{Regex.Escape(ApplyerOperator)}\s*(?<value>.*?)((?=\w+?\s*{Regex.Escape(ApplyerOperator)})|$)";
      Regex.Matches(data, pattern, RegexOptions.Singleline).Cast<Match>()
        .ForEach(match => children.Add(
          new SimpleSettingData(match.Groups["name"].Value, match.Groups["value"].Value.Trim())));
    }
    private string ToFlatString(ISimpleSettingElement element)
    {
      string result = string.Empty;
      // A group emits its header and then recurses into its children in order, while a data item
      // emits one line; every entry is followed by a blank line.
      if (element is SimpleSetting)
      {
        SimpleSetting parent = (element as SimpleSetting);
        StringBuilder builder = new StringBuilder($"{parent.RecordingExpression}\r\n\r\n");
        foreach (ISimpleSettingElement item in parent.children)
        {
          builder.Append(ToFlatString(item));
        }
        result = builder.ToString();
      }
      else
      {
        result = $"{element.RecordingExpression}\r\n\r\n";
      }
      return result;
    }
    /// <summary>
    /// foreach文で使用する列挙子です。
    /// </summary>
    IEnumerator<ISimpleSettingElement> IEnumerable<ISimpleSettingElement>.GetEnumerator()
    {
      // Enumerates only direct children, not descendants.
      return children.GetEnumerator();
    }
    /// <summary>
    /// foreach文で使用する列挙子です。
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return ((IEnumerable<ISimpleSettingElement>)this).GetEnumerator();
    }
  }
  /// <summary>
  /// 時間によって値の更新・取得が可能です。内部処理のデフォルトは最小値から最大値になります。逆の場合は設定によって実現します。
  /// </summary>
  public sealed class TimelyDelta
  {
    private double lowerLimit;
    private double upperLimit = 1.0;
    /// <summary>
    /// Starts at zero, so the first Update measures the time since midnight.
    /// </summary>
    private TimeSpan previousLapTime;
    private double intervalFactor = 0.1;
    /// <summary>
    /// 最小値を取得・設定します。このプロパティは最大値の値を超えることはありません。
    /// </summary>
    public double LowerLimit
    {
      get
      {
        return lowerLimit;
      }
      set
      {
        // Setting it above UpperLimit clamps it to UpperLimit, so to move the range from 0..1 to
        // 5..10, set UpperLimit first.
        lowerLimit = value < upperLimit ? value : upperLimit;
      }
    }
    /// <summary>
    /// 最大値を取得・設定します。このプロパティは最小値の値を下回ることはありません。
    /// </summary>
    public double UpperLimit
    {
      get
      {
        return upperLimit;
      }
      set
      {
        upperLimit = value > lowerLimit ? value : lowerLimit;
      }
    }
    /// <summary>
    /// インターバル時間を取得・設定します。このプロパティはゼロの値を取ることはありません。
    /// 取得・設定で指定する値は秒数の値です。
    /// </summary>
    public double IntervalFactor
    {
      get
      {
        return intervalFactor;
      }
      set
      {
        // Only exactly zero is replaced by 0.1; negative values are kept.
        intervalFactor = value != 0d ? value : 0.1;
      }
    }
    /// <summary>
    /// 現在の値を取得します。範囲を超えることはありません。
    /// </summary>
    public double Value
    {
      get; private set;
    }
    /// <summary>
    /// 値を更新してから取得します。範囲を超えることはありません。
    /// </summary>
    public double NextValue
    {
      get
      {
        Update();
        return Value;
      }
    }
    /// <summary>
    /// 値を取得する時に丸め込みから厳密な値を得るようにします。
    /// </summary>
    public bool NoRounding { get; set; } = false;
    /// <summary>
    /// 値の増減を逆転させます。
    /// </summary>
    public bool Inversely { get; set; } = false;

    /// <summary>
    /// 前回の更新からの経過時間を元に値を更新します。NextValue の取得時には自動で呼び出されます。
    /// </summary>
    public void Update()
    {
      TimeSpan currentLapTime = DateTime.Now.TimeOfDay;
      // Example: 0.25 s elapsed with an interval of 0.1 gives 2.5, which Math.Round rounds to even
      // as 2 and the default limits clamp to 1. When Inversely is set, 0.1 / 0.25 = 0.4, which
      // rounds to 0.
      double factor = Inversely ? IntervalFactor / (currentLapTime - previousLapTime).TotalSeconds : (currentLapTime - previousLapTime).TotalSeconds / IntervalFactor;
      Value = Math.Min(UpperLimit, Math.Max(LowerLimit, NoRounding ? factor : Math.Round(factor)));
      // Stored after the value is computed, so each call measures from the previous call.
      previousLapTime = currentLapTime;
    }
  }
}
