using System;
using System.Collections.Generic;

namespace CytaVan.Talk.Primitives
{
    /// <summary>
    /// 合成器の機能です。
    /// </summary>
    public interface IVocalStateHolder
    {
        /// <summary>
        /// 振幅の大きさを取得・設定します。
        /// </summary>
        double Volume { get; set; }
        /// <summary>
        /// 話す速さを取得・設定します。
        /// </summary>
        double Speed { get; set; }
        /// <summary>
        /// 声の高さを取得・設定します。
        /// </summary>
        double Tone { get; set; }
        /// <summary>
        /// 声質のパラメータAlphaを取得・設定します。
        /// </summary>
        double Alpha { get; set; }
        /// <summary>
        /// 対数ピッチのスケールを取得・設定します。
        /// </summary>
        double LogF0Scale { get; set; }
        /// <summary>
        /// 声の構成要素のパラメータを取得します。
        /// </summary>
        IVocalComponents Components { get; }
    }
    /// <summary>
    /// ユーザー定義可能な変数のリストを取得します。
    /// </summary>
    public interface IVocalComponents : IEnumerable<KeyValuePair<string, double>>
    {
        /// <summary>
        /// ユーザー定義可能な変数の数を取得します。
        /// </summary>
        uint Count { get; }
        /// <summary>
        /// 添字を使用して、値を取得・設定します。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        double this[uint index] { get; set; }
        /// <summary>
        /// 変数名をキーに値を取得・設定します。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        double this[string name] { get; set; }
        /// <summary>
        /// 変数名のリストを取得します。
        /// </summary>
        IEnumerable<string> Names { get; }
        /// <summary>
        /// 値のリストを取得します。
        /// </summary>
        IEnumerable<double> Values { get; }
        /// <summary>
        /// 現在保持している値を他のIVocalComponentsの値で上書きします。
        /// </summary>
        /// <param name="source"></param>
        void UpdateBy(IVocalComponents source);
        /// <summary>
        /// Dictionary overload of UpdateBy; it overwrites the held values from the name-keyed
        /// entries.
        /// </summary>
        void UpdateBy(IDictionary<string, double> source);
    }

