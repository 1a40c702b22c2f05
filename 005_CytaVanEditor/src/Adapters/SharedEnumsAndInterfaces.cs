using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Windows;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 活動レベルを表わします。
    /// </summary>
    public enum ActivityLevel : uint
    {
        /// <summary>
        /// 停止中を表わします。
        /// </summary>
        Ground = 0u,

        /// <summary>
        /// 発声中を表わします。
        /// </summary>
        SoundPlayback = 1u,

        /// <summary>
        /// 簡易調整中を表わします。
        /// </summary>
        SimpleAlteration = 2u,

        /// <summary>
        /// 初期化中を表わします。
        /// </summary>
        Resetting = 3u,
    }

    /// <summary>
    /// 設定区分を表わします。
    /// </summary>
    public enum ApplicationSettingCategory
    {
        /// <summary>
        /// 環境設定を表わします。
        /// </summary>
        AmbientSetting = 0,

        /// <summary>
        /// 時間軸設定を表わします。
        /// </summary>
        TimelineSettig = 1,

        /// <summary>
        /// トーク設定を表わします。
        /// </summary>
        TalkEditorSetting = 2,

        /// <summary>
        /// ソング設定を表わします。
        /// </summary>
        SongEditorSetting = 3,
    }

    /// <summary>
    /// 編集操作を表わします。
    /// </summary>
    internal enum EditorialOperation
    {
        /// <summary>
        /// 編集操作を行わないことを表わします。
        /// </summary>
        None = 0,

        /// <summary>
        /// 切り取りを表わします。
        /// </summary>
        Cut = 1,

        /// <summary>
        /// コピーを表わします。
        /// </summary>
        Copy = 2,

        /// <summary>
        /// 貼り付けを表わします。
        /// </summary>
        Paste,
    }

    /// <summary>
    /// フレーズ素材カタログの種別を表わします。
    /// </summary>
    public enum PhraseClipCatalogueMode
    {
        /// <summary>
        /// トークの発声に使用する状態。
        /// </summary>
        Picking = 0,

        /// <summary>
        /// ソングの歌詞に適用する状態。
        /// </summary>
        Alteration
    }

    /// <summary>
    /// 相対時間を指定する方法を表わします。
    /// </summary>
    public enum RelativeTimeInputMethod
    {
        /// <summary>
        /// デルタによる直接指定。
        /// </summary>
        Delta,

        /// <summary>
        /// 時刻として指定。
        /// </summary>
        Time,

        /// <summary>
        /// カーソル位置。
        /// </summary>
        Cursor,
    }

    /// <summary>
    /// トークバランスの分析モードを表わします。
    /// </summary>
    public enum TalkAnalyzeMode
    {
        /// <summary>
        /// 簡潔表示。
        /// </summary>
        Simple = 0,
        /// <summary>
        /// 詳細表示。
        /// </summary>
        Detail,
    }

    /// <summary>
    /// バージョンチェック結果を表わします。
    /// </summary>
    public enum VersionCheckResult
    {
        /// <summary>
        /// 現状が最新版。
        /// </summary>
        TheLatest = 0,

        /// <summary>
        /// より新しいバージョンが公表されている。
        /// </summary>
        NewerWasFound,

        /// <summary>
        /// バージョンチェックが失敗した。
        /// </summary>
        Failed,
    }
}
namespace CytaVan.Editor.Data
{
    /// <summary>
    /// 話者への割り当てが追跡できることを表わします。
    /// </summary>
    public interface IPhraseClipLinkage
    {
        /// <summary>
        /// 話者への割り当て識別情報。
        /// </summary>
        global::System.Guid? ClipId { get; set; }
    }

    /// <summary>
    /// 永続化できることを表わします。
    /// </summary>
    public interface IPreservable
    {
        /// <summary>
        /// 保存情報を返します。
        /// </summary>
        /// <returns>保存情報。</returns>
        global::System.Xml.Linq.XElement ToXElement();
    }

