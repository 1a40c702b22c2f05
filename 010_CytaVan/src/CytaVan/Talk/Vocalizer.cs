/*
 * Holds the vocalizer's disposal, read-only state and fixed output format. Dispose(true) runs
 * InnerDispose, which frees the engine and suppresses finalization, while the finalizer path calls
 * Destroy alone. IsReady, IsBusy and LoadedVoiceCount read fields maintained by Load, Unload,
 * Destroy and the synthesis worker in the other part of the class.
 */
namespace CytaVan.Talk
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Security.Permissions;
    using Primitives;

    /// <summary>日本語の発音を行います。</summary>
    public sealed unsafe partial class Vocalizer : IVocalizer, IDisposable
    {
        /// <summary>
        /// 音声の既定の標本化周波数。
        /// </summary>
        public static uint DefaultSamplesPerSecond = 48000u;
        /// <summary>
        /// 音声の既定のビット深度。
        /// </summary>
        public static uint DefaultBitsPerSample = 64u;
        /// <summary>
        /// 音声の既定のチャンネル数。
        /// </summary>
        public static uint DefaultChannels = 1u;

        /// <summary>インスタンスを破棄します。</summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Suppresses finalization as well as destroying, so the finalizer won't run for a
                // disposed instance.
                this.InnerDispose();
            }
            else
            {
                // Reached from the finalizer, which frees the engine without touching
                // finalization.
                this.Destroy();
            }
        }

        /// <summary>インスタンスを破棄します。</summary>
        public void Dispose()
        {
            Dispose(true);
            // A repeated suppression after Dispose(true) has no further effect.
            GC.SuppressFinalize(this);
        }

        /// <summary>識別番号。</summary>
        public uint Id
        {
            get
            {
                return id_;
            }
        }

        /// <summary>発音する言語。</summary>
        public Language Language
        {
            get
            {
                // Always Japanese; Load rejects any other language.
                return Language.Japanese;
            }
        }

        /// <summary>音声が読み込まれているとき真。</summary>
        public bool IsReady
        {
            get
            {
                // Becomes true only after a successful Load that passed at least one voice path;
                // Unload and Destroy reset it.
                return loadedVoiceCount_ != 0u;
            }
        }

        /// <summary>ビジー状態のとき真。</summary>
        public bool IsBusy
        {
            get
            {
                // Set by ChangeSignal when a synthesis starts and cleared when its worker
                // finishes.
                return isBusy_;
            }
        }

        /// <summary>読み込まれている音声の数。</summary>
        public uint LoadedVoiceCount
        {
            get
            {
                // Also the Count of Components.
                return loadedVoiceCount_;
            }
        }

        /// <summary>音声の成分。</summary>
        public IVocalComponents Components
        {
            get
            {
                return components_;
            }
        }

        /// <summary>ユーザ定義データ。</summary>
        public object Tag { get; set; }

        /// <summary>速度を発声時間に変換する関数。</summary>
        public SpeedToDurationConverter ConvertSpeedToDuration { get; set; }

        /// <summary>出力している音声の標本化周波数を<see cref="int"/>型で取得します。</summary>
        /// <value>出力している音声の標本化周波数。</value>
        /// <remarks>ここで取得した情報を<see cref="CalculateDuration"/>・<see cref="BeginTextToSamples"/>・<see cref="TextToSamples"/>に伝えると
        /// 必要な配列の大きさを無駄なく算出できます。指定した値が実際と異なるときの結果は想定されていません。</remarks>
        public int OutputSampleRate
        {
            get
            {
                // Fixed value; Save writes it into the WAV header as the sample rate and, doubled,
                // as the byte rate.
                return 48000;
            }
        }

        /// <summary>出力している音声のチャンネル数を<see cref="int"/>型で取得します。</summary>
        /// <value>出力している音声のチャンネル数。</value>
        /// <remarks>ここで取得した情報を<see cref="CalculateDuration"/>・<see cref="BeginTextToSamples"/>・<see cref="TextToSamples"/>に伝えると
        /// 必要な配列の大きさを無駄なく算出できます。指定した値が実際と異なるときの結果は想定されていません。</remarks>
        public int OutputChannels
        {
            get
            {
                // Fixed mono output, matching the single channel Save declares.
                return 1;
            }
        }
    }
}
