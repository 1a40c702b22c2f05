/*
 * Wraps a native camera capture object and turns each frame it exposes into a managed MediaBuffer
 * stamped with start and end times. Timestamps are measured from the moment the first frame was
 * served. Frame duration comes from the Fps of the metrics last passed to SelectMetrics. If a ring
 * buffer was supplied through SetRingBuffer, frames are taken from it instead of being newly
 * allocated. The native object is stopped and then released on Dispose or finalization.
 */
#region using

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Devices;

#endregion

namespace GarriTor.Devices
{
	public class CamCapture : IDisposable
	{
		unsafe global::Devices.CamCapture * cam;

		bool basicMode;

		string devName_;
		string devDisplayName_;

		bool isDeviceLost;
		bool devicelistQueried;

		int framesServed;
		DateTime startTime;

		ILockableRingBuffer<MediaBuffer<byte>> ringBuffer;

		#region constructor & destructor

		/// <summary>
		/// isDeviceLost starts true so that the first IsDeviceLost read queries the native object.
		/// </summary>
		unsafe public CamCapture()
		{
			cam = global::Devices.CamCapture.Create();
			devName_ = "";
			devicelistQueried = false;
			basicMode = true;
			framesServed = 0;
			isDeviceLost = true;

			DelegateInvocation.Invoke();
		}

		bool m_isDisposed = false;

		/// <summary>
		/// Stops capture before releasing the native object, then nulls the pointer so later
		/// disposal attempts skip the release.
		/// </summary>
		unsafe void DisposeManaged()
		{
			if (!m_isDisposed)
			{
                if (cam != null)
                {
                    cam->Stop();
                    global::Devices.CamCapture.Release(cam);
                }
				cam = null;

				m_isDisposed = true;
			}
		}

		unsafe void ReleaseNative()
		{
			if (cam != null)
			{
                cam->Stop();
                global::Devices.CamCapture.Release(cam);
			}
			cam = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}

		[HandleProcessCorruptedStateExceptions]
		~CamCapture()
		{
			Dispose(false);
		}

		#endregion

		#region public methods

        /// <summary>
        /// The metrics are stored even if the native call returns false, and GetFrame later reads
        /// their Fps.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool SelectMetrics(CamMetrics metrics)
		{
			selectedMetric = metrics;
			return cam->SelectMetrics(metrics.ID);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Both accessors throw NotSupportedException.
		/// </summary>
		public string DeviceName
		{
			get
			{
				throw new NotSupportedException();
			}

			set
			{
				throw new NotSupportedException();
			}
		}

		unsafe public void Stop()
		{
			cam->Stop();
		}

		CamMetrics selectedMetric;

      
		/// <summary>
		/// StartTime is wall-clock time since the first served frame, and EndTime adds one frame
		/// period. At 25 fps, a frame returned 1.2 s after the first one gets StartTime 1.2 s and
		/// EndTime 1.24 s.
		/// </summary>
		public MediaBuffer<byte> GetFrame()
		{
			MediaBuffer<byte> buff = this.GetFrameInternal();
			if (buff == null)
			{
				return null;
			}

			TimeSpan timestamp = DateTime.Now - startTime;

			buff.StartTime = timestamp;
			TimeSpan duration = TimeSpan.FromSeconds(1.0 / this.selectedMetric.Fps);
			TimeSpan endTime = timestamp + duration;
			buff.EndTime = endTime;

			return buff;
		}

		public bool BasicMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return basicMode;
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				basicMode = value;
			}
		}

		/// <summary>
		/// While the cached flag is true, each read queries the native object and stores its
		/// answer. Once the native object reports the device as present, the cached false is
		/// returned from then on without asking again.
		/// </summary>
		unsafe public bool IsDeviceLost
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				if (isDeviceLost == false)
				{
					return false;
				}

				byte devIsLost = (byte)(cam->IsDeviceLost() == true ? 1 : 0);

                // The cached flag and the returned value both keep the native answer.
                isDeviceLost = (devIsLost) == 0 ? false : true;
                return ((devIsLost) == 0 ? false : true);
			}
		}

		public void SetRingBuffer(ILockableRingBuffer<MediaBuffer<byte>> ringBuffer)
		{
			this.ringBuffer = ringBuffer;
		}

		/// <summary>
		/// Returns null without counting a frame when the native frame address is null or its
		/// length is zero. The first counted frame sets startTime, so its timestamp in GetFrame is
		/// about zero.
		/// </summary>
		unsafe MediaBuffer<byte> GetFrameInternal()
		{
			byte * p = cam->GetFrameAddress();
			if (p == null)
			{
				return null;
			}
			int length = cam->GetFrameLength();

			if (length == 0)
			{
				return null;
			}

			if (framesServed == 0)
			{
				this.startTime = DateTime.Now;
			}
			framesServed++;

			MediaBuffer<byte> mediaBuffer = null;
			if (ringBuffer != null)
			{
				mediaBuffer = ringBuffer.AcquireMediaBuffer(length, true);
			}
			else
			{
				mediaBuffer = new MediaBuffer<byte>(length);
			}

			// Marshal.Copy moves length bytes from native memory into the buffer's array, starting
			// at index 0, so the returned frame holds its own copy of the data.
			IntPtr ptr = new IntPtr(p);
			Marshal.Copy(ptr, mediaBuffer.Buffer.Array, 0, length);

			return mediaBuffer;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
