/*
 * Wraps a native DirectShow player object from MediaPlayerCE.dll through P/Invoke. The constructor
 * creates the native object for a window handle and registers a managed callback for state
 * changes. The public members check that the handle is still live, then route each native call
 * through a reentrancy guard. Native state changes come back through the callback and are raised
 * as the StateChange event. Dispose or the finalizer deletes the native object and zeroes the
 * handle, after which every member throws ObjectDisposedException.
 */
namespace Peldevio.ApplicationFramework.Controls.Media
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;
	using AxMediaPlayerCELib;

	internal class DirectShowMediaPlayerWrapper : IDisposable
	{
		/// <summary>
		/// Signature of the state-change callback that native code calls with the new media state
		/// as an int.
		/// </summary>
		private delegate void DirectShowStateChageCallback(int state);

		public delegate void StateChangeDelegate(object sender, _IMediaPlayerControlEvents_MediaStateChangedEvent e);

		/// <summary>
		/// Kept in a field so the delegate handed to native code stays reachable and is not
		/// garbage-collected while the native side can still call it.
		/// </summary>
		private readonly DirectShowStateChageCallback DirectShowStateChageCallbackInstance;

		private IntPtr nativeHandle = IntPtr.Zero;

		/// <summary>
		/// Count of guarded native calls currently in progress, compared with mEventDepth in
		/// InvokeSafist.
		/// </summary>
		private int mInvokeDepth;

		private int mEventDepth;

		/// <summary>
		/// With PreserveSig false, a failing HRESULT from any of these entry points is thrown as an
		/// exception instead of being returned.
		/// </summary>
		[DllImport("MediaPlayerCE.dll", EntryPoint = "CreateDirectShowObject", PreserveSig = false)]
		private static extern void CreateDirectShowObject(IntPtr hWnd, out IntPtr nativeHandle);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "DeleteDirectShowObject", PreserveSig = false)]
		private static extern void DeleteDirectShowObject(IntPtr nativeHandle);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "Play", PreserveSig = false)]
		private static extern void Play(IntPtr nativeHandle);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "Pause", PreserveSig = false)]
		private static extern void Pause(IntPtr nativeHandle);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "Stop", PreserveSig = false)]
		private static extern void Stop(IntPtr nativeHandle);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "SetSource", CharSet = CharSet.Unicode, PreserveSig = false)]
		private static extern void SetSource(IntPtr nativeHandle, [MarshalAs(UnmanagedType.LPWStr)] string url);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "GetSource", CharSet = CharSet.Unicode, PreserveSig = false)]
		private static extern void GetSource(IntPtr nativeHandle, StringBuilder url, uint length);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "SetPosition", PreserveSig = false)]
		private static extern void SetPosition(IntPtr nativeHandle, long position);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "GetPosition", PreserveSig = false)]
		private static extern void GetPosition(IntPtr nativeHandle, out long position);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "GetDuration", PreserveSig = false)]
		private static extern void GetDuration(IntPtr nativeHandle, out long duration);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "GetVideoDimensions", PreserveSig = false)]
		private static extern void GetVideoDimensions(IntPtr nativeHandle, out int width, out int height);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "GetMediaState", PreserveSig = false)]
		private static extern void GetMediaState(IntPtr nativeHandle, out int state);

		[DllImport("MediaPlayerCE.dll", EntryPoint = "RegisterStateChangeCallback", PreserveSig = false)]
		private static extern void RegisterStateChangeCallback(IntPtr nativeHandle, DirectShowStateChageCallback stateChangeCallback);

		~DirectShowMediaPlayerWrapper()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Deletes the native object whether called from Dispose or the finalizer. Zeroing the
		/// handle makes CheckAlive reject any later use.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			DeleteDirectShowObject(nativeHandle);
			nativeHandle = IntPtr.Zero;
		}

		private void CheckAlive()
		{
			if (nativeHandle == IntPtr.Zero)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		}

		public event StateChangeDelegate StateChange;

		public DirectShowMediaPlayerWrapper(IntPtr hWnd)
		{
			// The delegate is created and stored before registration so the same instance is both
			// passed to native code and kept alive by this object.
			DirectShowStateChageCallbackInstance = new DirectShowStateChageCallback(HandleMediaEvent);
			CreateDirectShowObject(hWnd, out nativeHandle);
			RegisterStateChangeCallback(nativeHandle, DirectShowStateChageCallbackInstance);
		}

		public string Source
		{
			get
			{
				CheckAlive();
				// The native call fills at most the builder's 1024-character capacity, which is
				// passed as the buffer length.
				StringBuilder url = new StringBuilder(1024);
				InvokeSafist(() => GetSource(nativeHandle, url, (uint)url.Capacity));
				return url.ToString();
			}
			set
			{
				CheckAlive();
				InvokeSafist(() => SetSource(nativeHandle, value));
			}
		}

		public long Position
		{
			get
			{
				CheckAlive();
				long position = 0L;
				InvokeSafist(() => GetPosition(nativeHandle, out position));
				return position;
			}
			set
			{
				CheckAlive();
				InvokeSafist(() => SetPosition(nativeHandle, value));
			}
		}

		public long Duration
		{
			get
			{
				CheckAlive();
				long duration = 0L;
				InvokeSafist(() => GetDuration(nativeHandle, out duration));
				return duration;
			}
		}

		public MediaStateCF State
		{
			get
			{
				CheckAlive();
				// If the guard skips the native call, the property returns 3 cast to MediaStateCF.
				// In the same case Position and Duration return 0 and Source returns an empty
				// string.
				int state = 3;
				InvokeSafist(() => GetMediaState(nativeHandle, out state));
				return (MediaStateCF)state;
			}
		}

		public void Play()
		{
			CheckAlive();
			InvokeSafist(() => Play(nativeHandle));
		}

		public void Pause()
		{
			CheckAlive();
			InvokeSafist(() => Pause(nativeHandle));
		}

		public void Stop()
		{
			CheckAlive();
			InvokeSafist(() => Stop(nativeHandle));
		}

		public void GetVideoDimensions(out int width, out int height)
		{
			// Locals are needed because out parameters cannot be captured by a lambda. They are
			// copied out after the call, or stay 0 if it was skipped.
			int videoWidth = 0;
			int videoHeight = 0;
			CheckAlive();
			InvokeSafist(() => GetVideoDimensions(nativeHandle, out videoWidth, out videoHeight));
			width = videoWidth;
			height = videoHeight;
		}

		/// <summary>
		/// Silently skips a call that is nested inside another guarded call unless a state-change
		/// event is in progress at that level. For example, at depths (0,0) a call runs and makes
		/// the depths (1,0). Another call from inside it sees 1 &gt; 0 and returns without calling
		/// native code. A call from a StateChange handler raised during it sees (1,1) and does run.
		/// </summary>
		private void InvokeSafist(Action method)
		{
			if (mInvokeDepth > mEventDepth)
			{
				return;
			}

			try
			{
				mInvokeDepth++;
				method();
			}
			finally
			{
				mInvokeDepth--;
			}
		}

		/// <summary>
		/// Runs on whatever thread native code uses for the callback. The event depth is raised
		/// around the handlers so they can still call back into this wrapper through InvokeSafist.
		/// </summary>
		private void HandleMediaEvent(int state)
		{
			if (StateChange != null)
			{
				try
				{
					mEventDepth++;
					StateChange(this, new _IMediaPlayerControlEvents_MediaStateChangedEvent(state));
				}
				finally
				{
					mEventDepth--;
				}
			}
		}
	}
}
