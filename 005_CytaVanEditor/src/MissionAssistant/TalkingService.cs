/*
 * TalkingServiceHost is a lazily created singleton that publishes one TalkingService over a .NET
 * Remoting IPC channel and holds a named mutex while it listens. Start builds the channel on its
 * first call and later only restarts listening; Stop pauses listening and releases the mutex;
 * Dispose also unregisters the channel. TalkingService serves the remote calls. It hands out
 * Talker objects per client id and cast, kept in a map under a lock and limited to MaxConnections
 * clients. It also reports host details, forwards log writes to Logger, and can close the main
 * window and dispose the host.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;
using CytaVan.Editor;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.RemoteService;
using CytaVan.Talk.RemoteService.InterdomainDatagram;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// リモートサービスを提供するクラスです。
	/// </summary>
	public sealed class TalkingServiceHost : IDisposable
	{
		#region Private Static Fields

		/// <summary>
		/// Lazy&lt;T&gt; is thread-safe by default, and the private constructor makes this the only
		/// instance.
		/// </summary>
		private static readonly Lazy<TalkingServiceHost> instance = new Lazy<TalkingServiceHost>(() => new TalkingServiceHost());

		#endregion

		#region Fields

		private IpcServerChannel channel;
		private Mutex mutex;
		/// <summary>
		/// nowListening makes Start return early while the host is listening; disposed makes a
		/// second Dispose do nothing.
		/// </summary>
		private bool nowListening, disposed;

		#endregion

		#region Properties

		/// <summary>
		/// <see cref="TalkingServiceHost"/> の唯一のインスタンスを取得します。
		/// </summary>
		public static TalkingServiceHost Instance
		{
			get { return instance.Value; }
		}

		/// <summary>
		/// トーキングサービスを取得します。
		/// </summary>
		public TalkingService TalkingService { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// <see cref="TalkingServiceHost"/> クラスの新しいインスタンスを作成します。
		/// </summary>
		private TalkingServiceHost()
		{
		}

		/// <summary>
		/// <see cref="TalkingServiceHost"/> クラスのファイズナライザ メソッドです。
		/// </summary>
		~TalkingServiceHost()
		{
			Trace.WriteLine("TalkingServiceHost is Finalizing...");
			// Dispose(bool) does not look at its flag, so the finalizer path runs the same Stop
			// and unregister steps as an explicit Dispose.
			Dispose(false);
		}

		#endregion

		#region Methods

		/// <summary>
		/// サービスを開始します。
		/// </summary>
		public void Start()
		{
			if (nowListening) return;

			try
			{
				if (channel == null)
				{
					// authorizedGroup is set to the current Windows account name, which limits
					// which callers the IPC channel accepts.
					Hashtable properties = new Hashtable();
					properties["portName"] = CytaVan.Talk.RemoteService.Definitions.PortName;
					using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
					{
						properties["authorizedGroup"] = identity.Name;
					}
					BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
					// Low limits which types the binary formatter will deserialize from incoming
					// calls.
					provider.TypeFilterLevel = TypeFilterLevel.Low;
					channel = new IpcServerChannel(properties, provider);
					CytaVan.Talk.RemoteService.ChannelSecurity.Register(channel);
					this.TalkingService = new TalkingService();
					// InitializeLifetimeService returns null, so this published object is not
					// collected while it is published.
					System.Runtime.Remoting.RemotingServices.Marshal(this.TalkingService, CytaVan.Talk.RemoteService.Definitions.ServiceName, typeof(TalkingService));
					// The mutex is created without being owned; ownership is taken by the wait
					// loop below.
					this.mutex = new Mutex(false, CytaVan.Talk.RemoteService.Definitions.HandshakeKey);
				}
				else
				{
					// This is a restart after Stop, so the mutex is recreated only if Stop closed
					// it.
					channel.StartListening(null);
					if (this.mutex == null) this.mutex = new Mutex(false, CytaVan.Talk.RemoteService.Definitions.HandshakeKey);
				}
				nowListening = true;

				// An AbandonedMutexException is swallowed and the wait is repeated. A 30-second
				// timeout throws into the outer catch, which logs and shows an error while
				// nowListening is already true.
				while (true)
				{
					try
					{
						if (!this.mutex.WaitOne(TimeSpan.FromSeconds(30))) throw new Exception("ミューテックスの所有権が取得できない");
						break;
					}
					catch (AbandonedMutexException)
					{
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
				Notice.ShowError(Editor.Properties.Resources.Message_Error_StartRemoteService);
			}
		}

		/// <summary>
		/// サービスを中断します。
		/// </summary>
		public void Stop()
		{
			if (this.channel != null)
			{
				// Listening stops but the channel stays registered, so a later Start can reuse it.
				this.channel.StopListening(null);
			}

			if (this.mutex != null)
			{
				try
				{
					// ReleaseMutex throws when the calling thread does not own the mutex; the
					// empty catch then skips Close, and Dispose closes the mutex later.
					this.mutex.ReleaseMutex();
					this.mutex.Close();
					this.mutex = null;
				}
				catch
				{
				}
			}
			nowListening = false;
		}

		/// <summary>
		/// <see cref="TalkingServiceHost"/> クラスのインスタンスのリソースを開放します。
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// <see cref="TalkingServiceHost"/> クラスの新しいインスタンスのリソースを管理されていない状態、オプションで管理されている状態へ解放します。
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.Stop();

				if (this.channel != null)
				{
					ChannelServices.UnregisterChannel(this.channel);
					this.channel = null;
				}

				if (this.mutex != null)
				{
					this.mutex.Close();
					this.mutex = null;
				}
				this.disposed = true;
			}
		}

		#endregion
	}

	/// <summary>
	/// トークンのリクエストをサービスを要求したアプリケーションに対して提供するクラスです。
	/// </summary>
	public sealed class TalkingService : MarshalByRefObject, ITalkingService
	{
		#region Private Static Fields

		/// <summary>
		/// Names are computed on first access and cached, so later changes to the product library
		/// do not show up here.
		/// </summary>
		private static readonly Lazy<string[]> availableCasts = new Lazy<string[]>(() => 
			ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Where(item => !item.ClosedUse).Select(item => item.Name).ToArray());
		private const int MaxConnections = 1;

		#endregion

		#region Fields

		/// <summary>
		/// Maps a client id to that client's Talkers, keyed by vocal source Id.
		/// </summary>
		Dictionary<string, Dictionary<string, Talker>> distributionMap = new Dictionary<string, Dictionary<string, Talker>>();

		#endregion

		#region Properties

		/// <summary>
		/// 作業ディレクトリのパスを取得します。
		/// </summary>
		public string WorkingDirectory { get; set; }


		/// <summary>
		/// ホストを表す識別子を取得します。
		/// </summary>
		public string HostId
		{
			get { return Process.GetCurrentProcess().Id.ToString(); }
		}

		/// <summary>
		/// 利用できるキャストを取得します。
		/// </summary>
		public string[] AvailableCasts
		{
			get { return availableCasts.Value; }
		}

		/// <summary>
		/// ホストプロセスID を取得します。
		/// </summary>
		public int HostProcessId
		{
			get { return Process.GetCurrentProcess().Id; }
		}

		/// <summary>
		/// ホストのバージョンを取得します。
		/// </summary>
		public Version HostVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// <see cref="Talker"/> のクエリ リクエストを受信します。
		/// </summary>
		/// <param name="clientId">クライアント ID</param>
		/// <param name="cast">キャスト名</param>
		public QueryTalkerResult QueryTalker(string clientId, string cast)
		{
			try
			{
				// Matches by Id or Name among sources that are not ClosedUse; SingleOrDefault
				// throws when more than one matches, and that is reported as UnExpected.
				VocalizerSetting targetSetting = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.SingleOrDefault(item => !item.ClosedUse && (item.Id == cast || item.Name == cast));
				if (targetSetting == null) return (QueryTalkerResult)QueryTalkerResult.Code.CastNotFound;
				lock(this.distributionMap)
				{
					Dictionary<string, Talker> cpmap;
					// A known client reuses its Talker for the same source or gets a new one; this
					// path is never limited by MaxConnections.
					if (this.distributionMap.TryGetValue(clientId, out cpmap))
					{
						Talker talker;
						if (!cpmap.TryGetValue(targetSetting.Id, out talker))
						{
							talker = new Talker(targetSetting);
							cpmap[targetSetting.Id] = talker;
						}
						return new QueryTalkerResult(talker);
					}
					else
					{
						// When the map is full, client ids that are not the id of any running
						// process are released. Example: the map holds "1234" and process 1234 has
						// exited, so its Talkers are destroyed and the new client is admitted.
						if (this.distributionMap.Count >= MaxConnections)
						{
							string[] processIdStrings = Process.GetProcesses().Select(item => item.Id.ToString()).ToArray();
							IEnumerable<string> commonIds = this.distributionMap.Keys.Intersect(processIdStrings);
							foreach (string deadProcessId in this.distributionMap.Keys.Except(commonIds).ToArray())
							{
								this.ReleaseTalkers(deadProcessId);
							}
							// commonIds is re-evaluated here over the current keys. If live
							// clients still fill the limit, their ids are returned instead of a
							// Talker.
							if (commonIds.Count() >= MaxConnections) return (QueryTalkerResult)commonIds.ToArray();
						}
						cpmap = new Dictionary<string, Talker>();
						this.distributionMap[clientId] = cpmap;
						Talker talker = new Talker(targetSetting);
						cpmap[targetSetting.Id] = talker;
						return new QueryTalkerResult(talker);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
				return (QueryTalkerResult)QueryTalkerResult.Code.UnExpected;
			}
		}

		/// <summary>
		/// 利用していたトーカーをすべて解除します。
		/// </summary>
		/// <param name="clientId">クライアントを表す一意な識別子。</param>
		public void ReleaseTalkers(string clientId)
		{
			Dictionary<string, Talker> cpmap;
			// This does not take the lock itself. When QueryTalker calls it, the caller already
			// holds the lock; direct remote calls run unlocked.
			if (this.distributionMap.TryGetValue(clientId, out cpmap))
			{
				cpmap.Values.ForEach(item => item.Destroy());
				cpmap.Clear();
				this.distributionMap.Remove(clientId);
			}
		}

		/// <summary>
		/// ログを書き込みます。
		/// </summary>
		/// <param name="message">出力するメッセージ。</param>
		public void WriteLog(string message)
		{
			Logger.WriteLog(TraceEventType.Information, message);
		}

		/// <summary>
		/// ログを書き込みます。
		/// </summary>
		/// <param name="ex">出力する <see cref="Exception"/> 型のインスタンス。</param>
		public void WriteLog(Exception ex)
		{
			Logger.WriteErrorLog(ex);
		}

		/// <summary>
		/// ログを書き込みます。
		/// </summary>
		/// <param name="ex">出力する <see cref="Exception"/> 型のインスタンス。</param>
		/// <param name="appendix">追加する情報。</param>
		public void WriteLog(Exception ex, string appendix)
		{
			Logger.WriteErrorLog(ex, appendix);
		}

		/// <summary>
		/// ホストを閉じます。
		/// </summary>
		/// <param name="notCancelable">取り消しの可否を示す値。</param>
		public void CloseHost(bool notCancelable)
		{
			// The remote caller blocks until the main window finishes its closing sequence. The
			// host is disposed only when notCancelable is set or the close was not canceled.
			ManualResetEventSlim eventObject = new ManualResetEventSlim();
			
			Action<bool> handler = canceled =>
			{
				if (notCancelable || !canceled)
				{
					TalkingServiceHost.Instance.Dispose();
				}

				eventObject.Set();
			};

			App.Current.MainWindowCircuit.ClosingCompleted += handler;
			// Closing is queued to the UI dispatcher and this thread waits on the event, so the
			// method must not run on the dispatcher thread or the wait never ends.
			App.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				App.Current.MainWindow.Close();
			}));
			eventObject.Wait();
			App.Current.MainWindowCircuit.ClosingCompleted -= handler;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		#endregion
	}
}
