/*
 * Asks an update feed over HTTP for version lists and records whether a newer version may be
 * offered and whether the running version is still permitted. CheckNewerVersion picks the list for
 * the given package model, keeps the versions at or above the running one, and sets NewerVersion,
 * NewerDescription and ThisVersionIsAvailable from them. ShowDialog then opens the announcement
 * window bound to this object, but only after a newer version was recorded. BrowseCommand opens
 * the online help address with the shell.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters {
    public sealed class UpdateAnnounceCircuit : ViewModelBase {
        public string UsingVersion => Assembly.GetEntryAssembly().GetName().Version.ToString();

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

        /// <summary>
        /// Computed on each read from NewerVersion, so it stays false until CheckNewerVersion has
        /// stored a version.
        /// </summary>
        public bool HasNewer => !string.IsNullOrEmpty(this.NewerVersion);

        /// <summary>
        /// Becomes false only when the lowest listed version at or above the running one carries
        /// Permission false; an empty match or any failure sets it true.
        /// </summary>
        public bool ThisVersionIsAvailable { get; private set; }

        private const string updateCheckUrl = "http://updatecheck.example/UPDATE";

        public VersionCheckResult CheckNewerVersion(PackageModel targetModel) {
            try {
                var thisVersion = Assembly.GetExecutingAssembly().GetName().Version;
                var client = new WebClient { Encoding = Encoding.UTF8 };
                // Custom builds a proxy from the network settings, and Disabled sets null for a
                // direct connection; any other value keeps the WebClient default proxy.
                switch (ObjectHolder.RuntimeSettings.Network.WebProxyMethod) {
                    case WebProxyMethod.Custom:
                        client.Proxy = new WebProxy(ObjectHolder.RuntimeSettings.Network.WebProxyAddress, ObjectHolder.RuntimeSettings.Network.BypassProxyOnLocal);
                        break;
                    case WebProxyMethod.Disabled:
                        client.Proxy = null;
                        break;
                }
                var versionLists = XElement.Load(new StringReader(client.DownloadString(updateCheckUrl))).Elements("VersionList");
                if (!versionLists.Any()) return VersionCheckResult.Failed;
                // Id is compared with the numeric form of the enum ("D" format), so a model whose
                // value is 1 matches Id="1"; with no match the first list is used.
                var element = versionLists.FirstOrDefault(item => item.AttributeOf("Id") == Enum.Format(typeof(PackageModel), targetModel, "D")) ?? versionLists.First();
                var version = element.Elements("Version").Select(item => new {Version = new Version(item.AttributeOf("Number")), IsRenewable = Convert.ToBoolean(item.AttributeOf("Update")), IsValid = Convert.ToBoolean(item.AttributeOf("Permission")), Description = item.Value }).Where(item => item.Version >= thisVersion).OrderBy(item => item.Version).ToArray();
                if (version.Any()) {
                    this.ThisVersionIsAvailable = version.First().IsValid;
                    var newerVersion = version.Last();
                    // A newer entry counts only when both its Update and Permission flags are
                    // true; otherwise the method falls through to TheLatest.
                    if (newerVersion.Version != thisVersion && newerVersion.IsRenewable && newerVersion.IsValid) {
                        this.NewerVersion = newerVersion.Version.ToString();
                        this.NewerDescription = newerVersion.Description;
                        return VersionCheckResult.NewerWasFound;
                    }
                } else {
                    // No listed version at or above the running one is read as "still permitted".
                    this.ThisVersionIsAvailable = true;
                }
                Logger.WriteLog(TraceEventType.Information, "アップデートチェック完了");
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex);
                // A failed check still marks the running version as usable.
                this.ThisVersionIsAvailable = true;
                return VersionCheckResult.Failed;
            }
            return VersionCheckResult.TheLatest;
        }

        public void ShowDialog(bool asModal) {
            if (this.HasNewer) {
                var dialog = new UpdateAnnounceDialog {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                if (asModal) {
                    dialog.ShowDialog();
                } else dialog.Show();
            }
        }

        private ICommand browseCommand;
        public ICommand BrowseCommand {
            // The command is built on first access and then reused.
            get => this.browseCommand ?? (this.browseCommand = DelegateCommand.Create(() => {
                try {
                    // Shell execution lets the help address open in its default handler; any
                    // failure is logged and reported with the address.
                    Process.Start(new ProcessStartInfo { FileName = Settings.Default.OnlineHelpURL, UseShellExecute = true });
                } catch (Exception ex) {
                    Logger.WriteErrorLog(ex);
                    Notice.ShowWarning(string.Format(Resources.Message_Error_ShowHelp, Settings.Default.OnlineHelpURL));
                }
            }));
        }

        private XElement Download(string url, TimeSpan timeout) {
            var webRequest = WebRequest.Create(url);
            // The timeout is given to the request in whole milliseconds, so 10 seconds becomes
            // 10000.
            webRequest.Timeout = (int)timeout.TotalMilliseconds;
            return XElement.Load(new StringReader(new StreamReader(webRequest.GetResponse().GetResponseStream(), Encoding.UTF8).ReadToEnd()));
        }
    }
}
