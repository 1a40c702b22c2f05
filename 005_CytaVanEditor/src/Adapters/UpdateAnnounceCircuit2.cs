/*
 * Finds a newer release through an authorizing service and prepares it to be installed by a
 * separate helper process. CheckNewer takes the newest non-prerelease entry above the running
 * version, picks the target for the package edition and display language, stores the installer
 * name that fits the process bitness, and strips common indentation from the description.
 * ShowDialog keeps the dialog it opens, and UpdateCommand relies on it. UpdateCommand writes the
 * helper files into a temp download folder, downloads the installer beside them, starts the helper
 * and reads its Y/N answer over a named pipe. A Y sets RequiresShutdown and closes the dialog,
 * whose Closed handler quits the application. ClearWreck removes that folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters {
    public sealed class UpdateAnnounceCircuit2 : ViewModelBase {
        private string newerVersion;
        public string NewerVersion {
            get => this.newerVersion;
            set {
                if (this.newerVersion != value) {
                    this.newerVersion = value;
                    this.NotifyPropertyChanged(nameof(NewerVersion));
                }
            }
        }

        private string newerDescription;
        public string NewerDescription {
            get => this.newerDescription;
            set {
                if (this.newerDescription != value) {
                    this.newerDescription = value;
                    this.NotifyPropertyChanged(nameof(NewerDescription));
                }
            }
        }

        public bool HasNewer => !string.IsNullOrEmpty(this.NewerVersion);

        public string Title => string.Format(Resources.UpdateAnnounceDialog_Title, Assembly.GetEntryAssembly().GetName().Version);

        /// <summary>
        /// The directory of this path is the download folder shared by UpdateCommand, CreateUpdater
        /// and ClearWreck.
        /// </summary>
        private static readonly string updaterPath = Path.Combine(Path.GetTempPath(), @"CytaVan\Download\__ccs_update__\updater.exe");

        private string newerInstallerName;
        /// <summary>
        /// Set only when the helper answers "Y"; it is read by the dialog's Closed handler.
        /// </summary>
        public bool RequiresShutdown { get; private set; }

        private UpdateAnnounceDialog2 dialog;

        public VersionCheckResult CheckNewer() {
            try {
                // Without any network interface, the check returns Failed before calling the
                // service.
                if (!NetworkInterface.GetIsNetworkAvailable()) return VersionCheckResult.Failed;

                var thisVersion = Assembly.GetExecutingAssembly().GetName().Version;
                var desc = Authorizer.InvokeService(service => service.GetUpdateInformationWithSuffix("_x64"));
                if (string.IsNullOrEmpty(desc)) return VersionCheckResult.Failed;
                var elements = XElement.Parse(desc).Elements("Publicity");
                if (!elements.Any()) return VersionCheckResult.Failed;
                // Keeps entries with no About attribute or one of the listed About values, sorted
                // by version ascending. An entry without a Version attribute throws, which ends in
                // Failed.
                var versions = elements.Select(item => new { Element = item, About = item.Attribute("About"), Version = new Version(item.Attribute("Version").Value), Prerelease = item.Attribute("Prerelease")}).Where(item => item.About == null || item.About.Value.In("CytaVan Creative Studio", "CCS", "Editor", "Host")).OrderBy(item => item.Version).ToArray();
                if (!versions.Any()) return VersionCheckResult.TheLatest;
                // A placeholder with the same anonymous shape, so that an entry can be assigned to
                // it; a null Version means nothing newer was adopted.
                var nv = new {Element = default(XElement), About = default(XAttribute), Version = default(Version), Prerelease = default(XAttribute)};
                // Prerelease entries are skipped unless the attribute reads "false" in any case.
                // With 2.0 marked true and 1.9 unmarked, 1.9 is chosen.
                var newerVersion = versions.LastOrDefault(item => item.Prerelease == null || string.Compare(item.Prerelease.Value, "false", true) == 0);
                if (newerVersion == null) {
                    return VersionCheckResult.TheLatest;
                } else if (thisVersion < newerVersion.Version) nv = newerVersion;
                if (nv.Version != null) {
                    var targetElements = nv.Element.Elements("Target");
                    XElement target = null;
                    // Product matches edition and display language, then falls back to ja-JP. Free
                    // matches edition only. Any other model leaves target null, so the result is
                    // TheLatest.
                    switch (App.PackageModel) {
                        case PackageModel.Product:
                            target = targetElements.FirstOrDefault(item => string.Compare(item.AttributeOf("Edition"), "Product", true) == 0 && string.Compare(item.AttributeOf("Language"), ObjectHolder.RuntimeSettings.Ambient.DisplayLanguage.Name, true) == 0);
                            if (target == null) target = targetElements.FirstOrDefault(item => string.Compare(item.AttributeOf("Edition"), "Product", true) == 0 && string.Compare(item.AttributeOf("Language"), "ja-JP", true) == 0);
                            break;
                        case PackageModel.Free:
                            target = targetElements.FirstOrDefault(item => string.Compare(item.AttributeOf("Edition"), "Free", true) == 0);
                            break;
                    }
                    if (target != null && nv.Version != thisVersion) {
                        this.NewerVersion = nv.Version.ToString();
                        // Installer
                        var targetInstaller = target.Element("Installer");
                        if (targetInstaller != null) {
                            var nameElements = targetInstaller.Elements("Name");
                            if (nameElements.Any()) {
                                // The field is only set when Installer and Name elements exist, so
                                // otherwise it keeps any earlier value. No Name with a matching
                                // Platform gives null.
                                this.newerInstallerName = (Environment.Is64BitProcess ? nameElements.FirstOrDefault(item => item.AttributeOf("Platform").In("x64", "64bit") ) : nameElements.FirstOrDefault(item => item.AttributeOf("Platform").In("x86", "32bit"))).IfNotNull(a => a.Value);
                            }
                        }
                        // Description
                        var descriptionElement = target.Element("Description");
                        if (descriptionElement != null) {
                            var tokens = descriptionElement.Value.Split('\n');
                            if (tokens.Any()) {
                                if (tokens.Length > 1) {
                                    // インデントを削除する。
                                    var indent = -1;
                                    for (var i = 1; i < tokens.Length && indent == -1; i++) {
                                        indent = tokens[i].IndexOf(c => c != ' ');
                                    }
                                    if (indent == -1) indent = 0;
                                    // The pattern strips that many whitespace characters. With "\n
                                    // First\n    Second" the indent is 4 and the pattern is
                                    // \s{4}(?<value>.*). The empty first token is skipped, giving
                                    // "First\r\nSecond".
                                    var pattern = $@"\s{{{indent}}}(?<value>.*)";
                                    // Lines the pattern does not match, such as empty ones, are
                                    // kept as they are.
                                    this.NewerDescription = string.Join("\r\n", tokens.Skip(string.IsNullOrEmpty(tokens[0]) ? 1 : 0).Aggregate(new List<string>(), (_buffer, token) => {
                                        var match = token.Match(pattern);
                                        _buffer.Add(match.Success ? match.Groups["value"].Value : token);
                                        return _buffer;
                                    }));
                                } else {
                                    // A description without line breaks is just trimmed.
                                    this.NewerDescription = tokens[0].Trim();
                                }
                            }
                        }
                        // NewerWasFound is returned even when no installer name or description was
                        // found.
                        return VersionCheckResult.NewerWasFound;
                    }
                }
                Logger.WriteLog(TraceEventType.Information, "アップデートチェック完了");
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex, "アップデートチェック時");
                return VersionCheckResult.Failed;
            }
            return VersionCheckResult.TheLatest;
        }

        public void ShowDialog(bool asModal) {
            if (this.HasNewer) {
                // The dialog is kept so that UpdateCommand can close it after the helper agrees.
                this.dialog = new UpdateAnnounceDialog2 {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                // The updater waits for this process to end once it has answered Y (UpdateCommand).
                this.dialog.Closed += (_, __) => { if (this.RequiresShutdown) App.Current.MainWindowCircuit.QuitForUpdate(); };
                if (asModal) {
                    this.dialog.ShowDialog();
                } else this.dialog.Show();
            }
        }

        /// <summary>
        /// Recursively deletes the whole download folder, including the helper and the installer.
        /// Errors are only logged.
        /// </summary>
        public static void ClearWreck() {
            try {
                var downloadFolder = Path.GetDirectoryName(UpdateAnnounceCircuit2.updaterPath);
                if (Directory.Exists(downloadFolder)) {
                    Directory.Delete(downloadFolder, true);
                }
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex);
            }
        }

        private ICommand updateCommand;
        public ICommand UpdateCommand {
            get => this.updateCommand ?? (this.updateCommand = DelegateCommand.Create(() => {
                try {
                    // Stops when the user declines or SaveIfModified returns false, before
                    // anything is written to disk.
                    if (Notice.ShowQuestion(Resources.Message_Confirm_QuitApplicationForUpdate) == MessageBoxResult.No || !App.Current.MainWindowCircuit.SaveIfModified()) return;
                    var downloadFolder = Path.GetDirectoryName(UpdateAnnounceCircuit2.updaterPath);
                    Directory.CreateDirectory(downloadFolder);
                    // The helper is written before the installer download starts. If it cannot be
                    // created, the failure is logged and no notice is shown.
                    if (!this.CreateUpdater(UpdateAnnounceCircuit2.updaterPath)) {
                        Logger.WriteLog(TraceEventType.Error, "更新ヘルパ作成失敗");
                        return;
                    }
                    var requestPath = $"http://storage.example/product/{this.newerInstallerName}";
                    var destinationPath = Path.Combine(downloadFolder, this.newerInstallerName);
                    var driver = new ProductDownloadDriver();
                    driver.Download(requestPath, destinationPath, (_, e) => {
                        if (e.Error != null || !File.Exists(UpdateAnnounceCircuit2.updaterPath) || !File.Exists(destinationPath)) {
                            // A cancelled download ends silently, while an error or a missing file
                            // shows a warning.
                            if (!e.Cancelled) Notice2.ShowWarning(Resources.Message_Error_Download);
                            return;
                        }

                        var pipeName = "messaging.example/update";
                        // The pipe server exists before the helper starts, so the helper can
                        // connect with the name passed to it as its last argument.
                        using (var pipe = new NamedPipeServerStream(pipeName)) {
                            using (var streamReader = new StreamReader(pipe)) {
                                // 更新ヘルパ(updater.exe)を起動し、
                                // 更新ヘルパがメインプロセスに接続しに来るまで待機する。
                                var process = new Process();
                                process.StartInfo = new ProcessStartInfo {
                                    FileName = UpdateAnnounceCircuit2.updaterPath,
                                    Arguments = $"{Process.GetCurrentProcess().Id} \"{Assembly.GetExecutingAssembly().Location}\" \"{destinationPath}\" {pipeName}"
                                };
                                process.Start();

                                // Blocks until the helper connects, then reads one line as its
                                // answer.
                                pipe.WaitForConnection();
                                var response = streamReader.ReadLine();
                                switch (response) {
                                    case "Y":
                                        // The flag must be set before Close, because the Closed
                                        // handler reads it to trigger QuitForUpdate.
                                        this.RequiresShutdown = true;
                                        this.dialog.Close();
                                        return;
                                    // "N" or any other reply leaves the application running, and
                                    // the pipe is disposed.
                                    case "N":
                                        return;
                                }
                            }
                        }
                    }, null);
                } catch (Exception ex) {
                    Logger.WriteErrorLog(ex, "アプリケーションの更新準備");
                    Notice.ShowError(Resources.Message_Error_Installation);
                }
            }));
        }

        /// <summary>
        /// Asks the service for the helper files of the running version, keyed by file name, with
        /// "&lt;main&gt;" marking the main program. The main program is written to destinationPath
        /// and the other files beside it, and existing files are overwritten. An empty result
        /// returns false. A missing main entry throws and is caught, and any failure is logged and
        /// returns false.
        /// </summary>
        private bool CreateUpdater(string destinationPath) => Authorizer.InvokeService(serviceClient => {
            try {
                var mainFileDescriptor = "<main>";
                var files = serviceClient.GetUpdateHelper2(Assembly.GetExecutingAssembly().GetName().Version.ToString(), mainFileDescriptor);
                if (files.IsNullOrEmpty()) {
                    return false;
                }
                if (!files.TryGetValue(mainFileDescriptor, out var main)) {
                    throw new Exception("自動アップデートプログラム取得元にメインプログラムの設定がない。サーバ設定を見直せ。");
                }
                using (var writer = File.Open(destinationPath, FileMode.Create, FileAccess.Write, FileShare.Read)) {
                    writer.Write(main, 0, main.Length);
                }
                // The main entry is removed so that the loop writes only the companion files.
                files.Remove(mainFileDescriptor);
                foreach (var file in files) {
                    using (var writer = File.Open(Path.Combine(Path.GetDirectoryName(destinationPath), file.Key), FileMode.Create, FileAccess.Write, FileShare.Read)) {
                        writer.Write(file.Value, 0, file.Value.Length);
                    }
                }
                return true;
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex);
                return false;
            }
        });
    }
}
