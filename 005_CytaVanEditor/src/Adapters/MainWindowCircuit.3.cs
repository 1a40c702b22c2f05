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
    /// ルート情報配線回路。
    /// </summary>
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        private enum ViewMode
        {
            Normal,
            OverMaximized,
            PortraitOnly,
        }

        public sealed class HorizontalTransportPlacementPatternCircuit : ToggledMenuItemCircuit
        {
            public HorizontalAlignment Value
            {
                get;
                private set;
            }

            public HorizontalTransportPlacementPatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier,
                string title, string gestureLabel, HorizontalAlignment value) : base(ownerSupplier, title, gestureLabel)
            {
                Value = value;
                App.Current.Dispatcher.BeginInvoke(new Action(() => IsSelectedCore = App.Current.MainWindowCircuit.HorizontalTransportLocation == value));
            }

            protected override void OnSelected() => App.Current.MainWindowCircuit.HorizontalTransportLocation = Value;
        }

        public sealed class VerticalTransportPlacementPatternCircuit : ToggledMenuItemCircuit
        {
            public VerticalAlignment Value
            {
                get;
                private set;
            }

            public VerticalTransportPlacementPatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier,
                string title, string gestureLabel, VerticalAlignment value) : base(ownerSupplier, title, gestureLabel)
            {
                Value = value;
                App.Current.Dispatcher.BeginInvoke(new Action(() => IsSelectedCore = App.Current.MainWindowCircuit.VerticalTransportLocation == value));
            }

            protected override void OnSelected() => App.Current.MainWindowCircuit.VerticalTransportLocation = Value;
        }

        public sealed class TimeBasePatternCircuit : ToggledMenuItemCircuit
        {
            public TimeBase Value
            {
                get;
                private set;
            }

            public TimeBasePatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title,
                string gestureLabel, TimeBase value) : base(ownerSupplier, title, gestureLabel)
            {
                Value = value;
            }

            protected override void OnSelected() => App.Current.MainWindowCircuit.CurrentScene.TimeBase = Value;
        }
    }
}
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
namespace CytaVan.Editor.ServiceReference
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Name="Feature", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum Feature : uint
    {
        [EnumMember] Unknown = 0U,
        [EnumMember] Talking = 1U,
        [EnumMember] Singing = 2U,
        [EnumMember] Full = 3U
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName="ServiceReference.ILicensingService")]
    internal interface ILicensingService
    {
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense", ReplyAction="http://tempuri.org/ILicensingService/GetLicenseResponse")]
        byte[] GetLicense(LicensingRequest request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense2", ReplyAction="http://tempuri.org/ILicensingService/GetLicense2Response")]
        byte[] GetLicense2(LicensingRequest2 request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense3", ReplyAction="http://tempuri.org/ILicensingService/GetLicense3Response")]
        LicensingContext GetLicense3(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense4", ReplyAction="http://tempuri.org/ILicensingService/GetLicense4Response")]
        LicensingContext GetLicense4(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense5", ReplyAction="http://tempuri.org/ILicensingService/GetLicense5Response")]
        LicensingContext GetLicense5(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicenseResponse")]
        LicensingContext GetOptionalLicense(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense2", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicense2Response")]
        LicensingContext GetOptionalLicense2(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense3", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicense3Response")]
        LicensingContext GetOptionalLicense3(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense4", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicense4Response")]
        LicensingContext GetOptionalLicense4(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/RegisterOptionalLicense", ReplyAction="http://tempuri.org/ILicensingService/RegisterOptionalLicenseResponse")]
        RegisterOptionalLicenseContext RegisterOptionalLicense(RegisterOptionalLicenseContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/RegisterOptionalLicense2", ReplyAction="http://tempuri.org/ILicensingService/RegisterOptionalLicense2Response")]
        RegisterOptionalLicenseContext RegisterOptionalLicense2(RegisterOptionalLicenseContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/UnregisterOptionalLicense", ReplyAction="http://tempuri.org/ILicensingService/UnregisterOptionalLicenseResponse")]
        UnregisterOptionalLicenseContext UnregisterOptionalLicense(UnregisterOptionalLicenseContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ReleaseLicense", ReplyAction="http://tempuri.org/ILicensingService/ReleaseLicenseResponse")]
        void ReleaseLicense(byte[] licenseKey);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetAttestationSeed", ReplyAction="http://tempuri.org/ILicensingService/GetAttestationSeedResponse")]
        byte[] GetAttestationSeed(AttestationRequest request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestationResponse")]
        bool MakeAttestation(RemoteAttestationRequest request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation2", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation2Response")]
        RemoteAttestationContext MakeAttestation2(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation3", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation3Response")]
        RemoteAttestationContext MakeAttestation3(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation4", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation4Response")]
        RemoteAttestationContext MakeAttestation4(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation5", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation5Response")]
        RemoteAttestationContext MakeAttestation5(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ReconfigureLicense", ReplyAction="http://tempuri.org/ILicensingService/ReconfigureLicenseResponse")]
        ReconfigurationContext ReconfigureLicense(ReconfigurationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/QueryTrialLicense", ReplyAction="http://tempuri.org/ILicensingService/QueryTrialLicenseResponse")]
        TrialLicensingContext QueryTrialLicense(TrialLicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/DisableTrialLicense", ReplyAction="http://tempuri.org/ILicensingService/DisableTrialLicenseResponse")]
        void DisableTrialLicense(TrialLicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/QueryTrialLicenseEx", ReplyAction="http://tempuri.org/ILicensingService/QueryTrialLicenseExResponse")]
        TrialLicensingContextEx QueryTrialLicenseEx(TrialLicensingContextEx context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/DisableTrialLicenseEx", ReplyAction="http://tempuri.org/ILicensingService/DisableTrialLicenseExResponse")]
        void DisableTrialLicenseEx(TrialLicensingContextEx context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ServiceIsAvailable", ReplyAction="http://tempuri.org/ILicensingService/ServiceIsAvailableResponse")]
        bool ServiceIsAvailable();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ClientIsAvailable", ReplyAction="http://tempuri.org/ILicensingService/ClientIsAvailableResponse")]
        bool ClientIsAvailable(string version);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetExtraClientSettings", ReplyAction="http://tempuri.org/ILicensingService/GetExtraClientSettingsResponse")]
        string GetExtraClientSettings();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateInformation", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateInformationResponse")]
        string GetUpdateInformation();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateInformationWithSuffix", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateInformationWithSuffixResponse")]
        string GetUpdateInformationWithSuffix(string suffix);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateHelper", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateHelperResponse")]
        byte[] GetUpdateHelper();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateHelper2", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateHelper2Response")]
        Dictionary<string, byte[]> GetUpdateHelper2(string clientVersion, string mainKeyName);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/CurrentDateTimeOf", ReplyAction="http://tempuri.org/ILicensingService/CurrentDateTimeOfResponse")]
        DateTime CurrentDateTimeOf(TimeZoneInfo timeZone);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/IsValidFile", ReplyAction="http://tempuri.org/ILicensingService/IsValidFileResponse")]
        bool IsValidFile(string fileName, byte[] digest);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/IsValidFiles", ReplyAction="http://tempuri.org/ILicensingService/IsValidFilesResponse")]
        bool IsValidFiles(Dictionary<string, byte[]> digests);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/IsKeyProduct", ReplyAction="http://tempuri.org/ILicensingService/IsKeyProductResponse")]
        bool IsKeyProduct(Guid packageCode);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/SelectKeyProductsFrom", ReplyAction="http://tempuri.org/ILicensingService/SelectKeyProductsFromResponse")]
        Guid[] SelectKeyProductsFrom(Guid[] packageCodes);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetProductCategories", ReplyAction="http://tempuri.org/ILicensingService/GetProductCategoriesResponse")]
        ProductCategory[] GetProductCategories(Guid[] packageCodes);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetProducts", ReplyAction="http://tempuri.org/ILicensingService/GetProductsResponse")]
        ProductData[] GetProducts();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetProductAppendices", ReplyAction="http://tempuri.org/ILicensingService/GetProductAppendicesResponse")]
        ProductAppendix[] GetProductAppendices();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicensedProducts", ReplyAction="http://tempuri.org/ILicensingService/GetLicensedProductsResponse")]
        Dictionary<Guid, ProductData> GetLicensedProducts(Guid[] licenseKeys, string[] niPhysicalAddresses, string[] hdSerialNumbers, string[] soundDeviceIds);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/DownloadResource", ReplyAction="http://tempuri.org/ILicensingService/DownloadResourceResponse")]
        Stream DownloadResource(string path);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/RecordWords_Talk_ja_JP", ReplyAction="http://tempuri.org/ILicensingService/RecordWords_Talk_ja_JPResponse")]
        void RecordWords_Talk_ja_JP(WordEntry_ja_JP[] entries);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetInstallerNameByProductKey", ReplyAction="http://tempuri.org/ILicensingService/GetInstallerNameByProductKeyResponse")]
        string GetInstallerNameByProductKey(string productKey);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetInstaller64NameByProductKey", ReplyAction="http://tempuri.org/ILicensingService/GetInstaller64NameByProductKeyResponse")]
        string GetInstaller64NameByProductKey(string productKey);
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="ProductCategory", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum ProductCategory : int
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Key = 0,
        [EnumMember] Additional = 1,
        [EnumMember] ProductPack = 2,
        [EnumMember] ProductPackIncludingKey = 3,
        [EnumMember] FeatureKey = 4
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="ServiceResult", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum ServiceResult : int
    {
        [EnumMember] Succeeded = 0,
        [EnumMember] Failed = -1,
        [EnumMember] InvalidParameter = -2,
        [EnumMember] DeviceAlterationDetected = 100,
        [EnumMember] FoundIndependentLicenseOfProduct = 101,
        [EnumMember] BaseLicenseHasUpgraded = 102,
        [EnumMember] RegisteredLicenseNotFound = -100,
        [EnumMember] LicenseAppendixNotFound = -101,
        [EnumMember] UnrecognizableProductKey = -102,
        [EnumMember] ActiveOtherLicensesNotDetected = -103,
        [EnumMember] ReconfigurationLimitExceeded = -104,
        [EnumMember] CanNotReconfigure = -105
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="TrialCategory", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum TrialCategory : int
    {
        [EnumMember] Unit = 0,
        [EnumMember] Group = 1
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