    /// <summary>
    /// 音声のチャンネルを表わします。
    /// </summary>
    public enum SoundChannels
    {
        /// <summary>
        /// 1 チャンネル。
        /// </summary>
        MONAURAL = 1,

        /// <summary>
        /// 2 チャンネル。
        /// </summary>
        STEREO = 2,
    }

    /// <summary>
    /// 発声ユニットの種別を表わします。
    /// </summary>
    public enum UnitCategory
    {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 通常の発声ユニット。
        /// </summary>
        TextVocal = 1,

        /// <summary>
        /// 素材発声ユニット。
        /// </summary>
        OuterAudio,

        /// <summary>
        /// ソング。
        /// </summary>
        SingerSong,

        /// <summary>
        /// タグ付き文字列。
        /// </summary>
        TaggedUnit,
    }

    /// <summary>
    /// 発声ユニット属性の種別を表わします。
    /// </summary>
    public enum VoiceAttributeType
    {
        /// <summary>
        /// 未定義。
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// ボリューム。
        /// </summary>
        Volume = 1,

        /// <summary>
        /// スピード。
        /// </summary>
        Speed = 2,

        /// <summary>
        /// 声の調子。音色。
        /// </summary>
        Tone = 3,

        /// <summary>
        /// 声質。
        /// </summary>
        Alpha = 4,

        /// <summary>
        /// 抑揚。
        /// </summary>
        LogF0Scale = 5,

