using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CytaVan.Talk.Primitives;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// 再生のための音声合成を発声器ごとに順番に起動します。
	/// </summary>
	/// <remarks>
	/// A vocalizer stops its running synthesis when a new one begins, and lines of one cast share
	/// one vocalizer; so each vocalizer gets a lane where each synthesis waits for the one before.
	/// </remarks>
	internal sealed class VocalLauncher
	{
		private readonly object gate = new object();
		private readonly Dictionary<IVocalizer, Task> lanes = new Dictionary<IVocalizer, Task>();
		private CancellationTokenSource session = new CancellationTokenSource();

		/// <summary>
		/// Opens a new playback session; launches of a withdrawn one do not start.
		/// </summary>
		public void GetReady()
		{
			lock (this.gate)
			{
				this.session = new CancellationTokenSource();
			}
		}

		/// <summary>
		/// Begins synthesis of the cluster from beginSeconds to endSeconds once the vocalizer's
		/// earlier work is done; the callback gets the samples as they come.
		/// </summary>
		public void Launch(IVocalizer vocalizer, IPhonemeCluster cluster, double beginSeconds, double endSeconds, VocalizerCallback callback, object callbackTag)
		{
			lock (this.gate)
			{
				var token = this.session.Token;
				this.lanes[vocalizer] = this.LaneOf(vocalizer).ContinueWith(_ =>
				{
					if (token.IsCancellationRequested) return;
					if (vocalizer.BeginTextToSamples(cluster, beginSeconds, endSeconds, callback, callbackTag))
					{
						vocalizer.WaitForCompletion();
					}
				}, TaskScheduler.Default);
			}
		}

		/// <summary>
		/// Synthesizes at once, after the vocalizer's earlier work, and returns the samples.
		/// </summary>
		public double[] GetSamples(IVocalizer vocalizer, IPhonemeCluster cluster, double beginSeconds, double endSeconds)
		{
			Task<double[]> task;
			lock (this.gate)
			{
				task = this.LaneOf(vocalizer).ContinueWith(_ => vocalizer.TextToSamples(cluster, beginSeconds, endSeconds), TaskScheduler.Default);
				this.lanes[vocalizer] = task;
			}
			return task.Result;
		}

		/// <summary>
		/// Forgets the lanes whose work is done.
		/// </summary>
		public void Trim()
		{
			lock (this.gate)
			{
				this.lanes.Where(item => item.Value.IsCompleted).Select(item => item.Key).ToArray().ForEach(item => this.lanes.Remove(item));
			}
		}

		/// <summary>
		/// Cancels the session: launches not yet begun are dropped and running synthesis stops.
		/// </summary>
		public void Withdraw()
		{
			lock (this.gate)
			{
				this.session.Cancel();
				this.lanes.Keys.ForEach(item => item.Stop());
				this.lanes.Clear();
			}
		}

		private Task LaneOf(IVocalizer vocalizer)
		{
			Task lane;
			return this.lanes.TryGetValue(vocalizer, out lane) ? lane : Task.FromResult(0);
		}
	}
}
