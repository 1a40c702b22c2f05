using System;
using System.Collections.Generic;

namespace CytaVan.Talk.Primitives.TSTalker2Assistance
{
    /// <summary>
    /// TaggedTextへ対して渡された操作命令の種別を表す列挙体です。
    /// </summary>
    public enum TaggedTextOperation
    {
        /// <summary>
        /// 何も操作を実行していないことを表します。
        /// </summary>
        None = 0,
        /// <summary>
        /// Inputを解析して言語情報を取得します。
        /// </summary>
        AnalyzeData = 1,
        /// <summary>
        /// アクセント変更状態を初期状態に戻します。
        /// </summary>
        Reset = 2,
        /// <summary>
        /// 言語情報を変更します。
        /// </summary>
        ChangeAccent = 3,
        /// <summary>
        /// 指定した単語を2つに分割します。
        /// </summary>
        DividePhrase = 4,
        /// <summary>
        /// 指定した2つの単語を結合します。
        /// </summary>
        CombinePhrase = 5,
        /// <summary>
        /// アクセント文字列を出力します。
        /// </summary>
        ExportAccentStates = 6,
        /// <summary>
        /// アクセント文字列を取り込みます。
        /// </summary>
        ImportAccentStates = 7,
        /// <summary>
        ///  言語解析用の入力（入力キャレットがない）を生成します。
        /// </summary>
        GenerateInputText = 8,
        /// <summary>
        /// 編集状態を初期化します。
        /// </summary>
        ClearEditedStates = 9,
        /// <summary>
        /// イベントを通知します。
        /// </summary>
        NotifyEvent = 10,
    }
    /// <summary>
    /// TaggedTextのイベントの種別を表す列挙体です。
    /// </summary>
    public enum TaggedTextEventType
    {
        /// <summary>
        /// 言語解析の前段階であることを意味します。
        /// </summary>
        Preliminary = 0,
        /// <summary>
        /// 編集状態が変わったことを意味します。
        /// </summary>
        StateChanged = 1,
        /// <summary>
        /// 特定の関数を呼び出すことを要求することを意味します。
        /// </summary>
        FunctionCall = 2,
    }
    /// <summary>
    /// タグ付きテキストでの作業に失敗したことを表します。
    /// </summary>
    public class TaggedTextException : Exception
    {
        /// <summary>
        /// 失敗した操作の種別
        /// </summary>
        public TaggedTextOperation Operation { get; private set; }
        /// <summary>
        /// <see cref="TaggedTextException"/>の新しいインスタンスを生成します。
        /// </summary>
        /// <param name="operation">失敗した操作の種別</param>
        public TaggedTextException(TaggedTextOperation operation)
        {
            Operation = operation;
        }
        /// <summary>
        /// <see cref="TaggedTextException"/>の新しいインスタンスを生成します。
        /// </summary>
        /// <param name="operation">失敗した操作の種別</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">内部例外</param>
        public TaggedTextException(TaggedTextOperation operation, string message, Exception innerException) : base(message, innerException)
        {
            Operation = operation;
        }
    }
    /// <summary>
    /// 関数呼び出しのイベントのデータを表します。
    /// </summary>
    public class FunctionCallEventArgs : TaggedTextEventArgs
    {
        /// <summary>
        /// @fresultキーです。
        /// </summary>
        public const string ResultKey = "@fresult";
        /// <summary>
        /// @fparamキーの前半部です。末尾にカウンタが付きます。
        /// </summary>
        public const string ParameterKeyBase = "@fparam";
        /// <summary>
        /// 呼び出されるべき関数の名前を取得します。
        /// </summary>
        public string FunctionName { get; private set; }
        /// <summary>
        /// <see cref="FunctionCallEventArgs"/>の新しいインスタンスを生成します。
        /// </summary>
        /// <param name="name">名前</param>
        public FunctionCallEventArgs(string name) : base(TaggedTextOperation.None, TaggedTextEventType.FunctionCall, null)
        {
            FunctionName = name;
        }
        internal void SnapParameters(IList<object> source)
        {
            for (int i = 0; i < source.Count; i++)
            {
                DataStore[ParameterKeyOf(i)] = source[i];
            }
        }
        /// <summary>
        /// 指定した引数オブジェクトを取得します。
        /// </summary>
        /// <param name="index"></param>
        /// <returns>引数オブジェクト。取得できない場合はnullを返します。</returns>
        public object GetParameter(int index)
        {
            // A missing key and a stored null both come back as null, so callers cannot tell an
            // absent argument from a null one.
            object ret;
            if (!DataStore.TryGetValue(ParameterKeyOf(index), out ret))
            {
                return null;
            }
            return ret;
        }
        /// <summary>
        /// 結果のオブジェクトを取得します。
        /// </summary>
        /// <returns>結果のオブジェクト。取得できない場合はnullを返します。</returns>
        public object GetResult()
        {
            // Returns null both when no result has been set and when null was set explicitly.
            object ret;
            if (!DataStore.TryGetValue(ResultKey, out ret))
            {
                return null;
            }
            return ret;
        }
        /// <summary>
        /// 結果のオブジェクトを設定します。
        /// </summary>
        /// <param name="value">結果の値</param>
        public void SetResult(object value)
        {
            // The result shares DataStore with the parameters, and the "@fresult" key cannot clash
            // with any "@fparam" key.
            DataStore[ResultKey] = value;
        }
        private string ParameterKeyOf(int index)
        {
            // The index is appended as plain decimal text: 12 gives "@fparam12".
            return ParameterKeyBase + index.ToString();
        }
    }
}
