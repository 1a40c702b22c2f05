using msclr;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Runtime.Serialization;
using System.Threading;
using Microsoft.Win32;
using MediaBase;
using Network;

namespace msclr
{
	/// <summary>
	/// Used as a part of SAFE_BOOL idiom
	/// </summary>
	/// <exclude/>
	internal struct _detail_class
	{
		// These types are used by SAFE_BOOL
		public struct dummy_struct
		{
			public static readonly string dummy_string = "";
		};

		/// <summary>
		/// SAFE_BOOL truth is carried by whether the reference is null, never by the string
		/// content.
		/// </summary>
		public static string _safe_true = dummy_struct.dummy_string;
		public static string _safe_false = null;
	};
}
namespace ModuleSupport
{
	/// <summary>
	/// The exception that is thrown when a C++/CLI module fails to run its initialization method.
	/// </summary>
	/// <remarks>.NET Framework gives limited support for initializing mixed native/managed binaries. 
	/// <para>In particular, it will not execute global C++ initializers that require it to execute managed code. By default, those initializers will run as a part of DllMain call.</para>
	/// <para>The only option for customizing the runtime behavior is the initializer which is executed immediately after the managed-only initializers have been executed. This module initializer in turn runs the native C++ initializers.</para>
	/// <para>If the module does not load with an explicit exception handler installed to catch <see cref="ModuleLoadException"/> (or any of its child classes), this exception will be thrown.</para>
	/// </remarks>
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
		// and
		//    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
		//

		/// <summary>
		/// This is the same constant as used as a part of <see cref="Exception.Message"/> property.
		/// </summary>
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		/// <summary>
		/// See <see cref="ModuleLoadException.ModuleLoadException(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)" />.
		/// </summary>
		protected ModuleLoadException
		(
			SerializationInfo   info,
			StreamingContext    context
		) : base(info, context) { }

		/// <summary>
		/// See <see cref="ModuleLoadException.ModuleLoadException(System.String,System.Exception)" />.
		/// </summary>
		public ModuleLoadException
		(
			string      message, 
			Exception   innerException
		) : base(message, innerException) { }
		
		/// <summary>
		/// See <see cref="ModuleLoadException.ModuleLoadException(System.String)" />.
		/// </summary>
		public ModuleLoadException
		(
			string      message
		) : base(message) { }
	}

	//
	// ModuleLoadExceptionHandlerException
	//
	/// <summary>
	/// The exception that is thrown when a C++/CLI module fails to run its initialization method, and when the module's exception handler also fails.
	/// This exception occurs when a module fails to run its initialization method (throwing exception E1), and the module's exception handler (H1) throws its own exception (E2).
	/// </summary>
	/// <remarks>
	/// <see cref="InnerException"/> property contains the exception E1, while the <see cref="NestedException"/> property contains the exception thrown by the exception handler H1.
	/// </remarks>
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
		// and
		//    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
		//

		/// <summary>
		/// Used in <see cref="ToString"/> to format the output.
		/// </summary>
		private const string formatString =
