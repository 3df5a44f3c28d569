/*
 * Wraps a ReaderWriterLock so that an object holding this class can be serialized. The lock itself
 * is left out of serialization, and a fresh, unheld lock is created after deserialization. Each
 * method forwards to the matching call on the inner lock.
 */
using System;
using System.Threading;
using System.Runtime.Serialization;

namespace RENBEMEX.OMS.Common
{
	[Serializable]
	public class CustomRWLock : IDeserializationCallback
	{
		[NonSerialized]
		ReaderWriterLock rwl;

		public CustomRWLock()
		{
			this.rwl=new ReaderWriterLock();
		}
		#region IRWLock Members

		public void AcquireReaderLock()
		{
			// Timeout.Infinite blocks until the lock is granted.
			rwl.AcquireReaderLock(Timeout.Infinite	);
		}

		public void AcquireReaderLock(TimeSpan timeout)
		{
			rwl.AcquireReaderLock(timeout);
		}

		public void AcquireReaderLock(int millisecondsTimeout)
		{
			rwl.AcquireReaderLock(millisecondsTimeout);
		}

		public void ReleaseReaderLock()
		{
			rwl.ReleaseReaderLock();
		}

		public void AcquireWriterLock()
		{
			rwl.AcquireWriterLock(Timeout.Infinite);
		}
		public void AcquireWriterLock(TimeSpan timeout)
		{
			rwl.AcquireWriterLock(timeout);
		}

		public void AcquireWriterLock(int millisecondsTimeout)
		{
			rwl.AcquireWriterLock(millisecondsTimeout);
		}

		public void ReleaseWriterLock()
		{
			rwl.ReleaseWriterLock();
		}

		public bool IsWriterLockHeld
		{
			get
			{
				return rwl.IsWriterLockHeld;
			}
		}

		public bool IsReaderLockHeld
		{
			get
			{
				return rwl.IsReaderLockHeld;
			}
		}

		/// <summary>
		/// Releases the lock regardless of the number of times acquired by the thread.
		/// </summary>
		public void ReleaseLock()
		{
			rwl.ReleaseLock();
		}
		#endregion

		#region IDeserializationCallback Members
		void IDeserializationCallback.OnDeserialization(object  sender) 
		{
			// Without this step the field would be null after deserialization, because
			// NonSerialized fields are not restored.
			this.rwl=new ReaderWriterLock();
		}
		#endregion
	}
}
