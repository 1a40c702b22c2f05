/*
 * Connects this process, as a client over a .NET Remoting IPC channel, to a talking service hosted
 * by a separate process, and hands out talkers for named casts. A single lazily created instance
 * registers the client channel when it is built. IsReady checks for a named mutex and, on first
 * success, builds a proxy and caches it in a field that later calls reuse. Most members go through
 * IsReady or that cached proxy, falling back to a shared silent talker, an empty array or null
 * when the host is absent. Dispose releases this process's talkers and unregisters the channel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CytaVan.Talk.RemoteService
{
    internal sealed class ServiceProvider
        : IDisposable
    {
        public static ServiceProvider Instance
        {
            get { return instance.Value; }
        }
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode is thread-safe, so concurrent first reads of Instance
        /// build one provider and register the channel once.
        /// </summary>
        private static readonly Lazy<ServiceProvider> instance = new Lazy<ServiceProvider>(() =>
        {
            return new ServiceProvider();
        });

        /// <summary>
        /// Shared fallback that GetTalker returns whenever it cannot get a talker from the host, so
        /// callers get an object rather than an exception.
        /// </summary>
        public static readonly InterdomainDatagram.SilentTalker Silentness = new InterdomainDatagram.SilentTalker();
        /// <summary>
        /// Cached remote proxy. It is null until IsReady first succeeds, and it is reset to null
        /// when the mutex is missing or a call fails inside IsReady.
        /// </summary>
        private InterdomainDatagram.ITalkingService service;

        public bool IsReady
        {
            get
            {
                try
                {
                    // The mutex is only opened to test that it exists, and the handle is closed at
                    // once. If it is absent, OpenExisting throws
                    // WaitHandleCannotBeOpenedException, which the first catch turns into false.
                    using (Mutex.OpenExisting(Definitions.HandshakeKey)) { }
                    if (service == null)
                    {
                        // Activator.GetObject only builds a proxy and does not contact the server.
                        // The WorkingDirectory assignment on the next line is the first real
                        // remote call, so a dead endpoint fails there and lands in the general
                        // catch.
                        service = Activator.GetObject(typeof(InterdomainDatagram.ITalkingService), string.Format("ipc://{0}/{1}", Definitions.PortName, Definitions.ServiceName)) as InterdomainDatagram.ITalkingService;
                        service.WorkingDirectory = Directory.GetCurrentDirectory();
                    }
                    return true;
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    // Dropping the stale proxy means the next successful check builds a fresh one.
                    service = null;
                    return false;
                }
                catch (Exception ex)
                {
                    // The proxy is cleared before it is used for logging, so the next check starts
                    // over even if logging throws. The original exception is then rethrown to the
                    // caller.
                    var failed = service;
                    service = null;
                    if (failed != null)
                    {
                        try
                        {
                            failed.WriteLog(ex, "リモートインターフェイスからのエラー通知");
                        }
                        catch
                        {
                        }
                    }
                    throw;
                }
            }
        }

        public string[] AvailableCasts
        {
            get
            {
                if (!IsReady)
                {
                    DisconnectionNotice.Notify();
                    return new string[0];
                }
                return service.AvailableCasts;
            }
        }

        public System.Version HostVersion
        {
            get
            {
                if (!IsReady)
                    return null;
                return service.HostVersion;
            }
        }

        public System.Version InterfaceVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        /// <summary>
        /// Created here, registered in the constructor, and unregistered and set to null in Dispose
        /// so that the unregistration happens once.
        /// </summary>
        private IChannel channel = new IpcClientChannel();

        private ServiceProvider()
        {
            ChannelSecurity.Register(channel);
        }

        ~ServiceProvider()
        {
            Trace.WriteLine("ServiceProvider is Finalizing...");
            Dispose(false);
        }

        public InterdomainDatagram.ITalker GetTalker(string cast)
        {
            if (!IsReady)
            {
                DisconnectionNotice.Notify();
                return Silentness;
            }

            try
            {
                // The host identifies clients by this process id as a string. The same id is
                // passed to ReleaseTalkers during Dispose.
                var result = service.QueryTalker(Process.GetCurrentProcess().Id.ToString(), cast);
                switch (result.Result)
                {
                    case InterdomainDatagram.QueryTalkerResult.Code.UnExpected:
                        MessageBox.Show("キャスト設定時に、CytaVan Creative Studio にてエラーが発生しました。", "CytaVan Creative Studio", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return Silentness;
                    case InterdomainDatagram.QueryTalkerResult.Code.CastNotFound:
                        MessageBox.Show("指定されたキャストは存在しないか、ライセンスが認証されていません。", "CytaVan Creative Studio", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return Silentness;
                    case InterdomainDatagram.QueryTalkerResult.Code.LimitIsOver:
                        // UsingClients holds process ids as strings, and each one is turned into a
                        // local process name for the message. If a listed process has exited,
                        // GetProcessById throws and the catch below shows the generic error
                        // instead.
                        var pnames = Array.ConvertAll<string, string>(result.UsingClients, item =>
                            string.Format("  {0}", Process.GetProcessById(int.Parse(item)).ProcessName));
                        MessageBox.Show(string.Format("外部連携インターフェイスには同時に {0} アプリケーションのみアクセス可能です。\r\n現在以下のアプリケーションが使用中のため、アクセスできません。\r\n\r\n{1}", pnames.Length, string.Join(Environment.NewLine, pnames)), "CytaVan Creative Studio", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return Silentness;
                }
                // Any code not handled above, including success, returns the talker the host
                // supplied.
                return result.Talker;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("リモートサービスにてエラーが発生しました。\r\n\r\n{0}: {1}", ex.GetType().Name, ex.Message), "CytaVan Creative Studio", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                if (service != null)
                {
                    service.WriteLog(ex, "リモートサービスエラー");
                }
                return Silentness;
            }
        }

        /// <summary>
        /// When requiresCheckConnection is false, the cached proxy is used without the mutex check,
        /// so the call can throw if the host has exited since the last check.
        /// </summary>
        public string GetHostId(bool requiresCheckConnection = true)
        {
            if (requiresCheckConnection)
            {
                if (!IsReady)
                    return null;
                else
                    return service.HostId;
            }
            else
            {
                if (service == null)
                    return null;
                else
                    return service.HostId;
            }
        }

        public BootResult BootHost(BootOption option)
        {
            // When the host is already connected, nothing is started and option is not read.
            if (IsReady)
                return BootResult.Succeeded;

            if (option == null)
                option = new BootOption();

            try
            {
                // If the key is missing, key is null, so GetValue throws and the outer catch
                // returns BootingFailed.
                using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CytaVan\\Subject\\Editor"))
                {
                    var dir = key.GetValue("InstallFolder") as string;
                    if (string.IsNullOrWhiteSpace(dir))
                        return BootResult.NotRegistered;

                    var path = Path.Combine(dir, "CytaVan Creative Studio.exe");
                    if (!File.Exists(path))
                        return BootResult.FileNotFound;

                    var process = Process.Start(new ProcessStartInfo()
                    {
                        FileName = path,
                        UseShellExecute = false,
                        WorkingDirectory = dir,
                    });
                    if (process == null)
                        return BootResult.BootingFailed;

                    // Polls once a second until IsReady succeeds, with no time limit. It stops
                    // early only when the started process exits, which gives HostError. An
                    // exception thrown from IsReady here ends in BootingFailed.
                    if (!option.NoWait)
                    {
                        do
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                            if (process.HasExited)
                                return BootResult.HostError;
                        }
                        while (!IsReady);
                    }
                    return BootResult.Succeeded;
                }
            }
            catch
            {
                return BootResult.BootingFailed;
            }
        }

        /// <summary>
        /// Does nothing unless a proxy was obtained earlier through IsReady. Every failure is
        /// swallowed. Every mode is taken as Default: the editor is asked to close and its user
        /// may cancel.
        /// </summary>
        public void CloseHost(HostCloseMode mode)
        {
            if (service == null)
                return;

            mode = HostCloseMode.Default;
            try
            {
                if (mode == HostCloseMode.Interrupt)
                {
                    var process_id = service.HostProcessId;
                    var process = Process.GetProcessById(process_id);
                    process.Kill();
                }
                else
                {
                    service.CloseHost(mode == HostCloseMode.NotCancelable);
                }
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes a second Dispose, or a later finalizer run, do nothing. Dispose() also calls
        /// GC.SuppressFinalize, which normally stops the finalizer from running at all.
        /// </summary>
        private bool disposed = false;
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // IsReady confirms the host is still running before talkers for this process are
                // released. Only on Dispose: from the finalizer (at process exit) the remote call
                // cannot be made, and the host releases talkers of exited processes itself.
                if (disposing && service != null && IsReady)
                {
                    service.ReleaseTalkers(Process.GetCurrentProcess().Id.ToString());
                    service = null;
                }

                // This runs on both the Dispose and the finalizer paths, so the channel
                // registration is removed either way.
                if (channel != null)
                {
                    ChannelServices.UnregisterChannel(channel);
                    channel = null;
                }

                disposed = true;
            }
        }
    }
}
