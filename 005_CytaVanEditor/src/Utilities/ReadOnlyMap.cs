using System;
using System.Collections;
using System.Collections.Generic;

namespace CytaVan.Editor.Utilities
{
  /// <summary>
  /// キーと値の組の集合を格納・参照のみを可能にしたマップを提供します。
  /// </summary>
  /// <typeparam name="KeyType">キーの型。</typeparam>
  /// <typeparam name="ValueType">値の型。</typeparam>
  public abstract class ReadOnlyMapBase<KeyType, ValueType> : IEnumerable<KeyValuePair<KeyType, ValueType>>
  {
    /// <summary>
    /// 内部に Dictionary オブジェクトを持つプロパティです。
    /// </summary>
    protected Dictionary<KeyType, ValueType> Core { get; private set; }
    /// <summary>
    /// 直感的に操作できないように制限を課した汎用的な Map に対して処理を提供します。
    /// </summary>
    /// <param name="source">値・キーを持つコレクションで初期化できます。</param>
    protected ReadOnlyMapBase(IDictionary<KeyType, ValueType> source = null)
    {
      // The source is copied into a new Dictionary, so later changes to the source do not show up
      // here. Duplicate keys cannot occur, because the source is itself a dictionary.
      Core = source == null ?
        new Dictionary<KeyType, ValueType>() :
        new Dictionary<KeyType, ValueType>(source);
    }
    /// <summary>
    /// 集合の要素数を取得します。
    /// </summary>
    public int Count
    {
      get
      {
        return Core.Count;
      }
    }
    /// <summary>
    /// キーのコレクションを取得します。
    /// </summary>
    public IEnumerable<KeyType> Keys
    {
      get
      {
        return Core.Keys;
      }
    }
    /// <summary>
    /// 値のコレクションを取得します。
    /// </summary>
    public IEnumerable<ValueType> Values
    {
      get
      {
        return Core.Values;
      }
    }
    /// <summary>
    /// 指定したキーを持つ要素を取得・変更します。取得時、指定したキーが存在しなければ既定値を返します。
    /// 変更時、指定したキーが見つからないか、派生先クラスで設定が不可な場合は、何もしません。
    /// </summary>
    public virtual ValueType this[KeyType key]
    {
      get
      {
        // A missing key gives default(ValueType) rather than throwing, unlike a plain Dictionary
        // indexer.
        return GetValueOrDefault(key);
      }
      // This setter is deliberately empty, so assignments through the base or ReadOnlyMap type are
      // silently ignored.
      set
      {
        //このメソッドの対応は派生先クラスに委ねられます
      }
    }
    /// <summary>
    /// 指定したキーをこのマップが持っているか確認します。
    /// </summary>
    /// <param name="key">マップの中から探すキー。</param>
    /// <returns>キーが見つかった場合は true が返されます。そうでない場合は false。</returns>
    public bool ContainsKey(KeyType key)
    {
      return Core.ContainsKey(key);
    }
    /// <summary>
    /// 指定した値をこのマップが持っているか確認します。
    /// </summary>
    /// <param name="value">マップの中から探す値。</param>
    /// <returns>値が見つかった場合は true が返されます。そうでない場合は false。</returns>
    public bool ContainsValue(ValueType value)
    {
      return Core.ContainsValue(value);
    }
    /// <summary>
    /// 指定したキーに対応する値を取得します。キーが見つけられない場合は既定値を返します。
    /// 以下のパラメーターに対して値を指定しない場合の既定値は ValueType 型の default です。
    /// </summary>
    /// <param name="key">マップの中から探すキー。</param>
    /// <param name="defaultValue">キーが見つけられなかった場合に返される既定値。省略できます。</param>
    /// <returns>指定したキーの値か、見つけられなかった場合の既定値。</returns>
    public ValueType GetValueOrDefault(KeyType key, ValueType defaultValue = default(ValueType))
    {
      ValueType value;
      // TryGetValue does a single lookup and also avoids the KeyNotFoundException a direct index
      // would raise.
      return Core.TryGetValue(key, out value) ? value : defaultValue;
    }
    public IEnumerator<KeyValuePair<KeyType, ValueType>> GetEnumerator()
    {
      // The enumerator is the Dictionary's own, so adding to the map while enumerating throws an
      // InvalidOperationException.
      return Core.GetEnumerator();
    }
    /// <summary>
    /// 非ジェネリック列挙子を返します。
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
  /// <summary>
  /// このマップは読み取りのみが可能です。
  /// </summary>
  public class ReadOnlyMap<KeyType, ValueType> : ReadOnlyMapBase<KeyType, ValueType>
  {
    /// <summary>
    /// 内部に持つ Dictionary オブジェクトを初期化可能、読み取りのみが可能です。
    /// </summary>
    public ReadOnlyMap(IDictionary<KeyType, ValueType> source = null) : base(source)
    {
    }
  }
  /// <summary>
  /// Despite the name, Remove and Clear are also allowed, while assignment through the indexer is
  /// still ignored.
  /// </summary>
  public class ExpandOnlyMap<KeyType, ValueType> : ReadOnlyMapBase<KeyType, ValueType>
  {
    /// <summary>
    /// このマップは展開のみが可能です。
    /// </summary>
    public ExpandOnlyMap(IDictionary<KeyType, ValueType> source = null) : base(source)
    {
    }
    public void Add(KeyType key, ValueType value)
    {
      // Dictionary.Add throws ArgumentException if the key already exists; it never overwrites.
      Core.Add(key, value);
    }
    /// <summary>
    /// アイテムを全てクリア、これで取得されるプロパティの要素数は 0。
    /// </summary>
    public void Clear()
    {
      Core.Clear();
    }
    /// <summary>
    /// 指定したキーを値を検索し、見つかった場合に、それを削除します。
    /// </summary>
    /// <param name="key">削除する要素のキー。</param>
    /// <returns>削除に成功したら true が返されます。失敗した場合は false。</returns>
    public bool Remove(KeyType key)
    {
      return Core.Remove(key);
    }
  }
  /// <summary>
  /// Only existing keys can be changed; no key can be added or removed.
  /// </summary>
  public class UpdateOnlyMap<KeyType, ValueType> : ReadOnlyMapBase<KeyType, ValueType>
  {
    /// <summary>
    /// このマップは更新のみを可能とします。
    /// </summary>
    public UpdateOnlyMap(IDictionary<KeyType, ValueType> source = null) :base(source)
    {
    }
    /// <summary>
    /// キーを元に値を設定しますが、キーがまだ存在しない場合は内部アイテムは展開しません。
    /// </summary>
    public override ValueType this[KeyType key]
    {
      get
      {
        return base[key];
      }
      set
      {
        // An assignment to a key that does not exist is dropped silently instead of adding a new
        // entry.
        if (Core.ContainsKey(key))
        {
          Core[key] = value;
        }
      }
    }
  }
}