        /// <summary>
        /// 多層構造コンポーネント。
        /// </summary>
        Component = 6,
    }
}
namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// 基本的なエフェクタの名前を表わします。
    /// </summary>
    public enum BasicEffectorName
    {
        /// <summary>
        /// 未定義、または不明。
        /// </summary>
        None = 0,

        /// <summary>
        /// ボリュームを表わします。
        /// </summary>
        Volume = 1,

        /// <summary>
        /// スピードを表わします。
        /// </summary>
        Speed = 2,

        /// <summary>
        /// トーンを表わします。
        /// </summary>
        Tone = 3,

        /// <summary>
        /// アルファを表わします。
        /// </summary>
        Alpha = 4,

        /// <summary>
        /// LogF0Scale（抑揚）を表わします。
        /// </summary>
        LogF0Scale = 5,
    }

    /// <summary>
    /// 話者の顔・名前の選択ビュースタイルを表わします。
    /// </summary>
    public enum CastSelectionViewStyle
    {
        /// <summary>
        /// テキストと画像による表示。
        /// </summary>
        TextAndImage = 0,

        /// <summary>
        /// テキストのみによる表示。
        /// </summary>
        Text,

        /// <summary>
        /// 画像のみによる表示。
        /// </summary>
        Image,
    }

    /// <summary>
    /// データ区分を表わします。
    /// </summary>
    public enum DataKind
    {
        /// <summary>
        /// トーク。読み上げ音声のデータ。
        /// </summary>
        Talk,

        /// <summary>
        /// ソング。歌声のデータ。
        /// </summary>
        Song
    }

    /// <summary>
    /// 埋め込みディレクティブの区分。
    /// </summary>
    internal enum EmbeddedDirectiveForm
    {
        /// <summary>
        /// 青空文庫風の記法。
        /// </summary>
        青空文庫風,

        /// <summary>
        /// VOICEROID風の記法。
        /// </summary>
        VOICEROID風
    }

    /// <summary>
    /// 音声をレンダリングできることを表わします。
    /// </summary>
    public interface IAudioRenderer
    {
        /// <summary>
        /// 名前を付けて音声を書き出します。
        /// </summary>
        void BounceAsName();
    }

    /// <summary>
    /// 見かけの状態が変化する操作を表わします。
    /// </summary>
    public interface ICancelableAction
    {
        /// <summary>
        /// この操作を行います。
        /// </summary>
        void Invoke();

        /// <summary>
        /// この操作を元に戻します。
        /// </summary>
        void Revoke();
    }

    /// <summary>
    /// 登場できることを表わします。
    /// </summary>
    public interface ICastable
    {
        /// <summary>
        /// 登場人物識別情報。
        /// </summary>
        string CastId { get; set; }

        /// <summary>
        /// 言語。
        /// </summary>
        Language Language { get; }

        /// <summary>
        /// 発声ユニットの種別。
        /// </summary>
        UnitCategory Category { get; }
    }

    /// <summary>
    /// 履歴に登録できることを表わします。
    /// </summary>
    public interface IRecordableAction : ICancelableAction
    {
        /// <summary>
        /// 履歴に登録できるかどうか。
        /// </summary>
        bool IsRecordable { get; }
    }

    /// <summary>
    /// 読み込み方式を表わします。
    /// </summary>
    public enum ImportingMethod
    {
        /// <summary>
        /// 適用不能。
        /// </summary>
        Inapplicable = 0,

        /// <summary>
        /// 置き換え
        /// </summary>
        Replace,

        /// <summary>
        /// 差し込み。
        /// </summary>
        Merge,

        /// <summary>
        /// 上書き。
        /// </summary>
        Overwrite,
    }

    /// <summary>
    /// ライセンスのスキームを表わします。
    /// </summary>
    public enum LicensingScheme
    {
        /// <summary>
        /// アクティベーション。
        /// </summary>
        Activation = 0,

        /// <summary>
        /// オーソライゼーション。
        /// </summary>
        Authorization,
    }

    /// <summary>
    /// 音素グラフが配置されるパターンを表わします。
    /// </summary>
    public enum PhonemeGraphPlacementPattern
    {
        /// <summary>
        /// 音素グラフが隠れていることを表わします。
        /// </summary>
        Hidden = 0,
        /// <summary>
        /// 音素グラフがユーザインタフェースの右側の端に配置されていることを表わします。
        /// </summary>
        RightEven,
        /// <summary>
        /// 音素グラフがユーザインタフェースの右側の端に広く配置されていることを表わします。
        /// </summary>
        RightBroad,
        /// <summary>
        /// 音素グラフがユーザインタフェースの右側の残りの大部分を占めて配置されていることを表わします。
        /// </summary>
        FillRight,
        /// <summary>
        /// 音素グラフがユーザインタフェースの下側の残りの大部分を占めて配置されていることを表わします。
        /// </summary>
        FillBottom,
    }

    /// <summary>
    /// ピアノロールの色彩パターンを表わします。
    /// </summary>
    public enum PianoRollColorPattern
    {
        Simple = 0,
        Rainbow,
        Pastel,
        TwoTone,
        Black,
        Gray,
    }

    /// <summary>
    /// ポートレイトの画像の使い途を表わします。
    /// </summary>
    public enum PortraitImageUse
    {
        /// <summary>
        /// 常用の大きさでの表示。
        /// </summary>
        Regular = 0,

        /// <summary>
        /// トラック用のサムネイルでの表示。
        /// </summary>
        TrackThumbnail = 1
    }

    /// <summary>
    /// 資源の区画を表わします。
    /// </summary>
    public enum RepositorySection
    {
        /// <summary>
        /// 音声。
        /// </summary>
        Audio = 0,
    }

    /// <summary>
    /// 設定データの区分を表わします。
    /// </summary>
    [Flags]
    public enum SettingDataKind : ushort
    {
        /// <summary>
        /// 操作履歴情報。実行時設定、取扱情報。
        /// </summary>
        RuntimeSettings = 0x0100,

        /// <summary>
        /// テーマ情報。パーソナリティ。
        /// </summary>
        Personality = 0x0200,

        /// <summary>
        /// 素材情報。フレーズクリップ。
        /// </summary>
        PhraseClips = 0x0400,

        /// <summary>
        /// 読み替え辞書情報。
        /// </summary>
        TalkDictionary = 0x0800,

        /// <summary>
        /// 読み替え辞書情報、言語：中国語。
        /// </summary>
        TalkDictionary_ZHCN
    }

    /// <summary>
    /// 歌声の分析における相対移動のモードを表わします。
    /// </summary>
    public enum SongAnalysisNavigationMode
    {
        /// <summary>
        /// 相対位置を使わない。
        /// </summary>
        NoDisplay = 0,

        /// <summary>
        /// 時間絶対位置で判定する。
        /// </summary>
        Absolute,

        /// <summary>
        /// 絶対位置と相対位置で判定する。
        /// </summary>
        AbsoluteAndRelative,

        /// <summary>
        /// 相対位置で判定する。
        /// </summary>
        Relative
    }

    /// <summary>
    /// トークの編集ビューのパターンを表わします。
    /// </summary>
    public enum TalkEditViewPattern
    {
        /// <summary>
        /// 音素グラフと属性エディタの大きさが同じ程度であることを表わします。
        /// </summary>
        Even = 0,
        /// <summary>
        /// 属性エディタが大きいことを表わします。
        /// </summary>
        LargeAttributeEditor = 1,
        /// <summary>
        /// 属性エディタのみ現れることを表わします。
        /// </summary>
        AttributeEditorOnly = 2,
        /// <summary>
        /// 音素グラフが大きいことを表わします。
        /// </summary>
        LargePhonemeGraph = 3,
        /// <summary>
        /// 音素グラフのみ現れることを表わします。
        /// </summary>
        PhonemeGraphOnly = 4,
    }

    /// <summary>
    /// 試用の状態を表わします。
    /// </summary>
    public enum TrialState
    {
        /// <summary>
        /// 試用不能。
        /// </summary>
        NotUse = 0,

        /// <summary>
        /// 試用中。
        /// </summary>
        InUse,

        /// <summary>
        /// 試用が終了した。
        /// </summary>
        Expired
    }

    /// <summary>
    /// ボーカライザの作業レベルを表わします。
    /// </summary>
    internal enum VocalizerLevel
    {
        /// <summary>
        /// トランジェント。
        /// </summary>
        Transient = 0,
        /// <summary>
        /// 通常的な発声。
        /// </summary>
        Ordinary,
        /// <summary>
        /// 基本的発声。
        /// </summary>
        Primary
    }

    /// <summary>
    /// プロキシの方法を表わします。
    /// </summary>
    public enum WebProxyMethod
    {
        /// <summary>
        /// 既定値。
        /// </summary>
        Default = 0,

        /// <summary>
        /// カスタム。
        /// </summary>
        Custom,

        /// <summary>
        /// 利用しない。
        /// </summary>
        Disabled
    }

    /// <summary>
    /// プレリリース関連を束ねます。
    /// </summary>
    internal static class この版は
    {
        public const bool プレリリースです = false;
    }
}
namespace CytaVan.Editor
{
    /// <summary>
    /// 言語を表わします。
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// 日本語。
        /// </summary>
        Japanese = 0,

        /// <summary>
        /// 英語。
        /// </summary>
        English = 1,

        /// <summary>
        /// 中国語。
        /// </summary>
        Chinese = 2,
    }

    /// <summary>
    /// パッケージ模型を表わします。
    /// </summary>
    public enum PackageModel
    {
        /// <summary>
        /// 無効。
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// 製品版。
        /// </summary>
        Product = 0,

        /// <summary>
        /// 無償版。
        /// </summary>
        Free = 1,

        /// <summary>
        /// 試用。
        /// </summary>
        Trial = 2,
    }
}
namespace CytaVan.Editor.UIs.Boosters
{
    public interface IUserDialogHandler
    {
        object UserDialogResult
        {
            get;
        }
    }
}
