/*
 * Downloads and installs the product tied to a product key, then refreshes the shared license list
 * and either authorizes the key or reports the result. The installer is fetched into a temp
 * folder, run elevated through msiexec, and its outcome is judged by whether a matching license
 * appears once products are rescanned. ReadLicenses builds license entries from subkeys under the
 * HKLM product key, keeping only package codes the product library knows.
 * FindNewProductsAndCapture merges those entries into the static licenses field without dropping
 * any it already holds. The remaining helpers collect hardware, OS and network descriptions
 * through WMI and NetworkInterface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CytaVan.Editor.Data;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.Utilities;
using Microsoft.Win32;

namespace CytaVan.Editor.MissionAssistant
{
    public static partial class Authorizer
    {
        // 実行時認証/認証解除時のUI制御
        private static void AuthorizeAtRuntime完了時にUIを更新(Guid? packageCode)
        {
            // When a scene already exists the refresh runs immediately on the calling thread;
            // otherwise it is deferred until the dispatcher reaches Loaded priority.
            if (App.Current.MainWindowCircuit.CurrentScene != null)
            {
                App.Current.MainWindowCircuit.CurrentScene.UpdateVocalList();
                App.Current.MainWindowCircuit.CurrentScene.UpdatePortraitImage(packageCode);
                App.Current.MainWindowCircuit.Sequence.PhraseClipCatalogue.Restore();
                App.Current.MainWindowCircuit.CurrentScene.NotifyNewFeatureAddtion();
                ConcreteWareGeneration.UpdateCurrentGeneration();
            }
            else
            {
                // The scene is checked again inside the queued action; if it is still null then,
                // the refresh is skipped entirely.
                App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    if (App.Current.MainWindowCircuit.CurrentScene != null)
                    {
                        App.Current.MainWindowCircuit.CurrentScene.UpdateVocalList();
                        App.Current.MainWindowCircuit.CurrentScene.UpdatePortraitImage(packageCode);
                        App.Current.MainWindowCircuit.Sequence.PhraseClipCatalogue.Restore();
                        App.Current.MainWindowCircuit.CurrentScene.NotifyNewFeatureAddtion();
                        ConcreteWareGeneration.UpdateCurrentGeneration();
                    }
                }));
            }
        }

        private static void プロダクトキーに紐付く音源をダウンロードしてインストール(string fileName, string productKey, bool synchronousInstallation)
        {
            // The folder is created under the user's temp path; CreateDirectory does nothing if it
            // already exists, so repeated downloads reuse it.
            var folder = Path.Combine(Path.GetTempPath(), $"CytaVan\\Download");
            Directory.CreateDirectory(folder);
            var destinationPath = Path.Combine(folder, fileName);

            var url = $"https://storage.example/product/{fileName}";

            // Clears any override cursor so the pointer is normal while the download runs.
            Mouse.OverrideCursor = null;
            var driver = new Adapters.ProductDownloadDriver();
            // The completion callback counts a download as successful only when no error was
            // reported and the file is actually on disk.
            driver.Download(url, destinationPath, (_, e) =>
            {
                if (e.Error == null && File.Exists(destinationPath))
                {
                    // Runs msiexec with /i on the downloaded file and the RunAs verb, which asks
                    // Windows for elevation; it waits at most 15 minutes (900,000 ms) before
                    // reading the exit code.
                    Func<int> task = () =>
                    {
                        var process = new Process
                        {
                            StartInfo = new ProcessStartInfo
                            {
                                FileName = "msiexec.exe",
                                Arguments = $"/i \"{destinationPath}\"",
                                Verb = "RunAs"
                            }
                        };
                        process.Start();
                        process.WaitForExit((int)TimeSpan.FromMinutes(15).TotalMilliseconds);
                        return process.ExitCode;
                    };

                    // Shared by the synchronous and asynchronous paths, so each receives the
                    // installer exit code plus an AggregateException, or null when none was
                    // thrown.
                    Action<int, AggregateException> followingProcess = (result, _exception) =>
                    {
                        if (_exception != null)
                        {
                            // Takes the first Win32Exception among the inner exceptions, if any;
                            // other exception types fall through to the generic error branch.
                            var exception = _exception.InnerExceptions.Select(item => item as Win32Exception).FirstOrDefault(item => item != null);
                            // This specific error-code pair is the one logged as the elevation
                            // request being refused, so it is reported as a cancellation rather
                            // than as an installation error.
                            if (exception != null && exception.ErrorCode == -2147467259 && exception.NativeErrorCode == 1223)
                            {
                                Logger.WriteLog(TraceEventType.Information, "UACによる実行許可要求が拒否された");
                                Notice.ShowInformation(Properties.Resources.Message_License_Information_InstallationCanceled);
                            }
                            else
                            {
                                Logger.WriteErrorLog(_exception);
                                Notice.ShowError(Properties.Resources.Message_License_Warning_InstallationError);
                            }
                        }
                        else
                        {
                            // Exit code 1602 is shown as a cancellation. Every other code, nonzero
                            // ones included, goes on to the rescan, so success is decided by the
                            // license lookup below rather than by the exit code.
                            if (result == 1602)
                            {
                                Notice.ShowInformation(Properties.Resources.Message_License_Information_InstallationCanceled);
                            }
                            else
                            {
                                try
                                {
                                    Mouse.OverrideCursor = Cursors.Wait;

                                    // With a scene present, product recognition goes through the
                                    // scene; without one, the product library and this class's
                                    // license list are rescanned directly.
                                    if (App.Current.MainWindowCircuit.CurrentScene != null)
                                    {
                                        App.Current.MainWindowCircuit.CurrentScene.起動後にインストールされた製品を認識するための儀式();
                                    }
                                    else
                                    {
                                        ObjectHolder.ProductLibrary.FindNewProductsAndCapture();
                                        Authorizer.FindNewProductsAndCapture();
                                    }

                                    // Finds the registered product whose prefix starts the key. If
                                    // two prefixes match, SingleOrDefault throws and the catch
                                    // below logs the exception.
                                    var product = registeredProducts.Value.SingleOrDefault(item => productKey.StartsWith(item.Prefix));
                                    // Looks for a license on the product's package that is not a
                                    // key product.
                                    var license = licenses.SingleOrDefault(item => item.PackageCode == product.PackageCode && !item.ContainsKeyProduct);

                                    if (license != null)
                                    {
                                        Logger.WriteLog(TraceEventType.Information, "インストール完了");
                                        if (license.IsActivated)
                                        {
                                            Notice.ShowInformation(Properties.Resources.Message_License_Information_InstallationCompleted);
                                        }
                                        else
                                        {
                                            // A newly installed but unactivated license is
                                            // authorized at runtime with the same product key.
                                            AuthorizeAtRuntime(productKey, false);
                                        }

                                        // The installer is deleted only after a matching license
                                        // is found; otherwise it stays in the temp folder.
                                        if (File.Exists(destinationPath))
                                        {
                                            File.Delete(destinationPath);
                                        }
                                    }
                                    else
                                    {
                                        Logger.WriteLog(TraceEventType.Information, "インストール失敗");
                                    }
                                }
                                catch (Exception exception)
                                {
                                    Logger.WriteErrorLog(exception);
                                }
                                finally
                                {
                                    // Resets the wait cursor whether recognition succeeds or
                                    // throws.
                                    Mouse.OverrideCursor = null;
                                }
                            }
                        }
                    };

                    // The synchronous path blocks the calling thread for up to the 15-minute wait.
                    if (synchronousInstallation)
                    {
                        // Stays -1 if the task throws before producing an exit code.
                        var result = -1;
                        AggregateException exception = null;
                        try
                        {
                            result = task();
                        }
                        catch (Exception e2)
                        {
                            // Wrapping the exception gives followingProcess the same
                            // AggregateException shape as a task's Exception property.
                            exception = new AggregateException(new[] { e2 });
                        }
                        followingProcess(result, exception);
                    }
                    else
                    {
                        // The continuation is scheduled on the synchronization context captured
                        // here. FromCurrentSynchronizationContext throws if the calling thread has
                        // none, so this must be called from a thread such as the UI dispatcher.
                        Task.Factory.StartNew<int>(task).ContinueWith(task2 =>
                        {
                            followingProcess(task2.Result, task2.Exception);
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
                else if (!e.Cancelled)
                {
                    // A cancelled download ends silently; only other failures show the download
                    // warning.
                    Notice2.ShowWarning(Properties.Resources.Message_Error_Download);
                }
            }, null);
        }

        // ライセンス情報取得
        private static IEnumerable<ProductLicense> ReadLicenses()
        {
            try
            {
                // Licenses for the two special package codes checked below point at this
                // application path instead of their own subkey.
                var appPath = @"Software\CytaVan\Creative Studio\Product";
                var rootPath = @"Software\CytaVan\Product";

                // The root key is opened read-only under HKLM.
                using (var key = Registry.LocalMachine.OpenSubKey(rootPath))
                {
                    if (key == null)
                    {
                        // A missing root key becomes a generic exception, which the catch below
                        // logs and rethrows, so callers get a failure rather than an empty list.
                        throw new Exception();
                    }

                    // Snapshots the product library once so every subkey is matched against the
                    // same set.
                    var products = ObjectHolder.ProductLibrary.ToArray();

                    // Each subkey name is split at the first space, GetFileName strips any path
                    // part, and the result is parsed as a Guid, which throws on malformed names
                    // and fails the whole read. Subkeys whose package code has no product in the
                    // library are skipped, and key products are ordered first. ToArray runs inside
                    // the using block because the query reads the key while enumerating.
                    return (from keyName in key.GetSubKeyNames()
                            select new
                            {
                                keyName,
                                packageCodeString = Path.GetFileName(keyName.Split(' ')[0])
                            } into a
                            select new
                            {
                                a,
                                packageCode = new Guid(a.packageCodeString)
                            }
                            into a
                            select new
                            {
                                a,
                                product = products.SingleOrDefault(product => product.PackageCode == a.packageCode)
                            }
                            into a
                            where a.product != null
                            select new ProductLicense(a.a.packageCode,
                                  Registry.GetValue(Path.Combine(key.Name, a.a.a.keyName), "ProductName", null) as string,
                                  a.a.packageCode == spPackageCode || a.a.packageCode == independentPackageCode ? appPath : Path.Combine(rootPath, a.a.a.packageCodeString),
                                  keyPackages.Contains(a.a.packageCode),
                                  a.product is ProductPackData) into item
                            orderby item.ContainsKeyProduct descending
                            select item)
                            .ToArray();
                }
            }
            catch (Exception exception)
            {
                // Logs and rethrows, so callers still see the failure.
                Logger.WriteErrorLog(exception, "製品情報読み取り失敗");
                throw;
            }
        }

        /// <summary>
        /// The first call stores the scan as is. Later calls append only package codes not seen
        /// yet: with A and B held and a scan finding B and C, the result is A, B, C. Entries no
        /// longer in the registry are never removed.
        /// </summary>
        public static void FindNewProductsAndCapture()
        {
            var buffer = ReadLicenses();
            if (licenses == null)
            {
                licenses = buffer;
            }
            else
            {
                // The list is rebuilt only when the scan contains at least one new package code;
                // otherwise the existing array is kept.
                if (!buffer.All(item => licenses.Any(license => license.PackageCode == item.PackageCode)))
                {
                    var list = new List<ProductLicense>(licenses);
                    list.AddRange(buffer.Where(item => !list.Any(license => license.PackageCode == item.PackageCode)));
                    licenses = list.ToArray();
                }
            }
        }

        // NICアドレス取得
        private static IEnumerable<string> GetNIAddresses()
        {
            // Only physical-style interface types are kept, so interfaces such as loopback and
            // tunnel are excluded.
            var types = new[]
            {
                NetworkInterfaceType.Ethernet,
                NetworkInterfaceType.Ethernet3Megabit,
                NetworkInterfaceType.FastEthernetT,
                NetworkInterfaceType.FastEthernetFx,
                NetworkInterfaceType.GigabitEthernet,
                NetworkInterfaceType.Wireless80211,
                NetworkInterfaceType.GenericModem,
                NetworkInterfaceType.Isdn,
                NetworkInterfaceType.BasicIsdn,
                NetworkInterfaceType.PrimaryIsdn,
                NetworkInterfaceType.Fddi
            };

            // The query is lazy, so the interfaces are enumerated each time the result is
            // iterated. PhysicalAddress.ToString gives the address as hex digits without
            // separators.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(item => types.Contains(item.NetworkInterfaceType))
                .Select(item => item.GetPhysicalAddress().ToString());
        }

        // サウンドデバイスのIDを取得
        private static IEnumerable<string> GetSoundDeviceIds()
        {
            // This lookup has no try block, so WMI failures propagate to the caller, unlike the
            // name and description helpers below.
            var seacher = new ManagementObjectSearcher("select DeviceID from Win32_SoundDevice");
            var id = seacher.Get().Cast<ManagementBaseObject>().Aggregate(new List<string>(), (buffer, item) =>
            {
                buffer.Add(item["DeviceID"].ToString());
                return buffer;
            });

            if (id.IsNullOrEmpty())
            {
                // An empty result is replaced by the literal string "null", so callers always get
                // at least one entry.
                id.Add("null");
            }

            return id;
        }

        // CPUの説明文を取得
        private static string[] GetCPUDescriptions()
        {
            try
            {
                var seacher = new ManagementObjectSearcher("select Name from Win32_Processor");
                // Any failure, including a null Name, yields an empty array.
                return seacher.Get().Cast<ManagementBaseObject>().Select(item => item["Name"].ToString()).ToArray();
            }
            catch
            {
                return new string[0];
            }
        }

        // TotalPhysicalMemorySizeを取得
        private static string GetTotalPhysicalMemorySize()
        {
            try
            {
                var seacher = new ManagementObjectSearcher("select TotalVisibleMemorySize from Win32_OperatingSystem");
                // TotalVisibleMemorySize is reported in kilobytes, and shifting right by 10
                // divides by 1024: 16,777,216 KB becomes "16384MB". No rows gives an empty string.
                return seacher.Get().Cast<ManagementBaseObject>().Select(item => $"{Convert.ToUInt64(item["TotalVisibleMemorySize"]) >> 10}MB").FirstOrDefault() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        // ビデオコントローラの名前を取得
        private static string[] GetVideoControlDeviceNames()
        {
            try
            {
                var seacher = new ManagementObjectSearcher("select Caption from Win32_VideoController");
                // Any failure yields an empty array rather than an exception.
                return seacher.Get().Cast<ManagementBaseObject>().Select(item => item["Caption"].ToString()).ToArray();
            }
            catch
            {
                return new string[0];
            }
        }

        // サウンドデバイスの名前を取得
        private static string[] GetSoundDeviceNames()
        {
            try
            {
                var seacher = new ManagementObjectSearcher("select Caption from Win32_SoundDevice");
                // Returns sound device captions, or an empty array on any failure.
                return seacher.Get().Cast<ManagementBaseObject>().Select(item => item["Caption"].ToString()).ToArray();
            }
            catch
            {
                return new string[0];
            }
        }

        // PCのネットワーク情報を取得
        private static IEnumerable<string> GetNINames()
        {
            var types = new[]
            {
                NetworkInterfaceType.Ethernet,
                NetworkInterfaceType.Ethernet3Megabit,
                NetworkInterfaceType.FastEthernetT,
                NetworkInterfaceType.FastEthernetFx,
                NetworkInterfaceType.GigabitEthernet,
                NetworkInterfaceType.Wireless80211,
                NetworkInterfaceType.GenericModem,
                NetworkInterfaceType.Isdn,
                NetworkInterfaceType.BasicIsdn,
                NetworkInterfaceType.PrimaryIsdn,
                NetworkInterfaceType.Fddi
            };

            // Uses the same interface-type filter as GetNIAddresses, so names and addresses come
            // from the same set of interfaces.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(item => types.Contains(item.NetworkInterfaceType))
                .Select(item => item.Description);
        }

        private static string GetOperatingSystemDescription()
        {
            try
            {
                var seacher = new ManagementObjectSearcher("select Caption, CSDVersion from Win32_OperatingSystem");
                // Caption and CSDVersion are joined with no separator, and a null CSDVersion adds
                // nothing. Any failure returns an empty string.
                return seacher.Get().Cast<ManagementBaseObject>().Select(item => $"{item["Caption"]}{item["CSDVersion"]}").FirstOrDefault() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
