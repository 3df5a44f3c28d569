using System;
using System.Threading;

namespace RENBEMEX.OMS.Common	
{
	/// <summary>
	/// A Lock Class implementing the disposible pattern so that it can be used in using 
    /// block . The idea of using a using block is to have the clean up of the returned object
    /// thus when code inside the using block throws an exception we never need to worry about unreleased lock
    /// Note this class currently doesn't provide the support of ReadLock and WriteLock
	/// </summary>
	public class CustomLock : IDisposable
	{
		public CustomLock()
		{

		}

		/// <summary>
		/// Returns itself so that using (x.Lock()) releases the monitor in Dispose. Each Lock needs
		/// exactly one Dispose on the same thread, or Monitor.Exit throws.
		/// </summary>
		public virtual IDisposable Lock()
		{
			Monitor.Enter(this);
			return this;
		}

		public void Dispose()
		{
			Monitor.Exit(this);
		}

		/// <summary>
		/// Takes the same exclusive monitor as Lock.
		/// </summary>
		public virtual IDisposable ReadLock()
		{
			Monitor.Enter(this);
			return this;
		}

		public virtual IDisposable WriteLock()
		{
			Monitor.Enter(this);
			return this;
		}
	}
}
