/*
 * Loads portrait bitmaps for PortraitImageSetting objects and caches them per provider instance,
 * keyed by the setting's ImagePath. The base class crops each image to the setting's CloseupRange.
 * The sealed subclass instead crops from the setting's estimated preview box down to the bottom
 * edge of the image. Each provider owns its own dictionary, so one path can be cached as a closeup
 * in one instance and as a thumbnail in another.
 */
using CytaVan.Editor.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// PortraitImageServer が管理する画像から得られる BitmapImage を溜め込んで使いまわすクラスです。
    /// </summary>
    public class PortraitImageProvider
    {
        /// <summary>
        /// 指定の PortraitImageSetting から、もし値があれば値を、なければ生成して、新たなインスタンスを返却します。
        /// </summary>
        /// <param name="sourceSetting">値を得る元となる設定。</param>
        /// <returns>得られた値。</returns>
        public virtual BitmapSource ImageFromSetting(PortraitImageSetting sourceSetting) {
            // The cache key is ImagePath alone, so two settings that share a path but differ in
            // CloseupRange both get whichever bitmap was loaded first.
            var image = storage.GetValueOrDefault(sourceSetting.ImagePath);
            // A setting that reports no existing image is never loaded, so the result is null.
            if (image == null && sourceSetting.HasExistingImage) {
                try {
                    // Official images are read from the application's resource stream by URI.
                    // Others are opened read-only while still letting other readers share the
                    // file.
                    using (var alias = sourceSetting.IsOfficial ? System.Windows.Application.GetResourceStream(new Uri(sourceSetting.ImagePath)).Stream : File.Open(sourceSetting.ImagePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        image = new BitmapImage();
                        image.BeginInit();
                        image.CreateOptions = BitmapCreateOptions.None;
                        // OnLoad makes EndInit read the whole stream, so the bitmap stays usable
                        // after the using block disposes the stream. Freeze then makes the bitmap
                        // immutable so it can be shared.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = alias;
                        image.SourceRect = sourceSetting.CloseupRange;
                        image.EndInit();
                        image.Freeze();
                        // Only a fully decoded image reaches the cache. If an earlier step throws,
                        // nothing is stored and the next call tries again.
                        storage.Add(sourceSetting.ImagePath, image);
                    }
                }
                catch (Exception ex) {
                    Logger.WriteErrorLog(ex, "キャラ窓イメージロード時");
                }
            }
            return image;
        }

        /// <summary>
        /// プロバイダが溜め込んでいる情報を全て廃棄します。
        /// </summary>
        public void Clear() {
            // After clearing, each setting's bitmap is decoded again on its next request.
            storage.Clear();
        }

        /// <summary>
        /// アイテムを格納する辞書。
        /// </summary>
        protected readonly Dictionary<string, BitmapImage> storage = new Dictionary<string, BitmapImage>();
    }

    /// <summary>
    /// PortraitImageProvider にサムネイル用の切り出し機能を追加したクラスです。
    /// </summary>
    public sealed class ThumbnailImageProvider : PortraitImageProvider
    {
        /// <summary>
        /// サムネイルの制限幅とするピクセルサイズ。
        /// </summary>
        private int limitationWidth;

        /// <summary>
        /// 指定の制限幅で ThumbnailImageProvider クラスの新たなインスタンスを初期化します。
        /// </summary>
        /// <param name="limitationWidth">サムネイルの制限幅とするピクセルサイズ。</param>
        public ThumbnailImageProvider(int limitationWidth) {
            this.limitationWidth = limitationWidth;
        }

        /// <inheritdoc/>
        public override BitmapSource ImageFromSetting(PortraitImageSetting sourceSetting) {
            var image = storage.GetValueOrDefault(sourceSetting.ImagePath);
            if (image == null && sourceSetting.HasExistingImage) {
                try {
                    using (var alias = sourceSetting.IsOfficial ? System.Windows.Application.GetResourceStream(new Uri(sourceSetting.ImagePath)).Stream : File.Open(sourceSetting.ImagePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        image = new BitmapImage();
                        image.BeginInit();
                        image.CreateOptions = BitmapCreateOptions.None;
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = alias;
                        // The crop starts from the preview box estimated for the image's real
                        // size, and its height is then stretched to reach the image's bottom edge.
                        // For example, with a real height of 800 and a box top of 120, Height
                        // becomes 680.
                        var realSize = sourceSetting.GetImageDimensions();
                        var previewArea = sourceSetting.EstimatePreviewBox(realSize);
                        previewArea.Height = (int)realSize.Height - previewArea.Y;
                        image.SourceRect = previewArea;
                        image.EndInit();
                        image.Freeze();
                        storage.Add(sourceSetting.ImagePath, image);
                    }
                }
                catch (Exception ex) {
                    Logger.WriteErrorLog(ex, "キャラ窓イメージロード時");
                }
            }
            return image;
        }
    }
}