"\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
		
		private Exception _nestedException;

		/// <summary>
		/// See <see cref="ModuleLoadExceptionHandlerException.ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)" />.
		/// </summary>
		protected ModuleLoadExceptionHandlerException
		(
			SerializationInfo   info,
			StreamingContext    context
		) : base(info, context)
		{
			// The key must match the one written in GetObjectData. GetValue throws
			// SerializationException if it is absent.
			NestedException = (Exception) info.GetValue("NestedException", typeof(Exception));
		}

		/// <summary>
		/// See <see cref="ModuleLoadExceptionHandlerException.ModuleLoadExceptionHandlerException(System.String,System.Exception,System.Exception)" />.
		/// </summary>
		public ModuleLoadExceptionHandlerException
		(
			string      message, 
			Exception   innerException, 
			Exception   nestedException
		) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		/// <summary>
		/// The exception thrown by the module's exception handler.
		/// </summary>
		public Exception NestedException
		{
			get { return _nestedException; }
			set { _nestedException = value; }
		}

		/// <summary>
		/// See <see cref="Exception.ToString"/>.
		/// </summary>
		public override string ToString()
		{
			// A null Message, inner exception or nested exception becomes an empty string, so the
			// format string always receives four values.
			string innerString;
			string nestedString;

			// obtain inner exception string
			if (InnerException != null)
			{
				innerString = InnerException.ToString();
			}
			else
			{
				innerString = String.Empty;
			}

			// obtain nested exception string
			if (NestedException != null)
			{
				nestedString = NestedException.ToString();
			}
			else
			{
				nestedString = String.Empty;
			}

			// format and return
			return String.Format(formatString, GetType(), (Message != null ? Message : String.Empty), (innerString != null ? innerString : String.Empty), (nestedString != null ? nestedString : String.Empty));
		}

		/// <summary>
		/// See <see cref="Exception.GetObjectData"/>.
		/// </summary>
		[SecurityCritical]
		public override void GetObjectData
		(
			SerializationInfo   info, 
			StreamingContext    context
		)
		{
			base.GetObjectData(info, context);

			info.AddValue("NestedException", NestedException, typeof(Exception));
		}
	}

	/// <summary>
	/// This class takes care of firing of uninit() callbacks created dynamically with atexit calls in native code.
	/// </summary>
	/// <remarks>
	/// The uninitializers are fired from a DomainUnload callback, which is supposed to be called when the domain unloads.
	/// Therefore it should be the last chance to execute any native code (as accessing native code after the AppDomain unload is illegal).
	/// Unfortunately, that doesn't seem to be the case with CLR 2.0, as the DomainUnload is fired too early in the unload process.
	/// Therefore even thogh we can run the native cleanups from the DomainUnload, at least we know it's going to run cleanups only once.
	/// </remarks>
	internal class ModuleUninitializer : Stack
	{
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			// PrepareConstrainedRegions before the try makes the finally a constrained region.
			// Monitor.Enter sets lockTaken only once the lock is held, so the finally releases
			// exactly what was taken.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				Monitor.Enter(ModuleUninitializer.lock_object, ref lockTaken);
				// The handler is prepared at registration so it can run during unload without JIT
				// work.
				RuntimeHelpers.PrepareDelegate(handler);

				// Stack order means handlers run newest first, the reverse of registration.
				this.Push((object)handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.lock_object);
				}
			}
		}

		/// <summary>
		/// One lock is shared by AddHandler and SingletonDomainUnload, so no handler is pushed
		/// while the stack is being enumerated.
		/// </summary>
		private static object lock_object = new object();

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// The static constructor makes exactly one instance per AppDomain, and the instance
			// constructor is private.
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler handler = new EventHandler(SingletonDomainUnload);

			// The same handler is subscribed to both events, so cleanup runs whether only the
			// domain unloads or the whole process exits.
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				// The JIT will ensure that any (CLR) asynchronous exceptions
				// that occur will not be delivered before we enter the try
				// block below. We can now safely call Monitor.Enter, confident
				// that we will not leak the lock in the event of an asynchronous
				// exception (such as a thread abort):
				Monitor.Enter(ModuleUninitializer.lock_object, ref lockTaken);

				foreach (EventHandler handler in this)
				{
					handler.Invoke(source, arguments);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.lock_object);
				}
			}
		}

	}

}
namespace GarriTor
{
	namespace Wave
	{
		
		/// <summary>
		/// Read-only snapshot of the device flags. U1 marshals each bool as a single byte.
		/// </summary>
		public class WaveOutDeviceCapabilities
		{
			private bool volume_;
			private bool pitch_;
			private bool playbackrate_;

			public WaveOutDeviceCapabilities([MarshalAs(UnmanagedType.U1)] bool Volume, [MarshalAs(UnmanagedType.U1)] bool Pitch, [MarshalAs(UnmanagedType.U1)] bool PlaybackRate)
			{
				volume_ = Volume;
				pitch_ = Pitch;
				playbackrate_ = PlaybackRate;
			}

			public bool Volume
			{
				[return: MarshalAs(UnmanagedType.U1)] get				{ return volume_; }
				[param: MarshalAs(UnmanagedType.U1)] private set { volume_ = value; }
			}

			public bool Pitch
			{
				[return: MarshalAs(UnmanagedType.U1)] get				{ return pitch_; }
				[param: MarshalAs(UnmanagedType.U1)] private set { pitch_ = value; }
			}