    /// <summary>
    /// コールバックが呼ばれた理由を表す列挙型です。
    /// </summary>
    public enum VocalizerCallbackSubject
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 開始した
        /// </summary>
        Started = 1,
        /// <summary>
        /// 完了した
        /// </summary>
        Completed = 2,
        /// <summary>
        /// エラーが発生した
        /// </summary>
        ErrorOccurred = 3,
        /// <summary>
        /// 合成が終わった
        /// </summary>
        Synthesized = 4,
        /// <summary>
        /// アクセント句の合成が進んだ（appendixはその時点のIPhonemeCluster）
        /// </summary>
        Phrase = 5
    }

    /// <summary>
    /// IVocalizerの非同期処理から呼ばれるコールバックです。
    /// </summary>
    public delegate void VocalizerCallback(VocalizerCallbackSubject subject, object tag, object appendix);

    /// <summary>
    /// 音声合成を行う合成器です。
    /// </summary>
    public interface IVocalizer : IVocalStateHolder
    {
        /// <summary>
        /// 一連のIVocalizerで使う識別子です。
        /// </summary>
        uint Id { get; }
        /// <summary>
        /// この合成器が扱う言語を取得します。
        /// </summary>
        Language Language { get; }
        /// <summary>
        /// 命令が正しく実行できる状態になっていればtrue
        /// </summary>
        bool IsReady { get; }
        /// <summary>
        /// 非同期で命令が実行されている状態になっていればtrue
        /// </summary>
        bool IsBusy { get; }
        /// <summary>
        /// インスタンスに目印をつけることができます。
        /// </summary>
        object Tag { get; set; }
        /// <summary>
        /// 声の速さを母音の時間に変換するデリゲート。
        /// </summary>
        SpeedToDurationConverter ConvertSpeedToDuration { get; set; }
        /// <summary>
        /// 出力のサンプリング周波数
        /// </summary>
        int OutputSampleRate { get; }
        /// <summary>
        /// 出力のチャンネル数
        /// </summary>
        int OutputChannels { get; }
        /// <summary>
        /// 使うdictionary、voice、languageを指定して初期化します
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="userDictionary"></param>
        /// <param name="voices"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        VocalizerResult Load(string dictionary, string userDictionary, ICollection<string> voices, Language language);
        /// <summary>
        /// 再度読み込みを行います。
        /// </summary>
        /// <returns></returns>
        VocalizerResult Reload();
        /// <summary>
        /// 機能を停止して、リソースを開放します。
        /// </summary>
        void Unload();
        /// <summary>
        /// 声質のパラメータを変更した時に、反映されないことがあったら実行してください
        /// </summary>
        void Invalidate();
        /// <summary>
        /// The text parameter is object-typed; its accepted forms depend on the implementation. The
        /// begin and end arguments are in seconds.
        /// </summary>
        bool Play(object text, double beginSeconds, double endSeconds, bool asynchronous);
        bool Play(object text, bool asynchronous);
        bool BeginPlay(object text, double beginSeconds, double endSeconds, VocalizerCallback callback, object callbackTag);
        bool BeginPlay(object text, VocalizerCallback callback, object callbackTag);
        bool Save(object text, string path, double beginSeconds, double endSeconds);
        bool Save(object text, string path);
        IPhonemeCluster CreatePhonemeCluster(string text);
        IPhonemeCluster CreatePhonemeCluster(string text, ICollection<AccentState> accents);
        AccentState[] GenerateAccentsForText(string text);
        AccentedSentence GenerateAccentedSentence(string text);
        double[] TextToSamples(object text, double beginSeconds, double endSeconds);
        bool BeginTextToSamples(object text, double beginSeconds, double endSeconds, VocalizerCallback callback, object callbackTag);
        double GetDuration(object text);
        /// <summary>
        /// The optional argument gives Stop(bool) the same call shape as Stop(), so a bare Stop()
        /// call resolves to the parameterless overload.
        /// </summary>
        bool Stop(bool wait = false);
        bool Stop();
        void WaitForCompletion();
        bool WaitForCompletion(TimeSpan limit);
    }

    /// <summary>
    /// 速度を母音の時間に変換する委譲です。
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public delegate double SpeedToDurationConverter(double value);

    /// <summary>
    /// Vocalizerの処理結果を示す列挙型
    /// </summary>
    public enum VocalizerResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// よくわからないエラー
        /// </summary>
        UnknownError = 1,
        /// <summary>
        /// 入出力エラー
        /// </summary>
        IOError = 2,
        /// <summary>
        /// Failure to allocate memory.
        /// </summary>
        MemoryAllocationError = 3,
        /// <summary>
        /// 範囲外エラー
        /// </summary>
        OutOfRangeError = 4,
        /// <summary>
        /// The input given was not acceptable.
        /// </summary>
        InvalidInputError = 5,
        /// <summary>
        /// 論理エラー
        /// </summary>
        LogicError = 6
    }

    /// <summary>
    /// 言語設定を表す列挙型です。
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// 日本語
        /// </summary>
        Japanese = 0,
        /// <summary>
        /// 英語
        /// </summary>
        English,
        /// <summary>
        /// 北京語
        /// </summary>
        Chinese,
    }

    /// <summary>
    /// アクセントの状態を表す列挙型です。
    /// </summary>
    /// <seealso cref="AccentedSegment"/>
    public enum AccentState
    {
        /// <summary>
        /// Zero is the default, so an unset AccentState reads as Undefined rather than High or Low.
        /// </summary>
        Undefined = 0,
        High = 1,
        Low = 2,
    }
    /// <summary>
    /// アクセント句を一意に識別するための符号を表す列挙型です。
    /// </summary>
    /// <seealso cref="AccentedSegment"/>
    public enum AccentGroupMark
    {
        /// <summary>
        /// 未定義を表します。
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// 単一アクセント句であることを表します。
        /// </summary>
        Single = 1,
        /// <summary>
        /// アクセント句の始まりであることを表します。
        /// </summary>
        Begin = 2,
        /// <summary>
        /// アクセント句の途中であることを表します。
        /// </summary>
        Middle = 3,
        /// <summary>
        /// アクセント句の末尾であることを表します。
        /// </summary>
        End = 4,
    }

    /// <summary>
    /// 音素の集まりを表します。
    /// </summary>
    public interface IPhonemeCluster : IEnumerable<Phoneme>
    {
        /// <summary>
        /// 解析元の入力文を取得します。
        /// </summary>
        string Source { get; }
        /// <summary>
        /// 音素の数を取得します。
        /// </summary>
        int Count { get; }
        /// <summary>
        /// インデックスにより要素にアクセスします。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Phoneme this[uint index] { get; }
        /// <summary>
        /// インスタンスを消滅処理します。
        /// </summary>
        void Destroy();
        /// <summary>
        /// 文を解析して組成を再構築します。
        /// </summary>
        /// <param name="text">解析する文</param>
        void Rebuild(string text);
        /// <summary>
        /// アクセントを指定して組成を再構築します。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="modifiedAccents"></param>
        void Rebuild(string text, ICollection<AccentState> modifiedAccents);
        /// <summary>
        /// 時間長の問い合わせを行います。
        /// </summary>
        void QueryDuration();
        /// <summary>
        /// アクセント付きの文を生成します。
        /// </summary>
        /// <returns>アクセント付きの文</returns>
        AccentedSentence GenerateAccentedSentence();
        /// <summary>
        /// 単語ごとに表示すべき文字列を取得します。
        /// </summary>
        /// <returns></returns>
        string GetWordwiseDescription();
    }
}
