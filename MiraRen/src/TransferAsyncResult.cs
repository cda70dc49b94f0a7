/*
 * Tracks one overlapped I/O transfer as an IAsyncResult. The native completion callback unpacks
 * the Overlapped to find this object, then records the error code and byte count under a lock on
 * the instance. The wait handle is created lazily, and Dispose closes it.
 */
using System;
using System.Threading;

namespace MiraRen
{
	internal class TransferAsyncResult : IAsyncResult, IDisposable
	{
		#region Public Properties

		public object AsyncState { get { return null; } }

		public WaitHandle AsyncWaitHandle
		{
			get
			{
				lock (this)
				{
					if (m_WaitEvent == null)
					{
						// Starts signaled if completion already happened, so a late waiter does
						// not block forever.
						m_WaitEvent = new ManualResetEvent(m_Completed);
					}
					return m_WaitEvent;
				}
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				lock (this)
				{
					return m_CompletedSynchronously;
				}
			}
		}

		public bool IsCompleted
		{
			get
			{
				lock (this)
				{
					return m_Completed;
				}
			}
		}

		/// <summary>
		/// Read without the lock, so it is meaningful only after IsCompleted is true.
		/// </summary>
		public UInt32 BytesTransfered { get { return this.m_BytesTransfered; } }
		public UInt32 ErrorCode { get { return this.m_ErrorCode; } }

		#endregion

		public unsafe static void AsyncIOCallback(UInt32 errorCode, UInt32 numBytes, NativeOverlapped* pOverlapped)
		{
			Overlapped ovl = Overlapped.Unpack(pOverlapped);
			// The cast works only if this object was attached as AsyncResult when the Overlapped
			// was packed.
			TransferAsyncResult asyncResult = (TransferAsyncResult)ovl.AsyncResult;

			asyncResult.OnCompletion(false, errorCode, numBytes);
		}

		public void OnCompletion(bool completed_synchronously, UInt32 error_node, UInt32 bytes_transfered)
		{
			lock (this)
			{
				this.m_CompletedSynchronously = completed_synchronously;
				this.m_ErrorCode = error_node;
				this.m_Completed = true;
				this.m_BytesTransfered = bytes_transfered;
                
				// Doing this under the same lock as the lazy creation means no completion can fall
				// between creating and setting the event.
				if (m_WaitEvent != null)
				{
					m_WaitEvent.Set();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (this)
				{
					if (m_WaitEvent != null)
						m_WaitEvent.Close();
				}
			}
		}
       
		#region Private Variables
       
		private bool m_Completed;
		private bool m_CompletedSynchronously;
		private UInt32 m_ErrorCode;
		private ManualResetEvent m_WaitEvent;
		private UInt32 m_BytesTransfered;
       
		#endregion
    
	}

}
