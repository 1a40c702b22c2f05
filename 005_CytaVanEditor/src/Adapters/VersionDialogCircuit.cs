/*
 * Serves as the view model for a version and license dialog. Title and Version come from
 * reflection on the executing assembly. ModuleGuideMessages builds a fresh list of module version
 * lines from the current generation and the product library on every read. OuterLicenses offers a
 * shared list of name and file pairs; assigning SelectedOuterLicense resolves the path, reads that
 * file and pushes its contents into OuterLicenseText. The commands open single license files
 * through Process.Start, or show an OuterLicenseViewer whose DataContext is this same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    public sealed class VersionDialogCircuit : ViewModelBase
    {
        /// <summary>
        /// The array is built once, on first access, and shared by every instance because the field
        /// is static. Its elements are anonymous objects, so it is exposed as a non-generic IList
        /// and consumers reach name and file by property name. Each file is a bare file name that
        /// still needs WithBasePath.
        /// </summary>
        static readonly Lazy<IList> outerLicenses
            = new Lazy<IList>(() => new[]
            {
                new { name="TTS (Common)", file="COPYRIGHT_TTS (common).txt" },
                new { name="TTS (ja-JP)", file="COPYRIGHT_TTS.txt" },
                new { name="TTS (en-US)", file="COPYRIGHT_TTS (en_US).txt" },
                new { name="TTS (zh-CN)", file="COPYRIGHT_TTS (zh_CN).txt" },
                new { name="SVSS", file="COPYRIGHT_SVSS.txt" },
                new { name="Microsoft Enterprise Library", file="COPYRIGHT_MSEL.txt" },
                new { name="Extended WPF Toolkit", file="COPYRIGHT_XWTK.txt" },
                new { name="Windows API Code Pack", file="COPYRIGHT_WAPICP.txt" },
            }
            );

        /// <summary>
        /// Holds the value returned by WithBasePath, not the raw value that was assigned.
        /// </summary>
        string selectedOuterLicense;
        string outerLicenseText;
        /// <summary>
        /// Each command field stays null until its property is first read. After that it holds the
        /// created command, which later reads reuse.
        /// </summary>
        ICommand showLicenseOfTalkLibrary;
        ICommand showLicenseOfSingLibrary;
        ICommand showLicenseOfMSEL;
        ICommand showLicenseOfXTK;
        ICommand showLicenseOfWAPICP;
        ICommand showLicensesCommand;

        #region Title / Version (Properties)

        /// <summary>
        /// アプリケーションのタイトル情報を取得します。
        /// </summary>
        public string Title
        {
            get
            {
                // Returns an empty string when the assembly carries no AssemblyTitleAttribute.
                // Otherwise it takes the title from the first attribute found.
                var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes == null || !attributes.Any())
                {
                    return String.Empty;
                }

                return (attributes.First() as AssemblyTitleAttribute).Title;
            }
        }

        /// <summary>
        /// アプリケーションのバージョン情報を取得します。
        /// </summary>
        public string Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        #endregion

        #region ModuleGuideMessages

        /// <summary>
        /// 接続中のアイテム（装置モジュール情報）を取得します。
        /// </summary>
        public IEnumerable<string> ModuleGuideMessages
        {
            get
            {
                try
                {
                    // The generation is refreshed before Current is read, so each read of this
                    // property reports the state at that moment.
                    ConcreteWareGeneration.UpdateCurrentGeneration();
                    var generation = ConcreteWareGeneration.Current;
                    var library = ObjectHolder.ProductLibrary;

                    // The talk synthesizer line is always first. Entries use the form "title
                    // version" with two spaces before the version.
                    var texts = new List<string>
                    {
                        // 話し言葉合成モジュール本体
                        string.Format("{0}  {1}",
                        Resources.VersionInfoDialog_ModuleVersion_TalkSynthesizer_Title,
                        generation.TTS.Version),

                    };

                    // A talk dictionary gets a line only when some available talk vocal source
                    // shares its language. For example, with ja-JP and en-US dictionaries but only
                    // a ja-JP source, one line is added.
                    foreach (var dictionarySetting in library.TalkDictionaries.Values)
                    {
                        // 読みデータ
                        if (library.AvailableTalkVocalSources.Any(item => item.Language == dictionarySetting.Language))
                        {
                            texts.Add(string.Format("{0} {1}  {2}",
                            ObjectHolder.LanguageTitleMap[dictionarySetting.Language],
                            Resources.VersionInfoDialog_ModuleVersion_TalkDictionary_Title,
                            generation.TTS.Dictionaries[dictionarySetting.Language].Version ));
                        }

                    }

                    texts.Add(string.Format("{0}  {1}",
                        Resources.VersionInfoDialog_ModuleVersion_SongSynthesizer_Title,
                        generation.SVSS.Version ));

                    foreach (var dictionarySetting in library.SongDictionaries.Values)
                    {
                        // Song dictionaries are filtered by the same check against
                        // AvailableTalkVocalSources, then looked up in the SVSS dictionaries.
                        if (library.AvailableTalkVocalSources.Any(item => item.Language == dictionarySetting.Language))
                        {
                            // 読みデータ
                            texts.Add(string.Format("{0} {1}  {2}", ObjectHolder.LanguageTitleMap[dictionarySetting.Language],
                                Resources.VersionInfoDialog_ModuleVersion_SongDictionary_Title,
                                generation.SVSS.Dictionaries[dictionarySetting.Language].Version));
                        }

                    }

                    // Talk voice lines are appended after all dictionary lines, and only when talk
                    // is available.
                    if (library.TalkIsAvailable)
                    {
                        // ボイス
                        texts.AddRange(generation.TTS.SoundSources.Select(item => string.Format("{0} {1}  {2}",
                            item.Name,
                            Resources.VersionInfoDialog_ModuleVersion_TalkDataSource_Title,
                            item.Version )));
                    }

                    // Song voice lines come last, and only when singing is available.
                    if (library.SongIsAvailable)
                    {
                        // ボイス
                        texts.AddRange(generation.SVSS.SoundSources.Select(item => string.Format("{0} {1}  {2}",
                            item.Name,
                            Resources.VersionInfoDialog_ModuleVersion_SongDataSource_Title,
                            item.Version )));
                    }

                    return texts;
                }
                catch (Exception ex)
                {
                    // エラーログを記録し、nullを返す
                    Logger.WriteErrorLog(ex, "モジュールバージョン参照時");
                    // Any exception along the way discards the partly built list. It is logged,
                    // and the property yields null instead of an empty sequence.
                    return null;
                };
            }
        }

        #endregion

        #region OuterLicenses, SelectedOuterLicenseIndex, SelectedOuterLicense

        /// <summary>
        /// 外部製品のライセンス情報一覧を取得します。
        /// </summary>
        public IList OuterLicenses
        {
            get
            {
                return outerLicenses.Value;
            }
        }

        /// <summary>
        /// OuterLicensesの選択インデックスを取得します。
        /// </summary>
        public int SelectedOuterLicenseIndex
        {
            get
            {
                // Fixed at 0, so a bound selector starts on the first entry, "TTS (Common)".
                return 0;
            }
        }

        /// <summary>
        /// 外部製品ライセンス情報を取得・設定します。
        /// </summary>
        public string SelectedOuterLicense
        {
            get
            {
                return this.selectedOuterLicense;
            }
            set
            {
                if (this.selectedOuterLicense != value)
                {
                    // The notification is raised before the read. The resolved path is therefore
                    // published even when reading the file fails.
                    this.selectedOuterLicense = Settings.Default.WithBasePath(value);
                    NotifyPropertyChanged("SelectedOuterLicense");
                    try
                    {
                        // FileShare.Read lets other readers keep the file open at the same time.
                        using (var stream = new StreamReader(File.Open(this.selectedOuterLicense, FileMode.Open, FileAccess.Read, FileShare.Read)))
                        {
                            this.OuterLicenseText = stream.ReadToEnd();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure OuterLicenseText is left unchanged, so it still shows the
                        // previous license text.
                        Logger.WriteErrorLog(ex, "外部製品ライセンス情報読み取り時のエラー");
                    }
                }
            }
        }

        /// <summary>
        /// 表示する外部製品ライセンス文字列を取得・設定します。
        /// </summary>
        public string OuterLicenseText
        {
            get
            {
                return outerLicenseText;
            }
            set
            {
                // Notifications are raised only on a real change, which avoids redundant UI
                // updates when the same text is loaded again.
                if (this.outerLicenseText != value)
                {
                    this.outerLicenseText = value;
                    NotifyPropertyChanged("OuterLicenseText");
                }
            }
        }

        #endregion

        #region ShowLicenseOfTalkLibrary

        public ICommand ShowLicenseOfTalkLibrary
        {
            get
            {
                // The ?? with an assignment creates the command on first read and caches it in the
                // field. Every later read returns that same instance.
                return showLicenseOfTalkLibrary ??
                (
                showLicenseOfTalkLibrary = DelegateCommand.Create(() =>
                    {
                        // Hands the resolved path of the ja-JP TTS license to Process.Start, so
                        // the file opens outside this application.
                        Process.Start(Settings.Default.WithBasePath("COPYRIGHT_TTS.txt"));

                    })
                );
            }
        }

        #endregion

        #region ShowLicenseOfSingLibrary

        public ICommand ShowLicenseOfSingLibrary
        {
            get
            {
                return showLicenseOfSingLibrary ??
                (
                showLicenseOfSingLibrary = DelegateCommand.Create(() =>
                    {
                        // Same pattern as the talk command, for the SVSS license file.
                        Process.Start(Settings.Default.WithBasePath("COPYRIGHT_SVSS.txt"));

                    })
                );
            }
        }

        #endregion

        #region ShowLicenseOfMSEL

        public ICommand ShowLicenseOfMSEL
        {
            get
            {
                return showLicenseOfMSEL ??
                (
                showLicenseOfMSEL = DelegateCommand.Create(() =>
                    {
                        Process.Start(Settings.Default.WithBasePath("COPYRIGHT_MSEL.txt"));

                    })
                );
            }
        }

        #endregion

        #region ShowLicenseOfXTK

        public ICommand ShowLicenseOfXTK
        {
            get
            {
                return showLicenseOfXTK ??
                (
                showLicenseOfXTK = DelegateCommand.Create(() =>
                    {
                        Process.Start(Settings.Default.WithBasePath("COPYRIGHT_XWTK.txt"));

                    })
                );
            }
        }

        #endregion

        #region ShowLicenseOfWAPICP

        public ICommand ShowLicenseOfWAPICP
        {
            get
            {
                return showLicenseOfWAPICP ??
                (
                showLicenseOfWAPICP = DelegateCommand.Create(() =>
                    {
                        Process.Start(Settings.Default.WithBasePath("COPYRIGHT_WAPICP.txt"));

                    })
                );
            }
        }

        #endregion

        #region ShowLicensesCommand

        public ICommand ShowLicensesCommand
        {
            get
            {
                return showLicensesCommand ??
                (
                showLicensesCommand = DelegateCommand.Create(() =>
                {
                    // ShowDialog blocks until the viewer closes. Because DataContext is this
                    // instance, a selection made in the viewer stays in SelectedOuterLicense and
                    // OuterLicenseText for later openings.
                    new OuterLicenseViewer()
                    {
                        // The owner is the single active window, with MainWindow used when no
                        // window is active.
                        Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(item => item.IsActive) ?? Application.Current.MainWindow,
                        DataContext = this,
                    }
                    .ShowDialog();

                })
                );
            }
        }


        #endregion

    }
}