			public bool PlaybackRate
			{
				[return: MarshalAs(UnmanagedType.U1)] get				{ return playbackrate_; }
				[param: MarshalAs(UnmanagedType.U1)] private set { playbackrate_ = value; }
			}
		};



		public unsafe partial class WaveOutput : IDisposable
		{
			private WaveOut* @out;
			private double constantTimeOffset;
			private bool m_isDisposed;

			public WaveOutput()
			{
				// disposal tracking
				m_isDisposed = false;

				// The native WaveOut is allocated raw and then constructed in place. If allocation
				// returns null, @out stays null and every later native call receives a null
				// pointer.
				WaveOut* t = (WaveOut*)NativeMethods.OperatorNew((uint)sizeof(WaveOut));
				
				@out = t != null ? NativeMethods.WaveOut_ctor(t) : null;
				Initializer();
			}

			private void DisposeNative()
			{
				if (!m_isDisposed)
				{
					WaveOut* t = @out;
					if ( t != null)
					{
						NativeMethods.WaveOut_dtor(t);
						NativeMethods.OperatorDelete(t);
					}
					@out = null;
					m_isDisposed = true;
				}
			}

			private void FinalizeNative()
			{
				WaveOut* t = @out;
				if ( t != null)
				{
					NativeMethods.WaveOut_dtor(t);
					NativeMethods.OperatorDelete(t);
				}
				@out = null;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool OpenDevice(GarriTor.Devices.AudioDeviceInfo DeviceInfo)
			{
				if ( DeviceInfo == null)
				{
					return this.OpenDevice( (string) null);
				}
				// Any previous device state is reset before the new index is opened.
				NativeMethods.WaveOut_ResetDevice(@out);
				return (NativeMethods.WaveOut_OpenDevice(@out, DeviceInfo.Index));
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool OpenDevice(string DeviceName)
			{
				// A null name falls back to the device listed with index uint.MaxValue. The method
				// returns false if that entry or the named device is absent.
				if ( DeviceName == null)
				{
					GarriTor.Devices.AudioDeviceInfo t = this.FindDeviceByIndex(uint.MaxValue);
					if ( t == null)
					{
						return false;
					}
					else
					{
						DeviceName = t.Name;
					}
				}
				GarriTor.Devices.AudioDeviceInfo info = this.FindDeviceByName(DeviceName);
				if ( info == null)
				{
					return false;
				}
				NativeMethods.WaveOut_ResetDevice(@out);
				return (NativeMethods.WaveOut_OpenDevice(@out, info.Index));
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool OpenDevice()
			{
				return this.OpenDevice((string)null);
			}

			/// <summary>
			/// The order is close, then unprepare the queued headers, then free the device.
			/// ResetDevice performs only the close step.
			/// </summary>
			public void CloseDevice()
			{
				NativeMethods.WaveOut_Close(@out);
				NativeMethods.WaveOut_UnprepareHeaders(@out);
				NativeMethods.WaveOut_FreeDevice(@out);
				return;
			}

			public void ResetDevice()
			{
				NativeMethods.WaveOut_Close(@out);
				return;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool Pause()
			{
				return NativeMethods.WaveOut_Pause(@out);
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool Resume()
			{
				return NativeMethods.WaveOut_Resume(@out);
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool Init()
			{
				// Only resets the device and always reports true.
				NativeMethods.WaveOut_ResetDevice(@out);
				return true;
			}

			public void Enqueue(MediaBuffer<byte> mp)
			{
				// A null MediaBuffer, a null inner buffer or an empty one is ignored without
				// error.
				if ( mp != null && null != mp.Buffer && mp.Buffer.Count != 0)
				{
					// pin media buffer
					byte* handle = (byte*)mp.Buffer.GetPinnedPointer().ToPointer();
					// Copy data into RawPacket
					RawPacket* buffer;
					RawPacket* t = (RawPacket*)NativeMethods.OperatorNew((uint)sizeof(RawPacket));
					
					buffer = t != null ? NativeMethods.RawPacket_ctor(t) : null;
					// The pin is held across the native write and the enqueue and released
					// afterwards, so the GC cannot move the array while native code reads it.
					NativeMethods.RawPacket_Write(buffer, handle, (uint)mp.Buffer.Count);
					// Start and stop are stored as seconds, so 1500 ms becomes 1.5.
					buffer->timeStart = mp.StartTime.TotalSeconds;
					buffer->timeStop = mp.EndTime.TotalSeconds;
					// Enqueue buffer
					NativeMethods.WaveOut_Enqueue(@out, buffer);
					// unpin media buffer
					mp.Buffer.UnpinPointer();
				}
			}

			public void UnprepareBuffers()
			{
				NativeMethods.WaveOut_UnprepareHeaders(@out);
			}

			public int Channels
			{
				get
				{
					return (int) @out->nChannels;
				}
				set
				{
					// The format setters write the native struct fields directly. A negative int
					// wraps on the uint cast, so -1 becomes 4294967295.
					@out->nChannels = ((uint) value);
				}
			}

			public GarriTor.Devices.AudioChannel ChannelMask
			{
				get
				{
					return (GarriTor.Devices.AudioChannel)@out->dwChannelMask;
				}
				set
				{
					@out->dwChannelMask = ((uint) value);
				}
			}

			public int SampleRate
			{
				get
				{
					return (int) @out->nSampleRate;
				}
				set
				{
					@out->nSampleRate = ((uint) value);
				}
			}

			public int BitsPerSample
			{
				get
				{
					return (int) @out->nBitsPerSample;
				}
				set
				{
					@out->nBitsPerSample = ((uint) value);
				}
			}

			public int Pitch
			{
				set
				{
					// waveOutSetPitch takes a 16.16 fixed-point multiplier, so 65536 is normal
					// pitch and 98304 is 1.5 times. It only has effect on devices reporting
					// WaveCapPitch.
					NativeMethods.waveOutSetPitch(@out->hWaveOut, (uint) value);
				}
			}

			public int PlaybackRate
			{
				set
				{
					// Same 16.16 format as Pitch: 65536 plays at normal rate and 32768 at half. It
					// needs WaveCapPlaybackrate, and negative values wrap on the uint cast.
					NativeMethods.waveOutSetPlaybackRate(@out->hWaveOut, (uint) value);
				}
			}

			public void AddConstantTimeOffset(double offset)
			{
				// Offsets accumulate rather than replace, and lock(this) keeps concurrent
				// additions from losing updates.
				lock (this)
				{
					constantTimeOffset = constantTimeOffset + offset;
				}
				return;
			}

			public uint QueuedBytes
			{
				get
				{
					return (uint) NativeMethods.WaveOut_GetQueuedSize(@out);
				}
			}

			public uint QueuedSamples
			{
				get
				{
					// A sample frame holds (BitsPerSample >> 3) * Channels bytes, so 16-bit stereo
					// gives 4 bytes and 17640 queued bytes give 4410 samples. Fewer than 8 bits or
					// zero channels makes the divisor zero and throws DivideByZeroException, and
					// 12 bits counts as 1 byte.
					return ((uint) this.QueuedBytes / (uint) ((@out->nBitsPerSample >> 3) * @out->nChannels));
				}
			}

			public double QueuedSamplesInSeconds
			{
				get
				{
					// Double division, so 4410 samples at 44100 Hz give 0.1 s. A SampleRate of 0
					// yields infinity or NaN rather than an exception.
					return this.QueuedSamples / (double) this.SampleRate;
				}
			}
		

			/// <summary>
			/// Linear search returning the first exact, case-sensitive name match. Returns null
			/// when the device list is null or nothing matches.
			/// </summary>
			public GarriTor.Devices.AudioDeviceInfo FindDeviceByName(string deviceName)
			{
				List<GarriTor.Devices.AudioDeviceInfo> devices = this.Devices;
				if ( devices == null)
				{
					return null;
				}
				foreach ( GarriTor.Devices.AudioDeviceInfo device in devices)
				{
					if ( device.Name == deviceName)
					{
						return device;
					}
				}
				return null;
			}

			/// <summary>
			/// Returns the first entry whose Index equals index, or null.
			/// </summary>
			public GarriTor.Devices.AudioDeviceInfo FindDeviceByIndex(uint index)
			{
				List<GarriTor.Devices.AudioDeviceInfo> devices = this.Devices;
				if ( devices == null)
				{
					return null;
				}
				foreach ( GarriTor.Devices.AudioDeviceInfo device in devices)
				{
					if ( device.Index == index)
					{
						return device;
					}
				}
				return null;
			}

			/// <summary>
			/// Disposing true takes the flag-guarded path, while the finalizer path runs
			/// FinalizeNative.
			/// </summary>
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					DisposeNative();
				}
				else
				{
					FinalizeNative();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				// The native memory is already freed, so the finalizer is suppressed.
				GC.SuppressFinalize(this);
			}

			~WaveOutput()
			{
				Dispose(false);
			}
		
		};



		public unsafe partial class WaveInput : IDisposable
		{
			private WaveIn* win;
			private bool m_isDisposed;

			public WaveInput()
			{
				WaveIn* t;
				m_isDisposed = false;
				WaveIn* t1 = (WaveIn*)NativeMethods.OperatorNew((uint)sizeof(WaveIn));
				
				t = t1 != null ? NativeMethods.WaveIn_ctor(t1) : null;
				win = t;
				// The default capture format is 16-bit mono at 44100 Hz until the caller changes
				// it.
				NativeMethods.WaveIn_BitsPerSample_set(t, 16u);
				NativeMethods.WaveIn_Channels_set(win, 1u);
				NativeMethods.WaveIn_set_SampleRate(win, 44100u);
				Initializer();
			}

			/// <summary>
			/// Disposal goes through Close, which stops capture before destroying the native
			/// object.
			/// </summary>
			private void DisposeNative()
			{
				if (!m_isDisposed)
				{
					Close();
					m_isDisposed = true;
				}
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool Init()
			{
				return true;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool OpenDevice(GarriTor.Devices.AudioDeviceInfo DeviceInfo)
			{
				if ( DeviceInfo == null)
				{
					return this.OpenDevice( (string) null);
				}
				NativeMethods.WaveIn_ResetDevice(win);
				return (NativeMethods.WaveIn_OpenDevice(win, DeviceInfo.Index));
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool OpenDevice(string DeviceName)
			{
				if ( DeviceName == null)
				{
					GarriTor.Devices.AudioDeviceInfo t = this.FindDeviceByIndex(uint.MaxValue);
					if ( t == null)
					{
						return false;
					}
					else
					{
						string d = t.Name;
						DeviceName = d;
					}
				}
				GarriTor.Devices.AudioDeviceInfo info = this.FindDeviceByName(DeviceName);
				if ( info == null)
				{
					return false;
				}
				NativeMethods.WaveIn_ResetDevice(win);
				return (NativeMethods.WaveIn_OpenDevice(win, info.Index));
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool OpenDevice()
			{
				return this.OpenDevice((string)null);
			}

			/// <summary>
			/// Only unprepares headers; the native object lives until Dispose.
			/// </summary>
			public void CloseDevice()
			{
				NativeMethods.WaveIn_UnprepareHeaders(win);
			}

			public void Start()
			{
				NativeMethods.WaveIn_Start(win);
				return;
			}

			public void Stop()
			{
				NativeMethods.WaveIn_Stop(win);
				return;
			}

			public void ClearBuffers()
			{
				NativeMethods.WaveIn_ClearBuffers(win);
				return;
			}

			public int Channels
			{
				get
				{
					return (int) NativeMethods.WaveIn_Channels_get(win);
				}
				set
				{
					NativeMethods.WaveIn_Channels_set(win, ((uint) value));
				}
			}

			public GarriTor.Devices.AudioChannel ChannelMask
			{
				get
				{
					return (GarriTor.Devices.AudioChannel)win->nChannelMask;
				}
				set
				{
					win->nChannelMask = ((uint) value);
				}
			}

			public int SampleRate
			{
				get
				{
					return (int) NativeMethods.WaveIn_get_SampleRate(win);
				}
				set
				{
					NativeMethods.WaveIn_set_SampleRate(win, ((uint) value));
				}
			}

			public int BitsPerSample
			{
				get
				{
					return (int) NativeMethods.WaveIn_BitsPerSample_get(win);
				}
				set
				{
					NativeMethods.WaveIn_BitsPerSample_set(win, ((uint) value));
				}
			}

			public bool SamplesAvailable
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					return NativeMethods.WaveIn_StoredSamples(win) != 0u;
				}
			}

			public int BytesAvailable
			{
				get
				{
					return win->availableBytes;
				}
			}

			public int TransferBufferSize
			{
				get
				{
					return (int) NativeMethods.WaveIn_get_TransferBufferSize(win);
				}
				set
				{
					NativeMethods.WaveIn_set_TransferBufferSize(win, ((uint) value));
				}
			}

			public int TransferBufferCount
			{
				get
				{
					return NativeMethods.WaveIn_get_TransferBufferCount(win);
				}
				set
				{
					NativeMethods.WaveIn_set_TransferBufferCount(win, value);
				}
			}
		

			public byte[] GetNextData ()
			{
				// Returns null when no frame is waiting. The caller owns the returned copy, and
				// the frame's native buffer and the frame itself are freed here, so each frame is
				// handed out at most once.
				FramePacket* frame = NativeMethods.WaveIn_GetNextFrame(win);
				if ( frame == null)
				{
					return null;
				}
				byte[] managedBuffer = new byte[frame->length];
				IntPtr nativeBuffer = new IntPtr((void*)frame->buffer);
				Marshal.Copy(nativeBuffer, managedBuffer, 0, managedBuffer.Length);
				IntPtr remove = new IntPtr((void*)frame->buffer);
				// A frame with a null buffer is not passed to waveInFreeBuffer.
				if ( (new IntPtr((void*)frame->buffer)) != IntPtr.Zero)
				{
					NativeMethods.waveInFreeBuffer(remove);
				}
				NativeMethods.OperatorDelete( frame );
				return managedBuffer;
			}

			public byte[] GetAllData ()
			{
				// Drains up to StoredSamples frames into one native packet, skipping null frames,
				// and returns one array. Returns null when nothing is stored or nothing was
				// copied.
				uint samples = NativeMethods.WaveIn_StoredSamples(win);
				if ( samples == 0u)
				{
					return null;
				}
				RawPacket* buffer;
				RawPacket* t = (RawPacket*)NativeMethods.OperatorNew((uint)sizeof(RawPacket));
				
				buffer = t != null ? NativeMethods.RawPacket_ctor(t) : null;
				int count = (int) samples;
				for (int i = 0; i < count; i++)
				{
					FramePacket* frame = NativeMethods.WaveIn_GetNextFrame(win);
					if ( frame != null)
					{
						NativeMethods.RawPacket_Write(buffer, (byte*) frame->buffer, (uint) frame->length);
						IntPtr remove = new IntPtr((void*)frame->buffer);
						if ( (new IntPtr((void*)frame->buffer)) != IntPtr.Zero)
						{
							NativeMethods.waveInFreeBuffer(remove);
						}
						NativeMethods.OperatorDelete( frame );
					}
				}
				// The empty packet is freed before returning null.
				if ( buffer->length == 0)
				{
					NativeMethods.RawPacket_FreeBuffer(buffer);
					NativeMethods.OperatorDelete( buffer );
					return null;
				}
				byte[] managedBuffer = new byte[buffer->length];
				IntPtr nativeBuffer = new IntPtr((void*)buffer->Buffer);
				Marshal.Copy(nativeBuffer, managedBuffer, 0, managedBuffer.Length);
				NativeMethods.RawPacket_FreeBuffer(buffer);
				NativeMethods.OperatorDelete( buffer );
				return managedBuffer;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool WaitSamplesAvailable(int milliseconds)
			{
				// Blocks for at most the given milliseconds and reports whether captured data
				// became available.
				return NativeMethods.WaveIn_WaitCaptureBuffer(win, milliseconds);
			}

			public GarriTor.Devices.AudioDeviceInfo FindDeviceByName(string deviceName)
			{
				List<GarriTor.Devices.AudioDeviceInfo> devices = this.Devices;
				if ( devices == null)
				{
					return null;
				}
				foreach ( GarriTor.Devices.AudioDeviceInfo device in devices)
				{
					if ( device.Name == deviceName)
					{
						return device;
					}
				}
				return null;
			}

			public GarriTor.Devices.AudioDeviceInfo FindDeviceByIndex(uint index)
			{
				List<GarriTor.Devices.AudioDeviceInfo> devices = this.Devices;
				if ( devices == null)
				{
					return null;
				}
				foreach ( GarriTor.Devices.AudioDeviceInfo device in devices)
				{
					if ( device.Index == index)
					{
						return device;
					}
				}
				return null;
			}

			private void Close()
			{
				// Capture is stopped before the native object is destroyed. win is then set to
				// null, so a second call does nothing.
				WaveIn* t = win;
				if ( t != null)
				{
					NativeMethods.WaveIn_Stop(t);
					t = win;
					if ( t != null)
					{
						NativeMethods.WaveIn_dtor(t);
						NativeMethods.OperatorDelete( t );
					}
					win = null;
				}
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					DisposeNative();
				}
				else
				{
					// The finalizer goes straight to Close, which needs no flag because it checks
					// win.
					Close();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			~WaveInput()
			{
				Dispose(false);
			}
		
		};


	}
}
namespace GarriTor
{
	namespace Signals
	{

		public unsafe partial class ToneGenerator : IDisposable
		{
			private Generator* gen;
			private bool m_isDisposed;

			public ToneGenerator()
			{
				// disposal tracking
				m_isDisposed = false;

				// Allocated raw and then constructed in place; a null allocation leaves gen null.
				Generator* t = (Generator*)NativeMethods.OperatorNew((uint)sizeof(Generator));
				
				Generator* t1 = t != null ? NativeMethods.Generator_ctor(t) : null;
				
				gen = t1;
				Initializer();
			}

			private void DisposeNative()
			{
				if (!m_isDisposed)
				{
					Generator* t = gen;
					if ( t != null)
					{
						NativeMethods.Generator_dtor(t);
						NativeMethods.OperatorDelete( t );
					}
					gen = null;
					m_isDisposed = true;
				}
			}

			private void FinalizeNative()
			{
				Generator* t = gen;
				if ( t != null)
				{
					NativeMethods.Generator_dtor(t);
					NativeMethods.OperatorDelete( t );
				}
				gen = null;
			}
		
			[return: MarshalAs(UnmanagedType.U1)]
			public bool Init()
			{
				return NativeMethods.Generator_Init(gen);
			}
			
			public int SampleFrequency
			{
				get
				{
					return (int) gen->nSampleFrequency;
				}
				set
				{
					gen->nSampleFrequency = ((uint) value);
				}
			}
			
			public int BitsPerSample
			{
				get
				{
					return (int) gen->eBitsPerSample;
				}
			}
			
			/// <summary>
			/// Always 1, so generated tones are mono.
			/// </summary>
			public int Channels
			{
				get
				{
					return 1;
				}
			}
			
			/// <summary>
			/// Returns null when no packet or a zero-length packet is produced. Otherwise the bytes
			/// are copied to a managed array, and the native packet is freed in every non-null
			/// case.
			/// </summary>
			public byte[] Generate(uint frequency, uint duration, uint volume, int phase)
			{
				// Get RawPacket
				RawPacket* packet = NativeMethods.Generator_PureTone_Packet(gen, frequency, duration, volume, phase);
				if (packet == null)
				{
					return null;
				}
				// Get Size
				uint nSize = (uint)packet->length;
				if (nSize == 0)
				{
					NativeMethods.RawPacket_FreeBuffer(packet);
					NativeMethods.OperatorDelete( packet );
					return null;
				}

				byte[] managedBuffer = new byte[nSize];
				IntPtr nativeBuffer = new IntPtr(packet->Buffer);
				Marshal.Copy(nativeBuffer, managedBuffer, 0, packet->length);
				NativeMethods.RawPacket_FreeBuffer(packet);
				NativeMethods.OperatorDelete( packet );
				return managedBuffer;
			}
			
			public byte[] Generate(uint frequency, uint duration, uint volume)
			{
				// Phase defaults to 0.
				byte[] _retValue_ = this.Generate(frequency, duration, volume, 0);
				return _retValue_;
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					DisposeNative();
				}
				else
				{
					FinalizeNative();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			~ToneGenerator()
			{
				Dispose(false);
			}
		};

	}
}
