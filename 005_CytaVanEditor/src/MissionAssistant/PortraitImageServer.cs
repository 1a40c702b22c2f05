/*
 * Builds and holds the list of portrait image settings the editor can offer, and hands out two
 * providers that cache bitmaps for them. Load gathers built-in resource images, a logo resource,
 * images supplied through the product library and images in a per-user folder. Built-in and
 * product entries are kept only when one of their related packages is an available product.
 * AddImageFile and AcceptFiles copy outside files into the user folder and update the list. Until
 * Load has succeeded once, Settings is null and IsLoaded is false.
 */
using CytaVan.Editor.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// キャラ画像管理機能を持つクラスです。
    /// </summary>
    public sealed class PortraitImageServer : IEnumerable<PortraitImageSetting>
    {
        /// <summary>
        /// ユーザーのキャラ画像設定に使われるフォルダ名。
        /// </summary>
        private const string userFolderName = "CharacterImages";

        /// <summary>
        /// キャラ画像設定リストが読み込み済みかどうかを取得します。
        /// </summary>
        public bool IsLoaded {
            // Load assigns Settings only at its end, so this stays false when no product is
            // available or the first load throws.
            get { return Settings != null; }
        }

        /// <summary>
        /// 全キャラ画像設定リストを取得します。
        /// </summary>
        public List<PortraitImageSetting> Settings { get; private set; }

        /// <summary>
        /// キャラ画像系プロバイダを取得します。
        /// </summary>
        public PortraitImageProvider Images { get; private set; }

        /// <summary>
        /// キャラ窓用のサムネイル画像プロバイダを取得します。
        /// </summary>
        public ThumbnailImageProvider ThumbnailImages { get; private set; }

        /// <summary>
        /// Visionささら用の画像設定を取得します。
        /// </summary>
        internal PortraitImageSetting Visionささらイメージ {
            // SingleOrDefault gives null when no setting has this Id and throws if two settings
            // do.
            get { return Settings.SingleOrDefault(item => item.Id == "http://images.cytavan.jp/sasara_sato_vision"); }
        }

        /// <summary>
        /// トラック用CeVIOロゴ画像設定を取得します。
        /// </summary>
        public PortraitImageSetting トラック用CeVIOロゴ {
            // TypicalPortraitImageMap uses this as the last-resort image when no typical setting
            // matches a vocal source.
            get { return Settings.SingleOrDefault(item => item.Id == "http://images.cytavan.jp/cytavan_logo_track_thumbnail"); }
        }

        /// <summary>
        /// ユーザーのキャラ画像設定に使われるフォルダパスを取得します。
        /// </summary>
        public static string UserFolderPath {
            get { return Path.Combine(App.ApplicationFolderPath, userFolderName); }
        }

        /// <summary>
        /// 画像一覧情報を読み込みます。
        /// </summary>
        public void Load() {
            try {
                // With no available product nothing is reloaded, and the previous Settings and
                // providers stay in place.
                if (!ObjectHolder.ProductLibrary.ExistsSomethingAvailable) {
                    return;
                }
                if (Settings != null) {
                    Settings.ForEach(item => item.Discard());
                }

                // Each built-in image has a sibling resource with a .tag suffix holding its XML
                // description. An image is kept only if one of its related packages equals the
                // product code of an available product.
                var loadedSource = new List<PortraitImageSetting>(
                    new string[] {
                        "pack://application:,,,/Resources/character_visual_sasara_vision.png",
                        "pack://application:,,,/Resources/character_visual_sasara.png",
                        "pack://application:,,,/Resources/character_visual_sasara_vivid.png",
                        "pack://application:,,,/Resources/character_visual_tsuzumi.png",
                        "pack://application:,,,/Resources/character_visual_tsuzumi_vivid.png",
                        "pack://application:,,,/Resources/character_visual_takahashi.png",
                        "pack://application:,,,/Resources/character_visual_takahashi_vivid.png",
                    }.Select(path => new PortraitImageSetting(path, XElement.Load(System.Windows.Application.GetResourceStream(new Uri(path + ".tag")).Stream), true)).
                    Where(setting => ObjectHolder.ProductLibrary.Any(item => item.IsAvailable && setting.RelatedPackages.Any(code => code == item.ProductCode)))
                );

                // The logo resource skips the availability filter, so it is present whenever Load
                // gets this far.
                var thumbnailTagPath = "pack://application:,,,/Resources/cytavan_logo_track_thumbnail.png";
                loadedSource.Add(new PortraitImageSetting(
                    thumbnailTagPath,
                    XElement.Load(System.Windows.Application.GetResourceStream(new Uri(thumbnailTagPath + ".tag")).Stream),
                    true
                ));

                // Product-library images read an optional sidecar named with an added .ini suffix.
                // Without a sidecar the setting is built from null, and the same availability
                // filter applies.
                loadedSource.AddRange(
                    ObjectHolder.ProductLibrary.ProductImages.Select(imagePath => new {
                        imagePath = imagePath, tag = imagePath + ".ini"
                    }).Select(a => new PortraitImageSetting(a.imagePath, File.Exists(a.tag) ? SimpleSetting.Load(a.tag) : null, true)).
                    Where(setting => ObjectHolder.ProductLibrary.Any(item => item.IsAvailable && setting.RelatedPackages.Any(code => code == item.ProductCode)))
                );

                var folderPath = UserFolderPath;
                Directory.CreateDirectory(folderPath);
                // User images are picked by extension (png, jpg, gif or bmp, in any case), are
                // marked as not official and are not filtered by product availability.
                loadedSource.AddRange(Directory.EnumerateFiles(folderPath).
                    Where(path => Regex.IsMatch(path, @"\.((png)|(jpg)|(gif)|(bmp))$", RegexOptions.IgnoreCase)).
                    Select(path => new {
                        path = path, tag = path + ".ini"
                    }).Select(a => new PortraitImageSetting(a.path, File.Exists(a.tag) ? SimpleSetting.Load(a.tag) : null, false))
                );

                Settings = loadedSource;
                // Fresh providers start with empty caches, so bitmaps cached for the old list are
                // not reused.
                Images = new PortraitImageProvider();
                ThumbnailImages = new ThumbnailImageProvider(100);
            }
            catch (Exception ex) {
                // A failure is logged and the assignments above are skipped, so Settings and the
                // providers keep their earlier values.
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 指定の画像ファイルをエディタへ登録し、作られた設定情報を返却します。
        /// </summary>
        /// <param name="sourcePath">画像ファイルのパス。</param>
        /// <returns>作られた設定情報。</returns>
        public PortraitImageSetting AddImageFile(string sourcePath) {
            PortraitImageSetting setting = null;
            // A file already inside the user folder (directory compared case-insensitively) is not
            // copied. Its existing setting is reused, or a new setting is appended.
            if (string.Compare(Path.GetDirectoryName(sourcePath), UserFolderPath, true) == 0) {
                setting = Settings.FirstOrDefault(item => string.Compare(item.ImagePath, sourcePath, true) == 0);
                if (setting == null) {
                    setting = new PortraitImageSetting(sourcePath, (SimpleSetting)null, false);
                    Settings.Add(setting);
                }
            }
            else {
                var destination = Path.Combine(UserFolderPath, Path.GetFileName(sourcePath));
                // When a file of the same name already exists in the user folder, the user is
                // asked first. Declining leaves setting null, and that null is what the method
                // returns.
                if (!File.Exists(destination) || Notice.ShowQuestion(Properties.Resources.Message_Confirm_Overwrite_ImageFile, Path.GetFileName(sourcePath)) == MessageBoxResult.Yes) {
                    File.Copy(sourcePath, destination, true);
                    setting = new PortraitImageSetting(destination, (SimpleSetting)null, false);
                    // A replaced entry keeps its position in the list. Both providers are
                    // recreated because their caches are keyed by path and would otherwise keep
                    // serving the old file's bitmap.
                    var index = Settings.IndexOf(item => string.Compare(item.ImagePath, destination, true) == 0);
                    if (index != -1) {
                        Settings.RemoveAt(index);
                        Settings.Insert(index, setting);
                        Images = new PortraitImageProvider();
                        ThumbnailImages = new ThumbnailImageProvider(100);
                    }
                    else {
                        Settings.Add(setting);
                    }
                }
            }
            return setting;
        }

        public IEnumerable<PortraitImageSetting> AcceptFiles(IEnumerable<string> filePaths) {
            if (filePaths.IsNullOrEmpty()) {
                return Enumerable.Empty<PortraitImageSetting>();
            }
            try {
                // The finally block resets the cursor, including on the early single-file return
                // and on errors.
                Mouse.OverrideCursor = Cursors.Wait;

                // A single non-.ini file goes through AddImageFile, which updates the list in
                // place instead of reloading it.
                if ((filePaths.Count() == 1) && (String.Compare(Path.GetExtension(filePaths.First()), ".ini", true) != 0)) {
                    return new PortraitImageSetting[] { AddImageFile(filePaths.First()) };
                }

                // Every file, .ini sidecars included, is copied into the user folder after an
                // overwrite prompt. The lambda returns null for declined files and for .ini files,
                // so only copied image paths are collected.
                var acceptedFilePaths = filePaths.SelectNotDefault(path => {
                    var destination = Path.Combine(UserFolderPath, Path.GetFileName(path));
                    if (!File.Exists(destination) || Notice.ShowQuestion(Properties.Resources.Message_Confirm_Overwrite_ImageFile, Path.GetFileName(destination)) == MessageBoxResult.Yes) {
                        File.Copy(path, destination, true);
                        if (String.Compare(Path.GetExtension(destination), ".ini", true) != 0) {
                            return destination;
                        }
                    }
                    return null;
                }).ToArray();

                // Reloading reads the copied .ini sidecars into the matching image settings and
                // also recreates both providers.
                Load();

                // Each collected path is matched case-insensitively to exactly one reloaded
                // setting. An exception here is caught below and yields an empty result.
                return acceptedFilePaths.Select(item => Settings.Single(setting => String.Compare(item, setting.ImagePath, true) == 0)).ToArray();
            }
            catch (Exception ex) {
                Logger.WriteErrorLog(ex);
            }
            finally {
                Mouse.OverrideCursor = null;
            }
            return Enumerable.Empty<PortraitImageSetting>();
        }

        public PortraitImageSetting GetSettingFromPackage(Guid packageCode) {
            // Returns the first typical setting that lists the package code, or null if there is
            // none.
            return Settings.FirstOrDefault(setting => setting.RelatedPackages.Any(code => code == packageCode) && setting.IsTypical);
        }

        IEnumerator<PortraitImageSetting> IEnumerable<PortraitImageSetting>.GetEnumerator() {
            return Settings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return Settings.GetEnumerator();
        }
    }
}
